/*
 * A full-screen loading popup in the given colour, or the theme's primary colour. From top to
 * bottom it stacks an image, a spacer, an optional inline ad, a large spinner, an optional title
 * and an optional tip card. Background clicks never close it. Both constructors store their
 * arguments and then call Constructor; the one without a title leaves Title null, so no title
 * label is shown. OnDisappearing stops the spinner.
 */
using Pelbedor.Components;
using Pelbedor.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelbedor.Notifications
{
    public class AVLoading : AVPopup
    {

        /// <summary>
        /// Used both to pick the tip text and to decide whether the tip card is visible.
        /// </summary>
        Random RandomGenerator { get; set; }
        string Image { get; set; }
        string Title { get; set; }
        AVColor Color { get; set; }
        List<string> Tips { get; set; }
        AVActivityIndicator Loader { get; set; }
        bool ShowAd { get; set; }


        public AVLoading(string title, List<string> tips = null, string image = "", AVColor color = null, bool showAds = false)
        {
            Tips = tips;
            ShowAd = showAds;
            RandomGenerator = new Random();
            HasSystemPadding = false;
            HorizontalAlignment = PopupAlignment.Fill;
            VerticalAlignment = PopupAlignment.Fill;
            Padding = 0;
            Image = image;
            Title = title;
            Color = color;
            Constructor();
        }

        public AVLoading(List<string> tips = null, string image = "", AVColor color = null, bool showAds = false)
        {
            Tips = tips;
            ShowAd = showAds;
            RandomGenerator = new Random();
            HasSystemPadding = false;
            HorizontalAlignment = PopupAlignment.Fill;
            VerticalAlignment = PopupAlignment.Fill;
            Padding = 0;
            Image = image;
            Color = color;
            Constructor();
        }

        void Constructor()
        {

            
            // All text colours below are derived from this resolved colour.
            AVColor color;
            if (Color != null)
                color = Color;
            else
                color = Pelbedor.Instance.Theme.PrimaryColor;
            

            // Only an empty string is replaced by the default image; a null image stays null.
            if (this.Image == "")
                this.Image = Pelbedor.Instance.DefaultImage;

            CloseWhenBackgroundIsClicked = false;

            var stack = new AVVerticalStack();
            this.BackgroundColor = color;
            stack.Distribution = Distribution.Center;
            
            // The vertical padding is one tenth of the screen height, rounded; a height of 800
            // gives 80, with 16 on the sides.
            this.Padding = new Thickness(16, System.Convert.ToInt32(Pelbedor.Instance.Heigth / 10f));

            var spacer = new AVView();

            // This local shadows the Image property, so the source has to be read through
            // this.Image.
            var Image = new AVImage(100)
            {
                Aspect = Core.Aspect.AspectFit,
                Source = this.Image
            };
            Loader = new AVActivityIndicator(AVActivityIndicatorSize.Large)
            {
                IsRunning = true,
                TintColor = color.GetTextColor()
            };

            stack.Add(new IAVComponent[] { Image, spacer });

            // The ad is placed between the spacer and the spinner.
            if (ShowAd)
            {
                var ad = new InlineAdView();
                stack.Add(new IAVComponent[] { ad });
            }

            stack.Add(new IAVComponent[] { Loader });
            
            // A null title adds no label; an empty title still adds an empty one.
            if (Title != null)
            {
                var label = new AVLabel(TextStyle.Small)
                {
                    Alignment = Alignment.Center,
                    Text = Title
                };
                label.TextColor = color.GetTextColor();
                stack.Add(new IAVComponent[] { label });
            }
            if (Tips != null)
            {
                // The card colour is the base colour at luminosity 0.12, and its text colour is
                // derived from that.
                var cardFrame = new AVFrame() { CornerRadius = 8, Padding = 8, BackgroundColor = color.WithLuminosity(0.12) };
                var tipLabel = new AVLabel(TextStyle.Small);
                tipLabel.TextColor = cardFrame.BackgroundColor.GetTextColor();
                cardFrame.Content = tipLabel;

                tipLabel.Text = Random(Tips);

                // Next(10) yields 0 to 9, and three of those values are at most 2, so the card
                // shows about 3 times in 10. A tip is chosen even when the card is hidden.
                cardFrame.IsVisible = RandomGenerator.Next(10) <= 2;
                stack.Add(new IAVComponent[] { cardFrame });
            }

            // The spacer is the stack's fill element; the remaining items keep their own sizes.
            stack.SetFill(spacer);

            this.Content = stack;
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();

            if(Loader != null)
            {
                Loader.IsRunning = false;
            }
        }

        /// <summary>
        /// Picks a uniformly random element with an index from 0 to Count−1 (0, 1 or 2 for three
        /// tips), or returns an empty string for an empty list.
        /// </summary>
        public string Random(List<string> input)
        {
            int c = input.Count();

            if (c == 0)
                return string.Empty;

            return input.ElementAt(RandomGenerator.Next(c));
        }
    }
}
