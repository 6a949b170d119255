/*
 * Shows a popover tooltip while the pointer hovers over its attached touch view. Attaching
 * subscribes Present and Hide to the view's hover events. Present waits 300 ms and then pushes the
 * tooltip as a notification, unless Hide or a newer Present cancels the shared token first. The
 * constructors differ only in content: plain text, a title with a message, any component, or a
 * rendered widget.
 */
using Pelbedor.Components;
using Pelbedor.Core;

namespace Pelbedor.Notifications;

public class AVToolTip : AVPopover
{
    AVLockObject Lock { get; set; }

    CancellationTokenSource? cts;

    public AVToolTip(string text)
    {
        Lock = new AVLockObject();

        PreferredXPosition = Position.Leading;
        PreferredYPosition = Position.Trailing;

        Frame.BackgroundColor = AVColors.Background(Core.BackgroundColor.PrimarySolid);
        Frame.CornerRadius = 8;
        Frame.BorderThickness = 1;
        Frame.BorderColor = AVColors.Background(Core.BackgroundColor.Overlay);

        var label = new AVLabel(TextStyle.Small)
        {
            Text = text,
            TextColor = AVColors.Text(TextColor.White),
            FontAttributes = FontAttributes.Bold
        };

        var stack = new AVVerticalStack() { Padding = new Thickness(12, 8) };

        stack.Add(label);

        Frame.Content = stack;
    }


    public AVToolTip(string title, string message)
    {
        Lock = new AVLockObject();

        PreferredXPosition = Position.Leading;
        PreferredYPosition = Position.Trailing;

        Frame.BackgroundColor = AVColors.Background(Core.BackgroundColor.PrimarySolid);
        Frame.CornerRadius = 8;
        Frame.BorderThickness = 1;
        Frame.BorderColor = AVColors.Background(Core.BackgroundColor.Overlay);

        var titleLabel = new AVLabel(TextStyle.Small)
        {
            Text = title,
            TextColor = AVColors.Text(TextColor.White),
            FontAttributes = FontAttributes.Bold
        };

        var label = new AVLabel(TextStyle.Small)
        {
            Text = message,
            FontAttributes = FontAttributes.Bold,
            TextColor = AVColors.Gray300
        };

        var stack = new AVVerticalStack() { Padding = new Thickness(12, 8), Spacing = 2 };

        stack.Add(titleLabel);
        stack.Add(label);

        Frame.Content = stack;
    }

    public AVToolTip(AVComponent view)
    {
        Lock = new AVLockObject();

        PreferredXPosition = Position.Leading;
        PreferredYPosition = Position.Trailing;

        Frame.BorderThickness = 1;
        Frame.BorderColor = Pelbedor.Instance.Theme.BackgroundSecondary;
        Frame.BackgroundColor = Pelbedor.Instance.Theme.BackgroundTertiary;
        Frame.CornerRadius = 8;
        Frame.Content = view;
    }

    /// <summary>
    /// Gets no frame styling here; the widget renders before its View is read and placed in the
    /// frame.
    /// </summary>
    public AVToolTip(AVWidget widget)
    {
        Lock = new AVLockObject();
        widget.OnRendering();
        Frame.Content = widget.View;
    }

    public override void Attach(AVComponent component)
    {
        // Removes the handlers from the previous parent first, so the tooltip reacts to only one
        // view's hover events.
        if (Parent is AVTouchView last)
        {
            last.OnHoverStarted -= Present;
            last.OnHoverEnded -= Hide;
        }

        base.Attach(component);

        // Parents that are not touch views are stored but get no hover wiring.
        if (Parent is AVTouchView touchView)
        {
            touchView.OnHoverStarted += Present;
            touchView.OnHoverEnded += Hide;
        }
    }

    public void Deattach()
    {
        if (Parent is AVTouchView touchView)
        {
            touchView.OnHoverStarted -= Present;
            touchView.OnHoverEnded -= Hide;
        }
        Parent = null;
    }

    public async Task Present()
    {
        await Present(null);
    }

    public async Task Present(Action? willBePresented)
    {
        // Cancelling the previous token debounces repeated hovers, so only the latest Present
        // survives its delay.
        cts?.Cancel();
        cts = new CancellationTokenSource();
        try
        {
            // A cancel during the wait throws TaskCanceledException, which is caught and ignored.
            await Task.Delay(300, cts.Token);
            if (!cts.Token.IsCancellationRequested)
            {
                willBePresented?.Invoke();
                
                // Before the first size allocation, placement is left to OnSizeAllocated.
                if(SizeWasAllocated) SetPosition();
                
                await Pelbedor.Instance.Navigation.PushNotificationAsync(this);
            }

        }
        catch (TaskCanceledException)
        {

        }
    }

    public async Task Hide()
    {
        // Cancels any pending Present even when the dismissal below is skipped.
        cts?.Cancel();

        // When Lock() returns true the call ends without dismissing; otherwise the lock is
        // released after Dismiss completes.
        if (Lock.Lock()) return;

        await Dismiss();

        Lock.Unlock();
    }
}
