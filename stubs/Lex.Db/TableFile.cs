// Part of the Lex.Db replacement: the file of one table, shared by every DbInstance of the process.
// Each line is one change, {"k":key,"v":row} to save a row or {"k":key} to delete it; replaying the
// lines gives the table. A file changed by another process is read again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lex.Db
{
    internal sealed class TableFile
    {
        private static readonly Dictionary<string, TableFile> open = new Dictionary<string, TableFile>();

        private readonly string path;
        private readonly Type keyType;
        private readonly SortedDictionary<object, JObject> rows = new SortedDictionary<object, JObject>();
        private long knownLength = -1;

        private TableFile(string path, Type keyType)
        {
            this.path = path;
            this.keyType = keyType;
        }

        public static TableFile Open(string path, Type keyType)
        {
            lock (open)
            {
                if (!open.TryGetValue(path, out var file))
                {
                    open[path] = file = new TableFile(path, keyType);
                }

                return file;
            }
        }

        public static void Purge(string folder)
        {
            lock (open)
            {
                foreach (var file in open.Values.Where(f => f.path.StartsWith(folder + Path.DirectorySeparatorChar)))
                {
                    lock (file)
                    {
                        file.rows.Clear();
                        file.knownLength = 0;
                    }
                }

                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        public static void Compact(string folder)
        {
            if (!Directory.Exists(folder))
            {
                return;
            }

            lock (open)
            {
                foreach (var path in Directory.GetFiles(folder, "*.json"))
                {
                    var live = new Dictionary<string, string>();
                    foreach (var change in ReadChanges(path))
                    {
                        var key = change["k"].ToString(Formatting.None);
                        live.Remove(key);
                        if (change["v"] != null)
                        {
                            live[key] = change.ToString(Formatting.None);
                        }
                    }

                    File.WriteAllLines(path, live.Values);
                    if (open.TryGetValue(path, out var file))
                    {
                        lock (file)
                        {
                            file.knownLength = -1;
                        }
                    }
                }
            }
        }

        public object NormalizeKey(object key)
        {
            return Convert.ChangeType(key, keyType);
        }

        /// <summary>
        /// The rows in key order, as they are now.
        /// </summary>
        public JObject[] Rows()
        {
            lock (this)
            {
                Refresh();
                return rows.Values.ToArray();
            }
        }

        public JObject Row(object key)
        {
            lock (this)
            {
                Refresh();
                return rows.TryGetValue(NormalizeKey(key), out var row) ? row : null;
            }
        }

        public int Count()
        {
            lock (this)
            {
                Refresh();
                return rows.Count;
            }
        }

        /// <summary>
        /// Stores the row under its key; with generate set, a default key is replaced by the
        /// highest key plus one. Returns the key used.
        /// </summary>
        public object Save(object key, bool generate, JObject row, string keyName)
        {
            lock (this)
            {
                Refresh();
                key = NormalizeKey(key);
                if (generate && key.Equals(Activator.CreateInstance(keyType)))
                {
                    var last = rows.Count == 0 ? 0L : Convert.ToInt64(rows.Keys.Last());
                    key = Convert.ChangeType(Math.Max(last, 0L) + 1, keyType);
                    row[keyName] = JToken.FromObject(key);
                }

                rows[key] = row;
                Append(new JObject { ["k"] = JToken.FromObject(key), ["v"] = row });
                return key;
            }
        }

        public bool Delete(object key)
        {
            lock (this)
            {
                Refresh();
                key = NormalizeKey(key);
                if (!rows.Remove(key))
                {
                    return false;
                }

                Append(new JObject { ["k"] = JToken.FromObject(key) });
                return true;
            }
        }

        private void Append(JObject change)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var stream = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
            {
                var bytes = Encoding.UTF8.GetBytes(change.ToString(Formatting.None) + "\n");
                stream.Write(bytes, 0, bytes.Length);
                knownLength = stream.Position;
            }
        }

        /// <summary>
        /// Reads the file again when its length is not the one last seen.
        /// </summary>
        private void Refresh()
        {
            var info = new FileInfo(path);
            var length = info.Exists ? info.Length : 0;
            if (length == knownLength)
            {
                return;
            }

            rows.Clear();
            var changes = 0;
            foreach (var change in ReadChanges(path))
            {
                var key = change["k"].ToObject(keyType);
                if (change["v"] is JObject row)
                {
                    rows[key] = row;
                }
                else
                {
                    rows.Remove(key);
                }

                changes++;
            }

            knownLength = length;
            if (changes > 2 * rows.Count + 100)
            {
                Rewrite();
            }
        }

        /// <summary>
        /// Writes the file anew with one line per row, dropping replaced and deleted rows.
        /// </summary>
        private void Rewrite()
        {
            var lines = rows.Select(r => new JObject { ["k"] = JToken.FromObject(r.Key), ["v"] = r.Value }.ToString(Formatting.None));
            File.WriteAllText(path + ".tmp", string.Join("\n", lines) + "\n");
            File.Copy(path + ".tmp", path, true);
            File.Delete(path + ".tmp");
            knownLength = new FileInfo(path).Length;
        }

        private static IEnumerable<JObject> ReadChanges(string path)
        {
            if (!File.Exists(path))
            {
                yield break;
            }

            string[] lines;
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                lines = reader.ReadToEnd().Split('\n');
            }

            foreach (var line in lines)
            {
                JObject change = null;
                try
                {
                    // Dates stay as written: a string column that looks like a date is not parsed.
                    using (var reader = new JsonTextReader(new StringReader(line)) { DateParseHandling = DateParseHandling.None })
                    {
                        change = line.Length == 0 ? null : JObject.Load(reader);
                    }
                }
                catch (JsonReaderException)
                {
                    // A line cut short by an interrupted write is skipped.
                }

                if (change?["k"] != null)
                {
                    yield return change;
                }
            }
        }
    }
}
