/*
 * Shows a player's potential either as two overlapping star images or as a small text chip.
 * PotentialType picks the mode once, before Constructor builds the content. In star mode ImgOne
 * holds the partial, colored strip and ImgTwo the full, light strip. Images keeps them in that
 * order, so index 0 is ImgOne and index 1 is ImgTwo. SetPotentialValue picks the partial image,
 * SetColor tints it, and the sizing methods resize both. In text mode only Chip exists, and
 * star-only steps are skipped.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelbedor.Core;

namespace Pelbedor.Components
{
    /// <summary>
    /// A component designed to show the potential of players.
    /// </summary>
    public class AVPotentialView : AVFrame
    {
        /// <summary>
        /// Read by Constructor and by every method that branches on mode. Setting it after
        /// construction does not rebuild Content.
        /// </summary>
        public AVPotentialType      PotentialType   { get; set; }

        #region Stars
        /// <summary>
        /// Partial, colored strip. It is created only in star mode and stored as Images[0].
        /// </summary>
        private AVImage             ImgOne          { get; set; }
        /// <summary>
        /// Full strip using the five-star source and the light theme tint. It is stored as
        /// Images[1].
        /// </summary>
        private AVImage             ImgTwo          { get; set; }
        #endregion

        #region Text
        /// <summary>
        /// Created only in text mode and null in star mode, which is why callers go through Chip?.
        /// </summary>
        public AVChip               Chip            { get; set; }
        #endregion

        public int                  OrderValue      { get; set; }
        public int                  StarCount       { get; set; }
        /// <summary>
        /// Raw value from the last SetPotentialValue call, 0 until then.
        /// </summary>
        private int                 _PotentialValue { get; set; }

        #region Images
        /// <summary>
        /// Rebuilt on every SetPotentialValue call as a pair: partial source, then full source.
        /// </summary>
        public string[]?            ImageSource     { get; set; }
        public List<AVImage>?       Images          { get; set; }
        #endregion

        /// <summary>
        /// Set only by SetShort and never cleared inside this class.
        /// </summary>
        public bool                 IsShort         { get; private set; }

        /// <summary>
        /// Constructors
        /// </summary>
        public AVPotentialView(string text, AVColor backgroundColor, int orderValue, AVPotentialType? potentialType = null)
        {
            // Must be set before Constructor, which branches on it. A null argument falls back to
            // the application default.
            PotentialType                   = potentialType ?? Pelbedor.Instance.DefaultPotentialType;

            Constructor();

            OrderValue                      = orderValue;
            StarCount                       = 5;

            // Runs after Constructor so that Images or Chip already exist to receive the color.
            SetColor(backgroundColor);

            // In star mode Chip is null, so the text is dropped.
            Chip?.SetText(text);
        }

        /// <summary>
        /// Leaves OrderValue at 0 and applies no color or text.
        /// </summary>
        public AVPotentialView(AVPotentialType? potentialType = null)
        {
            PotentialType                   = potentialType ?? Pelbedor.Instance.DefaultPotentialType;

            Constructor();

            StarCount                       = 5;
        }

        /// <summary>
        /// Populate
        /// </summary>
        private void Constructor()
        {
            if (PotentialType == AVPotentialType.Star)
            {
                ImgOne                      = new(103, 20);
                ImgTwo                      = new(103, 20);

                Images                      = new List<AVImage> { ImgOne, ImgTwo };

                // ImgOne has no source until SetPotentialValue runs.
                ImgOne.Aspect               = Aspect.AspectFit;
                
                // ImgTwo gets its source and light tint now, so the empty track shows before any
                // value is set.
                ImgTwo.Source               = "potential_left_five.png";
                ImgTwo.Aspect               = Aspect.AspectFit;
                ImgTwo.TintColor            = Pelbedor.Instance.Theme.LightTextColor;

                var Constraint              = new AVConstraintLayout();
                // ImgTwo is added before ImgOne. Both are centered on the same point, so they
                // overlap exactly.
                Constraint.Add(ImgTwo, ImgOne);

                Constraint.Constraint(ImgTwo, AVConstraints.CenterToCenter);
                Constraint.Constraint(ImgOne, AVConstraints.CenterToCenter);

                Content                     = Constraint;
            }
            else
            {
                Chip                        = new AVChip("");
                Chip.SetSmall();

                // The chip is made inert: no hover or pressed feedback, and its click handler
                // returns an already finished task.
                Chip.HasHoverEffect         = false;
                Chip.HasPressedEffect       = false;
                Chip.OnClick                = () => Task.CompletedTask;

                Content                     = Chip;
            }
        }

        /// <summary>
        /// Gets the value of the potential.
        /// </summary>
        public int GetPotentialValue()
        {
            return _PotentialValue;
        }

        /// <summary>
        /// Sets the value of the potential.
        /// </summary>
        public void SetPotentialValue(int value)
        {
            // A fresh two-slot array on each call. Slot 0 stays an empty string for any value
            // outside 1 to 9.
            ImageSource                     = ["", ""];

            _PotentialValue                 = value;

            if (PotentialType == AVPotentialType.Star)
            {
                // Each step of 1 adds half a star, so the shown count is (value + 1) / 2. For
                // example, 4 picks two and a half and 9 picks five.
                if (value == 1)
                {
                    ImageSource[0]          = "potential_left_one.png";
                }
                else if (value == 2)
                {
                    ImageSource[0]          = "potential_left_one_and_half.png";
                }
                else if (value == 3)
                {
                    ImageSource[0]          = "potential_left_two.png";
                }
                else if (value == 4)
                {
                    ImageSource[0]          = "potential_left_two_and_half.png";
                }
                else if (value == 5)
                {
                    ImageSource[0]          = "potential_left_three.png";
                }
                else if (value == 6)
                {
                    ImageSource[0]          = "potential_left_three_and_half.png";
                }
                else if (value == 7)
                {
                    ImageSource[0]          = "potential_left_four.png";
                }
                else if (value == 8)
                {
                    ImageSource[0]          = "potential_left_four_and_half.png";
                }
                else if (value == 9)
                {
                    ImageSource[0]          = "potential_left_five.png";
                }

                // Slot 1 is always the full strip that sits behind the partial one.
                ImageSource[1]              = "potential_left_five.png";

                if (Images != null)
                {
                    // Index 0 receives the partial source and index 1 the full one, matching the
                    // list order built in Constructor.
                    Images[0].Source        = ImageSource[0];
                    Images[1].Source        = ImageSource[1];
                }
            }
        }

        /// <summary>
        /// Collapses the star view to one image 24 wide. The full strip is hidden, and the partial
        /// strip's source is replaced with a single-star image.
        /// </summary>
        public void SetShort()
        {
            IsShort                         = true;

            if (PotentialType == AVPotentialType.Star)
            {
                if (Images != null)
                {
                    Images[1].IsVisible     = false;
                    Images[0].WidthRequest  = 24;
                    Images[0].Source        = "potential_single.png";
                }
            }
        }

        /// <summary>
        /// Changes the color of the potential view.
        /// </summary>
        public void SetColor(AVColor color, AVColor? inactiveColor = null)
        {
            if (PotentialType == AVPotentialType.Star)
            {
                if (Images != null)
                {
                    // Only the partial strip takes the given color. The full strip is always reset
                    // to the theme light text color.
                    Images[0].TintColor     = color;
                    Images[1].TintColor     = Pelbedor.Instance.Theme.LightTextColor;
                }
            }
            else
            {
                if (this.Chip != null)
                {
                    this.Chip.SetColor(color);
                    // Hover and pressed effects are switched off again after the chip color
                    // changes.
                    this.Chip.HasHoverEffect = false;
                    this.Chip.HasPressedEffect = false;
                }
            }
        }

        public AVColor GetColor()
        {
            if (PotentialType == AVPotentialType.Text)
            {
                // Text mode reads the chip's normal-state background, and a missing chip or
                // appearance gives Transparent. Star mode always reports White.
                return (Chip?.AppearanceForState[ControlState.Normal] as AVChip.ChipAppearance)?.BackgroundColor ?? AVColors.Transparent;
            }

            return AVColors.White;
        }

        /// <summary>
        /// Sets the size of the potential view to small.
        /// </summary>
        public void SetSmall(bool overrideMargins = true)
        {
            if (PotentialType == AVPotentialType.Star)
            {
                if (ImgTwo != null && ImgOne != null)
                {
                    // Both images get the same 75 by 20 box, down from the 103 by 20 used at
                    // construction.
                    ImgTwo.HeightRequest        = 20;
                    ImgTwo.WidthRequest         = 75;

                    ImgOne.HeightRequest        = 20;
                    ImgOne.WidthRequest         = 75;
                }

                if (overrideMargins)
                {
                }
            }
            else
            {
                if (Chip != null)
                {
                    // Text mode shrinks the font to 10 and uses corner radius 6.
                    Chip.Label.FontSize                     = 10;
                    Chip.StackLayout.CornerRadius           = 6;
                }
            }
        }

        /// <summary>
        /// Sets the size of the potential view to extra small.
        /// </summary>
        public void SetExtraSmall(bool overrideMargins = true)
        {
            if (PotentialType == AVPotentialType.Star)
            {
                if (ImgTwo != null && ImgOne != null)
                {
                    // Star mode is sized exactly as in SetSmall; the two methods differ only in
                    // the chip branch.
                    ImgTwo.HeightRequest        = 20;
                    ImgTwo.WidthRequest         = 75;

                    ImgOne.HeightRequest        = 20;
                    ImgOne.WidthRequest         = 75;
                }

                if (overrideMargins)
                {
                }
            }
            else
            {
                if (Chip != null)
                {
                    Chip.Label.FontSize         = 10;
                    // Radius 4 and padding of 4 horizontal and 2 vertical make the chip tighter
                    // than SetSmall.
                    Chip.StackLayout.CornerRadius = 4;
                    Chip.StackLayout.Padding = new Thickness(4, 2);
                }
            }
        }

        /// <summary>
        /// Makes the potential view wider.
        /// </summary>
        public void SetLong()
        {
            // Shows every image again after SetShort hid one. The 24 width and single-star source
            // set by SetShort are left as they are.
            if (PotentialType == AVPotentialType.Star && Images != null)
            {
                StarCount                   = 5;

                for (int X = 0; X < Images.Count; X += 1)
                {
                    Images[X].IsVisible     = true;
                }
            }
        }
    }
}
