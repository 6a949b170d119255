/*
 * Builds a simpler button. Its Label sits inside an inner AVTouchView frame that is the button's
 * content, and SetColor sets colors once on the button background and the label text rather than
 * per control state. Size changes the outer padding and corner radius, while the inner frame keeps
 * its own fixed padding and radius. Taps and long taps follow the same disabled check and shared
 * AVLockObject pattern as AVButton, with no pressed effect.
 */
using System;
using System.Threading.Tasks;
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public class AVButton2 : AVTouchView
    {
        public Func<Task>? OnButtonClick { get; set; }
        Func<Task>? _OnButtonLongClick { get; set; }
        public Func<Task>? OnButtonLongClick
        {
            set
            {
                _OnButtonLongClick = value;
                IsRightClickEnabled = _OnButtonLongClick != null;
            }
            get => _OnButtonLongClick;
        }
        ButtonStyle Style { get; set; }
        
        public AVLabel Label { get; set; }
        
        AVLockObject Lock { get; set; }
        
        /// <summary>
        /// Goes straight to the label, so a later SetColor call overwrites it with
        /// color.GetTextColor().
        /// </summary>
        public AVColor TextColor
        {
            get => Label.TextColor;
            set => Label.TextColor = value;
        }
        /// <summary>
        /// Unlike AVButton, an empty string does not hide the label; the identifier follows the
        /// text, as in "btn.Save".
        /// </summary>
        public string Text
        {
            get
            {
                return Label.Text;
            }
            set
            {
                Label.Text = value;
                Identifier = $"btn.{value}";
            }
        }

        public int FontSize
        {
            get
            {
                return Label.FontSize;
            }
            set
            {
                Label.FontSize = value;
            }
        }
        
        ButtonSize _Size { get; set; }
        public ButtonSize Size
        {
            get => _Size;
            set
            {
                _Size = value;
                
                SetSize();
            }
        }

        #region Constructor

        /// <summary>
        /// Default text is "Button". Size can be set before Label exists because SetSize only
        /// touches Padding and CornerRadius.
        /// </summary>
        public AVButton2(ButtonStyle style = ButtonStyle.Primary, string text = "Button", AVColor? color = null, Func<Task>? onClick = null)
        {
            Lock = new AVLockObject();

            Size = ButtonSize.Large;
                
            Label = new AVLabel(TextStyle.Bold) { FontSize = 16, Text = text, Alignment = Core.Alignment.Center };
            
            Identifier = "btn."+text;

            // The inner frame keeps Thickness(20, 14) and radius 12 whatever the Size, and the
            // outer padding from SetSize adds to it, so a Large button carries Thickness(20, 14)
            // on both layers.
            var frame = new AVTouchView();
            frame.Padding = new Thickness(20, 14);
            frame.CornerRadius = 12;
            Content = frame;
            
            frame.Content = Label;

            OnButtonClick = onClick;

            Style = style;

            HasPressedEffect = false;
            
            // SetColor has to run after Label is created, because it writes TextColor through the
            // label.
            if (color == null)
            {
                SetColor(Pelbedor.Instance.Theme.PrimaryColor);
            }
            else
            {
                SetColor(color);
            }

            // Same disabled check and shared lock as AVButton: a held lock ends the tap, and
            // Unlock runs after the handler returns or throws.
            OnClick = OnClick + (async () =>
            {
                if (IsDisabled == false)
                {
                    if (Lock.Lock()) return;
                
                    try
                    {
                        if (OnButtonClick != null) await OnButtonClick();
                    }
                    finally
                    {
                        Lock.Unlock();
                    }
                }
            });
            
            OnLongClick = OnLongClick + (async () =>
            {
                if (IsDisabled == false)
                {
                    if (Lock.Lock()) return;
                
                    try
                    {
                        if (OnButtonLongClick != null) await OnButtonLongClick();
                    }
                    finally
                    {
                        Lock.Unlock();
                    }
                }
            });

            IsRightClickEnabled = false;
        }
        
        #endregion
        
        /// <summary>
        /// Does nothing when IsDisposable is false; otherwise it clears both event chains and both
        /// handlers before base.Dispose.
        /// </summary>
        public override void Dispose()
        {
            if (!IsDisposable)
                return;
            
            OnClick = null;
            OnLongClick = null;
            _OnButtonLongClick = null;
            OnButtonClick = null;
            
            base.Dispose();
        }
        
        /// <summary>
        /// Sets only the outer button's padding and radius. Sizes other than Large, Medium and
        /// Small leave both unchanged.
        /// </summary>
        private void SetSize()
        {
            if (Size == ButtonSize.Large)
            {
                Padding = new Thickness(20, 14);
                CornerRadius = 12;
            }
            else if (Size == ButtonSize.Medium)
            {
                Padding = new Thickness(14, 7);
                CornerRadius = 17;
            }
            else if (Size == ButtonSize.Small)
            {
                Padding = new Thickness(10, 4);
                CornerRadius = 14;
            }
        }

        /// <summary>
        /// Paints the whole button one color and derives the label color from it through
        /// GetTextColor, with no hover or pressed variants.
        /// </summary>
        public void SetColor(AVColor color, AVColor? parentColor = null)
        {
            BackgroundColor = color;
            TextColor = color.GetTextColor();
        }
        
        public void Disable()
        {
            IsDisabled = true;
        }
        
        public void Enable()
        {
            IsDisabled = false;
        }
        
        class ButtonAppearance : Appearance
        {
            public AVColor? TextColor { get; set; }

            public ButtonAppearance()
            {
            }

            public override void Apply(AVComponent component)
            {
                base.Apply(component);

                if (component is AVButton button)
                {
                    if (BackgroundColor != null && Pelbedor.Instance.Platform == Platform.iOS && Pelbedor.Instance.Idiom == Idiom.Tablet)
                    {
                        if (button.Label != null && button.Label.Renderer != null)
                            button.Label.BackgroundColor = BackgroundColor;
                    }

                    if (TextColor != null)
                    {
                        if (button.Label != null && button.Label.Renderer != null)
                        {
                            button.Label.TextColor = TextColor;
                        }
                    }
                }
                
            }
        }
    }
}
