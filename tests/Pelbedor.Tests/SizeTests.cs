/*
 * Checks how SetSize turns an idiom and a window size into a content size class and an orientation
 * on the shared Pelbedor.Instance.
 */
using Pelbedor.Core;
using Xunit;

// Pelbedor.Instance is one shared object, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pelbedor.Tests;

public class SizeTests
{
    /// <summary>
    /// The tablet rows sit on either side of the widths 800 and 1200: 799 gives Small, 800 and 1199
    /// give Medium, and 1200 gives Large. The phone row stays Small even at 1300 wide. At 800 by
    /// 800, equal sides count as Vertical.
    /// </summary>
    [Theory]
    [InlineData(Idiom.Phone, 1300, 700, ContentSize.Small, ContentOrientation.Horizontal)]
    [InlineData(Idiom.Tablet, 799, 800, ContentSize.Small, ContentOrientation.Vertical)]
    [InlineData(Idiom.Tablet, 800, 800, ContentSize.Medium, ContentOrientation.Vertical)]
    [InlineData(Idiom.Tablet, 1199, 700, ContentSize.Medium, ContentOrientation.Horizontal)]
    [InlineData(Idiom.Tablet, 1200, 700, ContentSize.Large, ContentOrientation.Horizontal)]
    public void SetSize_gives_the_size_class_and_orientation(Idiom idiom, int width, int height, ContentSize size, ContentOrientation orientation)
    {
        // Idiom is set before SetSize, because the size class depends on it.
        var library = Pelbedor.Instance;
        library.Idiom = idiom;

        library.SetSize(width, height);

        Assert.Equal(size, library.ContentSize);
        Assert.Equal(orientation, library.Orientation);
    }
}
