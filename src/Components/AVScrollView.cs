/*
 * Two thin wrappers, one vertical and one horizontal, each built around a renderer that the
 * factory creates for a fixed orientation. Every property and method forwards to that renderer, so
 * scrolling, sizing and layout behavior live there. The two classes differ only in the orientation
 * passed to the factory.
 */
using System;
using Pelbedor.Core;

namespace Pelbedor.Components
{
    /// <summary>
    /// A component that represents a scrollview to the Y axis.
    /// </summary>
    public class AVVerticalScrollView                  : AVComponent, IAVScrollView, IAVSizeable
    {
        /// <summary>
        /// The base renderer viewed as IAVScrollView; every member below goes through it.
        /// </summary>
        private IAVScrollView                             Renderer
                                                    { get => (IAVScrollView)base.Renderer; }
        /// <summary>
        /// Read-only here; it reflects the orientation given to the factory in the constructor.
        /// </summary>
        public Orientation                          Orientation
                                                    { get => Renderer.Orientation; } 
        public Thickness                            Padding
                                                    { get => Renderer.Padding; set => Renderer.Padding = value; }

        public AVComponent                          Content 
                                                    { get => Renderer.Content; set => Renderer.Content = value; }

        public int                                  MaxSize
                                                    { get => Renderer.MaxSize; set => Renderer.MaxSize = value; }

        /// <summary>
        /// ScrollX and ScrollY only report the renderer's position; ScrollTo is the way to move it.
        /// </summary>
        public float                                ScrollX
                                                    { get => Renderer.ScrollX; }

        public float                                ScrollY
                                                    { get => Renderer.ScrollY; }

        /// <summary>
        /// Hides the base size properties. The setters skip the write while Renderer is null; the
        /// getters read it without that check.
        /// </summary>
        public new int                              WidthRequest
                                                    { get => Renderer.WidthRequest; set { if (Renderer != null) Renderer.WidthRequest = value; } }
        public new int                              HeightRequest
                                                    { get => Renderer.HeightRequest; set { if (Renderer != null) Renderer.HeightRequest = value; } }

        /// <summary>
        /// Constructor
        /// </summary>
        public AVVerticalScrollView() 
        : base(Pelbedor.Instance.Factory.AVScrollView(Orientation.Vertical))
        { }

        /// <summary>
        /// Scrolls to a specific position.
        /// </summary>
        public void ScrollTo(int x, int y)
        {
            // Both coordinates go to the renderer as given; no clamping happens here.
            Renderer.ScrollTo(x, y);
        }

        public void OniOS(Action<IAVScrollViewiOS> action)
        {
            this.OniOS<IAVScrollViewiOS>(action);
        }

        public void InvalidateLayout()
        {
            // Forwards a relayout request to the renderer.
            Renderer.InvalidateLayout();
        }
    }

    /// <summary>
    /// A component that represents a scrollview to the X axis.
    /// </summary>
    public class AVHorizontalScrollView                : AVComponent, IAVScrollView, IAVSizeable
    {
        /// <summary>
        /// Same forwarding pattern as the vertical view, over a renderer created with
        /// Orientation.Horizontal.
        /// </summary>
        private IAVScrollView                             Renderer
                                                    { get => (IAVScrollView)base.Renderer; }
        /// <summary>
        /// Comes from the renderer, which the constructor requests with Orientation.Horizontal.
        /// </summary>
        public Orientation                          Orientation
                                                    { get => Renderer.Orientation; } 
        public AVComponent                          Content 
                                                    { get => Renderer.Content; set => Renderer.Content = value; }
        public Thickness                            Padding
                                                    { get => Renderer.Padding; set => Renderer.Padding = value; }

        public int                                  MaxSize
                                                    { get => Renderer.MaxSize; set => Renderer.MaxSize = value; }

        public float                                ScrollX
                                                    { get => Renderer.ScrollX; }

        public float                                ScrollY
                                                    { get => Renderer.ScrollY; }

        /// <summary>
        /// As in the vertical view, only the setters guard against a null Renderer.
        /// </summary>
        public new int                              WidthRequest
                                                    { get => Renderer.WidthRequest; set { if (Renderer != null) Renderer.WidthRequest = value; } }
        public new int                              HeightRequest
                                                    { get => Renderer.HeightRequest; set { if (Renderer != null) Renderer.HeightRequest = value; } }

        /// <summary>
        /// Constructor
        /// </summary>
        public AVHorizontalScrollView() 
        : base(Pelbedor.Instance.Factory.AVScrollView(Orientation.Horizontal))
        { }

        /// <summary>
        /// Scrolls to a specific position.
        /// </summary>
        public void ScrollTo(int x, int y)
        {
            // Both coordinates are forwarded even though this view was created for horizontal
            // scrolling.
            Renderer.ScrollTo(x, y);
        }

        public void OniOS(Action<IAVScrollViewiOS> action)
        {
            this.OniOS<IAVScrollViewiOS>(action);
        }

        public void InvalidateLayout()
        {
            Renderer.InvalidateLayout();
        }
    }
}
