/*
 * Dark palette for the theme base class. Background, row, chip, drawer and calendar colors are
 * worked out on every read from AVColors lookups, and their empty setters throw away any assigned
 * value. Grays, separator, progress bar, color scale and status colors are plain auto-properties
 * that the constructor fills with fixed dark values and that can be replaced afterwards. The
 * constructor also sets IsDarkTheme to true.
 */
using Pelbedor.Core;

namespace Pelbedor.Theme
{
    /// <summary>
    /// Represents a dark theme for the Pelbedor UI framework.
    /// </summary>
    public class DarkTheme : PelbedorTheme
    {
        /// <summary>
        /// The getter asks AVColors on every read, and the empty setter discards assignments, so
        /// setting BackgroundPrimary has no effect.
        /// </summary>
        public override AVColor BackgroundPrimary { get => AVColors.Background(BackgroundColor.Primary); set { } }
        public override AVColor BackgroundSecondary { get => AVColors.Background(BackgroundColor.Secondary); set { } }
        public override AVColor BackgroundTertiary { get => AVColors.Background(BackgroundColor.Tertiary); set { } }
        /// <summary>
        /// Elevated levels are one step deeper than the base levels: ElevatedPrimary reads
        /// Secondary, ElevatedSecondary reads Tertiary, and ElevatedTertiary reads Quaternary.
        /// </summary>
        public override AVColor BackgroundElevatedPrimary { get => AVColors.Background(BackgroundColor.Secondary); set { } }
        public override AVColor BackgroundElevatedSecondary { get => AVColors.Background(BackgroundColor.Tertiary); set { } }
        public override AVColor BackgroundElevatedTertiary { get => AVColors.Background(BackgroundColor.Quaternary); set { } }
        /// <summary>
        /// Read-only in the base class, so there is no setter to override; the tertiary text level
        /// is used as the lighter text color.
        /// </summary>
        public override AVColor TextColor => AVColors.Text(Core.TextColor.Primary);
        public override AVColor LightTextColor => AVColors.Text(Core.TextColor.Tertiary);
        /// <summary>
        /// Auto-properties below hold whatever was last assigned, starting with the constructor's
        /// values.
        /// </summary>
        public override AVColor GrayShadeOne { get; set; }
        public override AVColor GrayShadeTwo { get; set; }
        public override AVColor SeparatorColor { get; set; }
        public override AVColor ChipBackgroundColor { get => AVColors.Background(BackgroundColor.Tertiary); set { } }
        public override AVColor ProgressBarColor { get; set; }
        /// <summary>
        /// Ordered scale of six colors; index 0 is blue and index 5 is grey, the same entries as
        /// the light theme.
        /// </summary>
        public override AVColor[] ColorScale { get; set; }
        public override AVColor SuccessColor { get; set; }
        public override AVColor WarningColor { get; set; }
        public override AVColor ErrorColor { get; set; }
        /// <summary>
        /// Rows alternate between the tertiary and secondary background levels.
        /// </summary>
        public override AVColor RowColor { get => AVColors.Background(BackgroundColor.Tertiary); set { } }
        public override AVColor AlternateRowColor { get => AVColors.Background(BackgroundColor.Secondary); set { } }
        public override AVColor DrawerSelectedColor { get => AVColors.Background(BackgroundColor.Tertiary); set { } }
        public override AVColor CalendarLight { get => AVColors.Background(BackgroundColor.Secondary); set { } }
        public override AVColor CalendarDark { get => AVColors.Background(BackgroundColor.Primary); set { } }
        public override AVColor GrayOne { get; set; }
        public override AVColor GrayTwo { get; set; }
        public override AVColor GrayThree { get; set; }
        public override AVColor GrayFour { get; set; }
        public override AVColor GrayFive { get; set; }
        public override AVColor GraySix { get; set; }
    
        public DarkTheme(AVColor primaryColor, AVColor secondaryColor) : base(primaryColor, secondaryColor)
        {
            // Marks this palette as dark; the base class leaves the flag false.
            IsDarkTheme = true;
            //Gray scale
            GrayOne = new AVColor("#8E8E93");
            GrayTwo = new AVColor("#636366");
            GrayThree = new AVColor("#48484A");
            GrayFour = new AVColor("#3A3A3C");
            GrayFive = new AVColor("#2C2C2E");
            GraySix = new AVColor("#1C1C1E");
            //Greys
            SeparatorColor = new AVColor("#38383A");
            GrayShadeOne = new AVColor("#3c3c3c");
            GrayShadeTwo = new AVColor("#777777");
            // Set from RGB components rather than a hex string.
            ProgressBarColor = new AVColor(60, 60, 62);
            ColorScale = [
                new AVColor(33, 150, 243), // Blue
                new AVColor(47, 200, 70),  // Green
                new AVColor(253, 189, 62), // Yellow
                new AVColor(252, 86, 82),  // Red
                new AVColor(183, 28, 28),  // Crimson
                new AVColor(189, 189, 189) // grey
            ];
            //Colors for messages
            SuccessColor = new AVColor("#30D158");
            WarningColor = new AVColor("#FF9F0A");
            ErrorColor = new AVColor("#FF453A");
            RowColor = new AVColor(37, 37, 39);
        }
    }
}
