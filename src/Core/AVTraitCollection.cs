namespace Pelbedor.Core
{
    /// <summary>
    /// The size class and orientation after and before a change, handed to
    /// Pelbedor.OnContentSizeChanged.
    /// </summary>
    public class AVTraitCollection
    {
        public ContentSize ContentSize { get; }
        public ContentSize PreviousContentSize { get; }
        public ContentOrientation Orientation { get; }
        public ContentOrientation PreviousOrientation { get; }

        public AVTraitCollection(ContentSize contentSize, ContentSize previousContentSize, ContentOrientation orientation, ContentOrientation previousOrientation)
        {
            ContentSize = contentSize;
            PreviousContentSize = previousContentSize;
            Orientation = orientation;
            PreviousOrientation = previousOrientation;
        }
    }
}
