/*
 * Models an RGBA colour that also caches hue, saturation and lightness in both HSL and HSV form,
 * each scaled to 0–255. Constructors take channels, a blend of two colours, a copy or an HTML
 * colour string, and every one of them computes the cached values from RGB. Contrast helpers turn
 * RGB into relative luminance and a contrast ratio. The colour-choosing methods compare that ratio
 * against thresholds and fall back to a background's text colour or to the shared AVColors
 * palette. The luminosity methods rebuild RGB from the cached HSL through ConvertToRgb and return
 * new instances.
 */
using System;
using System.Drawing;

namespace Pelbedor.Core
{
    /// <summary>
    /// The debugger shows the #RRGGBB string, which leaves out alpha.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{GetHexString()}")]
    public class AVColor
    {
        public int Red { get; }
        public int Green { get; }
        public int Blue { get; }

        public int Alpha { get; }

        /// <summary>
        /// Settable, unlike most members, but setting it does not change Red, Green or Blue; it
        /// only affects later luminosity methods, which rebuild RGB from it.
        /// </summary>
        public int LuminosityHue { get; set; }
        public int LuminositySaturation { get; }
        public int Luminosity { get; }

        /// <summary>
        /// Settable like LuminosityHue; no method in this class reads it back after construction.
        /// </summary>
        public int ValueHue { get; set; }
        public int ValueSaturation { get; }
        public int Value { get; }

        /// <summary>
        /// Channels above 255 are capped at 255; values below zero are kept as given.
        /// </summary>
        public AVColor(int red, int green, int blue, int alpha = 255)
        {
            Red = Math.Min(255, red);
            Green = Math.Min(255, green);
            Blue = Math.Min(255, blue);
            Alpha = Math.Min(255, alpha);
            // Pure black skips both conversions and gets all-zero HSL and HSV; alpha plays no part
            // in this check.
            if (red == 0 && green == 0 && blue == 0)
            {
                LuminosityHue = 0;
                LuminositySaturation = 0;
                Luminosity = 0;

                ValueHue = 0;
                ValueSaturation = 0;
                Value = 0;
            }
            else
            {
                var colorVal = ConvertToHsl(red, green, blue);
                LuminosityHue = colorVal[0];
                LuminositySaturation = colorVal[1];
                Luminosity = colorVal[2];

                var colors = ConvertToHSV(red, green, blue);

                ValueHue = colors[0];
                ValueSaturation = colors[1];
                Value = colors[2];
            }
        }

        /// <summary>
        /// Interpolates each channel, alpha included, linearly: percentage 0 gives currentColor and
        /// 1 gives targetColor. For example, red 100 to 200 at 0.25 gives 100 + 0.25 × 100 = 125.
        /// Convert.ToInt32 rounds half to even, and a percentage outside 0–1 extrapolates; results
        /// above 255 are capped by the main constructor.
        /// </summary>
        public AVColor(
            AVColor currentColor,
            AVColor targetColor,
            float percentage)
            : this(
                  Convert.ToInt32(currentColor.Red + (percentage) * (targetColor.Red - currentColor.Red)),
                Convert.ToInt32(currentColor.Green + (percentage) * (targetColor.Green - currentColor.Green)),
                Convert.ToInt32(currentColor.Blue + (percentage) * (targetColor.Blue - currentColor.Blue)),
                Convert.ToInt32(currentColor.Alpha + (percentage) * (targetColor.Alpha - currentColor.Alpha)))
        {
        }
        /// <summary>
        /// HSL and HSV are recomputed from the channels, so a LuminosityHue or ValueHue that was
        /// changed on the source is not carried over.
        /// </summary>
        public AVColor(AVColor color) : this(color.Red, color.Green, color.Blue, color.Alpha) { }

        /// <summary>
        /// Any string for which ColorTranslator.FromHtml throws yields white. Alpha is always 255,
        /// even when the parsed colour has its own alpha. Black goes through the conversions here,
        /// and both return zeros for it.
        /// </summary>
        public AVColor(string hexCode)
        {
            Color c;
            try
            {
                c = ColorTranslator.FromHtml(hexCode);
            }
            catch (Exception)
            {
                c = Color.White;
            }
            Red = Convert.ToInt16(c.R);
            Green = Convert.ToInt16(c.G);
            Blue = Convert.ToInt16(c.B);
            Alpha = 255;

            var colorVal = ConvertToHsl(Red, Green, Blue);
            LuminosityHue = colorVal[0];
            LuminositySaturation = colorVal[1];
            Luminosity = colorVal[2];

            var colors = ConvertToHSV(Red, Green, Blue);
            ValueHue = colors[0];
            ValueSaturation = colors[1];
            Value = colors[2];
        }

        /// <summary>
        /// Keeps this colour when its contrast against background reaches 3.0; otherwise it falls
        /// back to the background's own text colour.
        /// </summary>
        public AVColor GetVisibleColor(AVColor background)
        {
            double value = GetContrast(background);
            if (value >= 3.0) return this;
            else return background.GetTextColor();
        }

        /// <summary>
        /// Treats this colour as a background: it gets GrayDark50 when it contrasts at least 4.5
        /// with white, and Gray900 otherwise.
        /// </summary>
        public AVColor GetTextColor()
        {
            double value = GetContrast(AVColors.White);
            return value >= 4.5 ? AVColors.GrayDark50 : AVColors.Gray900;
        }

        /// <summary>
        /// The lighter luminance always goes on top, so the ratio does not depend on argument
        /// order. It ranges from 1 for equal luminance to 21 for black on white (1.05 / 0.05).
        /// </summary>
        public double GetContrast(AVColor overColor)
        {
            double background = GetLuminanace(overColor);
            double currColor = GetLuminanace(this);
            double top = (double)Math.Max(background, currColor);
            double bot = (double)Math.Min(background, currColor);
            var result = (top + 0.05) / (bot + 0.05);
            return result;
        }


        /// <summary>
        /// Works only on the color argument, not on this instance, and ignores alpha. Each channel
        /// is scaled to 0–1, linearised with the sRGB transfer curve and weighted; white gives 1.0
        /// and black 0.0.
        /// </summary>
        public double GetLuminanace(AVColor color)
        {
            double[] colors = new double[3] { color.Red / 255f, color.Green / 255f, color.Blue / 255f
            };
            for (int i = 0; i < colors.Length; i++)
            {
                // Below the threshold the curve is linear; above it the 2.4 power applies. For
                // example, channel 128 is 0.502, which linearises to about 0.216.
                if (colors[i] <= 0.03928)
                    colors[i] = colors[i] / 12.92;
                else
                    colors[i] = Math.Pow((colors[i] + 0.055) / 1.055, 2.4);
            }
            return colors[0] * 0.2126 + colors[1] * 0.7152 + colors[2] * 0.0722;
        }

        /// <summary>
        /// This function is used to determine the appropriate foreground color needed
        /// out of this color, and the background color, if the background will provide
        /// less than the minimum contrast ratio of 2.4 required for controls and across large spaces,
        /// return the background's text color
        /// </summary>
        /// <param name="background"></param>
        /// <param name="minContrast"></param>
        /// <returns></returns>
        public AVColor GetColorFromBackground(AVColor background,
            float minContrast = 2.4f)
        {
            // Unlike GetVisibleColor, the caller chooses the threshold here.
            double value = GetContrast(background);
            if (value >= minContrast)
            {
                return this;
            }
            else
            {
                return background.GetTextColor();
            }
        }

        /// <summary>
        /// Tries three candidates in order: this colour, then secondaryColor, each of which needs
        /// minConstrast; then white, which needs the stricter 4.5. If white also fails, black is
        /// returned without its contrast being checked.
        /// </summary>
        public AVColor GetColorFromBackground(
            AVColor secondaryColor,
            AVColor background,
            float minConstrast = 2.0f
            )
        {
            AVColor resultColor = this;
            double value = GetContrast(background);
            if (value >= minConstrast) return resultColor;

            resultColor = secondaryColor;
            value = resultColor.GetContrast(background);
            if (value >= minConstrast) return resultColor;

            resultColor = AVColors.White;
            value = resultColor.GetContrast(background);
            if (value >= 4.5) return resultColor;
            else return AVColors.Black;
        }

        /// <summary>
        /// Apply a scalar change to the colors alpha value.  A value of 1 will
        /// return no change and a value of 0 will return a transparnet color.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public AVColor MultiplyAlpha(float value)
        {
            // Convert.ToInt16 rounds the scaled alpha half to even: alpha 255 at 0.5 gives 127.5,
            // which becomes 128. A factor above 1 is capped at 255 by the constructor.
            return new AVColor(Red, Green, Blue, Convert.ToInt16(Alpha * (value)));
        }

        public AVColor AddLuminosity(int scale = 1)
        {
            // Each scale step adds 5% of the 0–255 range, or 12.75. Scale 2 on luminosity 100
            // gives 125.5, capped at 255.
            float newLuminosityValue = (float)Math.Min(
                255f,
                Luminosity + 255 * scale * 0.05f
            );

            // Hue and saturation come from the cached HSL, so apart from rounding only lightness
            // changes.
            var rgb = ConvertToRgb(LuminosityHue, LuminositySaturation, newLuminosityValue);

            return new AVColor(
                rgb[0],
                rgb[1],
                rgb[2],
                Alpha
            );
        }
        public AVColor RemoveLuminosity(int scale = 1)
        {
            // Mirrors AddLuminosity, with the result floored at 0 instead of capped at 255.
            float newLuminosityValue = (float)Math.Max(
                0f,
                Luminosity - 255 * scale * 0.05f
            );

            var rgb = ConvertToRgb(LuminosityHue, LuminositySaturation, newLuminosityValue);

            return new AVColor(
                rgb[0],
                rgb[1],
                rgb[2],
                Alpha
            );
        }

        public AVColor ScaleLuminosity(int scale)
        {
            // Colours with luminosity under 25 out of 255 are lightened and all others darkened,
            // so the same scale moves a very dark colour away from black instead of deeper into
            // it.
            if (Luminosity < 25)
            {
                return AddLuminosity(scale);
            }
            else
            {
                return RemoveLuminosity(scale);
            }
        }

        public AVColor WithLuminosity(double luminosity)
        {
            // luminosity is a 0–1 fraction: 0.5 becomes 127.5, which Convert.ToInt32 rounds half
            // to even to 128.
            var newLuminosityValue = Convert.ToInt32(luminosity * 255.0);
            var rgb = ConvertToRgb(LuminosityHue, LuminositySaturation, newLuminosityValue);
            return new AVColor(
                rgb[0],
                rgb[1],
                rgb[2],
                Alpha
            );
        }

        /// <summary>
        /// Expects all three inputs on the 0–255 scale of the cached HSL fields and rescales them
        /// to 0–1. Lightness 0 returns black and saturation 0 returns a gray before the general
        /// path runs.
        /// </summary>
        private int[] ConvertToRgb(float hue, float saturation, float luminosity)
        {
            var h = hue / 255f;
            var s = saturation / 255f;
            var l = luminosity / 255f;

            int red = 0;
            int green = 0;
            int blue = 0;

            if (l == 0)
            {
                //This is black
                return new int[] { red, green, blue };
            }

            if (s == 0)
            {
                //This is a shade of gray
                int all = System.Convert.ToInt32(l * 255);
                return new int[] { all, all, all };
            }

            //calculate temporary color matrix
            float temporaryColor2 = l <= 0.5f ? l * (1f + s) : l + s - (l * s);
            float temporaryColor1 = 2f * l - temporaryColor2;

            // Red, green and blue sample the hue a third of a turn apart; the wrapping below keeps
            // each sample inside 0–1 on the colour circle.
            float[] temporaryColor3 = { h + (1f / 3f), h, h - (1f / 3f) };
            float[] colors = { 0f, 0f, 0f };
            //test for each color
            for (int i = 0; i < 3; i++)
            {
                if (temporaryColor3[i] < 0)
                    temporaryColor3[i]++;
                if (temporaryColor3[i] > 1)
                    temporaryColor3[i]--;

                // Piecewise ramp: it rises over the first sixth, stays at the upper bound up to
                // one half, falls until two thirds, then stays at the lower bound. For pure red (h
                // = 0), red samples 1/3 and gets 1, green samples 0 and gets 0, and blue wraps to
                // about 2/3 and gets 0.
                if (6.0 * temporaryColor3[i] < 1.0)
                {
                    colors[i] = temporaryColor1 + (temporaryColor2 - temporaryColor1) * temporaryColor3[i] * 6.0f;
                }
                else if (2.0 * temporaryColor3[i] < 1.0)
                {
                    colors[i] = temporaryColor2;
                }
                else if (3.0 * temporaryColor3[i] < 2.0)
                {
                    colors[i] = temporaryColor1 + (temporaryColor2 - temporaryColor1) * ((2.0f / 3.0f) - temporaryColor3[i]) * 6.0f;
                }
                else
                {
                    colors[i] = temporaryColor1;
                }
            }

            // Convert.ToInt32 rounds each channel to nearest, half to even.
            red = Convert.ToInt32(colors[0] * 255f);
            green = Convert.ToInt32(colors[1] * 255f);
            blue = Convert.ToInt32(colors[2] * 255f);

            return new int[] { red, green, blue };
        }

        /// <summary>
        /// Public, unlike the HSL conversion, and it does not clamp its inputs. Hue in degrees maps
        /// onto 0–255 as hue / 360 × 255, so pure green at 120° becomes 85. Saturation and value
        /// are 0–1 fractions times 255.
        /// </summary>
        public int[] ConvertToHSV(int r, int g, int b)
        {
            var red = r / 255.0;
            var green = g / 255.0;
            var blue = b / 255.0;

            var max = Math.Max(Math.Max(red, green), blue);
            var min = Math.Min(Math.Min(red, green), blue);

            double hue;

            // Grays and black have no defined hue and get 0.
            if (max == min)
            {
                hue = 0;
            }
            else if (max == red)
            {
                // Adding 360 before the modulo wraps negative angles: r = 1, g = 0, b = 0.5 gives
                // −30, which becomes 330.
                hue = (60 * ((green - blue) / (max - min)) + 360) % 360;
            }
            else if (max == green)
            {
                hue = (60 * ((blue - red) / (max - min)) + 120);
            }
            else
            {
                hue = (60 * ((red - green) / (max - min)) + 240);
            }

            double saturation;
            double value = max;

            if (max == 0)
            {
                saturation = 0;
            }
            else
            {
                saturation = 1 - (min / max);
            }

            int hueInt = (int)Math.Round((hue) / 360 * 255);
            int saturationInt = (int)Math.Round(saturation * 255);
            int valueInt = (int)Math.Round(value * 255);

            return new int[] { hueInt, saturationInt, valueInt };
        }

        /// <summary>
        /// Clamps each channel to 0–255 first. Black returns all zeros early, and grays return zero
        /// hue and saturation with only lightness set.
        /// </summary>
        private int[] ConvertToHsl(int red, int green, int blue)
        {
            float h = 0;
            float s = 0;
            float l = 0f;

            float r = (float)(Math.Max(0, Math.Min(255, red)) / 255.0);
            float g = (float)(Math.Max(0, Math.Min(255, green)) / 255.0);
            float b = (float)(Math.Max(0, Math.Min(255, blue)) / 255.0);

            float cMax = (float)Math.Max(r, g);
            cMax = (float)Math.Max(cMax, b);
            float cMin = (float)Math.Min(r, g);
            cMin = (float)Math.Min(cMin, b);

            l = (cMin + cMax) / 2.0f;
            if (l <= 0)
            {
                return new int[] { 0, 0, 0 };
            }

            float cDelta = cMax - cMin;

            s = cDelta;
            if (s > 0)
            {
                // The divisor depends on which half lightness falls in. For r = 1, g = 1, b = 0.5,
                // l is 0.75, so s = 0.5 / (2 − 1 − 0.5) = 1.
                s /= (l <= 0.5f) ? (cMax + cMin) : 2 - cMax - cMin;
            }
            else
            {
                // 0 for hue and 0 for saturation and luminosity
                // is withen the value
                h = 0f;
                s = 0f;
                return new int[] { 0, 0, Convert.ToInt16(l * 255f) };
            }

            // Each of hue, saturation and luminosity here is a channel's distance below the
            // maximum divided by the range, not a final HSL value; they feed the sextant formulas
            // below.
            float hue = (cMax - r) / cDelta;
            float saturation = (cMax - g) / cDelta;
            float luminosity = (cMax - b) / cDelta;


            // Which channel is largest, and which one is smallest, picks the sextant; h is
            // measured in sixths of a turn. For pure red, r is the max and g the min, and
            // luminosity is 1, so h = 6; after the division by 6 that is 1, which maps to 255.
            if (r == cMax)
            {
                h = (g == cMin) ? 5.0f + luminosity : 1.0f - saturation;
            }
            else if (g == cMax)
            {
                h = (b == cMin) ? 1.0f + hue : 3.0f - luminosity;
            }
            else
            {
                h = (r == cMin) ? 3.0f + saturation : 5.0f - hue;
            }

            h /= 6;

            // Convert.ToInt16 rounds each 0–1 fraction times 255 to the nearest integer.
            return new int[] { Convert.ToInt16(h * 255f), Convert.ToInt16(s * 255f), Convert.ToInt16(l * 255f) };
        }

        /// <summary>
        /// Leaves out alpha, so colours that differ only in alpha give the same string.
        /// </summary>
        public string GetHexString()
        {
            return "#" + Red.ToString("X2") + Green.ToString("X2") + Blue.ToString("X2");
        }

        /// <summary>
        /// The Skia colour for drawing; channels outside 0 to 255 are clamped.
        /// </summary>
        public SkiaSharp.SKColor ToSKColor()
        {
            return new SkiaSharp.SKColor((byte)Math.Clamp(Red, 0, 255), (byte)Math.Clamp(Green, 0, 255), (byte)Math.Clamp(Blue, 0, 255), (byte)Math.Clamp(Alpha, 0, 255));
        }
        /// <summary>
        /// Compares the four channels and ignores the cached HSL/HSV values and the settable hues.
        /// Two nulls are equal; one null alone is not.
        /// </summary>
        public static bool operator ==(AVColor colorOne, AVColor colorTwo)
        {
            if (object.ReferenceEquals(colorOne, colorTwo)) return true;
            if (colorOne is null || colorTwo is null) return false;
            return
                colorOne.Red == colorTwo.Red &&
                colorOne.Green == colorTwo.Green &&
                colorOne.Blue == colorTwo.Blue &&
                colorOne.Alpha == colorTwo.Alpha;
        }
        /// <summary>
        /// Compares the hex strings plus alpha instead of the channels directly; for channels in
        /// 0–255 this gives the negation of ==.
        /// </summary>
        public static bool operator !=(AVColor colorOne, AVColor colorTwo)
        {
            if (colorOne is null && colorTwo is null)
            {
                return false;
            }
            if (colorOne is null)
            {
                return true;
            }
            if (colorTwo is null)
            {
                return true;
            }
            bool hexMatch = colorOne.GetHexString() == colorTwo.GetHexString();
            bool alphaMatch = colorOne.Alpha == colorTwo.Alpha;
            return hexMatch == false || alphaMatch == false;
        }

        public override bool Equals(object obj)
        {
            // The cast to object makes this a reference comparison, so it does not call the
            // overloaded operator.
            if ((object)this == obj)
            {
                return true;
            }
            if (obj == null)
            {
                return false;
            }

            return obj is AVColor other && this == other;
        }


        /// <summary>
        /// Hashes the same four channels that == compares, so equal colours hash equally.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(Red, Green, Blue, Alpha);
        }
    }
}
