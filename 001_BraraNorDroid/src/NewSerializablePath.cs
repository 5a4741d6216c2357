/*
 * Holds one recorded drawing step: a point, an optional second point, the action and its color. It
 * is made Java-serializable through Java.Lang.Object and ISerializable and is mapped to JSON by
 * Json.NET.
 */
using Android.Graphics;
using Java.IO;
using Newtonsoft.Json;

namespace BraraNor.Droid
{
    public class NewSerializablePath : Java.Lang.Object, ISerializable
    {
        /// <summary>
        /// JsonProperty lets Json.NET fill these private setters when deserializing, using the
        /// empty constructor.
        /// </summary>
        [JsonProperty]
        public float x { get; private set; }
        [JsonProperty]
        public float y { get; private set; }
        [JsonProperty]
        public float x1 { get; private set; }
        [JsonProperty]
        public float y1 { get; private set; }
        [JsonProperty]
        public DrawAction action { get; private set; }
        [JsonProperty]
        public Color drawColor { get; private set; }

        public NewSerializablePath()
        {

        }
        /// <summary>
        /// Used for steps with a single point; x1 and y1 stay 0.
        /// </summary>
        public NewSerializablePath(float x, float y, DrawAction action, Color drawColor)
        {
            this.x = x;
            this.y = y;
            this.action = action;
            this.drawColor = drawColor;
        }
        public NewSerializablePath(float x, float y, float x1, float y1, DrawAction action, Color drawColor)
        {
            this.x = x;
            this.y = y;
            this.x1 = x1;
            this.y1 = y1;
            this.action = action;
            this.drawColor = drawColor;
        }

    }
}
