/*
 * Shows a popup placed next to an attached parent component, positioned by translation from the
 * top-left corner. The first size allocation of the inner frame places it once, because the
 * popover's own size is needed. SetPosition computes a spot from the preferred sides, switches
 * sides when the result leaves the screen, and then recomputes.
 */
using Pelbedor.Components;
using Pelbedor.Core;

namespace Pelbedor.Notifications;

public class AVPopover : AVPopup
{
    public enum Position
    {
        Leading = 0,
        Center = 1,
        Trailing = 2
    }

    protected AVFrame Frame { get; set; }

    public AVComponent Parent { get; set; }
    public Position PreferredXPosition { get; set; } = Position.Trailing;
    public Position PreferredYPosition { get; set; } = Position.Trailing;

    protected bool SizeWasAllocated { get; set; }

    public AVPopover()
    {
        Padding = 0;
        // Leading alignment on both axes makes TranslationX and TranslationY offsets from the
        // top-left corner.
        VerticalAlignment = PopupAlignment.Leading;
        HorizontalAlignment = PopupAlignment.Leading;
        IsPassThrough = true;
        BackgroundColor = AVColors.Transparent;
        
        Frame = new AVFrame();
        Frame.SizeAllocated += OnSizeAllocated;

        Content = Frame;    
    }

    /// <summary>
    /// Runs once: it records that the frame now has a size, places the popover and unsubscribes
    /// itself.
    /// </summary>
    public virtual void OnSizeAllocated(object sender, EventArgs args)
    {
        SizeWasAllocated = true;
        SetPosition();
        Frame.SizeAllocated -= OnSizeAllocated;
    }

    public override Task Dismiss() => base.Dismiss();
   

    public void SetPosition(double x, double y, double width, double height)
    {
        int totalHeight = Pelbedor.Instance.Heigth;
        int totalWidth = Pelbedor.Instance.Width;

        int positionX = Convert.ToInt32(x);
        int positionY = Convert.ToInt32(y);
        int baseHeight = Convert.ToInt32(height);
        int baseWidth = Convert.ToInt32(width);
        int thisHeight = Convert.ToInt32(Frame.Height);
        int thisWidth = Convert.ToInt32(Frame.Width);

        var posX = PreferredXPosition;
        var posY = PreferredYPosition;

        (int, int) point = GetPosition(
            posX,
            posY,
            positionX, positionY,
            baseHeight, baseWidth,
            thisHeight, thisWidth,
            totalHeight, totalWidth
        );


        // Running past the bottom moves the popover above the parent, and a negative top moves it
        // below.
        if (point.Item2 + thisHeight > totalHeight)
        {
            posY = Position.Leading;
        }
        else if (point.Item2 < 0)
        {
            posY = Position.Trailing;
        }

        // Overflow on either horizontal side switches X to Leading.
        if (point.Item1 + thisWidth > totalWidth)
        {
            posX = Position.Leading;
        }
        else if (point.Item1 < 0)
        {
            posX = Position.Leading;
        }

        // Recomputes only when a side changed; otherwise the first result stands.
        if (posY != PreferredYPosition || posX != PreferredXPosition)
        {
            point = GetPosition(
                posX,
                posY,
                positionX, positionY,
                baseHeight, baseWidth,
                thisHeight, thisWidth,
                totalHeight, totalWidth
            );
        }

        TranslationX = point.Item1;
        TranslationY = point.Item2;
    }

    public void SetPosition()
    {
        if (Parent == null) return;

        var (x, y) = Parent.GetRelativePosition();

        SetPosition(x, y, Parent.Width, Parent.Height);
    }

    (int, int) GetPosition(
        Position positionX,
        Position positionY,
        int baseX, int baseY,
        int height, int width,
        int thisHeight, int thisWidth,
        int totalHeight, int totalWidth)
    {
        int x = 0;
        int y = 0;
        // When the popover would run past the right edge starting from the parent's left, the
        // trailing branch below is taken whatever positionX is.
        bool isOut = (baseX + thisWidth) >= totalWidth;

        // Center on both axes would lay the popover over the parent, so Y is moved to Trailing,
        // below it.
        if (positionY == Position.Center && positionX == Position.Center)
        {
            positionY = Position.Trailing;
        }

        // Trailing places the popover just below the parent, Leading just above it, and Center
        // centers it vertically using integer halves.
        if (positionY == Position.Trailing)
        {
            y = baseY + height;
        }
        else if (positionY == Position.Leading)
        {
            y = baseY - thisHeight;
        }
        else if (positionY == Position.Center)
        {
            y = (baseY + (height / 2)) - (thisHeight / 2);
        }

        // X

        if (positionX == Position.Trailing || isOut)
        {
            // When vertically centered, the popover goes beside the parent; otherwise the right
            // edges align. A parent at x 100 and width 80 with a popover 120 wide gives 100 + 80 -
            // 120 = 60.
            if (positionY == Position.Center)
            {
                x = baseX + width;
            }
            else
            {
                x = (baseX + width) - thisWidth;
            }
        }
        else if (positionX == Position.Leading)
        {
            // When vertically centered, the popover goes to the left of the parent; otherwise the
            // left edges align.
            if (positionY == Position.Center)
            {
                x = baseX - thisWidth;
            }
            else
            {
                x = baseX;
            }
        }
        else if (positionX == Position.Center)
        {
            x = (baseX + (width / 2)) - (thisWidth / 2);
        }

        return (x, y);

    }

    public virtual void Attach(AVComponent component)
    {
        Parent = component;
    }
}
