/*
 * Shows a circular image on a colored disc, with an optional secondary image centered over it. The
 * view reacts to touch only once a click handler is set. FrameOne draws the disc and
 * ImageOneContainer rounds ImageOne to the same circle. ImageTwo is added between them and stays
 * hidden until SetSecondaryImage shows it. SetSizeOne derives every size from one number and
 * stores it in Size for SetImageSize.
 */
using System;
using System.Threading.Tasks;
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public class AVRoundImage                : AVTouchView
    {
        public enum         PositionStyle
        { Center, Full }
        public PositionStyle Style
                            { get; set; }

        private AVConstraintLayout ConstraintLayout { get; set; }
        /// <summary>
        /// Hides the base OnClick, so assigning a handler enables the view and assigning null
        /// disables it.
        /// </summary>
        public new Func<Task>? OnClick
                            {
                                get
                                => base.OnClick; 
                                set
                                {
                                    base.OnClick = value;
                                    IsDisabled = value == null; 
                                }
                            }
        
        private AVFrame FrameOne
                            { get; set; }
        private AVImage ImageOne
                            { get; set; }
        private AVImage ImageTwo
                            { get; set; }
        private AVFrame ImageOneContainer
                            { get; set; }

        private int Size    { get; set; }
        
        public AVImage.ImageSource SourceOne
                            => ImageOne.Source;
        public AVColor BackgroundColorOne
                            => FrameOne.BackgroundColor;

        public AVRoundImage(PositionStyle style, int size = 50)
        {
            Style = style;

            FrameOne = new AVFrame()
            {
                Padding = 0,
                BackgroundColor = Pelbedor.Instance.Theme.PrimaryColor,
                ClipToBounds = true
            };

            ImageOne = new AVImage()
            {
                Aspect = Aspect.AspectFit
            };

            ImageTwo = new AVImage()
            {
                Aspect = Aspect.AspectFit,
                Alpha = 0,
                IsVisible = false
            };

            ImageOneContainer = new AVFrame();
            ImageOneContainer.Content = ImageOne;

            ConstraintLayout = new AVConstraintLayout();

            Constructor(size);
        }

        private void Constructor(int size)
        {
            // Starts disabled; only assigning OnClick enables it.
            IsDisabled = true;

            // All three children get the same center constraints and overlap, added in the order
            // FrameOne, ImageTwo, ImageOneContainer.
            ConstraintLayout.Add(FrameOne, ImageTwo, ImageOneContainer);

            ConstraintLayout.Constraint(FrameOne, AVConstraints.CenterXToCenterX, AVConstraints.CenterYToCenterY);
            ConstraintLayout.Constraint(ImageOneContainer, AVConstraints.CenterXToCenterX, AVConstraints.CenterYToCenterY);
            ConstraintLayout.Constraint(ImageTwo, AVConstraints.CenterXToCenterX, AVConstraints.CenterYToCenterY);

            Content = ConstraintLayout;

            SetSizeOne(size);
        }

        public void SetSizeOne(int size)
        {
            Size = size;
            HeightRequest = size;
            WidthRequest = size;

            // Half the size makes the frame and container round: size 50 gives radius 25.
            FrameOne.CornerRadius = size / 2;
            FrameOne.HeightRequest = size;
            FrameOne.WidthRequest = size;

            ImageOneContainer.CornerRadius = size / 2;

            int sizeImage;

            if (Style == PositionStyle.Center)
            {
                // Center style shrinks the image to three quarters. Convert.ToInt32 rounds to
                // nearest with ties to even, so size 50 gives 37.5 and then 38.
                sizeImage = Convert.ToInt32(size * 0.75f);
            }
            else
            {
                sizeImage = Convert.ToInt32(size * 1f);
            }

            ImageOneContainer.HeightRequest = size;
            ImageOneContainer.WidthRequest = size;

            ImageOne.HeightRequest = sizeImage;
            ImageOne.WidthRequest = sizeImage;

            if (Pelbedor.Instance.Platform == Platform.Android)
            {
                // On Android the container is padded on the left and top by half the leftover
                // space: (50 - 38) * 0.5 = 6.
                ImageOneContainer.Padding = new Thickness((size - sizeImage) * 0.5f, (size - sizeImage) * 0.5f, 0, 0);
            }

            if (Style == PositionStyle.Full)
            {
                // Full style keeps the image at the container size and enlarges it by a scale of
                // 1.2.
                ImageOne.Scale = 1.2f;
            }

            // The secondary image is 80 percent of the size: 40 for size 50.
            int sizeImage2 = Convert.ToInt32(size * 0.8f);
            ImageTwo.HeightRequest = sizeImage2;
            ImageTwo.WidthRequest = sizeImage2;
        }

        public void SetImage(string source, AVColor backgroundColor)
        {
            FrameOne.BackgroundColor = backgroundColor;
            ImageOne.Source = source;
        }

        public void SetImageSize(float ratio)
        {
            // Uses Size from the last SetSizeOne call: ratio 0.5 with size 50 gives 25. The
            // Android padding is not recomputed.
            int sizeImage = Convert.ToInt32(Size * ratio);
            ImageOne.WidthRequest = sizeImage;
            ImageOne.HeightRequest = sizeImage;
        }

        public void SetImageTint(AVColor tint)
        {
            ImageOne.TintColor = tint;
        }

        public void SetSecondaryImage(string? source)
        {
            // A non-null source shows the image fully opaque. Null hides it and clears the source,
            // leaving Alpha at whatever it was.
            if (source != null)
            {
                ImageTwo.IsVisible = true;
                ImageTwo.Alpha = 1;
                ImageTwo.Source = source;
            }
            else
            {
                ImageTwo.IsVisible = false;
                ImageTwo.Source = "";
            }
        }

        public void SetSecondaryImageTint(AVColor tint)
        {
            ImageTwo.TintColor = tint;
        }

        public void SetBorderColor(AVColor color)
        {
            FrameOne.BorderColor = color;
        }

        public void SetCornerRadius(int radius)
        {
            // Only FrameOne's radius changes; ImageOneContainer keeps the radius from SetSizeOne.
            FrameOne.CornerRadius = radius;
        }

        public AVColor GetColor()
        {
            return FrameOne.BackgroundColor;
        }

        public void SetColor(AVColor color)
        {
            FrameOne.BackgroundColor = color;
        }
    }
}
