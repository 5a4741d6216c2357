/*
 * Shows a photo scaled to fit and centred in the view, and lets the user draw freehand strokes
 * over it or place a draggable text note on it. In draw mode, touches build the live DrawPath and
 * record each step in pathInfos; lifting the finger commits the stroke into CanvasBitmap through
 * DrawCanvas. OnDraw paints, in order, white, the photo, the stroke bitmap, the note bitmap at
 * TextLayoutX/TextLayoutY, and finally the live path. Save captures the rendered view as a JPEG
 * and writes the original bytes, strokes and note to a ".sn" JSON sidecar; LoadSNFile reads that
 * sidecar back and replays it. DrawCanvas exists only after OnSizeChanged, so strokes cannot be
 * committed or replayed before the first size change.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Graphics;
using System.Collections.Generic;
using BraraNor.View;
using BraraNor.View.Custom;
using Android.Text;
using Android.Graphics.Drawables;
using BraraNor.Shared;
using BraraNor.Services;
using BraraNor.Services.Abstraction;
using static BraraNor.View.Custom.SavePhotoEventArgs;
using Xamarin.Forms;
using BraraNor.Interfaces;
using BraraNor.ViewModel;

namespace BraraNor.Droid
{
    public class DrawView : Android.Views.View, IPhotoEdit
    {
        private DeviceOrientations CurrentOrientation { get; set; }

        /// <summary>
        /// Last width handled by OnSizeChanged; when the size is unchanged, the bitmaps are not
        /// rebuilt.
        /// </summary>
        private int CurrentScreenWidth { get; set; }

        private int CurrentScreenHeight { get; set; }

        public PhotoViewModel CurrentPhotViewModel { get; set; }

        /// <summary>
        /// In milliseconds; in text mode, Move events arriving sooner than this after Down are
        /// rejected, so a tap does not nudge the note.
        /// </summary>
        private const int MAX_CLICK_DURATION = 200;
        private long startClickTime;

        /// <summary>
        /// The stroke in progress; it is reset once the stroke has been committed to CanvasBitmap.
        /// </summary>
        private Path DrawPath;
        /// <summary>
        /// Every step of every stroke, in order and with its colour; it is replayed on resize and
        /// on load, and is stored in the sidecar.
        /// </summary>
        private List<NewSerializablePath> pathInfos;
        private Paint DrawPaint;
        private Paint CanvasPaint;
        /// <summary>
        /// Draws into CanvasBitmap, which holds all committed strokes at view size.
        /// </summary>
        private Canvas DrawCanvas;
        private Canvas TextCanvas;
        private Bitmap CanvasBitmap;
        private Bitmap TextCanvasBitmap;
        /// <summary>
        /// Last sampled point of the current stroke, used as the control point of the next quad
        /// segment.
        /// </summary>
        private float mx;
        private float my;
        /// <summary>
        /// In pixels; a move shorter than this on both axes adds no segment.
        /// </summary>
        private const float TOUCH_TOLERANCE = 4;

        private string _CurrentText = string.Empty;
        private Android.Graphics.Color _CurrentTextColor;
        private DrawMode _CurrentDrawMode;
        public event EventHandler<LabelEventArgs> OnLabelChange;
        public event EventHandler<TextColorChangeEventArgs> OnTextColorChange;
        public event EventHandler<DrawColorChangeEventArgs> OnDrawColorChange;

        private const string EXT = ".sn";

        /// <summary>
        /// Encoded image bytes as given; they are kept so the photo can be decoded again at a new
        /// size and saved in the sidecar.
        /// </summary>
        private byte[] _PhotoBytes;

        public Android.Graphics.Color CurrentLineColor { get; set; }

        public float PenWidth { get; set; }

        /// <summary>
        /// Set when a Move shifted the note during the current gesture, so that Up does not treat
        /// the gesture as a tap.
        /// </summary>
        private bool IsLabelDrag = false;
        /// <summary>
        /// Set only at the end of DeSerializePhoto; until then, Save returns without doing
        /// anything.
        /// </summary>
        private bool IsAllResourceLoaded = false;
        private DynamicLayout TextLayout;
        /// <summary>
        /// Horizontal offset of the text inside the note bitmap; nothing in this class changes it
        /// from zero.
        /// </summary>
        private float TextX;
        private float TextY;
		/// <summary>
		/// Top-left corner of the note in view coordinates.
		/// </summary>
		private float TextLayoutX;
		private float TextLayoutY;
		/// <summary>
		/// Last touch position during a note drag; each Move shifts the note by the difference from
		/// it.
		/// </summary>
		private float XDelta;
		private float YDelta;

		private Context context;
		/// <summary>
		/// True from a Down inside the photo in draw mode until Up; Move and Up extend the stroke
		/// only while it is set.
		/// </summary>
		private bool IsTouchedInside = false;
        /// <summary>
        /// The photo after scaling; it is drawn centred in the view.
        /// </summary>
        private Bitmap PhotoBitmap { get; set; }

        /// <summary>
        /// Gets or sets the text color
        /// </summary>
        /// <value>The color of the current text.</value>
        public Android.Graphics.Color CurrentTextColor {
			get { return _CurrentTextColor; }
			// The note is rebuilt only when its bitmap exists and the view is in text mode or has
			// text, so the new colour appears in it.
			set {
				_CurrentTextColor = value;
                if (CurrentDrawMode == DrawMode.Text || (CurrentText != null && CurrentText.Length > 0))
				{
                    if (TextCanvasBitmap != null)
					{
						ResetLabel();
					}
				}
				Invalidate();
			}
		}

		public DrawMode CurrentDrawMode {
			get { return _CurrentDrawMode; }
			set
			{
				// Every set reruns ChangeDrawMode, even when the value is unchanged; in text mode
				// that rebuilds the note and raises OnLabelChange.
				_CurrentDrawMode = value;
				ChangeDrawMode();
			}
		}

		public Android.Graphics.Point CurrentTextRect { get; set; }


		public string CurrentText
		{
			get { return _CurrentText; }
			// Null is stored as empty text; every set rebuilds and redraws the note.
			set
			{
				_CurrentText = value ?? string.Empty;
				ResetLabel();
			}
		}

        public int ScaledBitmapWidth {
            // View width multiplied by display density, e.g. 1080 pixels at density 3 gives 3240.
            get
            {
                float scale = context.Resources.DisplayMetrics.Density;
                return (int)(Width * scale);
            }
        }

        public int ScaledBitmapHeight
        {
            get
            {
                float scale = context.Resources.DisplayMetrics.Density;
                return (int)(Height * scale);
            }
        }

        /// <summary>
        /// The context is kept for density lookups and for the Activity orientation requests in
        /// ResizeBitmap.
        /// </summary>
        public DrawView(Context context) : base(context)
        {
			this.context = context;
			Start();
        }

        /// <summary>
        /// Pen width is 2 units scaled by density, so 6 pixels at density 3. The round join and
        /// cap, plus a CornerPathEffect of 10, soften stroke corners, and replay rebuilds the same
        /// settings for each step.
        /// </summary>
        void Start()
        {
            float scale = context.Resources.DisplayMetrics.Density;

            CurrentLineColor = Android.Graphics.Color.Black;
            PenWidth = 2 * scale;

            DrawPath = new Path();
            pathInfos = new List<NewSerializablePath>();

            DrawPaint = new Paint
            {
                Color = CurrentLineColor,
                AntiAlias = true,
                StrokeWidth = PenWidth
            };
            DrawPaint.SetStyle(Paint.Style.Stroke);
            DrawPaint.StrokeJoin = Paint.Join.Round;
            DrawPaint.StrokeCap = Paint.Cap.Round;
            DrawPaint.Dither = true;
            DrawPaint.SetPathEffect(new CornerPathEffect(10));

            CanvasPaint = new Paint
            {
                Dither = true
            };

        }

        public byte[] PhotoBytes
        {
            get { return _PhotoBytes; }
            // Setting a non-null value decodes and scales the photo at once, which expects a
            // laid-out view and an existing note bitmap, because ScaleBitmap reads the note's
            // size.
            set
            {
                _PhotoBytes = value;
                if (_PhotoBytes != null)
                {
                    ResizeBitmap();
                }
            }
        }

		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, h, oldw, oldh);

			// Runs only while the view is shown and only for a size that differs from the last one
			// handled.
			if (IsShown)
			{
				if (CurrentScreenWidth != w || CurrentScreenHeight != h)
				{
					// The stroke bitmap is replaced by a blank one at the new size, so every
					// committed stroke must be redrawn from pathInfos.
					if (CanvasBitmap != null)
					{
						CanvasBitmap.Recycle();
                        CanvasBitmap.Dispose();
                        CanvasBitmap = null;
					}
					CanvasBitmap = Bitmap.CreateBitmap(w, h, Bitmap.Config.Argb8888);
					DrawCanvas = new Canvas(CanvasBitmap);

					if ((pathInfos != null) && (pathInfos.Count > 0))
					{
						// MOVE restarts DrawPath, while QUAD and LINE extend it; after each step,
						// the whole path so far is stroked in that step's colour. Coordinates are
						// replayed unchanged, not rescaled to the new size.
						foreach (var pathInfo in pathInfos)
						{
							if (pathInfo.action == DrawAction.MOVE)
							{
								DrawPath.Reset();
								DrawPath.MoveTo(pathInfo.x, pathInfo.y);
							}
							if (pathInfo.action == DrawAction.QUAD)
							{
								DrawPath.QuadTo(pathInfo.x, pathInfo.y, pathInfo.x1, pathInfo.y1);
							}
							if (pathInfo.action == DrawAction.LINE)
							{
								DrawPath.LineTo(pathInfo.x, pathInfo.y);
							}

							Paint paint = new Paint
							{
								Color = pathInfo.drawColor,
								AntiAlias = true,
								StrokeWidth = PenWidth
							};
							paint.SetStyle(Paint.Style.Stroke);
							paint.StrokeJoin = Paint.Join.Round;
							paint.StrokeCap = Paint.Cap.Round;
							paint.Dither = true;
							paint.SetPathEffect(new CornerPathEffect(10));

							DrawCanvas.DrawPath(DrawPath, paint);

							// Leaves the pen colour at the colour of the last recorded step.
							CurrentLineColor = pathInfo.drawColor;

							Invalidate();
						}
						// The replayed path is cleared so OnDraw does not draw it again as a live
						// stroke.
						DrawPath.Reset();
					}

                    if (TextCanvasBitmap == null)
                    {
                        TextCanvasBitmap = GetTextBitmap();
                    }

					CurrentScreenWidth = w;
					CurrentScreenHeight = h;

                    // The photo is rescaled only if it was already loaded; it is decoded afresh
                    // from PhotoBytes to fit the new size.
                    if (PhotoBitmap != null)
                    {
                        PhotoBitmap.Recycle();
                        PhotoBitmap = ScaleBitmap(BitmapFactory.DecodeByteArray(PhotoBytes, 0, PhotoBytes.Length));
                    }

				}
			}

		}

        /// <summary>
        /// Later layers cover earlier ones: background, photo, strokes, note, then the live stroke
        /// on top.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            canvas.DrawColor(Android.Graphics.Color.White);

            if (PhotoBitmap != null)
            {
                // The shift by one halves the spare space to centre the photo, e.g. (1920 - 810)
                // >> 1 = 555.
                canvas.DrawBitmap(PhotoBitmap, (this.Width - PhotoBitmap.Width) >> 1, (this.Height - PhotoBitmap.Height) >> 1, new Paint());
            }

            // The pen colour is refreshed on every frame, so a changed CurrentLineColor shows on
            // the live stroke.
            DrawPaint.Color = CurrentLineColor;
            if (CanvasBitmap != null)
            {
                canvas.DrawBitmap(CanvasBitmap, 0, 0, CanvasPaint);
            }
            if (TextCanvasBitmap != null)
            {
                canvas.Save();
                canvas.DrawBitmap(TextCanvasBitmap, TextLayoutX, TextLayoutY, CanvasPaint);
                canvas.Restore();
            }
            canvas.DrawPath(DrawPath, DrawPaint);

        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            float x = e.GetX();
            float y = e.GetY();

            // Every touch is refused until a photo is loaded.
            if (PhotoBitmap == null)
            {
                return false;
            }

            // These are the same centring offsets OnDraw uses, so touch points can be compared
            // directly with the photo's bounds.
            int offX = (this.Width - PhotoBitmap.Width) >> 1;
            int offY = (this.Height - PhotoBitmap.Height) >> 1;

            switch (e.Action)
            {
                case MotionEventActions.Down:
                    // In text mode, a Down strictly inside the note starts a possible drag or tap;
                    // in draw mode, a Down strictly inside the photo starts a new stroke.
                    if (x > TextLayoutX && x < TextLayoutX + TextCanvasBitmap.Width && y > TextLayoutY && y < TextLayoutY + TextCanvasBitmap.Height && CurrentDrawMode == DrawMode.Text)
                    {
                        XDelta = x;
                        YDelta = y;
                        IsLabelDrag = false;
                    }
                    else
                    if (CurrentDrawMode == DrawMode.Draw && x > offX && x < offX + PhotoBitmap.Width && y > offY && y < offY + PhotoBitmap.Height)
                    {
                        DrawPath.MoveTo(x, y);

                        SerializablePath.Move move = new SerializablePath.Move(x, y);
                        move.DrawColor = CurrentLineColor;

                        IsTouchedInside = true;

                        pathInfos.Add(new NewSerializablePath(x, y, DrawAction.MOVE, CurrentLineColor));


                        mx = x;
                        my = y;
                    }

                    // Recorded on every Down, for the tap-versus-drag timing check in Move.
                    startClickTime = Java.Util.Calendar.Instance.TimeInMillis;

                    break;

                case MotionEventActions.Move:
                    if (CurrentDrawMode == DrawMode.Text && Java.Util.Calendar.Instance.TimeInMillis - startClickTime < MAX_CLICK_DURATION)
                    {
                        return false;
                    }


                    // Each move shifts the note by the distance since the last move, then keeps it
                    // inside the photo: one vertical and one horizontal edge are checked per move.
                    if (x > TextLayoutX && x < TextLayoutX + TextCanvasBitmap.Width && y > TextLayoutY && y < TextLayoutY + TextCanvasBitmap.Height && CurrentDrawMode == DrawMode.Text)
                    {
                        TextLayoutX += x - XDelta;
                        TextLayoutY += y - YDelta;

                        XDelta = x;
                        YDelta = y;
						
						// Top overflow snaps the note to the photo's top edge. Bottom overflow
						// aligns it to the photo's bottom when the photo fits the screen height,
						// e.g. 555 + 810 - 396 = 969 for a note 396 high; otherwise it is limited
						// by the screen height.
						if (TextLayoutY < offY)
						{
                            TextLayoutY = offY;
                        }
						else if (TextLayoutY - offY + TextCanvasBitmap.Height > PhotoBitmap.Height)
						{
							var height = Resources.DisplayMetrics.HeightPixels;
							if (PhotoBitmap.Height <= height)
							{
								TextLayoutY = PhotoBitmap.Height - TextCanvasBitmap.Height + offY;
							}
							else if (TextLayoutY - offY + TextCanvasBitmap.Height > height)
							{
								TextLayoutY = height - TextCanvasBitmap.Height + offY;
							}
                        }
						// Horizontal clamping follows the same rules against the photo's left edge
						// and the screen width.
						if (TextLayoutX < offX)
						{
							TextLayoutX = offX;
						}
						else if (TextLayoutX - offX + TextCanvasBitmap.Width > PhotoBitmap.Width)
						{
							var width = Resources.DisplayMetrics.WidthPixels;
							if (PhotoBitmap.Width <= width)
							{
								TextLayoutX = PhotoBitmap.Width - TextCanvasBitmap.Width + offX;
							}
							else if (TextLayoutX - offX + TextCanvasBitmap.Width > width)
							{
								TextLayoutX = width - TextCanvasBitmap.Width + offX;
							}
						}

						Invalidate();

                        IsLabelDrag = true;
                    }
                    else
                    if (CurrentDrawMode == DrawMode.Draw && x > offX && x < offX + PhotoBitmap.Width && y > offY && y < offY + PhotoBitmap.Height && IsTouchedInside)
                    {
                        // Distance from the last sampled point, compared with TOUCH_TOLERANCE.
                        float dx = System.Math.Abs(x - mx);
                        float dy = System.Math.Abs(y - my);

                        if (dx >= TOUCH_TOLERANCE || dy >= TOUCH_TOLERANCE)
                        {
                            // The last sample is the control point and the midpoint is the end, so
                            // consecutive segments join smoothly; from (100,100) to (110,104), the
                            // segment ends at (105,102).
                            DrawPath.QuadTo(mx, my, (x + mx) / 2, (y + my) / 2);

                            SerializablePath.Quad quad = new SerializablePath.Quad(mx, my, (x + mx) / 2, (y + my) / 2);
                            quad.DrawColor = CurrentLineColor;

                            pathInfos.Add(new NewSerializablePath(mx, my, (x + mx) / 2, (y + my) / 2, DrawAction.QUAD, CurrentLineColor));
                            // The sample advances only when a segment is added, so small moves
                            // accumulate until they pass the tolerance.
                            mx = x;
                            my = y;
                        }
                    }
                    break;

                case MotionEventActions.Up:
                    if (x > TextLayoutX && x < TextLayoutX + TextCanvasBitmap.Width && y > TextLayoutY && y < TextLayoutY + TextCanvasBitmap.Height && CurrentDrawMode == DrawMode.Text)
                    {
						if (!IsLabelDrag)
						{
							// A tap on the note without a drag raises OnLabelChange with the
							// current text.
							ChangeLabel();
						}

						IsLabelDrag = false;
                    }
					else 
                    if (CurrentDrawMode == DrawMode.Draw && IsTouchedInside)
                    {
                        // The stroke ends at the last sampled point, not at the lift position, which
                        // may be off the photo.
                        DrawPath.LineTo(mx, my);

                        SerializablePath.Line line = new SerializablePath.Line(mx, my);
                        line.DrawColor = CurrentLineColor;

                        // Recorded so the stroke's end is reproduced when pathInfos is replayed.
                        pathInfos.Add(new NewSerializablePath(mx, my, DrawAction.LINE, CurrentLineColor));

                        // Tekrardan cizilmesini onlemek icin commit ediyoruz
                        DrawCanvas.DrawPath(DrawPath, DrawPaint);
                        // Once the stroke is committed into CanvasBitmap, the live path is cleared
                        // so OnDraw does not draw it twice.
                        DrawPath.Reset();

                        IsTouchedInside = false;
                    }
                    break;

                default:
                    // Other actions return false and cause no redraw.
                    return false;
            }

            Invalidate();
            return true;
        }

		/// <summary>
		/// The sidecar path is the photo directory plus FileNameFullRes plus ".sn".
		/// DeSerializePhoto is async void and is not awaited, so this method clears
		/// CurrentPhotViewModel while loading continues.
		/// </summary>
		public void LoadSNFile()
		{
			Storage storage = new Storage();
			var fileName = System.IO.Path.Combine(storage.PhotoDirectoryPath, $"{CurrentPhotViewModel.FileNameFullRes}{EXT}");
			DeSerializePhoto(fileName);
            CurrentPhotViewModel = null;
		}


		/// <summary>
		/// Text size is 14 scaled by density, i.e. 42 pixels at density 3. The text wraps to the
		/// note bitmap's width minus 2 scaled units, is centred, and sits on a white background at
		/// alpha 127; "Enter text..." is shown when there is no text. TextCanvasBitmap must already
		/// exist.
		/// </summary>
		private void SetCommentLabel()
		{
			float scale = context.Resources.DisplayMetrics.Density;

            TextPaint textPaint = new TextPaint(PaintFlags.AntiAlias)
            {
                Color = CurrentTextColor
            };
            textPaint.TextSize = (int)(14 * scale);
            textPaint.SetShadowLayer(1f, 0f, 1f, Android.Graphics.Color.White);

			TextCanvas = new Canvas(TextCanvasBitmap);
            var measurableWidth = TextCanvas.Width - (int)(2 * scale);

            var text = "Enter text...";
            if (CurrentText != null && CurrentText.Length > 0)
			{
                text = CurrentText;
			}
			
			TextLayout = new DynamicLayout(text, textPaint, measurableWidth, Android.Text.Layout.Alignment.AlignCenter, 1, 0, false);

            var layoutHeight = TextLayout.Height;

			TextCanvas.Save();
			TextCanvas.Translate(TextX, 0);
			
            TextCanvas.DrawColor(new Android.Graphics.Color(255, 255, 255, 127));
            
            TextLayout.Draw(TextCanvas);
			
            TextCanvas.Restore();
		}

		/// <summary>
		/// The old bitmap is recycled, a new blank one of fixed size is created, and the text is
		/// drawn into it, so the note's size never changes with its content.
		/// </summary>
		private void ResetLabel()
		{
			if (TextCanvasBitmap != null)
			{
				TextCanvasBitmap.Recycle();
			}
			TextCanvasBitmap = null;
			TextCanvasBitmap = GetTextBitmap();
			SetCommentLabel();
			Invalidate();
		}

		/// <summary>
		/// Releases the stroke, note and photo bitmaps; afterwards OnDraw shows only white and
		/// touches are refused until a new photo is set. It expects the stroke bitmap and the photo
		/// to exist.
		/// </summary>
		public void Cancel(object sender, EventArgs e)
		{
            if (string.IsNullOrEmpty(CurrentText))
            {
                if (TextCanvasBitmap != null)
                {
                    TextCanvasBitmap.Recycle();
                }
                TextCanvasBitmap = null;
            }

            CanvasBitmap.Recycle();
            CanvasBitmap.Dispose();
            CanvasBitmap = null;

            if (TextCanvasBitmap != null)
            {
                TextCanvasBitmap.Recycle();
                TextCanvasBitmap.Dispose();
            }
            TextCanvasBitmap = null;

            PhotoBitmap.Recycle();
            PhotoBitmap.Dispose();
            PhotoBitmap = null;
        }

        public void Save(object sender, SavePhotoEventArgs args)
        {
            // Does nothing until DeSerializePhoto has finished.
            if (!IsAllResourceLoaded)
            {
                return;
            }

            using (var bytes = new System.IO.MemoryStream())
            {
                // An empty note is removed before capture, so the placeholder text does not appear
                // in the saved image.
                if (string.IsNullOrEmpty(CurrentText))
                {
                    if (TextCanvasBitmap != null)
                    {
                        TextCanvasBitmap.Recycle();
                    }
                    TextCanvasBitmap = null;
                    Invalidate();
                }

                // The drawing cache renders the view through OnDraw into a bitmap; a copy is taken
                // before the cache is disabled and destroyed.
                DrawingCacheEnabled = true;
                BuildDrawingCache();
                Measure(Width, Height);
                Layout(0, 0, Width, Height);

                var bitmap = Bitmap.CreateBitmap(DrawingCache);
                
                DrawingCacheEnabled = false;

                // The capture is stored as a JPEG at quality 100 and then passed to the storage
                // service under the requested file name.
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, bytes);

                var byteImage = bytes.ToArray();

                var storageService = ServiceLocator.Current.Get<IStorageService>();
                storageService.SavePhotoWithFileName(byteImage, args.FileName);

                var storage = DependencyService.Get<IStorage>();
                var sourceFile = System.IO.Path.Combine(storage.PhotoDirectoryPath, args.FileName);

                // The saved file is then given to the image service together with a rescale mode
                // chosen by whether the device is a phone or a tablet.
                var mode = Device.Idiom == TargetIdiom.Phone ? ImageOperationsRescaleMode.PhoneLarge : ImageOperationsRescaleMode.TabletLarge;
                var imageOperations = DependencyService.Get<IImageOperations>();
                imageOperations.Resize(sourceFile, mode);

                DestroyDrawingCache();

                bitmap.Recycle();
                bitmap.Dispose();

                // Must run before PhotoBytes is cleared at the end, because the sidecar stores
                // those bytes.
                SerializePhoto(args.FileName);

                // All bitmaps are released, so the view must be loaded again before further
                // drawing.
                CanvasBitmap.Recycle();
                CanvasBitmap.Dispose();
                CanvasBitmap = null;

				if (TextCanvasBitmap != null)
				{
					TextCanvasBitmap.Recycle();
					TextCanvasBitmap.Dispose();
				}
                TextCanvasBitmap = null;
                
                PhotoBitmap.Recycle();
                PhotoBitmap.Dispose();
                PhotoBitmap = null;
                byteImage = null;
            }

            // A null value skips decoding in the PhotoBytes setter.
            PhotoBytes = null;
        }

        /// <summary>
        /// The sidecar stores the original photo bytes rather than the annotated JPEG, together
        /// with the recorded steps and the note's text, position and colour. The position is in
        /// view coordinates and is restored exactly as stored.
        /// </summary>
        private void SerializePhoto(string fileName)
        {

			SNPhoto snPhoto = new SNPhoto()
			{
				image = PhotoBytes,
				pathInfos = pathInfos,
			};

            string labelText = "";
            if (CurrentText != null && CurrentText.Length > 0)
            {
                labelText = CurrentText;
            }
			snPhoto.commentText = labelText;
			snPhoto.commentTextX = TextLayoutX;
			snPhoto.commentTextY = TextLayoutY;
			snPhoto.commentTextColor = CurrentTextColor;
			snPhoto.writeSNPhotoFile($"{fileName}{EXT}");
		}

		private async void DeSerializePhoto(string fileName)
        {
            using (var snPhoto = SNPhoto.FromFileName(fileName))
            {
                if (snPhoto != null)
                {
                    // Setting PhotoBytes decodes and scales the photo, and ScaleBitmap recentres
                    // the note; the saved note position then overrides that.
                    PhotoBytes = snPhoto.image;

					await System.Threading.Tasks.Task.Delay(300);

                    // The steps are replayed with the same rules as OnSizeChanged and drawn into
                    // DrawCanvas, which must already exist.
                    pathInfos = snPhoto.pathInfos;
					
                    if (snPhoto.commentText != null && snPhoto.commentText.Length > 0)
                    {
					    CurrentText = snPhoto.commentText;
                    }

				    // Setting the colour rebuilds the note when it has text or the view is in text
				    // mode.
				    CurrentTextColor = snPhoto.commentTextColor;
					TextLayoutX = snPhoto.commentTextX;
					TextLayoutY = snPhoto.commentTextY;
				
                    foreach (var pathInfo in pathInfos)

                    {
						if (pathInfo.action == DrawAction.MOVE)
						{
							DrawPath.Reset();
							DrawPath.MoveTo(pathInfo.x, pathInfo.y);
						}
						if (pathInfo.action == DrawAction.QUAD)
						{
							DrawPath.QuadTo(pathInfo.x, pathInfo.y, pathInfo.x1, pathInfo.y1);
						}
						if (pathInfo.action == DrawAction.LINE)
						{
							DrawPath.LineTo(pathInfo.x, pathInfo.y);
						}

						Paint paint = new Paint
						{
							Color = pathInfo.drawColor,
                            AntiAlias = true,
                            StrokeWidth = PenWidth
                        };
						paint.SetStyle(Paint.Style.Stroke);
						paint.StrokeJoin = Paint.Join.Round;
						paint.StrokeCap = Paint.Cap.Round;
						paint.Dither = true;
						paint.SetPathEffect(new CornerPathEffect(10));

						DrawCanvas.DrawPath(DrawPath, paint);

                        CurrentLineColor = pathInfo.drawColor;

                        Invalidate();
                    }
					DrawPath.Reset();

					// The restored colours are reported as Xamarin.Forms colours, with channels
					// 0–255, so listeners can show them.
					if (OnTextColorChange != null)
                    {
                        OnTextColorChange(this, new TextColorChangeEventArgs { TextColor = Xamarin.Forms.Color.FromRgba(CurrentTextColor.R, CurrentTextColor.G, CurrentTextColor.B, CurrentTextColor.A) });
                    }

                    if (OnDrawColorChange != null)
                    {
                        OnDrawColorChange(this, new DrawColorChangeEventArgs { DrawColor = Xamarin.Forms.Color.FromRgba(CurrentLineColor.R, CurrentLineColor.G, CurrentLineColor.B, CurrentLineColor.A) });
                    }
                }
            }

			// The loaded flag is set even when no sidecar was found, so Save works for a photo
			// with no prior edits.
			await System.Threading.Tasks.Task.Delay(50);
			IsAllResourceLoaded = true;
			Invalidate();
        }

		/// <summary>
		/// Scales the photo to fit inside the view while keeping its aspect ratio. A 4000x3000
		/// photo in a 1080x1920 view uses 0.27, which gives 1080x810. The source bitmap is recycled
		/// unless it is the result, and the note is recentred.
		/// </summary>
		private Bitmap ScaleBitmap(Bitmap bm)
		{
			var originalWidth = bm.Width;
			var originalHeight = bm.Height;
			var ratio = System.Math.Min((float)Width / (float)originalWidth, (float)Height / (float)originalHeight);
			var width = (int)System.Math.Round(ratio * originalWidth);
			var height = (int)System.Math.Round(ratio * originalHeight);

			Bitmap scaleBitmap = Bitmap.CreateScaledBitmap(bm, width, height, true);
            // The note is centred against the scaled photo's own size, without the view's centring
            // offsets.
            TextLayoutX = (scaleBitmap.Width - TextCanvasBitmap.Width) >> 1;
            TextLayoutY = (scaleBitmap.Height - TextCanvasBitmap.Height) >> 1;

            // At a ratio of 1 the scaler hands back the same bitmap, which is kept.
            if (scaleBitmap != bm)
            {
                bm.Recycle();
                bm.Dispose();
            }
            bm = null;
            return scaleBitmap;
		}

        /// <summary>
        /// Returns the largest power of two for which half the image, divided by it, still meets or
        /// exceeds the view on both axes. For 4000x6000 into 1080x1920: the halves are 2000 and
        /// 3000, which gives 2; at 4, 1500 &lt; 1920 stops the loop.
        /// </summary>
        private int CalculateInSampleSize(BitmapFactory.Options options)
        {
            int reqHeight = Height;
            int reqWidth = Width;

            int inSampleSize = 1;

            int imageHeight = options.OutHeight;
            int imageWidth = options.OutWidth;

            if (imageHeight > Height || imageWidth > Width)
            {
                int halfHeight = imageHeight / 2;
                int halfWidth = imageWidth / 2;

                while (halfHeight / inSampleSize >= reqHeight && halfWidth / inSampleSize >= reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return inSampleSize;
        }

        /// <summary>
        /// Raises OnLabelChange with the current text if there is a subscriber.
        /// </summary>
        private void ChangeLabel()
		{
            {
                OnLabelChange?.Invoke(this, new LabelEventArgs() { label = CurrentText });
            }
		}

        /// <summary>
        /// Text mode rebuilds the note and asks for a label; draw mode needs no setup.
        /// </summary>
        public void ChangeDrawMode()
        {
            var drawMode = CurrentDrawMode;
            switch (drawMode)
            {
                case DrawMode.Text:
                    ResetLabel();
                    ChangeLabel();
                    break;

                case DrawMode.Draw:
					break;
            }
        }

        public void ClearDraw(object sender, EventArgs args)
        {
            switch (CurrentDrawMode)
            {
                case DrawMode.Draw:
                    // Draw mode fills the stroke bitmap with white, draws the photo into it at the
                    // centred offset, and forgets all recorded steps.
                    DrawCanvas.DrawRGB(255, 255, 255);
                    DrawPath.Reset();

                    DrawCanvas.DrawBitmap(PhotoBitmap, (this.Width - PhotoBitmap.Width) >> 1, (this.Height - PhotoBitmap.Height) >> 1, new Paint());
                    pathInfos.Clear();
                    CanvasPaint = new Paint
                    {
                        Dither = true
                    };
                    break;

                case DrawMode.Text:
                    {
                        // Emptying the text rebuilds the note with the placeholder, and the bitmap
                        // is then swapped for a blank one, so the note shows nothing until the
                        // next ResetLabel.
                        CurrentText = string.Empty;

						TextCanvasBitmap.Recycle();
						TextCanvasBitmap.Dispose();
						TextCanvasBitmap = null;
                        TextCanvasBitmap = GetTextBitmap();
						break;
                    }
            }
            Invalidate();
        }

        /// <summary>
        /// Does both clears at once: strokes and recorded steps, then the note text and bitmap.
        /// </summary>
        public void ClearAll(object sender, EventArgs args)
        {
            DrawCanvas.DrawRGB(255, 255, 255);
            DrawCanvas.DrawBitmap(PhotoBitmap, (this.Width - PhotoBitmap.Width) >> 1, (this.Height - PhotoBitmap.Height) >> 1, new Paint());

            pathInfos.Clear();
            DrawPath.Reset();

            CurrentText = "";
			TextCanvasBitmap.Recycle();
			TextCanvasBitmap.Dispose();
			TextCanvasBitmap = null;
			TextCanvasBitmap = GetTextBitmap();

            Invalidate();
        }

        private Bitmap GetTextBitmap()
        {
			float scale = context.Resources.DisplayMetrics.Density;
			// Density is truncated to an integer before multiplying, so at density 2.625 the note
			// is 360x264 pixels.
			return Bitmap.CreateBitmap(180 * (Int32)scale, (132 * (Int32)scale), Bitmap.Config.Argb8888);
        }

        private void ResizeBitmap()
        {
            // The photo is decoded at full size first, and its shape sets the requested
            // orientation; a square photo requests portrait.
            PhotoBitmap = BitmapFactory.DecodeByteArray(PhotoBytes, 0, PhotoBytes.Length);
            if (PhotoBitmap.Width > PhotoBitmap.Height)
            {
                ((Android.App.Activity)this.context).RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
            }
            else
            {
                ((Android.App.Activity)this.context).RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
            }

            // Scaled to the current view size; a later orientation-driven size change rescales it
            // again in OnSizeChanged.
            PhotoBitmap = ScaleBitmap(PhotoBitmap);

			Invalidate();
        }
    }
}
