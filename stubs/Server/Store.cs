// Stands in for the zone server's data: the zone's reference data (seed.json) and what the app uploads, kept in
// memory and, when a state file is given, written to it after every change and read back at the next start.
using System.Globalization;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BraraNor.Server
{
    /// <summary>
    /// A refusal sent back in the reply envelope: 1 bad authentication, 2 validation, 3 server error.
    /// </summary>
    public class ApiError : Exception
    {
        public int Code { get; }
        public string[] Details { get; }

        public ApiError(int code, string message, params string[] details) : base(message)
        {
            Code = code;
            Details = details;
        }

        /// <summary>
        /// Refuses the call as invalid (code 2) unless the condition holds.
        /// </summary>
        public static void Check(bool ok, string message, params string[] details)
        {
            if (!ok)
            {
                throw new ApiError(2, message, details);
            }
        }
    }

    /// <summary>
    /// Lenient readers for request bodies: names match case-insensitively, dates may be ISO text or epoch milliseconds.
    /// </summary>
    public static class Json
    {
        public static JToken Parse(string text)
        {
            using var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None };
            return JToken.ReadFrom(reader);
        }

        public static JToken G(this JToken t, string name)
        {
            var v = (t as JObject)?.GetValue(name, StringComparison.OrdinalIgnoreCase);
            return v == null || v.Type == JTokenType.Null ? null : v;
        }

        public static string Str(this JToken t, string name) => t.G(name)?.ToString();

        public static int? Int(this JToken t, string name)
        {
            var v = t.Str(name);
            ApiError.Check(string.IsNullOrEmpty(v) || int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out _), $"'{name}' must be a whole number.");
            return string.IsNullOrEmpty(v) ? null : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static bool Bool(this JToken t, string name) => t.Str(name)?.ToLowerInvariant() == "true";

        public static DateTime? Date(this JToken t, string name)
        {
            var v = t.G(name);
            if (v?.Type == JTokenType.Date)
            {
                return ((DateTime)v).ToUniversalTime();
            }
            if (string.IsNullOrEmpty(v?.ToString()))
            {
                return null;
            }
            if (long.TryParse(v.ToString(), out var ms))
            {
                return DateTimeOffset.FromUnixTimeMilliseconds(ms).UtcDateTime;
            }
            ApiError.Check(DateTime.TryParse(v.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d), $"'{name}' is not a date.");
            return d;
        }

        /// <summary>
        /// An array as its items, a single value as a one-item list, nothing as an empty list.
        /// </summary>
        public static IEnumerable<JToken> Items(this JToken t) => t == null || t.Type == JTokenType.Null ? new JToken[0] : t is JArray a ? a : new[] { t };
    }

    /// <summary>
    /// The zone's data as one JSON document: the seed's sections plus the collections uploads add.
    /// </summary>
    public class Store
    {
        private readonly string stateFile;

        public JObject Db { get; }

        public Store(string seedFile, string stateFile)
        {
            this.stateFile = stateFile;
            Db = (JObject)Json.Parse(File.ReadAllText(stateFile != null && File.Exists(stateFile) ? stateFile : seedFile));
            // The seed leaves out what follows from where a value sits: a contact's company, a segment's project,
            // an action item not changed since it was made.
            foreach (var c in A("contractors"))
            {
                c["contacts"].Items().ToList().ForEach(k => k["companyID"] ??= c["id"]);
            }
            foreach (var p in A("projects"))
            {
                p["segments"].Items().ToList().ForEach(k => k["projectId"] ??= p["id"]);
            }
            foreach (var a in A("actionItems"))
            {
                a["modifiedByID"] ??= a["createdByID"];
                a["modifyDate"] ??= a["createDate"];
            }
        }

        public void Save()
        {
            if (stateFile != null)
            {
                File.WriteAllText(stateFile, Db.ToString(Formatting.None));
            }
        }

        public JArray A(string name) => (JArray)(Db[name] ??= new JArray());

        public JObject O(string name) => (JObject)(Db[name] ??= new JObject());

        public int NextId()
        {
            var id = (int)Db["nextId"];
            Db["nextId"] = id + 1;
            return id;
        }

        public bool IsZone(string url)
        {
            static string Norm(string u) => (u ?? "").Trim().ToLowerInvariant().Replace("https://", "").Replace("http://", "").TrimEnd('/');
            return Norm(url) != "" && Norm(url) == Norm((string)Db["zone"]["url"]);
        }

        public JObject User(string name) => (JObject)A("users").FirstOrDefault(u => string.Equals((string)u["username"], name?.Trim(), StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The user a "TOKEN key" header belongs to, or null when the key is unknown or its session has run out.
        /// </summary>
        public JObject UserByHeader(string header)
        {
            var session = header != null && header.StartsWith("TOKEN ", StringComparison.OrdinalIgnoreCase) ? O("tokens")[header.Substring(6).Trim()] : null;
            return session == null || session.Date("expires") < DateTime.UtcNow ? null : User((string)session["username"]);
        }

        /// <summary>
        /// Opens a session for the user and answers with the registration reply the app stores.
        /// </summary>
        public JObject Register(JObject user, string deviceId, long sessionMinutes = 0)
        {
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(20));
            var now = DateTime.UtcNow;
            O("tokens")[token] = JObject.FromObject(new { username = user["username"], deviceID = deviceId, created = now, expires = sessionMinutes > 0 ? now.AddMinutes(sessionMinutes) : (DateTime?)null });
            var zone = Db["zone"];
            return JObject.FromObject(new { zoneID = zone["id"], zoneName = zone["name"], username = user["username"], tokenCreated = now.ToString("o"), token, deviceID = deviceId, name = user["name"], contactID = user["contactID"], applicationUserID = user["applicationUserID"] });
        }

        public void DropSessions(JObject user) => O("tokens").Properties().Where(p => (string)p.Value["username"] == (string)user["username"]).ToList().ForEach(p => p.Remove());

        /// <summary>
        /// Each rule of the password policy as it is shown, and whether the password breaks it.
        /// </summary>
        public IEnumerable<(string Rule, bool Broken)> Policy(string pw)
        {
            var p = Db["passwordPolicy"];
            var min = p.Int("minLength") ?? 0;
            if (min > 0) yield return ($"At least {min} characters", pw.Length < min);
            if (p.Bool("upper")) yield return ("At least one upper-case letter", !pw.Any(char.IsUpper));
            if (p.Bool("lower")) yield return ("At least one lower-case letter", !pw.Any(char.IsLower));
            if (p.Bool("digit")) yield return ("At least one digit", !pw.Any(char.IsDigit));
            if (p.Bool("special")) yield return ("At least one special character such as !@#$%^&*?_~", pw.All(char.IsLetterOrDigit));
        }

        /// <summary>
        /// A settings section of the seed ({code: value}) as the Setting list the app loads.
        /// </summary>
        public IEnumerable<object> Settings(string section) => O(section).Properties().Select(p => new
        {
            code = p.Name,
            type = p.Value.Type == JTokenType.Boolean ? "BOOLEAN" : p.Value.Type == JTokenType.Integer ? "INTEGER" : "STRING",
            value = p.Value.Type == JTokenType.Boolean ? p.Value.ToString().ToLowerInvariant() : p.Value.ToString()
        });

        /// <summary>
        /// The seed's {"[TYPE/]CATEGORY": {code: label}} as data dictionary categories, ordered as written.
        /// </summary>
        public IEnumerable<object> Dictionary() => O("dataDictionary").Properties().Select(p => new
        {
            inspectionType = p.Name.Contains('/') ? p.Name.Split('/')[0] : null,
            code = p.Name.Split('/').Last(),
            values = ((JObject)p.Value).Properties().Select((v, i) => new { code = v.Name, label = v.Value, displayOrder = i + 1 })
        });

        /// <summary>
        /// The seed's {"[TYPE/]code": label} as labels.
        /// </summary>
        public IEnumerable<object> Labels() => O("labels").Properties().Select(p => new { code = p.Name.Split('/').Last(), label = p.Value, inspectionTypeCode = p.Name.Contains('/') ? p.Name.Split('/')[0] : null });

        /// <summary>
        /// Refuses the call unless the code is a value of the data dictionary category (for any inspection type).
        /// </summary>
        public string Dict(string category, string code, string field)
        {
            ApiError.Check(code == null || O("dataDictionary").Properties().Any(p => p.Name.Split('/').Last() == category && p.Value[code] != null), $"'{code}' is not a valid {field}.");
            return code;
        }

        public JObject Project(int? id) => (JObject)A("projects").FirstOrDefault(p => (int)p["id"] == id) ?? throw new ApiError(2, $"Unknown project {id}.");

        public JObject Company(int? id) => (JObject)A("contractors").FirstOrDefault(c => (int)c["id"] == id) ?? throw new ApiError(2, $"Unknown contractor {id}.");

        /// <summary>
        /// A contact of a contractor, or one reconciled without its contractor.
        /// </summary>
        public JObject Contact(int? id) => (JObject)A("contractors").SelectMany(c => c["contacts"].Items()).Concat(A("contacts")).FirstOrDefault(c => (int)c["id"] == id) ?? throw new ApiError(2, $"Unknown contact {id}.");

        public static string Name(JToken contact) => $"{contact["firstName"]} {contact["lastName"]}".Trim();

        public IEnumerable<JToken> InspectionTypes(JToken list = null) => (list ?? Db["inspectionTypes"]).Items().SelectMany(t => new[] { t }.Concat(InspectionTypes(t["inspectionTypes"] ?? new JArray())));

        /// <summary>
        /// A checklist category with the inspection type it belongs to and its top-level category.
        /// </summary>
        public (JToken Type, JToken Top, JToken Category) Category(int id)
        {
            IEnumerable<JToken> Tree(JToken c) => new[] { c }.Concat(c["categories"].Items().SelectMany(Tree));
            var hit = InspectionTypes().SelectMany(t => t["categories"].Items().Select(top => (t, top, Tree(top).FirstOrDefault(c => (int)c["id"] == id)))).FirstOrDefault(x => x.Item3 != null);
            return hit.Item3 != null ? hit : throw new ApiError(2, $"Unknown category {id}.");
        }

        /// <summary>
        /// Keeps an uploaded file ({filename, base64EncodedContentString}) and returns its id; GET /files/{id} serves it.
        /// </summary>
        public int Keep(JToken file)
        {
            var name = file.Str("filename") ?? file.Str("fileName") ?? "file";
            var data = file.Str("base64EncodedContentString") ?? file.Str("base64") ?? "";
            ApiError.Check(Convert.TryFromBase64String(data, new byte[data.Length], out _), $"Attachment '{name}' is not valid base64.");
            var id = NextId();
            O("files")[id.ToString()] = new JObject { ["fileName"] = name, ["data"] = data };
            return id;
        }
    }
}
