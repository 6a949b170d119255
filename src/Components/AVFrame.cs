/*
 * Padded container that holds one child and forwards every setting to a renderer from the factory.
 * Setters do nothing when there is no renderer. Among the getters only WidthRequest checks for
 * one, returning 0; the rest read the renderer directly. New frames clip their content to their
 * bounds.
 */
using Pelbedor.Core;
using System;

namespace Pelbedor.Components
{
    public class AVFrame : AVComponent, IAVFrame, IAVSizeable
    {
        // **************************************
        // Renderer(s)
        // **************************************
        IAVFrame Renderer => (IAVFrame)base.Renderer;

        // **************************************
        // Variable(s)
        // **************************************
        public int WidthRequest 
        {
            // Returns 0 when there is no renderer.
            get
            {
                if (Renderer == null)
                    return 0;
                return Renderer.WidthRequest;
            }
            set
            {
                if (Renderer != null)
                {
                    Renderer.WidthRequest = value;
                }
            } 
        }
        public int HeightRequest
        {
            get
            {
                return Renderer.HeightRequest;
            }
            set
            {
                if (Renderer != null)
                {
                    Renderer.HeightRequest = value;
                }
            }
        }

        public AVColor BorderColor
        {
            get
            {
                return Renderer.BorderColor;
            }
            set
            {
                if (Renderer != null)
                {
                    Renderer.BorderColor = value;
                }
            }
        }
        /// <summary>
        /// Holds one component. The drop-downs place a horizontal stack here to show several parts.
        /// </summary>
        public AVComponent Content
        {
            get
            {
                return Renderer.Content;
            }
            set
            {
                if (Renderer != null)
                {
                    Renderer.Content = value;
                }
            }
        }

        /// <summary>
        /// Space inside the frame around Content, e.g. Thickness(12, 9) in the drop-downs.
        /// </summary>
        public Thickness Padding
        {
            get
            {
                return Renderer.Padding;
            }
            set
            {
                if (Renderer != null)
                {
                    Renderer.Padding = value;
                }
            }
        }

        public int Rotation
        {
            get
            {
                return Renderer.Rotation;
            }
            set
            {
                if (Renderer != null)
                {
                    Renderer.Rotation = value;
                }
            }
        }

        /// <summary>
        /// Assigned from a plain int such as 6 in the drop-downs, then forwarded.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get
            {
                return Renderer.CornerRadius;
            }
            set
            {
                if (Renderer != null)
                {
                    Renderer.CornerRadius = value;
                }
            }
        }

        public int BorderThickness
        {
            get
            {
                return Renderer.BorderThickness;
            }
            set
            {
                if (Renderer != null)
                {
                    Renderer.BorderThickness = value;
                }
            }
        }

        public bool IsDisabled
        {
            get
            {
                return Renderer.IsDisabled;
            }
            set
            {
                if (Renderer != null)
                {
                    Renderer.IsDisabled = value;
                }
            }
        }

        public bool ClipToBounds
        {
            get
            {
                return Renderer.ClipToBounds;
            }
            set
            {
                if (Renderer != null)
                {
                    Renderer.ClipToBounds = value;
                }
            }
        }

        public Corner[] ActiveCorners
        {
            get
            {
                return Renderer.ActiveCorners;
            }
            set
            {
                if (Renderer != null)
                {
                    Renderer.ActiveCorners = value;
                }
            }
        }

        /// <summary>
        /// Position as reported by the renderer; it cannot be set here.
        /// </summary>
        public double X => Renderer.X;

        public double Y => Renderer.Y;

        /// <summary>
        /// Scale is kept apart from ScaleX and ScaleY, and each is forwarded on its own.
        /// </summary>
        public double Scale
        {
            get
            {
                return Renderer.Scale;
            }
            set
            {
                if (Renderer != null)
                {
                    Renderer.Scale = value;
                }
            }
        }

        public double ScaleY
        {
            get
            {
                return Renderer.ScaleY;
            }
            set
            {
                if (Renderer != null)
                {
                    Renderer.ScaleY = value;
                }
            }
        }

        public double ScaleX
        {
            get
            {
                return Renderer.ScaleX;
            }
            set
            {
                if (Renderer != null)
                {
                    Renderer.ScaleX = value;
                }
            }
        }

        /// <summary>
        /// Clipping is switched on at construction, so it applies unless a caller turns it off.
        /// </summary>
        public AVFrame() : base(Pelbedor.Instance.Factory.AVFrame())
        {
            ClipToBounds = true;
        }


        /// <summary>
        /// Asks the renderer to redo layout, and is skipped when there is none.
        /// </summary>
        public void InvalidateLayout()
        {
            Renderer?.InvalidateLayout();
        }
        /// <summary>
        /// Passes the action to the generic OnAndroid helper, typed with IAVFrameAndroid.
        /// </summary>
        public void OnAndroid(Action<IAVFrameAndroid> action) => this.OnAndroid<IAVFrameAndroid>(action);
    }
}
