/*
 * Declares a grid of stacks addressed by x and y cell coordinates: views are added to, removed
 * from or cleared from a cell, and each cell's stack, padding and pixel width can be read or set.
 * Coordinates default to the cell at 0, 0.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVResponsiveView : IAVComponent
    {
        Thickness Padding { get; set; }
        int Spacing { get; set; }
        void SetGrid(ContentSize minimumContentSize, params int[] configuration);

        IAVStack GetStackLayout(int left = 0, int top = 0);
        List<IAVStack> GetStackLayouts();

        void Add(IAVComponent view, int x = 0, int y = 0);
        void Remove(IAVComponent view);

        void SetPadding(Thickness thickness, int x, int y);
        void Clear(int x = 0, int y = 0);
        void SetPixelWidth(int size, int x, int y);
        void SetFullScreen();
    }
}
