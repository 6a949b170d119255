/*
 * Chart building blocks. ChartSymbol draws a marker of a chosen shape centred on a point,
 * optionally with a smaller inner shape in a second paint, or a picture loaded from an image path.
 * ChartScale holds a min–max pair, and AxisMark and AxisLine describe gridline marks and how they
 * are drawn. PercentageFormatter turns numbers into percent text. Symbol sizes arrive in
 * density-independent units and are multiplied by the platform density inside Draw.
 */
using SkiaSharp;
using System;

namespace Pelbedor.Components
{
    public partial record ChartSymbol
    {
        public bool HasStroke { get; set; }

        public string? Path { get; set; }

        public ChartSymbolType Type { get; set; }

        /// <summary>
        /// Shape symbol constructor; Path stays null, so an Image symbol built this way draws
        /// nothing.
        /// </summary>
        public ChartSymbol(ChartSymbolType type, bool hasStroke = false)
        {
            Type = type;
            HasStroke = hasStroke;
        }

        /// <summary>
        /// Image symbol constructor: Path is the image location handed to the factory in
        /// GetPicture, and HasStroke is always false here.
        /// </summary>
        public ChartSymbol(ChartSymbolType type, string path)
        {
            Type = type;
            Path = path;
            HasStroke = false;
        }

        /// <summary>
        /// Draws centred on (x, y). When innerPaint is given, the inner shape is half the outer
        /// size for circle, square, triangle and diamond, and 0.8 of it for the plus. Star and
        /// RoundedSquare go to their singleton drawers with the size already multiplied by density.
        /// </summary>
        public virtual void Draw(SKCanvas canvas, float x, float y, float size, SKPaint paint, SKPaint? innerPaint)
        {
            var density = Pelbedor.Instance.DensityPixel;
            if (Type == ChartSymbolType.Circle)
            {
                // Radius is half the scaled size: size 10 at density 2 gives an outer radius of 10
                // and an inner radius of 5.
                canvas.DrawCircle(x, y, (size * density) / 2, paint);

                if (innerPaint != null)
                {
                    canvas.DrawCircle(x, y, ((size * 0.5f) * density) / 2, innerPaint);
                }
            }
            else if (Type == ChartSymbolType.Square)
            {
                // Corners are rounded by a quarter of the half size; the inner square has square
                // corners.
                var halfSize = (size * density) / 2;
                var radios = halfSize * 0.25f;
                var rect = new SKRect(x - halfSize, y - halfSize, x + halfSize, y + halfSize);
                canvas.DrawRoundRect(rect, radios, radios, paint);

                if (innerPaint != null)
                {
                    size = size * 0.5f;
                    halfSize = (size * density) / 2;
                    radios = 0;
                    rect = new SKRect(x - halfSize, y - halfSize, x + halfSize, y + halfSize);
                    canvas.DrawRoundRect(rect, radios, radios, innerPaint);
                }
            }
            else if (Type == ChartSymbolType.Triangle)
            {
                var radios = (size * density) / 2;
                using var path = new SKPath();
                SKPoint top = new SKPoint(x, y - radios);
                SKPoint topLeft = new SKPoint(x - radios, y + radios);
                SKPoint topRight = new SKPoint(x + radios, y + radios);

                // Each QuadTo uses its own start point as control point, so the edges come out
                // straight, with the apex at y - r and the base corners at y + r.
                path.MoveTo(top);
                path.QuadTo(top.X, top.Y, topLeft.X, topLeft.Y);
                path.LineTo(topRight);
                path.QuadTo(topRight.X, topRight.Y, top.X, top.Y);

                path.Close();
                canvas.DrawPath(path, paint);

                if (innerPaint != null)
                {
                    radios = ((size * 0.5f) * density) / 2;
                    // The inner triangle moves down by half its own half size. At size 10 and
                    // density 1, the outer apex is at y - 5 and its base at y + 5, while the inner
                    // apex is at y - 1.25 and its base at y + 3.75.
                    var sizeRest = radios * 0.5f;

                    path.Reset();
                    top = new SKPoint(x, y - radios + sizeRest);
                    topLeft = new SKPoint(x - radios, y + radios + sizeRest);
                    topRight = new SKPoint(x + radios, y + radios + sizeRest);

                    path.MoveTo(top);
                    path.QuadTo(top.X, top.Y, topLeft.X, topLeft.Y);
                    path.LineTo(topRight);
                    path.QuadTo(topRight.X, topRight.Y, top.X, top.Y);

                    path.Close();
                    canvas.DrawPath(path, innerPaint);
                }
            }
            else if (Type == ChartSymbolType.Diamond)
            {
                // Diamond vertices sit half the scaled size from the centre along each axis.
                var radios = (size * density) / 2;
                SKPoint top = new SKPoint(x, y - radios);
                SKPoint left = new SKPoint(x - radios, y);
                SKPoint bottom = new SKPoint(x, y + radios);
                SKPoint right = new SKPoint(x + radios, y);

                using var path = new SKPath();
                path.MoveTo(top);
                path.LineTo(left);
                path.LineTo(bottom);
                path.LineTo(right);
                path.Close();
                canvas.DrawPath(path, paint);

                if (innerPaint != null)
                {
                    radios = ((size * 0.5f) * density) / 2;
                    top = new SKPoint(x, y - radios);
                    left = new SKPoint(x - radios, y);
                    bottom = new SKPoint(x, y + radios);
                    right = new SKPoint(x + radios, y);

                    path.Reset();
                    path.MoveTo(top);
                    path.LineTo(left);
                    path.LineTo(bottom);
                    path.LineTo(right);
                    path.Close();
                    canvas.DrawPath(path, innerPaint);
                }
            }
            else if (Type == ChartSymbolType.Plus)
            {
                // This switches the caller's paint to stroke mode, and it stays so after the call.
                // Stroke width uses size without density while arm length uses it: size 10 at
                // density 2 gives width 3 and arms 10 long on each side.
                paint.Style = SKPaintStyle.Stroke;
                paint.StrokeWidth = size * 0.3f;
                var len = (size * density) / 2;

                using var path = new SKPath();
                path.MoveTo(x - len, y);
                path.LineTo(x + len, y);

                path.MoveTo(x, y - len);
                path.LineTo(x, y + len);

                canvas.DrawPath(path, paint);

                if (innerPaint != null)
                {
                    // The inner plus uses 0.8 of the size, with stroke width 0.15 of that reduced
                    // size, so size 10 gives width 1.2.
                    size = size * 0.8f;
                    innerPaint.Style = SKPaintStyle.Stroke;
                    innerPaint.StrokeWidth = size * 0.15f;
                    len = (size * density) / 2;

                    path.Reset();
                    path.MoveTo(x - len, y);
                    path.LineTo(x + len, y);

                    path.MoveTo(x, y - len);
                    path.LineTo(x, y + len);

                    canvas.DrawPath(path, innerPaint);
                }
            }
            else if (Type == ChartSymbolType.Star)
            {
                ChartStarSymbol.Instance.Draw(canvas, x, y, size * density, paint, innerPaint);
            }
            else if (Type == ChartSymbolType.RoundedSquare)
            {
                RoundedSquare.Instance.Draw(canvas, x, y, size * density, paint, innerPaint);
            }
            else if (Type == ChartSymbolType.Image)
            {
                // An Image symbol without a path draws nothing.
                if (Path == null) return;

                // The picture is fitted into a square of the scaled size, and its top-left is
                // moved back by half that size so it is centred on (x, y). It is disposed after
                // drawing, so each call builds it again.
                var scaledSize = (size * density) / 2;
                using var picture = GetPicture(Path, size * density);
                if (picture != null)
                {
                    canvas.DrawPicture(picture, x - scaledSize, y - scaledSize);
                }
            }
        }

        /// <summary>
        /// Returns a picture of the image fitted into a size-by-size square with its aspect ratio
        /// kept. It returns null when the factory gives no path, no bitmap is obtained, or any
        /// exception is thrown along the way.
        /// </summary>
        private SKPicture? GetPicture(string path, float size)
        {
            var data = Pelbedor.Instance.Factory.GetSkiaImagePath(path);
            if (data != null)
            {
                var isLocalDevice = data.Value.IsLocalDevice;
                var data1 = data.Value.Path;
                try
                {
                    SKBitmap? bitmap = null;

                    // Local device paths are read from the URI's unescaped absolute path; other
                    // paths are fetched through the factory.
                    if (isLocalDevice)
                    {
                        bitmap = SKBitmap.Decode(Uri.UnescapeDataString(data1.AbsolutePath));
                    }
                    else
                    {
                        bitmap = Pelbedor.Instance.Factory.GetSkiaBitmap(data1);
                    }

                    using (bitmap)
                    {
                        if (bitmap != null)
                        {
                            var imageRatio = (float)bitmap.Width / bitmap.Height;

                            float iw, sw, sh, ih, wh;
                            // The longer side is scaled to size and the other follows the aspect
                            // ratio: with size 40, a 200 × 100 bitmap draws at 40 × 20 and a 100 ×
                            // 200 one at 20 × 40.
                            if (bitmap.Width >= bitmap.Height)
                            {
                                //larger width
                                var width = size / bitmap.Width;
                                iw = bitmap.Width * width * 1f;
                                sw = bitmap.Width * width;

                                sh = sw / imageRatio;
                                ih = bitmap.Width * width * 1f / imageRatio;
                            }
                            else
                            {
                                //larger height
                                var height = size / bitmap.Height;
                                sh = bitmap.Height * height * 1f;//y all
                                ih = bitmap.Height * height * 1f;
                                sw = bitmap.Height * height * 1f * imageRatio;//x all

                                iw = bitmap.Height * height * 1f * imageRatio;
                            }


                            // sw and wh become the left and top offsets that centre the fitted
                            // image in the square: for 200 × 100 and size 40, sw = 0 and wh = 10,
                            // giving the rect (0, 10, 40, 30).
                            wh = (size - sh) / 2;
                            sw = (size - sw) / 2;

                            // Recording bounds are the bitmap's own pixel size, while the bitmap
                            // is drawn into the fitted rect.
                            using (var recorder = new SKPictureRecorder())
                            using (var imgCanvas = recorder.BeginRecording(new SKRectI(0, 0, bitmap.Width, bitmap.Height)))
                            using (var paint = new SKPaint())
                            {
                                paint.FilterQuality = SKFilterQuality.High;
                                paint.ColorFilter = null;
                                imgCanvas.DrawBitmap(bitmap, new SKRect(sw, wh, sw + iw, wh + ih), paint);

                                return recorder.EndRecording();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Plain min–max pair with float bounds; the constructor does not check that min is below max.
    /// </summary>
    public class ChartScale
    {
        public ChartScale() { }

        public ChartScale(float min, float max)
        {
            Min = min;
            Max = max;
        }

        public float Min { get; set; }
        public float Max { get; set; }
    }

    /// <summary>
    /// Represents an axis mark definition
    /// </summary>
    public class AxisMark
    {
        /// <summary>
        /// The gridline calculation type
        /// </summary>
        public AxisMarkType Type {  get; set; }
        /// <summary>
        /// Optional formatter for the mark's value labels; each of the three constructors accepts
        /// null here.
        /// </summary>
        public IFormatter? Format {  get; set; }
        /// <summary>
        /// The gridline count of marks of type Values; automatic marks compute theirs from the data
        /// range.
        /// </summary>
        public int Count {  get; set; }
        /// <summary>
        /// Custom gridlines values
        /// </summary>
        public double[]? Values {  get; set; }

        /// <summary>
        /// Determines if the annotation labels will be displayed or not
        /// </summary>
        public bool ShowValueLabel {  get; set; }

        /// <summary>
        /// Represents how the gridlines will be draw
        /// </summary>
        public AxisLine Line { get; set; } 

        public AxisMark(int values, IFormatter? format = null, AxisLine? line = null, bool showValueLabel = true)
        {
            Type = AxisMarkType.Values;
            Count = values;
            Format = format;
            ShowValueLabel = showValueLabel;
            Line= line ?? new AxisLine(AxisLineType.Line, 0.5f);
        }

        /// <summary>
        /// Count is taken from the array length, so an empty array gives zero marks.
        /// </summary>
        public AxisMark(double[] values, IFormatter? format = null, AxisLine? line = null, bool showValueLabel = true)
        {
            Type = AxisMarkType.Values;
            Count = values.Length;
            Values = values;
            Format = format;
            ShowValueLabel = showValueLabel;
            Line = line ?? new AxisLine(AxisLineType.Line, 0.5f);
        }

        /// <summary>
        /// Automatic mark: Count stays 0 and Values stays null. Unlike the other two constructors,
        /// showValueLabel is the first parameter here.
        /// </summary>
        public AxisMark( bool showValueLabel = true, AxisLine? line = null)
        {
            Type = AxisMarkType.Automatic;
            ShowValueLabel = showValueLabel;
            Line = line ?? new AxisLine(AxisLineType.Line, 0.5f);
        }
    }

    /// <summary>
    /// Style and width of the gridlines drawn for a mark, defaulting to Line and 0.5.
    /// </summary>
    public class AxisLine
    {
        public AxisLineType Type { get; set; }

        public float LineWidth { get; set; }

        public AxisLine(AxisLineType type = AxisLineType.Line, float lineWidth = 0.5f)
        {
            Type = type;
            LineWidth = lineWidth;
        }
    }

    public class PercentageFormatter : IFormatter
    {
        private readonly double scale;

        /// <summary>
        /// The value is divided by scale before formatting; a zero or negative scale throws
        /// ArgumentException.
        /// </summary>
        public PercentageFormatter(double scale = 1.0)
        {
            if (scale <= 0) throw new ArgumentException("Scale must be a positive number.");
            this.scale = scale;
        }

        /// <summary>
        /// Formats value / scale with at most two decimals and a "%" suffix in invariant culture: 7
        /// with scale 2 gives "3.5%", and 0.25 with scale 1 gives "0.25%". A string that does not
        /// parse, such as "abc", comes back unchanged, and null gives an empty string.
        /// </summary>
        public string Format(object? value)
        {
            if (value is IConvertible convertible)
            {
                try
                {
                    double result = convertible.ToDouble(System.Globalization.CultureInfo.InvariantCulture);
                    var val = (result / scale);
                    return val.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "%";
                }
                catch (Exception e) when (e is InvalidCastException || e is FormatException)
                {
                    return value?.ToString() ?? "";
                }
            }
            else
            {
                return value?.ToString() ?? "";
            }
        }
    }
}
