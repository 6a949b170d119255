/*
 * Draws a line chart on a SkiaSharp canvas that fills the frame. Each paint pass clears to the
 * background color and spreads the entries of Points evenly across the width, scaling Y between
 * MinValue and MaxValue. It joins neighbouring entries with gradient lines, then draws a dot per
 * entry with an optional category label at the bottom and a value label at the top. All drawing
 * happens in the paint callback set up by the constructor, which reads the public properties at
 * paint time, so changes show on the next repaint. Dispose detaches that callback before the frame
 * is disposed.
 */
using Pelbedor.Core;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelbedor.Components
{
    public class AVChartView3 : AVFrame
    {
        public double MinValue { get; set; }
        public double MaxValue { get; set; }

        private SKCanvasView Canvas { get; set; }

        /// <summary>
        /// Forwards the requested height to the canvas only once the canvas has a renderer; before
        /// that only the frame's own value changes. WidthRequest below follows the same rule.
        /// </summary>
        public int HeightRequest
        {
            get => base.HeightRequest;
            set
            {
                base.HeightRequest = value;
                if(Canvas.Renderer != null) Canvas.HeightRequest = value;
            }
        }

        public int WidthRequest
        {
            get => base.WidthRequest;
            set
            {
                base.WidthRequest = value;
                if (Canvas.Renderer != null) Canvas.WidthRequest = value;
            }
        }

        public new AVColor BackgroundColor { 
            get => base.BackgroundColor;
            set { 
                base.BackgroundColor = value; 
            }
        }

        public bool ShowXAxisValues { get; set; } = true;
		public bool ShowYAxisValues { get; set; } = true;

        /// <summary>
        /// Horizontal placement comes from each entry's index in this list, drawn left to right in
        /// list order.
        /// </summary>
        public List<AVChartEntry> Points { get; set; } = new List<AVChartEntry>();

        public AVChartView3()
        {
            Canvas = new SKCanvasView();
            Content = new AVVerticalStack()
            {
                Canvas
            };

            // Default vertical range; Y values map linearly between these two bounds.
            MinValue = 0;
            MaxValue = 15;

            // Density is read once here and captured by the paint callback, so padding, text size,
            // stroke width and dot radius below all scale with this value.
            var density = Pelbedor.Instance.DensityPixel;
            Canvas.OnPaintSurface = e =>
            {
                SKImageInfo info = e.Info;
                SKSurface surface = e.Surface;
                SKCanvas canvas = surface.Canvas;
                // Clearing comes before the empty check, so an empty chart still shows its
                // background.
                canvas.Clear(BackgroundColor.ToSKColor());

                if (Points.Count == 0) return;

				// Bottom padding grows from 8 to 32 density units when category labels are shown,
				// leaving room for the text drawn near the bottom edge.
				float leftPadding = density * 8;
                float bottomPadding = density * 8;

				if(ShowXAxisValues)
                {
                    bottomPadding = density * 32;
                }

				// At density 1, width 400 and five points: (400 - 16) / 4 = 96, so dots sit at x =
				// 8, 104, 200, 296 and 392 before the label shift. Math.Max keeps the divisor at 1
				// for a single point.
				double xSpacing = (info.Width - leftPadding * 2) / Math.Max(1, Points.Count - 1);
                // With height 200, bottom padding 32 and the default range 0 to 15, ySpacing is
                // 136 / 15. Y = 0 then lands at y = 168 and Y = 15 at y = 32, so the same padding
                // is kept at top and bottom.
                double ySpacing = (info.Height - bottomPadding * 2) / (MaxValue - MinValue);

                //compute text labels widths
                float textsOffset = 0;

                // textsOffset becomes the widest category or value label at the label text size.
                // The first and last dots are moved inward by half of it, so centred labels at the
                // ends stay inside the canvas.
                if(ShowXAxisValues || ShowYAxisValues)
                {
                    using SKPaint paint = new SKPaint
                    {
                        TextSize = density * 16,
                        IsAntialias = true
                    };

                    foreach (var point in Points)
                    {
                        if (ShowXAxisValues && point.Label != null)
                        {
                            var w = paint.MeasureText(point.Label);
                            textsOffset = Math.Max(textsOffset, w);
                        }

						if (ShowYAxisValues && point.ValueLabel != null)
						{
							var w = paint.MeasureText(point.ValueLabel.ToString());
							textsOffset = Math.Max(textsOffset, w);
						}
					}
                }

                // Each segment's gradient starts at the previous entry's color, carried forward in
                // this variable after every segment.
                SKColor prevXColor = Points[0].Color.ToSKColor();

                // First pass draws only the connecting lines, from the second entry on, so the
                // dots drawn in the second pass cover the joints.
                for (int i = 0; i < Points.Count; i++)
                {
                    var point = Points[i];

                    double x = i * xSpacing + leftPadding;
                    // Screen y grows downward, so the scaled value is subtracted from the height;
                    // values outside the range map outside the padded band.
                    double y = info.Height - (point.Y - MinValue) * ySpacing - bottomPadding;

                    // Same end-point shift as measured above; it is repeated for the previous
                    // point and in the dot pass so all three agree on positions.
                    if (i == 0)
                    {
                        x += textsOffset/2;
                    } else if (i == Points.Count - 1)
                    {
                        x -= textsOffset/2;
                    }


                    if (i > 0)
                    {
                        var prevPoint = Points[i - 1];
                        double prevX = (i - 1) * xSpacing + leftPadding;
                        double prevY = info.Height - (prevPoint.Y - MinValue) * ySpacing - bottomPadding;
                        if (i - 1 == 0)
                        {
                            prevX += textsOffset / 2;
                        } else if (i - 1 == Points.Count-1)
						{
							prevX -= textsOffset / 2;
						}

                        using SKPaint paint = new SKPaint
                        {
                            Shader = SKShader.CreateLinearGradient(
                                            new SKPoint((float)prevX, (float)prevY),
                                            new SKPoint((float)x, (float)y),
                                            new SKColor[] { prevXColor, point.Color.ToSKColor() }, // Gradient colors
                                            null, // Gradient positions
                                            SKShaderTileMode.Clamp
                            ),
                            StrokeWidth = density * 2,
                            IsAntialias = true
                        };

                        canvas.DrawLine((float)prevX, (float)prevY, (float)x, (float)y, paint);
                        prevXColor = point.Color.ToSKColor();
                    }
                }

                // Second pass: a dot of radius 5 density units in the entry's color, then its
                // labels.
                for (int i = 0; i < Points.Count; i++)
                {
                    var point = Points[i];

                    double x = i * xSpacing + leftPadding;
                    double y = info.Height - (point.Y - MinValue) * ySpacing - bottomPadding;

                    if (i == 0)
                    {
                        x += textsOffset/2;
                    }
                    else if (i == Points.Count - 1)
                    {
                        x -= textsOffset/2;
                    }

                    using SKPaint pointPaint = new SKPaint
                    {
                        Color = point.Color.ToSKColor(),
                        StrokeWidth = density * 2,
                        IsAntialias = true
                    };
                    double tx = x;
                    // A lone entry is centred horizontally instead of taking the padded left
                    // position.
                    if (Points.Count == 1)
                    {
                        tx = info.Width / 2f;
                    }

                    canvas.DrawCircle((float)tx, (float)y, density * 5, pointPaint);

                    if(ShowXAxisValues && point.Label != null)
                    {
                        using SKPaint textPaint = new SKPaint
                        {
                            Color = Points[i].ColorX.ToSKColor(),
                            TextSize = density * 16,
                            IsAntialias = true,
                            TextAlign = SKTextAlign.Center
                        };

                        // Category labels are centred under the dot, with their baseline 4 density
                        // units above the bottom edge, in the entry's ColorX.
                        canvas.DrawText(point.Label, (float)tx, info.Height - density * 4, textPaint);
                    }

					// Value labels are centred on the dot's x with a fixed baseline 20 density
					// units from the top, not at the dot's height.
					if (ShowYAxisValues)
					{
						using SKPaint textPaint = new SKPaint
						{
							Color = Points[i].ValueLabelColor.ToSKColor(),
							TextSize = density * 16,
							IsAntialias = true,
							TextAlign = SKTextAlign.Center
						};

						if (point.ValueLabel != null)
						{
							canvas.DrawText(point.ValueLabel.ToString(), (float)tx, density * 20, textPaint);
						}
					}
				}


            };
        }

        public override void Dispose()
        {
            // Returns without disposing when IsDisposable is false. Otherwise the paint callback
            // is cleared first so the canvas no longer calls into this chart.
            if (!IsDisposable) return;


            Canvas.OnPaintSurface = null;
            base.Dispose();
        }

        protected override void OnSizeAllocated(double height, double width)
        {
            base.OnSizeAllocated(height, width);
        }

        /// <summary>
        /// One data point: Y is the plotted value, Label the bottom text and ValueLabel the top
        /// text, while Color sets the dot and the line ending at it. The three colors take the
        /// theme's light text color when the entry is created, and Y comes from a long, so the
        /// constructor takes whole numbers only.
        /// </summary>
        public class AVChartEntry
        {
            public double X { get; set; }
            public double Y { get; set; }
            public string Label { get; set; }
            public string ValueLabel { get; set; }
            public AVColor Color { get; set; } = Pelbedor.Instance.Theme.LightTextColor;
			public AVColor ColorX { get; set; } = Pelbedor.Instance.Theme.LightTextColor;
			public AVColor ValueLabelColor { get; set; } = Pelbedor.Instance.Theme.LightTextColor;
			public AVChartEntry(int x, long y)
            {
                X = x;
                Y = y;
            }
        }
    }

}
