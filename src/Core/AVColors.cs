/*
 * Defines the colour palette and turns abstract UI roles into concrete colours for the current
 * theme. The upper part is a set of static properties. Each one is expression-bodied, so every
 * read builds a new AVColor instead of handing out a shared instance. Background, Utility,
 * Foreground, Border and Text each read Pelbedor.Instance.Theme.IsDarkTheme on every call. They
 * pick a dark or light branch, then map the requested enum role to one of those palette
 * properties, so the colour they return always follows the theme that is active at call time. Enum
 * values with no explicit case fall back to Gray500 in every method.
 */
using SkiaSharp;

namespace Pelbedor.Core
{
    /// <summary>
    /// Static holder for named colours and theme lookups. It has no fields and keeps no state of
    /// its own. The only outside state it reads is the theme flag on Pelbedor.Instance, so callers
    /// that want a themed colour to follow a theme change must call the lookup again rather than
    /// keep an earlier result.
    /// </summary>
    public static class AVColors
    {
        #region Style
        /// <summary>
        /// Each style colour passes four numeric channel arguments to the AVColor constructor.
        /// Every entry in this group passes 255 as the fourth argument except Transparent, which
        /// passes zero for all four. A fresh object comes back on each read, so changing a returned
        /// colour cannot affect later reads.
        /// </summary>
        public static AVColor Red => new AVColor(255, 59, 48, 255);
        public static AVColor Green => new AVColor(52, 199, 89, 255);
        public static AVColor Yellow => new AVColor(255, 204, 0, 255);
        public static AVColor Cyan => new AVColor(50, 173, 230, 255);
        public static AVColor Pink => new AVColor(255, 45, 85, 255);
        public static AVColor Magenta => new AVColor(175, 82, 222, 255);
        public static AVColor Blue => new AVColor(0, 122, 255, 255);
        public static AVColor Orange => new AVColor(255, 149, 0, 255);
        /// <summary>
        /// White is also returned directly by the theme lookups, for example light
        /// Background.Primary and the White roles of Foreground and Text, so editing it changes
        /// those roles in both themes.
        /// </summary>
        public static AVColor White => new AVColor(255, 255, 255, 255);
        public static AVColor Black => new AVColor(0, 0, 0, 255);
        public static AVColor Transparent => new AVColor(0, 0, 0, 0);
        #endregion

        #region Clash Royale
        /// <summary>
        /// Unlike the other entries, Gold goes through the string constructor of AVColor, so
        /// turning the hex text into channels is handled by AVColor itself, again on every read.
        /// </summary>
        public static AVColor Gold => new AVColor("#d5a133");
        #endregion

        /// <summary>
        /// Property with a side effect. Each read produces a new, independently drawn colour, so
        /// two reads in a row normally differ, and a caller that needs the same random colour twice
        /// must store the first result.
        /// </summary>
        public static AVColor Random
        {
            get
            {
                // A new Random instance is created inside the getter on every read. Nothing is
                // kept between calls.
                Random r = new Random();
                // Random.Next treats its upper bound as exclusive, so Next(0, 256) yields 0 to 255
                // inclusive for each of the first three channels. The fourth argument is fixed at
                // 255, so only the first three channels vary.
                return new AVColor(r.Next(0, 256), r.Next(0, 256), r.Next(0, 256), 255);
            }
        }

        #region Semantic Pallate

        /// <summary>
        /// Each semantic scale has twelve steps named 25, 50, 100 through 900, and 950. Every scale
        /// runs from near-white at step 25 to dark at step 950, so the step number orders the
        /// entries from light to dark. The theme lookups below depend on that ordering when they
        /// pick higher steps for the dark theme and lower ones for the light theme.
        /// </summary>
        public static AVColor Error25 => new AVColor(255, 251, 250, 255);
        public static AVColor Error50 => new AVColor(254, 243, 242, 255);
        public static AVColor Error100 => new AVColor(254, 225, 226, 255);
        public static AVColor Error200 => new AVColor(254, 205, 202, 255);
        public static AVColor Error300 => new AVColor(253, 162, 152, 255);
        public static AVColor Error400 => new AVColor(249, 112, 102, 255);
        public static AVColor Error500 => new AVColor(240, 68, 56, 255);
        public static AVColor Error600 => new AVColor(217, 45, 32, 255);
        public static AVColor Error700 => new AVColor(180, 35, 24, 255);
        public static AVColor Error800 => new AVColor(145, 32, 24, 255);
        public static AVColor Error900 => new AVColor(122, 39, 26, 255);
        public static AVColor Error950 => new AVColor(85, 22, 21, 255);

        /// <summary>
        /// Warning scale with the same twelve-step layout as the Error scale. Utility, Background,
        /// Foreground and Text index into it by step name, so renaming or removing a step breaks
        /// those lookups.
        /// </summary>
        public static AVColor Warning25 => new AVColor(255, 252, 245, 255);
        public static AVColor Warning50 => new AVColor(255, 250, 235, 255);
        public static AVColor Warning100 => new AVColor(254, 240, 199, 255);
        public static AVColor Warning200 => new AVColor(254, 223, 137, 255);
        public static AVColor Warning300 => new AVColor(254, 200, 75, 255);
        public static AVColor Warning400 => new AVColor(253, 176, 34, 255);
        public static AVColor Warning500 => new AVColor(247, 144, 9, 255);
        public static AVColor Warning600 => new AVColor(220, 104, 3, 255);
        public static AVColor Warning700 => new AVColor(181, 71, 8, 255);
        public static AVColor Warning800 => new AVColor(147, 55, 13, 255);
        public static AVColor Warning900 => new AVColor(122, 46, 14, 255);
        public static AVColor Warning950 => new AVColor(78, 29, 9, 255);

        /// <summary>
        /// Success scale with the same layout. Its steps are chosen by the success roles of the
        /// lookups and by Utility with UtilityColor.Success.
        /// </summary>
        public static AVColor Success25 => new AVColor(246, 254, 249, 255);
        public static AVColor Success50 => new AVColor(236, 253, 243, 255);
        public static AVColor Success100 => new AVColor(220, 250, 230, 255);
        public static AVColor Success200 => new AVColor(171, 239, 198, 255);
        public static AVColor Success300 => new AVColor(117, 224, 167, 255);
        public static AVColor Success400 => new AVColor(71, 205, 137, 255);
        public static AVColor Success500 => new AVColor(23, 178, 100, 255);
        public static AVColor Success600 => new AVColor(7, 148, 85, 255);
        public static AVColor Success700 => new AVColor(6, 118, 71, 255);
        public static AVColor Success800 => new AVColor(8, 93, 58, 255);
        public static AVColor Success900 => new AVColor(7, 77, 49, 255);
        public static AVColor Success950 => new AVColor(5, 51, 50, 255);

        /// <summary>
        /// Blue scale with the same twelve-step layout as the other semantic scales.
        /// </summary>
        public static AVColor Blue25 => new AVColor(245, 250, 255, 255);
        public static AVColor Blue50 => new AVColor(239, 248, 255, 255);
        public static AVColor Blue100 => new AVColor(209, 233, 255, 255);
        public static AVColor Blue200 => new AVColor(178, 221, 255, 255);
        public static AVColor Blue300 => new AVColor(132, 202, 255, 255);
        public static AVColor Blue400 => new AVColor(83, 177, 253, 255);
        public static AVColor Blue500 => new AVColor(46, 144, 250, 255);
        public static AVColor Blue600 => new AVColor(21, 122, 239, 255);
        public static AVColor Blue700 => new AVColor(23, 92, 211, 255);
        public static AVColor Blue800 => new AVColor(0, 64, 193, 255);
        public static AVColor Blue900 => new AVColor(0, 53, 158, 255);
        public static AVColor Blue950 => new AVColor(0, 34, 102, 255);

        /// <summary>
        /// GrayDark is the neutral scale that the dark-theme branches draw from. The light-theme
        /// branches use the separate Gray scale below, whose steps at the same number hold
        /// different values.
        /// </summary>
        public static AVColor GrayDark25 => new AVColor(250, 250, 250, 255);
        public static AVColor GrayDark50 => new AVColor(247, 247, 247, 255);
        public static AVColor GrayDark100 => new AVColor(240, 240, 241, 255);
        public static AVColor GrayDark200 => new AVColor(236, 236, 237, 255);
        public static AVColor GrayDark300 => new AVColor(206, 207, 210, 255);
        public static AVColor GrayDark400 => new AVColor(148, 151, 156, 255);
        public static AVColor GrayDark500 => new AVColor(133, 136, 142, 255);
        public static AVColor GrayDark600 => new AVColor(97, 101, 108, 255);
        public static AVColor GrayDark700 => new AVColor(55, 58, 65, 255);
        public static AVColor GrayDark800 => new AVColor(34, 38, 47, 255);
        public static AVColor GrayDark900 => new AVColor(19, 22, 27, 255);
        public static AVColor GrayDark950 => new AVColor(12, 14, 18, 255);

        /// <summary>
        /// Gray is the neutral scale for the light-theme branches. Gray500 is also the fallback
        /// that every theme lookup returns for an enum value it does not recognise, in both themes.
        /// </summary>
        public static AVColor Gray25 => new AVColor(253, 253, 253, 255);
        public static AVColor Gray50 => new AVColor(250, 250, 250, 255);
        public static AVColor Gray100 => new AVColor(245, 245, 245, 255);
        public static AVColor Gray200 => new AVColor(233, 234, 235, 255);
        public static AVColor Gray300 => new AVColor(213, 215, 218, 255);
        public static AVColor Gray400 => new AVColor(164, 167, 174, 255);
        public static AVColor Gray500 => new AVColor(113, 118, 128, 255);
        public static AVColor Gray600 => new AVColor(83, 88, 98, 255);
        public static AVColor Gray700 => new AVColor(65, 70, 81, 255);
        public static AVColor Gray800 => new AVColor(37, 43, 55, 255);
        public static AVColor Gray900 => new AVColor(24, 29, 39, 255);
        public static AVColor Gray950 => new AVColor(10, 13, 18, 255);

        /// <summary>
        /// Resolves a background role to a colour. The theme flag is read once, at the start of the
        /// call, and one of two switch statements is chosen. In both themes several roles share an
        /// entry; in the dark theme, for example, PrimaryAlt, PrimaryHover and PrimarySolid all
        /// return GrayDark900. Any BackgroundColor value without a case, including one added to the
        /// enum later, reaches the default branch and returns Gray500.
        /// </summary>
        public static AVColor Background(BackgroundColor color)
        {
            // Needs Pelbedor.Instance and its Theme to exist already. This method does no null
            // check.
            bool isDarkTheme = Pelbedor.Instance.Theme.IsDarkTheme;
            // Dark branch. Neutral roles come from the GrayDark scale. Interaction states
            // generally move to a different step than their resting role, for example Secondary at
            // 900 and SecondaryHover at 800.
            if (isDarkTheme)
            {
                switch (color)
                {
                    // Primary uses the darkest neutral step, GrayDark950. Its pressed state uses
                    // GrayDark800.
                    case BackgroundColor.Primary:
                        return GrayDark950;
                    case BackgroundColor.PrimaryAlt:
                        return GrayDark900;
                    case BackgroundColor.PrimaryHover:
                        return GrayDark900;
                    case BackgroundColor.PrimaryPressed:
                        return GrayDark800;
                    case BackgroundColor.PrimarySolid:
                        return GrayDark900;

                    case BackgroundColor.Secondary:
                        return GrayDark900;
                    case BackgroundColor.SecondaryHover:
                        return GrayDark800;
                    case BackgroundColor.SecondarySubtle:
                        return GrayDark900;
                    case BackgroundColor.SecondaryAlt:
                        return GrayDark950;
                    case BackgroundColor.SecondarySolid:
                        return GrayDark600;

                    case BackgroundColor.Tertiary:
                        return GrayDark800;
                    case BackgroundColor.TertiaryHover:
                        // TertiaryHover and TertiaryPressed are not fixed palette entries. They
                        // are derived at call time by calling WithLuminosity on GrayDark800, with
                        // 0.3 for hover and 0.35 for pressed. The light branch uses the same base
                        // colour with 0.8 and 0.75, so these four values depend on how AVColor
                        // implements WithLuminosity.
                        return GrayDark800.WithLuminosity(0.3f);
                    case BackgroundColor.TertiaryPressed:
                        return GrayDark800.WithLuminosity(0.35f);

                    case BackgroundColor.Quaternary:
                        return GrayDark700;

                    case BackgroundColor.Active:
                        return GrayDark800;

                    case BackgroundColor.Disabled:
                        return GrayDark800;
                    case BackgroundColor.DisabledSubtle:
                        return GrayDark900;

                    case BackgroundColor.Overlay:
                        return GrayDark800;

                    // Status backgrounds in the dark theme put the Primary role at the darkest
                    // step and the Secondary and Solid roles at step 600. ErrorSolidHover steps
                    // one lighter, to 500. In the light branch the Primary role is at step 50 and
                    // ErrorSolidHover steps one darker, to 700, so hover moves in opposite
                    // directions in the two themes.
                    case BackgroundColor.ErrorPrimary:
                        return Error950;
                    case BackgroundColor.ErrorSecondary:
                        return Error600;
                    case BackgroundColor.ErrorSolid:
                        return Error600;
                    case BackgroundColor.ErrorSolidHover:
                        return Error500;

                    case BackgroundColor.WarningPrimary:
                        return Warning950;
                    case BackgroundColor.WarningSecondary:
                        return Warning600;
                    // The enum member is spelled WarningSold and is matched here as it stands. In
                    // both themes it returns Warning600.
                    case BackgroundColor.WarningSold:
                        return Warning600;

                    case BackgroundColor.SuccessPrimary:
                        return Success950;
                    case BackgroundColor.SuccessSecondary:
                        return Success600;
                    case BackgroundColor.SuccessSolid:
                        return Success600;

                    // Fallback for any BackgroundColor value not listed above.
                    default:
                        return Gray500;
                }
            }
            else
            {
                // Light branch. It mirrors the dark one role for role, but draws neutrals from the
                // Gray scale and status colours from the light end of each semantic scale.
                switch (color)
                {
                    // Primary and PrimaryAlt both return White here, while in the dark theme they
                    // differ (GrayDark950 and GrayDark900).
                    case BackgroundColor.Primary:
                        return White;
                    case BackgroundColor.PrimaryAlt:
                        return White;
                    case BackgroundColor.PrimaryHover:
                        return Gray50;
                    case BackgroundColor.PrimaryPressed:
                        return Gray100;
                    // PrimarySolid is the one primary role that returns a dark colour in the light
                    // theme, Gray950. Keep this in mind before treating every light background as
                    // pale.
                    case BackgroundColor.PrimarySolid:
                        return Gray950;

                    case BackgroundColor.Secondary:
                        return Gray50;
                    case BackgroundColor.SecondaryHover:
                        return Gray100;
                    case BackgroundColor.SecondarySubtle:
                        return Gray25;
                    case BackgroundColor.SecondaryAlt:
                        return Gray50;
                    case BackgroundColor.SecondarySolid:
                        return Gray600;

                    case BackgroundColor.Tertiary:
                        return Gray100;
                    case BackgroundColor.TertiaryHover:
                        return GrayDark800.WithLuminosity(0.8f);
                    case BackgroundColor.TertiaryPressed:
                        return GrayDark800.WithLuminosity(0.75f);

                    case BackgroundColor.Quaternary:
                        return Gray200;

                    case BackgroundColor.Active:
                        return Gray50;

                    case BackgroundColor.Disabled:
                        return Gray100;
                    case BackgroundColor.DisabledSubtle:
                        return Gray50;

                    // Overlay returns Gray950 in the light theme but GrayDark800 in the dark
                    // theme, so an overlay is not the darkest neutral in both themes.
                    case BackgroundColor.Overlay:
                        return Gray950;

                    case BackgroundColor.ErrorPrimary:
                        return Error50;
                    case BackgroundColor.ErrorSecondary:
                        return Error100;
                    case BackgroundColor.ErrorSolid:
                        return Error600;
                    case BackgroundColor.ErrorSolidHover:
                        return Error700;

                    case BackgroundColor.WarningPrimary:
                        return Warning50;
                    case BackgroundColor.WarningSecondary:
                        return Warning100;
                    case BackgroundColor.WarningSold:
                        return Warning600;

                    case BackgroundColor.SuccessPrimary:
                        return Success50;
                    case BackgroundColor.SuccessSecondary:
                        return Success100;
                    case BackgroundColor.SuccessSolid:
                        return Success600;

                    // Same Gray500 fallback as the dark branch.
                    default:
                        return Gray500;
                }
            }
        }
        /// <summary>
        /// Maps a colour family and a shade to a palette step. In the light theme, ShadeN returns
        /// step N of the family's scale directly, for example Error with Shade300 gives Error300.
        /// In the dark theme the order is reversed, so lighter shade names give darker colours. Any
        /// family other than the four handled, or any shade without a case, falls through to the
        /// Gray500 return at the end.
        /// </summary>
        public static AVColor Utility(UtilityColor color, ShadeColor shade)
        {
            bool isDarkTheme = Pelbedor.Instance.Theme.IsDarkTheme;
            // Gray family. Each switch below has no default, so an unmatched shade leaves the
            // switch and the whole if-chain and reaches the final return.
            if (color == UtilityColor.Gray)
            {
                if (isDarkTheme)
                {
                    // Dark gray reversal is offset by one step compared with the semantic
                    // families. Shade50 returns GrayDark900 and Shade900 returns GrayDark50, so
                    // GrayDark950 and GrayDark25 are never returned here. Worked example: Shade300
                    // maps to GrayDark600, where the Error family would give Error700.
                    switch (shade)
                    {
                        case ShadeColor.Shade50:
                            return GrayDark900;
                        case ShadeColor.Shade100:
                            return GrayDark800;
                        case ShadeColor.Shade200:
                            return GrayDark700;
                        case ShadeColor.Shade300:
                            return GrayDark600;
                        case ShadeColor.Shade400:
                            return GrayDark500;
                        case ShadeColor.Shade500:
                            return GrayDark400;
                        case ShadeColor.Shade600:
                            return GrayDark300;
                        case ShadeColor.Shade700:
                            return GrayDark200;
                        case ShadeColor.Shade800:
                            return GrayDark100;
                        case ShadeColor.Shade900:
                            return GrayDark50;
                    }
                }
                else
                {
                    // Light gray maps each shade to the Gray step with the same number, Shade50 to
                    // Gray50 through Shade900 to Gray900.
                    switch (shade)
                    {
                        case ShadeColor.Shade50:
                            return Gray50;
                        case ShadeColor.Shade100:
                            return Gray100;
                        case ShadeColor.Shade200:
                            return Gray200;
                        case ShadeColor.Shade300:
                            return Gray300;
                        case ShadeColor.Shade400:
                            return Gray400;
                        case ShadeColor.Shade500:
                            return Gray500;
                        case ShadeColor.Shade600:
                            return Gray600;
                        case ShadeColor.Shade700:
                            return Gray700;
                        case ShadeColor.Shade800:
                            return Gray800;
                        case ShadeColor.Shade900:
                            return Gray900;
                    }
                }
            }
            else if (color == UtilityColor.Error)
            {
                // Dark error reversal pairs each shade with its mirror step. Shade50 returns
                // Error950, Shade100 returns Error900, and so on, down to Shade900 returning
                // Error100. Shade500 returns Error500 in both themes, because it sits in the
                // middle of the mirror.
                if (isDarkTheme)
                {
                    switch (shade)
                    {
                        case ShadeColor.Shade50:
                            return Error950;
                        case ShadeColor.Shade100:
                            return Error900;
                        case ShadeColor.Shade200:
                            return Error800;
                        case ShadeColor.Shade300:
                            return Error700;
                        case ShadeColor.Shade400:
                            return Error600;
                        case ShadeColor.Shade500:
                            return Error500;
                        case ShadeColor.Shade600:
                            return Error400;
                        case ShadeColor.Shade700:
                            return Error300;
                        case ShadeColor.Shade800:
                            return Error200;
                        case ShadeColor.Shade900:
                            return Error100;
                    }
                }
                else
                {
                    // Light error maps each shade to the same-numbered step, Shade50 to Error50
                    // through Shade900 to Error900.
                    switch (shade)
                    {
                        case ShadeColor.Shade50:
                            return Error50;
                        case ShadeColor.Shade100:
                            return Error100;
                        case ShadeColor.Shade200:
                            return Error200;
                        case ShadeColor.Shade300:
                            return Error300;
                        case ShadeColor.Shade400:
                            return Error400;
                        case ShadeColor.Shade500:
                            return Error500;
                        case ShadeColor.Shade600:
                            return Error600;
                        case ShadeColor.Shade700:
                            return Error700;
                        case ShadeColor.Shade800:
                            return Error800;
                        case ShadeColor.Shade900:
                            return Error900;
                    }
                }
            }
            else if (color == UtilityColor.Warning)
            {
                // Warning follows the same pattern as Error: mirrored steps in the dark theme,
                // identical step numbers in the light theme.
                if (isDarkTheme)
                {
                    switch (shade)
                    {
                        case ShadeColor.Shade50:
                            return Warning950;
                        case ShadeColor.Shade100:
                            return Warning900;
                        case ShadeColor.Shade200:
                            return Warning800;
                        case ShadeColor.Shade300:
                            return Warning700;
                        case ShadeColor.Shade400:
                            return Warning600;
                        case ShadeColor.Shade500:
                            return Warning500;
                        case ShadeColor.Shade600:
                            return Warning400;
                        case ShadeColor.Shade700:
                            return Warning300;
                        case ShadeColor.Shade800:
                            return Warning200;
                        case ShadeColor.Shade900:
                            return Warning100;
                    }
                }
                else
                {
                    switch (shade)
                    {
                        case ShadeColor.Shade50:
                            return Warning50;
                        case ShadeColor.Shade100:
                            return Warning100;
                        case ShadeColor.Shade200:
                            return Warning200;
                        case ShadeColor.Shade300:
                            return Warning300;
                        case ShadeColor.Shade400:
                            return Warning400;
                        case ShadeColor.Shade500:
                            return Warning500;
                        case ShadeColor.Shade600:
                            return Warning600;
                        case ShadeColor.Shade700:
                            return Warning700;
                        case ShadeColor.Shade800:
                            return Warning800;
                        case ShadeColor.Shade900:
                            return Warning900;
                    }
                }
            }
            else if (color == UtilityColor.Success)
            {
                // Success follows the same pattern: in the dark theme Shade50 returns Success950
                // and Shade900 returns Success100, while the light theme keeps the step numbers
                // unchanged.
                if (isDarkTheme)
                {
                    switch (shade)
                    {
                        case ShadeColor.Shade50:
                            return Success950;
                        case ShadeColor.Shade100:
                            return Success900;
                        case ShadeColor.Shade200:
                            return Success800;
                        case ShadeColor.Shade300:
                            return Success700;
                        case ShadeColor.Shade400:
                            return Success600;
                        case ShadeColor.Shade500:
                            return Success500;
                        case ShadeColor.Shade600:
                            return Success400;
                        case ShadeColor.Shade700:
                            return Success300;
                        case ShadeColor.Shade800:
                            return Success200;
                        case ShadeColor.Shade900:
                            return Success100;
                    }
                }
                else
                {
                    switch (shade)
                    {
                        case ShadeColor.Shade50:
                            return Success50;
                        case ShadeColor.Shade100:
                            return Success100;
                        case ShadeColor.Shade200:
                            return Success200;
                        case ShadeColor.Shade300:
                            return Success300;
                        case ShadeColor.Shade400:
                            return Success400;
                        case ShadeColor.Shade500:
                            return Success500;
                        case ShadeColor.Shade600:
                            return Success600;
                        case ShadeColor.Shade700:
                            return Success700;
                        case ShadeColor.Shade800:
                            return Success800;
                        case ShadeColor.Shade900:
                            return Success900;
                    }
                }
            }
            // Shared fallback for an unhandled UtilityColor or ShadeColor, in either theme.
            return Gray500;
        }
        /// <summary>
        /// Resolves a foreground role, used alongside Text with slightly different values. Hover
        /// variants move one step toward stronger contrast with the background. In the dark theme
        /// that means lighter, for example Secondary GrayDark300 and SecondaryHover GrayDark200. In
        /// the light theme it means darker, for example Secondary Gray700 and SecondaryHover
        /// Gray800.
        /// </summary>
        public static AVColor Foreground(ForegroundColor color)
        {
            bool isDarkTheme = Pelbedor.Instance.Theme.IsDarkTheme;
            if (isDarkTheme)
            {
                switch (color)
                {
                    // In the dark theme Primary and White both return White, so the two roles are
                    // indistinguishable there. In the light theme they differ.
                    case ForegroundColor.Primary:
                        return White;

                    case ForegroundColor.Secondary:
                        return GrayDark300;
                    case ForegroundColor.SecondaryHover:
                        return GrayDark200;

                    case ForegroundColor.Tertiary:
                        return GrayDark400;
                    case ForegroundColor.TertiaryHover:
                        return GrayDark300;

                    case ForegroundColor.Quaternary:
                        return GrayDark600;
                    case ForegroundColor.QuaternaryHover:
                        return GrayDark500;

                    case ForegroundColor.White:
                        return White;

                    // Disabled roles sit at the dimmer end of the neutral scale. DisabledSubtle is
                    // one step further from the text colours than Disabled in both themes:
                    // GrayDark600 versus GrayDark500 here, and Gray300 versus Gray400 in the light
                    // branch.
                    case ForegroundColor.Disabled:
                        return GrayDark500;
                    case ForegroundColor.DisabledSubtle:
                        return GrayDark600;

                    // Status foregrounds use step 500 for Primary and 400 for Secondary in the
                    // dark theme. The light branch shifts both one step darker, to 600 and 500.
                    case ForegroundColor.ErrorPrimary:
                        return Error500;
                    case ForegroundColor.ErrorSecondary:
                        return Error400;

                    case ForegroundColor.WarningPrimary:
                        return Warning500;
                    case ForegroundColor.WarningSecondary:
                        return Warning400;

                    case ForegroundColor.SuccessPrimary:
                        return Success500;
                    case ForegroundColor.SuccessSecondary:
                        return Success400;

                    default:
                        return Gray500;
                }
            }
            else
            {
                // Light branch. Primary returns Gray900 rather than Gray950, so the darkest Gray
                // step is not used for foreground.
                switch (color)
                {
                    case ForegroundColor.Primary:
                        return Gray900;

                    case ForegroundColor.Secondary:
                        return Gray700;
                    case ForegroundColor.SecondaryHover:
                        return Gray800;

                    case ForegroundColor.Tertiary:
                        return Gray600;
                    case ForegroundColor.TertiaryHover:
                        return Gray700;

                    case ForegroundColor.Quaternary:
                        return Gray400;
                    case ForegroundColor.QuaternaryHover:
                        return Gray500;

                    case ForegroundColor.White:
                        return White;

                    case ForegroundColor.Disabled:
                        return Gray400;
                    case ForegroundColor.DisabledSubtle:
                        return Gray300;

                    case ForegroundColor.ErrorPrimary:
                        return Error600;
                    case ForegroundColor.ErrorSecondary:
                        return Error500;

                    case ForegroundColor.WarningPrimary:
                        return Warning600;
                    case ForegroundColor.WarningSecondary:
                        return Warning500;

                    case ForegroundColor.SuccessPrimary:
                        return Success600;
                    case ForegroundColor.SuccessSecondary:
                        return Success500;

                    default:
                        return Gray500;
                }
            }
        }
        /// <summary>
        /// Resolves a border role. Most roles map to a single palette step per theme, and unlisted
        /// values return Gray500. In the dark theme Error borders use Error400 and ErrorSubtle uses
        /// Error500. In the light theme they use Error500 and Error300, so the subtle variant is
        /// darker than the main one in the dark theme but lighter in the light theme.
        /// </summary>
        public static AVColor Border(BorderColor color)
        {
            bool isDarkTheme = Pelbedor.Instance.Theme.IsDarkTheme;
            if (isDarkTheme)
            {
                switch (color)
                {
                    // Primary and Disabled share GrayDark700 in the dark theme. Secondary,
                    // SecondaryAlt, Tertiary and DisabledSubtle all share GrayDark800.
                    case BorderColor.Primary:
                        return GrayDark700;

                    case BorderColor.Secondary:
                        return GrayDark800;
                    case BorderColor.SecondaryAlt:
                        return GrayDark800;

                    case BorderColor.Tertiary:
                        return GrayDark800;

                    case BorderColor.Disabled:
                        return GrayDark700;
                    case BorderColor.DisabledSubtle:
                        return GrayDark800;

                    case BorderColor.Error:
                        return Error400;
                    case BorderColor.ErrorSubtle:
                        return Error500;

                    default:
                        return Gray500;
                }
            }
            else
            {
                switch (color)
                {
                    case BorderColor.Primary:
                        return Gray300;

                    case BorderColor.Secondary:
                        return Gray200;
                    // SecondaryAlt is the only entry in these lookups that is not drawn from the
                    // palette. It is built inline with a fourth argument of 20 instead of 255, and
                    // it differs from the dark-theme value, GrayDark800.
                    case BorderColor.SecondaryAlt:
                        return new AVColor(255, 255, 255, 20);

                    case BorderColor.Tertiary:
                        return Gray100;

                    case BorderColor.Disabled:
                        return Gray300;
                    case BorderColor.DisabledSubtle:
                        return Gray200;

                    case BorderColor.Error:
                        return Error500;
                    case BorderColor.ErrorSubtle:
                        return Error300;

                    default:
                        return Gray500;
                }
            }
        }
        /// <summary>
        /// Resolves a text role. The layout matches Foreground, but values differ in places. Dark
        /// Primary text is GrayDark50 rather than White, Quaternary has no hover variant, and there
        /// are Placeholder roles. Status text uses step 400 in the dark theme and step 600 in the
        /// light theme.
        /// </summary>
        public static AVColor Text(TextColor color)
        {
            bool isDarkTheme = Pelbedor.Instance.Theme.IsDarkTheme;
            if (isDarkTheme)
            {
                switch (color)
                {
                    case TextColor.Primary:
                        return GrayDark50;

                    case TextColor.Secondary:
                        return GrayDark300;
                    case TextColor.SecondaryHover:
                        return GrayDark200;

                    case TextColor.Tertiary:
                        return GrayDark400;
                    case TextColor.TertiaryHover:
                        return GrayDark300;

                    // In the dark theme Quaternary, Tertiary and Placeholder all return
                    // GrayDark400. PlaceholderSubtle drops to GrayDark700.
                    case TextColor.Quaternary:
                        return GrayDark400;

                    case TextColor.White:
                        return White;

                    case TextColor.Disabled:
                        return GrayDark500;

                    case TextColor.Placeholder:
                        return GrayDark400;
                    case TextColor.PlaceholderSubtle:
                        return GrayDark700;

                    case TextColor.Error:
                        return Error400;
                    case TextColor.Warning:
                        return Warning400;
                    case TextColor.Success:
                        return Success400;

                    default:
                        return Gray500;
                }
            }
            else
            {
                // Light branch. Quaternary, Disabled and Placeholder all resolve to Gray500, which
                // is also the fallback value. A wrong enum value therefore cannot be told apart
                // from these roles by colour alone.
                switch (color)
                {
                    case TextColor.Primary:
                        return Gray900;

                    case TextColor.Secondary:
                        return Gray700;
                    case TextColor.SecondaryHover:
                        return Gray800;

                    case TextColor.Tertiary:
                        return Gray600;
                    case TextColor.TertiaryHover:
                        return Gray700;

                    case TextColor.Quaternary:
                        return Gray500;

                    case TextColor.White:
                        return White;

                    case TextColor.Disabled:
                        return Gray500;

                    case TextColor.Placeholder:
                        return Gray500;
                    // PlaceholderSubtle returns Gray300 in the light theme, the lightest of the
                    // text colours listed in this branch apart from White.
                    case TextColor.PlaceholderSubtle:
                        return Gray300;

                    case TextColor.Error:
                        return Error600;
                    case TextColor.Warning:
                        return Warning600;
                    case TextColor.Success:
                        return Success600;

                    default:
                        return Gray500;
                }
            }
        }
        #endregion
    }
}
