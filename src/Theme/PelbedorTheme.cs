/*
 * Abstract base for a color palette. Subclasses supply every background, gray, text, status and
 * calendar color through the abstract properties. The base class stores only the primary and
 * secondary colors, a dark-theme flag and a fixed GreenOne color. One constructor takes the two
 * colors directly, and the other copies them from an existing theme.
 */
using Pelbedor.Core;

namespace Pelbedor.Theme
{
    public abstract class PelbedorTheme
    {
        public abstract AVColor BackgroundPrimary { get; set; }
        public abstract AVColor BackgroundSecondary { get; set; }
        public abstract AVColor BackgroundTertiary { get; set; }
        public abstract AVColor BackgroundElevatedPrimary { get; set; }
        public abstract AVColor BackgroundElevatedSecondary { get; set; }
        public abstract AVColor BackgroundElevatedTertiary { get; set; }
        public abstract AVColor GrayOne { get; set; }
        public abstract AVColor GrayTwo { get; set; }
        public abstract AVColor GrayThree { get; set; }
        public abstract AVColor GrayFour { get; set; }
        public abstract AVColor GrayFive { get; set; }
        public abstract AVColor GraySix { get; set; }
        /// <summary>
        /// Get-only, so themes expose text colors that cannot be assigned through this type.
        /// </summary>
        public abstract AVColor TextColor { get; }
        public abstract AVColor LightTextColor { get; }
        public abstract AVColor GrayShadeOne { get; set; }
        public abstract AVColor GrayShadeTwo { get; set; }
        public abstract AVColor SeparatorColor { get; set; }
        public abstract AVColor ChipBackgroundColor { get; set; }
        public abstract AVColor ProgressBarColor { get; set; }
        /// <summary>
        /// An array, so callers index into it; the length is set by each subclass.
        /// </summary>
        public abstract AVColor[] ColorScale { get; set; }
        public abstract AVColor SuccessColor { get; set; }
        public abstract AVColor WarningColor { get; set; }
        public abstract AVColor ErrorColor { get; set; }
        public abstract AVColor RowColor { get; set; }
        public abstract AVColor AlternateRowColor { get; set; }
        public abstract AVColor DrawerSelectedColor { get; set; }
        public abstract AVColor CalendarLight { get; set; }
        public abstract AVColor CalendarDark { get; set; }

        /// <summary>
        /// Defaults to false; a subclass sets it when its palette is dark.
        /// </summary>
        public bool IsDarkTheme { get; set; }
        public AVColor PrimaryColor { get; set; }
        public AVColor SecondaryColor { get; set; }
        /// <summary>
        /// Initialized for every instance, whichever constructor is used.
        /// </summary>
        public AVColor GreenOne { get; set; } = new AVColor("#219653");


        public PelbedorTheme(AVColor primaryColor, AVColor secondaryColor)
        {
            PrimaryColor = primaryColor;
            SecondaryColor = secondaryColor;
        }
        /// <summary>
        /// Copies only PrimaryColor and SecondaryColor; IsDarkTheme stays false, and the palette
        /// comes from the new instance's own subclass. A null theme throws a
        /// NullReferenceException.
        /// </summary>
        public PelbedorTheme(PelbedorTheme theme)     //Constructor to copy an existing theme
        {
            PrimaryColor = theme.PrimaryColor;
            SecondaryColor = theme.SecondaryColor;
        }
    }
}
