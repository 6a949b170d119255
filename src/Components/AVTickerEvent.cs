/*
 * Holds one ticker item's text, title, image source and image colour. The constructor picks the
 * title colour from the breaking-news flag: a fixed hex colour for breaking news and white
 * otherwise. The setter can change that colour afterwards.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public class AVTickerEvent
    {
        public string Text { get; set; }
        public string Title { get; set; }
        public AVColor TitleColor { get; set; }
        public bool IsBreakingNews { get; set; }
        public string ImageSource { get; set; }
        public AVColor ImageColor { get; set; }
        public AVTickerEvent(string text, string title, string imageSource, AVColor imageColor, bool isBreakingNews)
        {
            Text = text;
            Title = title;
            ImageSource = imageSource;
            ImageColor = imageColor;
            IsBreakingNews = isBreakingNews;
            if (IsBreakingNews)
            {
                TitleColor = new AVColor("#a90007");
            }
            else
            {
                TitleColor = AVColors.White;
            }
        }
    }
}
