/*
 * Persists an edited photo as JSON and models drawable path steps. SNPhoto is written and read
 * through Storage with Json.NET, and its pathInfos list holds the NewSerializablePath steps that
 * DrawView replays. SerializablePath is an Android Path that keeps a list of Move, Line and Quad
 * actions; DrawAllPaths replays them onto itself in list order, and each action calls the matching
 * Path method.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Runtime;
using Java.IO;
using Newtonsoft.Json;
using BraraNor.Shared;

namespace BraraNor.Droid
{
    /// <summary>
    /// Sidecar record for one photo; Json.NET writes the image bytes as a base64 string.
    /// </summary>
    public class SNPhoto : Java.Lang.Object, ISerializable
    {
        [JsonProperty]
        public byte[] image { get; set; }

        [JsonProperty]
        public String commentText { get; set; }

        [JsonProperty]
        public float commentTextX { get; set; }

        [JsonProperty]
        public float commentTextY { get; set; }

        [JsonProperty]
        public Android.Graphics.Color commentTextColor { get; set; }

        /// <summary>
        /// Set only by the constructor in this class.
        /// </summary>
        [JsonProperty]
        public Android.Graphics.Color strokeColor { get; set; }

        [JsonProperty]
        public List<NewSerializablePath> pathInfos { get; set; }


        /// <summary>
        /// Defaults of black and empty text remain whenever the JSON lacks those values.
        /// </summary>
        public SNPhoto()
        {
            commentText = "";
            commentTextColor = Android.Graphics.Color.Black;

            strokeColor = Android.Graphics.Color.Black;
        }

        /// <summary>
        /// Used by the Xamarin runtime to wrap an existing Java object.
        /// </summary>
        public SNPhoto(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>
        /// Returns null when the file does not exist; otherwise reads its text through Storage and
        /// deserializes it.
        /// </summary>
        public static SNPhoto FromFileName(string fileName)
        {
            if (System.IO.File.Exists(fileName))
            {
                var storage = new Storage();
                var obj = storage.ReadJsonObject(fileName);
                var snPhoto = JsonConvert.DeserializeObject<SNPhoto>(obj);

                return snPhoto;
            }

            return null;
        }

        /// <summary>
        /// Serializes the whole record, image bytes included, and saves it under the given name.
        /// </summary>
        public void writeSNPhotoFile(string fileName)
        {
            var obj = JsonConvert.SerializeObject(this);
            var storage = new Storage();
            storage.SaveJsonObject(obj, fileName);
        }

    }

    /// <summary>
    /// Android Path that also keeps a list of actions which can be replayed onto itself.
    /// </summary>
    public class SerializablePath : Path, Java.IO.ISerializable
    {
        public List<DrawAction> actions { get; set; }


        public Android.Graphics.Color DrawColor { get; set; }

        public SerializablePath() : base()
        {
            actions = new List<DrawAction>();
        }

        public override void LineTo(float x, float y)
        {
            base.LineTo(x, y);
        }

        /// <summary>
        /// Performs each action in list order on this path; the actions' colours are not applied
        /// here.
        /// </summary>
        public void DrawAllPaths()
        {
            foreach (DrawAction segment in actions)
            {
                segment.perform(this);
            }
        }

        public override void MoveTo(float x, float y)
        {
            base.MoveTo(x, y);
        }

        /// <summary>
        /// One replayable path step that carries its own colour.
        /// </summary>
        public interface DrawAction : Java.IO.ISerializable
        {
            Android.Graphics.Color DrawColor { get; set; }
            void perform(Path path);
        }


        public class Move : Java.Lang.Object, DrawAction
        {
            public float x { get; set; }
            public float y { get; set; }

            private Android.Graphics.Color _DrawColor;
            public Android.Graphics.Color DrawColor { get { return _DrawColor; } set { _DrawColor = value; } }

            public Move() { }

            public Move(float x, float y)
            {
                this.x = x;
                this.y = y;
            }

            public void perform(Path path)
            {
                path.MoveTo(x, y);
            }
        }


        public class Line : Java.Lang.Object, DrawAction
        {
            public float x { get; set; }
            public float y { get; set; }

            private Android.Graphics.Color _DrawColor;
            public Android.Graphics.Color DrawColor { get { return _DrawColor; } set { _DrawColor = value; } }

            public Line() { }

            public Line(float x, float y)
            {
                this.x = x;
                this.y = y;
            }

            public void perform(Path path)
            {
                path.LineTo(x, y);
            }
        }


        /// <summary>
        /// The first point is the control point and the second is the end point, matching
        /// Path.QuadTo.
        /// </summary>
        public class Quad : Java.Lang.Object, DrawAction
        {
            public float x1 { get; set; }
            public float y1 { get; set; }
            public float x2 { get; set; }
            public float y2 { get; set; }

            private Android.Graphics.Color _DrawColor;
            public Android.Graphics.Color DrawColor { get { return _DrawColor; } set { _DrawColor = value; } }

            public Quad() { }

            public Quad(float x1, float y1, float x2, float y2)
            {
                this.x1 = x1;
                this.y1 = y1;
                this.x2 = x2;
                this.y2 = y2;
            }

            public void perform(Path path)
            {
                path.QuadTo(x1, y1, x2, y2);
            }
        }
    }
}
