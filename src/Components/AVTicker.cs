/*
 * Runs a horizontal news ticker that scrolls one event's text leftward, then fades in the next
 * one, with a breaking-news queue that takes priority over the regular rotation. A view model owns
 * the event lists, a 10 ms timer and the scroll offset, and it drives an AVTicker view that only
 * builds the layout and calls back on its first size allocation. Each timer tick moves the text
 * one unit on the main thread. When the text has moved past its label's width, the view model
 * pauses, picks the next event, presents it with color and image animations, and restarts the
 * timer. The file also holds an order-insensitive comparer for States and an Appearance that
 * pushes an alpha and a background color onto a component.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SkiaSharp;
using Pelbedor.Core;

namespace Pelbedor.Components
{

    /// <summary>
    /// Keeps ticker state apart from the view, so a replacement AVTicker passed to SetTicker picks
    /// up the same offset and event.
    /// </summary>
    public class AVTickerViewModel
    {
        /// <summary>
        /// Set before the start delay in StartMovingText, so calls that arrive during the delay do
        /// not create a second timer; cleared by Pause, which makes the timer stop itself on its
        /// next tick, and by Stop, so a later Start moves the text again.
        /// </summary>
        bool TextIsMoving { get; set; }
        /// <summary>
        /// Regular events, shown round-robin by GetNextEvent using EventIndex as the position of
        /// the next one.
        /// </summary>
        List<AVTickerEvent> Events { get; set; }
        /// <summary>
        /// Pending breaking-news events, taken from the front before any regular event.
        /// </summary>
        List<AVTickerEvent> BreakingNewsEvents { get; set; }
        AVTickerEvent CurrentEvent { get; set; }
        int EventIndex { get; set; }

        /// <summary>
        /// Image source last shown; Present compares against it so the image only cross-fades when
        /// it actually changes.
        /// </summary>
        string ImageSource { get; set; }

        /// <summary>
        /// True while a breaking-news event is on screen; AddEvent only interrupts the current
        /// event when this is false.
        /// </summary>
        bool IsBreakingNewsMode { get; set; }

        /// <summary>
        /// False until the first Start; before that, AddEvent presents the first regular event
        /// statically instead of animating.
        /// </summary>
        bool HasStartedOnce { get; set; }

        /// <summary>
        /// Scroll offset saved from the previous ticker when SetTicker swaps views.
        /// </summary>
        double TextTranslation { get; set; }

        AVTicker Ticker { get; set; }

        System.Timers.Timer Timer { get; set; }

        public AVTickerViewModel()
        {
            Events = new ();
            BreakingNewsEvents = new ();
        }

        /// <summary>
        /// Carries the old view's TranslationX over to the new one and redraws CurrentEvent without
        /// animation, so replacing the view keeps position and content.
        /// </summary>
        public void SetTicker (AVTicker ticker)
        {
            if (Ticker != null)
            {
                TextTranslation = Ticker.TextStack.TranslationX;
            }
            Ticker = ticker;
            Ticker.TextStack.TranslationX = TextTranslation;
            if (CurrentEvent != null) Present(CurrentEvent, false);
        }

        /// <summary>
        /// The flag is set before the 1.5 s delay, so repeated calls inside that window return
        /// early. A new Timer is created on each run, so the removal on the next line only guards
        /// the handler against being attached twice.
        /// </summary>
        public async void StartMovingText (bool withDelay)
        {
            if (!TextIsMoving)
            {
                TextIsMoving = true;
	            if (withDelay) await Task.Delay(1500);
                Timer = new ();
                Timer.Elapsed -= Timer_Elapsed;
                Timer.Elapsed += Timer_Elapsed;
                Timer.Interval = 10;
                Timer.Enabled = true;
            }
        }

        /// <summary>
        /// Fires on a timer thread, so all view work is posted to the main thread. The timer stops
        /// itself once the ticker or its renderer is gone, or once TextIsMoving has been cleared.
        /// </summary>
        void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) //Texte bewegen
        {
            global::Pelbedor.Utils.Device.BeginInvokeOnMainThread(async () =>
            {
                if (Ticker == null || Ticker.Renderer == null)
                {
                    Timer?.Stop();
                    return;
                }
                if (Ticker.TextStack.Renderer != null)
                {
                    Ticker.TextStack.TranslationX -= 1;
                    // A Width of -1 means the label has not been measured yet. Example: with a
                    // 300-wide label, the switch happens on the tick that takes TranslationX to
                    // -301, about 3 s at 10 ms per tick.
                    if (TextIsMoving && Ticker.TextLabel.Width != -1 && Math.Abs(Ticker.TextStack.TranslationX) > Ticker.TextLabel.Width)
                    {
                        await NextEventAnimation();
                    }
                }
                if (!TextIsMoving) Timer?.Stop();
            });
        }

        /// <summary>
        /// Hides the label and pauses scrolling, then shows either the given event or the next one
        /// in line. With no event passed, the head of the breaking-news queue wins; otherwise the
        /// round-robin list is used. After presenting, the offset resets to 0, the label fades in
        /// over 1000 ms, and scrolling restarts after a further 1.5 s start delay (3 s for breaking
        /// news). The call itself returns 1 s, or 2.5 s for breaking news, after presenting.
        /// </summary>
        async Task NextEventAnimation (AVTickerEvent e = null)
        {
            if (Ticker == null) return;
            Ticker.TextLabel.Alpha = 0;
            Pause();
            if (e == null)
            {
                if (BreakingNewsEvents.Count > 0)
                {
                    IsBreakingNewsMode = true;
                    e = BreakingNewsEvents[0];
                    BreakingNewsEvents.RemoveAt(0);
                } 
                else
                {
                    IsBreakingNewsMode = false;
                    e = GetNextEvent();
                }
            }
            if (e != null && Ticker != null && Ticker.TextLabel != null)
            {  
                await Present(e, true);
                Ticker.TextStack.TranslationX = 0;
                AVAnimation.Animate(Ticker, v => Ticker.TextLabel.Alpha = (float)v, 0, 1, 1000, 16, null, async () =>
                {
                    if (e.IsBreakingNews) await Task.Delay(1500);
                    StartMovingText(true);
                });
                if (e.IsBreakingNews) await Task.Delay(2500); else await Task.Delay(1000);
            }
            else
            {
                IsBreakingNewsMode = false;
            }
        }

        public void AddEvent (AVTickerEvent e) 
        {
            if (e.IsBreakingNews) BreakingNewsEvents.Add(e); else Events.Add(e);
            if (!HasStartedOnce)
            {
                // Example: the first event is returned by GetNextEvent, which moves EventIndex 0→1
                // and wraps it back to 0 because the count is 1. Adding a second event then sets
                // EventIndex to 1, so the first scroll-out shows the second event rather than
                // repeating the first.
                if (Events.Count == 1) {
                    AVTickerEvent i = GetNextEvent();
                    if (i != null) Present(i, false);
                } else if (Events.Count == 2) {
                    EventIndex = 1;
                }
            } 
            else
            {
                // A breaking event interrupts right away unless one is already showing; otherwise
                // it waits in the queue until the current text scrolls out.
                if (e.IsBreakingNews && !IsBreakingNewsMode)
                {
                    IsBreakingNewsMode = true;
                    // Not awaited, so the RemoveAt below runs as soon as NextEventAnimation
                    // reaches its first await. It drops the queue head, which is this event when
                    // nothing else was waiting.
                    NextEventAnimation(e);
                    BreakingNewsEvents.RemoveAt(0);
                }
            }
        }

        public void Start ()
        {
            // Only the very first Start waits the 1.5 s before moving.
            var tmp = HasStartedOnce;
            HasStartedOnce = true;
            StartMovingText(!tmp);
        }

        /// <summary>
        /// Unlike Pause, this stops the timer at once and detaches its handler.
        /// </summary>
        public void Stop()
        {
            TextIsMoving = false;
            if (Timer != null)
            {
                Timer.Stop();
                Timer.Elapsed -= Timer_Elapsed;
            }
        }

        /// <summary>
        /// Only clears the flag; the running timer notices it and stops on its next tick.
        /// </summary>
        public void Pause()
        {
            TextIsMoving = false;
        }

        /// <summary>
        /// CurrentEvent is recorded even when there is nothing to draw on, so SetTicker can show it
        /// later. Three paths: a static, instant update; a breaking-news path that shows the
        /// ImportantTitleStack banner over the ticker while the content changes underneath; and a
        /// regular path that blends the colors. Both animated paths return after 1000 ms.
        /// </summary>
        async Task Present(AVTickerEvent e, bool animate)
        {
            CurrentEvent = e;
            if (Ticker == null || Ticker.Renderer == null) return;
            if (e != null)
            {
                if (!animate)
                {
                    Ticker.TextLabel.Text = e.Text + "  ";
                    Ticker.TitleLabel.Text = e.Title;
                    Ticker.TitleLabel.TextColor = e.TitleColor.GetTextColor();
                    Ticker.TitleStack.BackgroundColor = e.TitleColor;
                    Ticker.Image.Source = e.ImageSource;
                    ImageSource = e.ImageSource;
                    Ticker.ImageStack.BackgroundColor = e.ImageColor;
                } 
                else if (e.IsBreakingNews)
                {
                    Ticker.ImportantTitleStack.BackgroundColor = e.TitleColor;
                    Ticker.ImportantTitleLabel.Text = e.Title;
                    Ticker.ImportantTitleLabel.TextColor = e.TitleColor.GetTextColor();
                    var imageStackColor = Ticker.ImageStack.BackgroundColor;
                    // The animation runs v from 0 to 100, and v/100 turns it into a 0–1 fraction.
                    // For example, v = 50 passes 0.5 along with the starting color captured above.
                    AVAnimation.Animate(Ticker, v =>
                    {
                        if (Ticker.ImageStack.Renderer != null) Ticker.ImageStack.BackgroundColor = new (imageStackColor, e.ImageColor, (float)(v/100));
                    }, 0, 100, 1000);
                    AVAnimation.Animate(Ticker, v =>
                    {
                        if (Ticker.ImportantTitleStack.Renderer != null) Ticker.ImportantTitleStack.Alpha = (float)v;
                    }, 0, 1, 500, 16, null, async () =>
                    {
                        if (Ticker.TextLabel.Renderer != null) Ticker.TextLabel.Text = e.Text + "  ";
                        if (Ticker.TitleLabel.Renderer != null) Ticker.TitleLabel.Text = e.Title;
                        if (Ticker.TitleLabel.Renderer != null) Ticker.TitleLabel.TextColor = e.TitleColor.GetTextColor();
                        if (Ticker.TitleStack.Renderer != null) Ticker.TitleStack.BackgroundColor = e.TitleColor;
                        await Task.Delay(1500);
                        AVAnimation.Animate(Ticker, v =>
                        {
                            if (Ticker.ImportantTitleStack.Renderer != null) Ticker.ImportantTitleStack.Alpha = (float)v;
                        }, 1, 0, 500);
                    });
                    if (ImageSource != e.ImageSource)
                    {
                        // Cross-fade: fade out over 500 ms, swap the source, fade back in over 500
                        // ms.
                        AVAnimation.Animate(Ticker, v =>
                        {
                            if (Ticker.Image.Renderer != null) Ticker.Image.Alpha = (float)v;
                        }, 1, 0, 500, 16, null, () =>
                        {
                            if (Ticker.Image.Renderer != null) Ticker.Image.Source = e.ImageSource;
                            ImageSource = e.ImageSource;
                            AVAnimation.Animate(Ticker, v => {
                                if (Ticker.Image.Renderer != null) Ticker.Image.Alpha = (float)v;
                            }, 0, 1, 500);
                        });
                    }
                    await Task.Delay(1000);
                } 
                else
                {
                    // The text is set at once because NextEventAnimation has already made the
                    // label transparent.
                    Ticker.TextLabel.Text = e.Text + "  ";
                    // Start colors are captured once, so each frame blends from a fixed origin
                    // rather than from the color the previous frame wrote.
                    var titleLabelColor = new AVColor(Ticker.TitleLabel.TextColor);
                    AVAnimation.Animate(Ticker, v =>
                    {
                        var targetColor = new AVColor(titleLabelColor, e.TitleColor.GetTextColor(), (float)(v/100));
                        if (Ticker.TitleLabel.Renderer != null) Ticker.TitleLabel.TextColor = targetColor;
                    }, 0, 100, 1000);
                    var titleStackColor = new AVColor(Ticker.TitleStack.BackgroundColor);
                    AVAnimation.Animate(Ticker, v =>
                    {
                        if (Ticker.TitleStack.Renderer != null) Ticker.TitleStack.BackgroundColor = new (titleStackColor, e.TitleColor, (float)(v/100));
                    }, 0, 100, 1000);
                    var imageStackColor = new AVColor(Ticker.ImageStack.BackgroundColor);
                    AVAnimation.Animate(Ticker, v =>
                    {
                        if (Ticker.ImageStack.Renderer != null) Ticker.ImageStack.BackgroundColor = new (imageStackColor, e.ImageColor, (float)(v/100));
                    }, 0, 100, 1000);
                    
                    // The title only fades out and back in when its text changes.
                    if (Ticker.TitleLabel.Text != e.Title)
                    {
                        AVAnimation.Animate(Ticker, v =>
                        {
                            if (Ticker.TitleLabel.Renderer != null) Ticker.TitleLabel.Alpha = (float)v;
                        }, 1, 0, 500, 16, null, () =>
                        {
                            if (Ticker.Renderer != null)
                            {
                                Ticker.TitleLabel.Text = e.Title;
                                AVAnimation.Animate(Ticker, v =>
                                {
                                    if (Ticker.TitleLabel.Renderer != null) Ticker.TitleLabel.Alpha = (float)v;
                                }, 0, 1, 500);
                            }
                        });
                    }
                    
                    if (ImageSource != e.ImageSource)
                    {
                        AVAnimation.Animate(Ticker, v =>
                        {
                            if (Ticker.Image.Renderer != null) Ticker.Image.Alpha = (float)v;
                        }, 1, 0, 500, 16, null, () =>
                        {
                            if (Ticker.Image.Renderer != null) Ticker.Image.Source = e.ImageSource;
                            ImageSource = e.ImageSource;
                            AVAnimation.Animate(Ticker, v => {
                                if (Ticker.Image.Renderer != null) Ticker.Image.Alpha = (float)v;
                            }, 0, 1, 500);
                        });
                    }
                    await Task.Delay(1000);
                }
            }
        }

        /// <summary>
        /// Shows the banner and, once it is fully visible, swaps in the event without animation,
        /// resets the scroll offset and starts the text moving again.
        /// </summary>
        public void ShowBreakingNews (AVTickerEvent e)
        {
            if (Ticker == null) return;
            Pause();
            // Does not touch BreakingNewsEvents or IsBreakingNewsMode; it only shows the given
            // event.
            Ticker.ImportantTitleStack.BackgroundColor = e.TitleColor;
            Ticker.ImportantTitleLabel.Text = e.Title;
            Ticker.ImportantTitleLabel.TextColor = e.TitleColor.GetTextColor();
            AVAnimation.Animate(Ticker, v => Ticker.ImportantTitleStack.Alpha = (float)v, 0, 1, 500, 16, null, () =>
            {
                Ticker.TextStack.TranslationX = 0;
                Present(e, false);
                StartMovingText(true);
                AVAnimation.Animate(Ticker, v => Ticker.ImportantTitleStack.Alpha = (float)v, 1, 0, 500);
            });
        }

        /// <summary>
        /// Round-robin with wraparound. With 3 events and EventIndex 2, it returns Events[2] and
        /// resets the index to 0. Returns null when the list is empty.
        /// </summary>
        AVTickerEvent GetNextEvent()
        {
            if (Events.Count > 0) 
            {
                var result = Events[EventIndex];
                EventIndex++;
                if (EventIndex >= Events.Count) EventIndex = 0;
                return result;
            } else {
                return null;
            }
        }

        public void StartForPage(IAVPage page)
        {
        }

        /// <summary>
        /// Pause only flags a stop, and the wait lets the running timer notice it before Start
        /// creates a new one. The first time, the total before scrolling is 2000 ms plus Start's
        /// 1500 ms delay; on later calls it is 500 ms.
        /// </summary>
        public async Task InitialStart()
        {
            if (!HasStartedOnce)
            {
                Pause();
                await Task.Delay(2000);
                Start();
            } 
            else
            {
                Pause();
                await Task.Delay(500);
                Start();
            }
        }
    }

    public class AVTicker : AVHorizontalStack
    {
        public AVHorizontalStack ImageStack { get; set; }
        public AVHorizontalStack TextStack { get; set; }
        public AVHorizontalScrollView ScrollView { get; set; }
        public AVHorizontalStack TitleStack { get; set; }
        public AVHorizontalStack StaticStack { get; set; }
        public AVHorizontalStack ImportantTitleStack { get; set; }
        public AVLabel ImportantTitleLabel { get; set; }
        public AVImage Image { get; set; }
        public AVLabel TextLabel { get; set; }
        public AVLabel TitleLabel { get; set; }

        AVTickerViewModel ViewModel { get; set; }

        /// <summary>
        /// The child views are created first, because Constructor arranges them and SetTicker
        /// writes into them.
        /// </summary>
        public AVTicker(AVTickerViewModel viewModel) : base(Core.Distribution.Fill)
        {
            ViewModel = viewModel;
            ImageStack = new (Core.Distribution.Fill) { Padding = 2 };
            TitleStack = new (Core.Distribution.Fill) { Padding = 4, Distribution = Core.Distribution.Center };
            TitleLabel = new (TextStyle.Small) { FontAttributes = FontAttributes.Bold, Alignment = Core.Alignment.Center };
            Image = new (26);
            TextStack = new (Core.Distribution.Fill) { Distribution = Core.Distribution.Center };
            TextLabel = new AVLabel(Core.TextStyle.Small);
            ScrollView = new () { Padding = new (8, 0, 0, 0) };
            StaticStack = new (Core.Distribution.Fill) { Spacing = 4 };
            ImportantTitleStack = new (Core.Distribution.Fill) { Alpha = 0, Distribution = Core.Distribution.Center };
            ImportantTitleLabel = new AVLabel(Core.TextStyle.Bold) { Alignment = Core.Alignment.Center };
            SizeAllocated += OnSizeAllocated;
            Constructor();
            viewModel.SetTicker(this);
        }

        /// <summary>
        /// Handles only the first size allocation: the handler unsubscribes even when Width is 0,
        /// so a zero-width first pass never starts the ticker.
        /// </summary>
        void OnSizeAllocated (object sender, EventArgs e)
        {
            if (Width > 0)
            {
                ViewModel.InitialStart();
            }
            SizeAllocated -= OnSizeAllocated;
        }
        
        /// <summary>
        /// Stopping the view model halts its timer, so no further ticks reach this disposed view.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            ViewModel.Stop();
            ViewModel = null;
        }

        void Constructor()
        {
            AVConstraintLayout constraintLayout = new ();
            // The ticker row is 30 high. The main stack and the ImportantTitleStack banner are
            // both embedded to fill it, so the banner, which starts at Alpha 0, covers the whole
            // row when shown.
            constraintLayout.HeightRequest = 30;
            ImageStack.Add(Image);
            AVFrame imageFrame = new () { WidthRequest = 64 };
            TitleStack.Add(TitleLabel);
            imageFrame.Content = TitleStack;
            TextStack.Add(TextLabel);
            AVHorizontalStack textStackHolder = new (Core.Distribution.Fill) { BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary };
            ScrollView.Content = TextStack;
            ScrollView.IsVisible = true;
            textStackHolder.Add(ScrollView);
            Spacing = 4;
            StaticStack.Add(ImageStack);
            StaticStack.Add(imageFrame);
            ImportantTitleStack.Add(ImportantTitleLabel);
            AVHorizontalStack mainStack = new (Core.Distribution.Fill) { Spacing = 8 };
            mainStack.Add(StaticStack, textStackHolder);
            // The text area takes the remaining width after the fixed image and the 64-wide frame.
            mainStack.SetFill(textStackHolder);
            constraintLayout.Add(mainStack);
            constraintLayout.Add(ImportantTitleStack);
            constraintLayout.Constraint(mainStack, AVConstraints.Embed);
            constraintLayout.Constraint(ImportantTitleStack, AVConstraints.Embed);
            Add(constraintLayout);
        }

    }
    
    /// <summary>
    /// Treats two States as equal when they have the same count and every state in x is found in y,
    /// whatever the order. Two nulls are equal; a single null is not.
    /// </summary>
    public class StatesEqualityComparer : IEqualityComparer<States>
    {
        public bool Equals(States x, States y)
        {
            if (x == null && y == null) return true;
            else if (x == null) return false;
            else if (y == null) return false;
            else if (x.Count != y.Count) return false;	
            else {
                foreach (ControlState state in x)
                {
                        if (!y.Contains(state)) return false;
                }
            }	
            return true;
        }

        public int GetHashCode (States obj)
        {
            // The hash is built as hash * 23 + item in ascending state order, so the same states
            // in any order give the same hash. For example, with items a < b it is
            // (17 * 23 + a) * 23 + b. Overflow wraps around in C#'s default unchecked context.
            int hash = 17;
            foreach (var item in obj.OrderBy(x => x))
            {
                hash = hash * 23 + item.GetHashCode();
            }
            return hash;
        }
    }

    /// <summary>
    /// A null BackgroundColor or Alpha leaves that property unchanged. Alpha defaults to 1.
    /// </summary>
    public class Appearance
    {
        public AVComponent View { get; set; }

        public float? Alpha { get; set; } = 1;
        public AVColor BackgroundColor { get; set; }
        
        public Action OnApply { get; set; }

        public Appearance()
        {
          
        }

        public Appearance (AVComponent view)
        {
          View = view;
        }

        public void Dispose()
        {
            View = null;
            OnApply = null;
        }

        public virtual void Apply(AVComponent component)
        {
            // A bound View overrides whatever component the caller passes in.
            if (View != null) component = View;

            if (BackgroundColor != null) 
            {
                // The color is posted to the main thread with the component, while alpha is
                // written straight to the renderer. Because of that, OnApply can run before the
                // color has been set.
                global::Pelbedor.Utils.Device.BeginInvokeOnMainThread(() => {
                    if (component.Renderer != null) component.Renderer.BackgroundColor = BackgroundColor;
                }, component);
            }
            if (Alpha.HasValue) 
            {
                if (component.Renderer != null) component.Renderer.Alpha = (float)Alpha.Value;
            }
            OnApply?.Invoke();
        }

        /// <summary>
        /// AVComponent instances take the renderer path; any other IAVComponent gets its properties
        /// set directly.
        /// </summary>
        public virtual void Apply(IAVComponent component)
        {
            if (component is AVComponent gdiComponent)
            {
                Apply(gdiComponent);
            }
            else
            {
                if (BackgroundColor != null)
                {
                    component.BackgroundColor = BackgroundColor;
                }
                if (Alpha.HasValue)
                {
                    component.Alpha = (float)Alpha.Value;
                }
                OnApply?.Invoke();
            }
        }
    }
}
