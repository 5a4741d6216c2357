// Stands in for Android.Graphics and Android.Graphics.Drawables of Mono.Android: bitmaps hold real ARGB pixels
// (image files decoded with StbImageSharp, JPEGs written with StbImageWriteSharp), a canvas fills, blits and
// strokes paths onto them; text is measured but its glyphs are not drawn.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace Android.Graphics
{
    /// <summary>
    /// An ARGB colour; as an int it is 0xAARRGGBB.
    /// </summary>
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public Color(int argb) : this((argb >> 16) & 0xFF, (argb >> 8) & 0xFF, argb & 0xFF, (argb >> 24) & 0xFF)
        {
        }

        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public static Color Black => new Color(0, 0, 0, 255);
        public static Color White => new Color(255, 255, 255, 255);
        public static Color Magenta => new Color(255, 0, 255, 255);
        public int ToArgb() => A << 24 | R << 16 | G << 8 | B;
        public static implicit operator int(Color c) => c.ToArgb();
        public override string ToString() => "#" + ToArgb().ToString("X8");
    }

    public struct AndroidBitmapInfo
    {
        public uint Width { get; internal set; }
        public uint Height { get; internal set; }
    }

    /// <summary>
    /// An image in memory: Width x Height ARGB pixels, row by row.
    /// </summary>
    public class Bitmap : Java.Lang.Object
    {
        internal readonly int[] Pixels;

        internal Bitmap(int width, int height, int[] pixels = null)
        {
            Width = width;
            Height = height;
            Pixels = pixels ?? new int[width * height];
        }

        public int Width { get; }
        public int Height { get; }
        public bool IsRecycled { get; private set; }
        public AndroidBitmapInfo GetBitmapInfo() => new AndroidBitmapInfo { Width = (uint)Width, Height = (uint)Height };
        /// <summary>
        /// Recycle only sets the flag in this stub, so the pixels stay usable; Android frees them
        /// and throws when a recycled bitmap is read or drawn.
        /// </summary>
        public void Recycle() => IsRecycled = true;
        public static Bitmap CreateBitmap(Bitmap src) => new Bitmap(src.Width, src.Height, (int[])src.Pixels.Clone());

        /// <summary>
        /// A transparent bitmap.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);

        /// <summary>
        /// Scaled by nearest pixel (filter is not applied).
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            // Sizes below 1 are raised to 1 here, so a zero or negative size still gives a 1x1
            // bitmap; Android throws IllegalArgumentException for a width or height that is not
            // above zero.
            var dst = new Bitmap(Math.Max(dstWidth, 1), Math.Max(dstHeight, 1));
            for (int y = 0; y < dst.Height; y++)
            {
                int sy = (int)((long)y * src.Height / dst.Height);
                for (int x = 0; x < dst.Width; x++)
                {
                    dst.Pixels[y * dst.Width + x] = src.Pixels[sy * src.Width + (int)((long)x * src.Width / dst.Width)];
                }
            }
            return dst;
        }

        /// <summary>
        /// Writes the pixels to the stream as a JPEG of the given quality (1-100).
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var rgba = new byte[Pixels.Length * 4];
            for (int i = 0; i < Pixels.Length; i++)
            {
                int p = Pixels[i];
                rgba[i * 4] = (byte)(p >> 16);
                rgba[i * 4 + 1] = (byte)(p >> 8);
                rgba[i * 4 + 2] = (byte)p;
                rgba[i * 4 + 3] = (byte)(p >> 24);
            }
            new ImageWriter().WriteJpg(rgba, Width, Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
            return true;
        }

        public sealed class Config : Java.Lang.Object
        {
            public static Config Argb8888 { get; } = new Config();
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            public static CompressFormat Jpeg { get; } = new CompressFormat();
        }
    }

    public class BitmapFactory : Java.Lang.Object
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutHeight { get; set; }
            public int OutWidth { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => Decode(new MemoryStream(data, offset, length), null);

        /// <summary>
        /// Null when the file is missing or is no image; with InJustDecodeBounds only OutWidth/OutHeight are set.
        /// InSampleSize n decodes at 1/n of each side.
        /// </summary>
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (!File.Exists(pathName))
            {
                return null;
            }
            using (var stream = File.OpenRead(pathName))
            {
                return Decode(stream, opts);
            }
        }

        static Bitmap Decode(Stream file, Options opts)
        {
            var stream = new Ending();
            file.CopyTo(stream);
            stream.Position = 0;
            if (opts != null && opts.InJustDecodeBounds)
            {
                ImageInfo? info;
                try
                {
                    info = ImageInfo.FromStream(stream);
                }
                catch (EndOfStreamException)
                {
                    info = null;
                }
                opts.OutWidth = info?.Width ?? -1;
                opts.OutHeight = info?.Height ?? -1;
                return null;
            }
            ImageResult image;
            try
            {
                image = ImageResult.FromStream(stream, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return null;
            }
            var bitmap = new Bitmap(image.Width, image.Height);
            for (int i = 0; i < bitmap.Pixels.Length; i++)
            {
                bitmap.Pixels[i] = image.Data[i * 4 + 3] << 24 | image.Data[i * 4] << 16 | image.Data[i * 4 + 1] << 8 | image.Data[i * 4 + 2];
            }
            // The sample factor is used as given, so 3 decodes a 1200x900 image at 400x300;
            // Android rounds InSampleSize down to a power of two, so there 3 acts as 2 and gives
            // 600x450.
            int sample = Math.Max(opts?.InSampleSize ?? 1, 1);
            if (sample > 1)
            {
                bitmap = Bitmap.CreateScaledBitmap(bitmap, bitmap.Width / sample, bitmap.Height / sample, false);
            }
            if (opts != null)
            {
                opts.OutWidth = bitmap.Width;
                opts.OutHeight = bitmap.Height;
            }
            return bitmap;
        }

        /// <summary>
        /// The file's bytes; reading past their end throws, so a cut-off image is no image (as on Android)
        /// instead of being read as endless zeros.
        /// </summary>
        sealed class Ending : MemoryStream
        {
            public override int ReadByte()
            {
                var read = base.ReadByte();
                return read >= 0 ? read : throw new EndOfStreamException();
            }
        }
    }

    public class Point : Java.Lang.Object
    {
        public int X;
        public int Y;
    }

    public class PathEffect : Java.Lang.Object
    {
    }

    public class CornerPathEffect : PathEffect
    {
        public CornerPathEffect(float radius)
        {
            Radius = radius;
        }

        public float Radius { get; }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
    }

    public class Paint : Java.Lang.Object
    {
        public Paint()
        {
        }

        internal Paint(PaintFlags flags)
        {
            AntiAlias = flags.HasFlag(PaintFlags.AntiAlias);
        }

        public virtual Color Color { get; set; } = Color.Black;
        public virtual bool AntiAlias { get; set; }
        public virtual bool Dither { get; set; }
        public virtual float StrokeWidth { get; set; }
        public virtual float TextSize { get; set; } = 12;
        public virtual Cap StrokeCap { get; set; }
        public virtual Join StrokeJoin { get; set; }
        internal Style PaintStyle { get; private set; }
        internal PathEffect Effect { get; private set; }
        public virtual void SetStyle(Style style) => PaintStyle = style;
        public virtual PathEffect SetPathEffect(PathEffect effect) => Effect = effect;

        /// <summary>
        /// Ignored in this stub: nothing of the shadow is kept or drawn, unlike Android, where the
        /// paint keeps the shadow and draws it under text.
        /// </summary>
        public virtual void SetShadowLayer(float radius, float dx, float dy, Color shadowColor)
        {
        }

        public sealed class Style : Java.Lang.Object
        {
            public static Style Stroke { get; } = new Style();
        }

        public sealed class Join : Java.Lang.Object
        {
            public static Join Round { get; } = new Join();
        }

        public sealed class Cap : Java.Lang.Object
        {
            public static Cap Round { get; } = new Cap();
        }
    }

    /// <summary>
    /// Figures as lists of points: each MoveTo starts one, quadratic curves are cut into short lines.
    /// </summary>
    public class Path : Java.Lang.Object
    {
        internal readonly List<List<(float X, float Y)>> Figures = new List<List<(float, float)>>();

        public Path()
        {
        }

        public virtual void MoveTo(float x, float y) => Figures.Add(new List<(float, float)> { (x, y) });
        public virtual void LineTo(float x, float y) => Current().Add((x, y));

        public virtual void QuadTo(float x1, float y1, float x2, float y2)
        {
            var figure = Current();
            var (x0, y0) = figure[figure.Count - 1];
            for (int i = 1; i <= 8; i++)
            {
                float t = i / 8f, u = 1 - t;
                figure.Add((u * u * x0 + 2 * u * t * x1 + t * t * x2, u * u * y0 + 2 * u * t * y1 + t * t * y2));
            }
        }

        public virtual void Reset() => Figures.Clear();

        List<(float X, float Y)> Current()
        {
            if (Figures.Count == 0)
            {
                MoveTo(0, 0);
            }
            return Figures[Figures.Count - 1];
        }
    }

    /// <summary>
    /// Draws onto a bitmap, blending source over destination.
    /// </summary>
    public class Canvas : Java.Lang.Object
    {
        readonly Bitmap bitmap;
        readonly Stack<(float, float)> saved = new Stack<(float, float)>();
        float dx, dy;

        public Canvas(Bitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        public virtual int Width => bitmap.Width;
        public virtual int Height => bitmap.Height;

        public virtual int Save()
        {
            saved.Push((dx, dy));
            return saved.Count;
        }

        public virtual void Restore() => (dx, dy) = saved.Pop();

        public virtual void Translate(float x, float y)
        {
            dx += x;
            dy += y;
        }

        public virtual void DrawColor(Color color)
        {
            for (int i = 0; i < bitmap.Pixels.Length; i++)
            {
                bitmap.Pixels[i] = Over(color, bitmap.Pixels[i]);
            }
        }

        public virtual void DrawRGB(int r, int g, int b) => DrawColor(new Color(r, g, b, 255));

        /// <summary>
        /// The paint is not read here, so its alpha never changes the drawn pixels as it does on
        /// Android.
        /// </summary>
        public virtual void DrawBitmap(Bitmap source, float left, float top, Paint paint)
        {
            int ox = (int)(left + dx), oy = (int)(top + dy);
            for (int y = Math.Max(0, -oy); y < source.Height && y + oy < bitmap.Height; y++)
            {
                for (int x = Math.Max(0, -ox); x < source.Width && x + ox < bitmap.Width; x++)
                {
                    int i = (y + oy) * bitmap.Width + x + ox;
                    bitmap.Pixels[i] = Over(new Color(source.Pixels[y * source.Width + x]), bitmap.Pixels[i]);
                }
            }
        }

        /// <summary>
        /// Strokes each figure of the path with a round pen of the paint's width and colour.
        /// </summary>
        public virtual void DrawPath(Path path, Paint paint)
        {
            // The paint's style, path effect, cap, join and anti-alias setting are not read, so
            // every path is stroked with round ends and hard edges; Android fills a path under its
            // default FILL style and rounds corners for a CornerPathEffect.
            float r = Math.Max(paint.StrokeWidth / 2, 0.5f);
            foreach (var figure in path.Figures)
            {
                for (int i = 0; i < figure.Count; i++)
                {
                    var (x0, y0) = figure[Math.Max(i - 1, 0)];
                    var (x1, y1) = figure[i];
                    int steps = (int)Math.Max(1, Math.Ceiling(Math.Max(Math.Abs(x1 - x0), Math.Abs(y1 - y0))));
                    for (int s = 0; s <= steps; s++)
                    {
                        Dot(x0 + (x1 - x0) * s / steps + dx, y0 + (y1 - y0) * s / steps + dy, r, paint.Color);
                    }
                }
            }
        }

        void Dot(float cx, float cy, float r, Color color)
        {
            for (int y = (int)Math.Max(0, cy - r); y <= Math.Min(bitmap.Height - 1, cy + r); y++)
            {
                for (int x = (int)Math.Max(0, cx - r); x <= Math.Min(bitmap.Width - 1, cx + r); x++)
                {
                    if ((x - cx) * (x - cx) + (y - cy) * (y - cy) <= r * r)
                    {
                        bitmap.Pixels[y * bitmap.Width + x] = Over(color, bitmap.Pixels[y * bitmap.Width + x]);
                    }
                }
            }
        }

        static int Over(Color src, int dst)
        {
            var d = new Color(dst);
            int a = src.A, inv = 255 - a;
            int outA = a + d.A * inv / 255;
            int Mix(int s, int t) => outA == 0 ? 0 : (s * a + t * d.A * inv / 255) / outA;
            return new Color(Mix(src.R, d.R), Mix(src.G, d.G), Mix(src.B, d.B), outA);
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    /// <summary>
    /// A filled shape with rounded corners and an outline.
    /// </summary>
    public class GradientDrawable : Drawable
    {
        public Color FillColor { get; private set; }
        public float CornerRadius { get; private set; }
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }
        public virtual void SetColor(int argb) => FillColor = new Color(argb);
        public virtual void SetCornerRadius(float radius) => CornerRadius = radius;

        public virtual void SetStroke(int width, Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }
    }
}
