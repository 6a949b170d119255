/*
 * Runs a numeric animation from a start value to an end value. It first offers the animation to
 * the platform factory and otherwise steps it on a timer. Each tick eases the fraction of steps
 * done, maps it onto the range and posts the value to the main thread. The last step disposes the
 * timer and posts the completion callback. TranslateTo uses this with one animation per axis.
 */
using Pelbedor.Components;
using Pelbedor.Utils;

namespace Pelbedor.Core;

public static class AVAnimation
{
    public static void Animate(
        IAVComponent sender,
        Action<double> animation,
        double start,
        double end,
        uint duration = 250,
        uint refreshRate = 16,
        Easing? easing = null,
        Action? onCompletion = null
       )
    {
        // A true result means the platform factory has taken over the animation, so the timer
        // steps below are skipped.
        if(Pelbedor.Instance.Factory.Animation(
            sender,
            animation,
            start,
            end,
            duration,
            refreshRate,
            easing,
            onCompletion)) return;

        easing ??= Easing.Linear;

        Timer? timer    = null;
        Func<double, double> ease = (x) => easing.Ease(x);

        int iteration = 0;
        // Integer division: 250 / 16 gives 15 steps. A duration shorter than refreshRate gives one
        // step, straight to the end value. A refreshRate of 0 throws DivideByZeroException.
        uint maxIteration = Math.Max(1, duration / refreshRate);

        // Maps an eased fraction onto the range: start 10, end 30 and x 0.5 give 10 + 20 * 0.5 =
        // 20.
        Func<double, double> Interpolate(double start, double end = 1.0, double reverseVal = 0.0, bool reverse = false)
        {
            double target = reverse ? reverseVal : end;
            return (x) => start + ((target - start) * x);
        }

         
        var func = Interpolate(start, end);

        TimerCallback callback = (o) =>
        {
            try
            {
                // Handles a tick that runs after the final step was already reached, before the
                // timer stopped.
                if(iteration >= maxIteration)
                {
                    timer?.Dispose();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        onCompletion?.Invoke();
                        // Clearing the captured delegates turns any value posts still queued on
                        // the main thread into no-ops.
                        animation = null;
                        onCompletion = null;
                    });
                    return;
                }

                iteration++;

                // With 15 steps, the third tick eases 3 / 15 = 0.2 and the last tick passes 1.0 to
                // the easing.
                double interpolation = ease((double)(iteration / (float)maxIteration));

                double animationValue = func(interpolation);

                Device.BeginInvokeOnMainThread(() =>
                {
                    animation?.Invoke(animationValue);
                });


                if (iteration >= maxIteration)
                {
                    timer?.Dispose();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        onCompletion?.Invoke();

                        animation = null;
                        onCompletion = null;
                    });
                }
            }
            catch
            {
                // Any exception ends the animation the same way finishing does: the timer is
                // disposed and completion is posted.
                timer?.Dispose();
                Device.BeginInvokeOnMainThread(() =>
                {
                    onCompletion?.Invoke();

                    animation = null;
                    onCompletion = null;
                });
            }
        };

        // A due time of 0 runs the first tick at once, and later ticks follow every refreshRate
        // milliseconds.
        timer = new Timer(callback, null, 0, refreshRate);
    }

    public static void TranslateTo(this AVComponent view, double x, double y, uint length, Easing easing)
    {
        // X and Y run as two independent animations with the same length, easing and default
        // refresh rate.
        AVAnimation.Animate(view, (v) => view.TranslationX = v, view.TranslationX, x, length, easing: easing);
        AVAnimation.Animate(view, (v) => view.TranslationY = v, view.TranslationY, y, length, easing: easing);
    }
}
