/*
 * Draws a circular progress indicator with a percentage number and an optional description
 * centered over it. The nested RadialProgressBar paints on a Skia canvas: a full ring in
 * OutsideColor, then an arc in InsideColor. The arc starts at the top and sweeps Percent times 360
 * degrees. Each of its property setters calls Refresh, so any change repaints. The outer class
 * keeps the ring and both labels in step. SetPercent turns a 0–100 integer into the ring's 0–1
 * fraction plus the label text, and the size methods resize the view, the ring and the fonts
 * together.
 */
using Pelbedor.Core;
using SkiaSharp;

namespace Pelbedor.Components
{
    /// <summary>
    /// A component that represents a progress bar circular.
    /// </summary>
    public class AVProgressRing                         : AVConstraintLayout
    {
        /// <summary>
        /// Mirrors TextLabel visibility. SetDescription, SetSmall, SetSimple and SetSize also
        /// change it.
        /// </summary>
        public bool IsTextVisible
        {
            get
            {
                return TextLabel.IsVisible;
            }
            set
            {
                TextLabel.IsVisible = value;
            }
        }

        /// <summary>
        /// The component that represent the ring.
        /// </summary>
        private RadialProgressBar                       RadialRing          { get; set; }

        /// <summary>
        /// The label that represents the percentage.
        /// </summary>
        public AVLabel                                  NumberLabel         { get; set; }

        /// <summary>
        /// The label that represents the text description under the number.
        /// </summary>
        private AVLabel                                 TextLabel           { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public AVProgressRing()
        {
            // V holds only the ring and V2 the two labels. Both get the same center constraints
            // below, so the text sits inside the ring.
            var V                                       = new AVVerticalStack(Distribution.Fill); 
            // Zero spacing keeps the description directly under the number.
            var V2                                      = new AVVerticalStack(Distribution.Fill)
                                                        {
                                                            Spacing                             = 0
                                                        };
            HeightRequest                               = 60;
            WidthRequest                                = 60;
            // Constructed with size 64 but requested at 60 by 60; the drawing uses the requested
            // width and height.
            RadialRing                                  = new RadialProgressBar(64)
                                                        { 
                                                            Thickness                           = 5,
                                                            HeightRequest                       = 60,
                                                            WidthRequest                        = 60,
                                                            OutsideColor                        = Pelbedor.Instance.Theme.ProgressBarColor
                                                        };
            V.Add(RadialRing);

            NumberLabel                                 = new AVLabel(TextStyle.Title3)
                                                        { 
                                                            FontSize                            = 20,
                                                            Alignment                           = Alignment.Center
                                                        };
            TextLabel                                   = new AVLabel(TextStyle.Small)
                                                        { 
                                                            FontSize                            = 10,
                                                            Alignment                           = Alignment.Center 
                                                        };
            V2.Add(NumberLabel);
            V2.Add(TextLabel);

            Add(V);
            Add(V2);

            Constraint(V,                               AVConstraints.CenterXToCenterX, AVConstraints.CenterYToCenterY);
            Constraint(V2,                              AVConstraints.CenterXToCenterX, AVConstraints.CenterYToCenterY);
        }

        /// <summary>
        /// Sets the percent, reduces the size and removes the description.
        /// </summary>
        public void SetSmall()
        {
            // Shrinks to 45 with a 4-unit stroke and shows the description at font size 8.
            HeightRequest   = 45;
            WidthRequest    = 45;

            RadialRing.Size = 45;
            RadialRing.WidthRequest = 45;
            RadialRing.HeightRequest = 45;
            RadialRing.Thickness = 4;

            NumberLabel.FontSize = 16;
            TextLabel.FontSize = 8;
            TextLabel.IsVisible = true;
        }

        /// <summary>
        /// Smallest preset: 30 units, a 3-unit stroke and no description.
        /// </summary>
        public void SetSimple()
        {
            HeightRequest       = 30;
            WidthRequest        = 30;

            RadialRing.Size     = 30;
            RadialRing.WidthRequest = 30;
            RadialRing.HeightRequest = 30;
            RadialRing.Thickness = 3;

            NumberLabel.FontSize = 12;
            TextLabel.IsVisible = false;
        }

        /// <summary>
        /// Derives everything from one number with integer division. Size 60 gives thickness 6 and
        /// font 20; size 25 gives thickness 2 and font 8; below 10 the stroke becomes 0. The
        /// description is hidden.
        /// </summary>
        public void SetSize(int size)
        {
            HeightRequest       = size;
            WidthRequest        = size;

            RadialRing.Size     = size;
            RadialRing.WidthRequest = size;
            RadialRing.HeightRequest = size;
            RadialRing.Thickness = size / 10;

            NumberLabel.FontSize = size / 3;
            TextLabel.IsVisible = false;
        }

        /// <summary>
        /// Sets the ring percentage.
        /// </summary>
        public void SetPercent(int percent, string description, bool animated = false, AVPage? onPageAppearing = null, AVColor progressColor = null)
        {
            // Sets the ring first, then the description. A null description hides TextLabel.
            SetPercent(percent, animated, onPageAppearing, progressColor);
            SetDescription(description);
        }

        /// <summary>
        /// Sets the percentage text.
        /// </summary>
        public void SetNumber(string text, int size = 0)
        {
            NumberLabel.Text    = text;

            // A size of 0 keeps the current font size.
            if (size != 0)
                NumberLabel.FontSize = size;
        }

        /// <summary>
        /// Sets the ring percentage.
        /// </summary>
        public void SetPercent(int percent, bool animated = false, AVPage? onPageAppearing = null, AVColor progressColor = null)
        {
            // The animation starts from the ring's current fraction, so each call continues from
            // where the last one left the ring.
            double currentPercent   = RadialRing.Percent;
            // Maps 0–100 to 0–1, so 75 becomes 0.75, a three-quarter arc.
            var targetPercent       = percent / 100f;

            // The number text jumps to the final value at once, even when the ring animates.
            NumberLabel.Text    = percent.ToString();

            if (animated)
            {
                // Each animation step receives the current fraction v. It sets the color for that
                // fraction first, then the sweep.
                AVAnimation.Animate(this,
                (v) =>
                {
                    if (progressColor == null)
                    {
                        // Without an explicit color, the color comes from ColorFromGradient over
                        // theme ColorScale entries 4, 3, 2 and 1 at stops 0, 0.5, 0.75 and 1.
                        RadialRing.InsideColor = Pelbedor.Instance.ColorFromGradient((float)v, [Pelbedor.Instance.Theme.ColorScale[4], Pelbedor.Instance.Theme.ColorScale[3], Pelbedor.Instance.Theme.ColorScale[2], Pelbedor.Instance.Theme.ColorScale[1]], [0, 0.5f, 0.75f, 1]);
                    }
                    else
                    {
                        RadialRing.InsideColor = progressColor;
                    }

                    RadialRing.Percent = (float)v;
                }, currentPercent, targetPercent);
            }
            else
            {
                if (progressColor == null)
                {
                    // Same gradient inputs as the animated path, evaluated once at the target
                    // fraction.
                    RadialRing.InsideColor = Pelbedor.Instance.ColorFromGradient((float)targetPercent, [Pelbedor.Instance.Theme.ColorScale[4], Pelbedor.Instance.Theme.ColorScale[3], Pelbedor.Instance.Theme.ColorScale[2], Pelbedor.Instance.Theme.ColorScale[1]], [0, 0.5f, 0.75f, 1]);
                }
                else
                {
                    RadialRing.InsideColor = progressColor;
                }
                RadialRing.Percent  = targetPercent;
            }
        }

        public void SetTextColor(AVColor color)
        {
            // Both labels share one color.
            NumberLabel.TextColor = color;
            TextLabel.TextColor = color;
        }

        /// <summary>
        /// Sets the description text.
        /// </summary>
        public void SetDescription(string description)
        {
            // Null hides the description. An empty string keeps the label visible with no text.
            if (description == null)
            {
                TextLabel.IsVisible             = false;
            }
            else
            {
                TextLabel.IsVisible             = true;
                TextLabel.Text                  = description;
            }
        }

        /// <summary>
        /// Skia canvas view that draws the ring. Each property setter stores the value and calls
        /// Refresh to queue a repaint.
        /// </summary>
        public class RadialProgressBar                  : SKCanvasView
        {
            public float Percent
            {
                get
                {
                    return _Percent;
                }
                set
                {
                    _Percent = value;
                    Refresh();
                }
            }

            /// <summary>
            /// Size triggers a repaint, but drawing reads WidthRequest and HeightRequest. That is
            /// why the outer class sets all three together.
            /// </summary>
            public int Size
            {
                get
                {
                    return _Size;
                }
                set
                {
                    _Size = value;
                    Refresh();
                }
            }

            public int Thickness
            {
                get
                {
                    return _Thickness;
                }
                set
                {
                    _Thickness = value;
                    Refresh();
                }
            }

            public AVColor OutsideColor
            {
                get
                {
                    return _OutsideColor;
                }
                set
                {
                    _OutsideColor       = value;
                    Refresh();
                }
            }

            public AVColor InsideColor
            {
                get
                {
                    return _InsideColor;
                }
                set
                {
                    _InsideColor        = value;
                    Refresh();
                }
            }

            private float                   _Percent;
            private int                     _Size;
            /// <summary>
            /// Defaults until the owner sets them: a 5-unit stroke, the theme light text color for
            /// the track and red for the arc.
            /// </summary>
            private int                     _Thickness      = 5;
            private AVColor                 _OutsideColor   = Pelbedor.Instance.Theme.LightTextColor;
            private AVColor                 _InsideColor    = AVColors.Red;

            public RadialProgressBar(int size = 64)
            {
                // The backing field is written directly, so no repaint is queued during
                // construction.
                _Size       = size;
                WidthRequest = size;
                HeightRequest = size;
                BackgroundColor = AVColors.Transparent;

                OnPaintSurface = OnCanvasViewPaintSurface;
            }

            public void Refresh()
            {
                // Marks the canvas dirty; the next paint pass calls OnCanvasViewPaintSurface.
                InvalidateSurface();
            }

            private void OnCanvasViewPaintSurface(SKPaintSurfaceEventArgs args)
            {
                SKSurface surface           = args.Surface;
                SKCanvas canvas             = surface.Canvas;

                // The surface is cleared before drawing on every platform except Windows.
                if (Pelbedor.Instance.Platform != Platform.Windows)
                    canvas.Clear();

                var density                 = Pelbedor.Instance.DensityPixel;

                // Thickness and bounds are in layout units and are multiplied by the device
                // density to get pixels.
                var thickness               = Thickness * density;
                var halfThickness           = thickness / 2;

                // The oval is inset by half the stroke so the stroke stays inside the canvas. At
                // 60 units, density 3 and thickness 5, the stroke is 15 px and the rect runs from
                // 7.5 to 172.5.
                SKRect oval                 = new SKRect(halfThickness, halfThickness, WidthRequest * density - halfThickness, HeightRequest * density - halfThickness);
                // A fraction of 0.25 gives 90 degrees.
                var angle                   = Percent * 360;

                SKPaint paint               = new SKPaint
                {
                    Style                   = SKPaintStyle.Stroke,
                    StrokeWidth             = thickness,
                    Color                   = OutsideColor.ToSKColor(),
                    IsAntialias             = true,
                };

                SKPaint paintProgress       = new SKPaint
                {
                    Style                   = SKPaintStyle.Stroke,
                    StrokeWidth             = thickness,
                    Color                   = InsideColor.ToSKColor(),
                    IsAntialias             = true,
                };

                // The full track is drawn first so the progress arc paints over it.
                canvas.DrawOval(oval, paint);

                using (SKPath path = new SKPath())
                {
                    // Start angle -90 is the top of the oval. With Skia's y axis pointing down, a
                    // positive sweep runs clockwise.
                    path.AddArc(oval, -90, angle);
                    canvas.DrawPath(path, paintProgress);
                }
            }
        }
    }
}
