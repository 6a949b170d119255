/*
 * Builds a tappable button from nested views: the touch view's content is VFrame, which holds
 * VStack, which holds HStack with an optional icon Image and a text Label. SetColor turns the
 * Style and a color into one ButtonAppearance per control state, and ButtonAppearance.Apply writes
 * those colors onto the nested views. SetSize sets HStack padding, spacing and label style from
 * Size, Style and whether the label and icon are visible. Taps and long taps go through lambdas
 * added to OnClick and OnLongClick, which skip disabled buttons and share one AVLockObject. The
 * constructors create the nested views before any property setter touches them.
 */
using System;
using System.Threading.Tasks;
using Pelbedor.Core;
using Pelbedor.Utils;

namespace Pelbedor.Components
{
    public class AVButton : AVTouchView
    {
        /// <summary>
        /// Awaited by the tap lambda built in the constructor; when it is null a tap only takes and
        /// releases the lock.
        /// </summary>
        public Func<Task>? OnButtonClick { get; set; } = null;
        Func<Task>? _OnButtonLongClick { get; set; }
        /// <summary>
        /// Assigning a handler turns IsRightClickEnabled on and assigning null turns it off; the
        /// constructors switch it off at their end, so only a later assignment here turns it on.
        /// </summary>
        public Func<Task>? OnButtonLongClick
        {
            set
            {
                _OnButtonLongClick = value;
                IsRightClickEnabled = _OnButtonLongClick != null;
            }
            get => _OnButtonLongClick;
        }
        
        /// <summary>
        /// Stays null after the icon constructor until Text is first set, which is why SetSize,
        /// Text and ButtonAppearance.Apply check it for null.
        /// </summary>
        public AVLabel? Label { get; set; } = null;
        
        /// <summary>
        /// Shared by the tap and long-tap lambdas of whichever constructor ran.
        /// </summary>
        AVLockObject Lock { get; set; }
        
        /// <summary>
        /// Its background shows as a strip under VStack through the bottom padding that the Style
        /// setter gives it, and on iOS it carries the border color.
        /// </summary>
        private AVFrame VFrame { get; set; }
        private AVVerticalStack VStack { get; set; }
        private AVHorizontalStack HStack { get; set; }
        
        int _CornerRadius { get; set; }
        /// <summary>
        /// Write-only. The same radius goes to HStack, VFrame and the base view so every layer
        /// follows one rounded outline; HStack takes the int, the other two take the converted
        /// CornerRadius. HStack and VFrame must exist before this setter runs, so the constructors
        /// create them first.
        /// </summary>
        public int CornerRadius
        {
            set
            {
                _CornerRadius = value;
                
                HStack.CornerRadius = value;
                VFrame.CornerRadius = (CornerRadius)value;
                base.CornerRadius = (CornerRadius)value;
            }
        }
        
        /// <summary>
        /// Defaults to all four corners; the setter copies the array to the same three layers as
        /// CornerRadius.
        /// </summary>
        Corner[] _ActiveCorners { get; set; } = [Corner.TopLeading, Corner.BottomLeading, Corner.TopTrailing, Corner.BottomTrailing];
        public Corner[] ActiveCorners
        {
            set
            {
                _ActiveCorners = value;
                
                HStack.ActiveCorners = value;
                VFrame.ActiveCorners = value;
                base.ActiveCorners = value;
            }
        }
        
        /// <summary>
        /// Reads and writes the TextColor of the Normal-state appearance. The cast relies on
        /// SetColor having registered a ButtonAppearance for Normal, which each of its five style
        /// branches does. The getter falls back to the theme text color when that appearance holds
        /// none. The setter calls OnStateChanged so the new color is used right away, and it leaves
        /// the hover, pressed and disabled colors as they are.
        /// </summary>
        public AVColor TextColor
        {
            get => ((ButtonAppearance)AppearanceForState[new States(ControlState.Normal)]).TextColor ?? Pelbedor.Instance.Theme.TextColor;
            set
            {
                ((ButtonAppearance)AppearanceForState[new States(ControlState.Normal)]).TextColor = value;
                OnStateChanged(null, null);
            }
        }
        /// <summary>
        /// Last color given to SetColor; the Style setter reuses it to rebuild the appearances for
        /// a new style.
        /// </summary>
        AVColor Color { get; set; }
        AVImage Image { get; set; }
        /// <summary>
        /// Write-only. Null only hides Image. A value becomes Image.Source, makes the image visible
        /// and reruns SetSize so spacing and padding account for the icon.
        /// </summary>
        public AVIcon? Icon
        {
            set
            {
                if (value == null)
                {
                    Image.IsVisible = false;
                }
                else
                {
                    Image.Source = value.Value;
                    Image.IsVisible = true;
                    
                    SetSize();
                }
            }
        }

        public string Text
        {
            // Returns an empty string while no label exists.
            get => Label?.Text ?? "";
            set
            {
                // The icon constructor leaves Label null, so the first assignment creates it with
                // the same bold, FontSize 16, centered settings as the text constructor and
                // appends it to HStack after the icon.
                if (Label == null)
                {
                    Label = new AVLabel(TextStyle.Bold) { FontSize = 16, Alignment = Alignment.Center };
                    HStack.Add(Label);
                }

                // An empty string hides the label rather than removing it, so SetSize then picks
                // the icon-only padding.
                Label.IsVisible = value != "";
                Label.Text = value;
        
                // The identifier follows the text, so text "Save" gives "btn.Save".
                Identifier = $"btn.{value}";
                
                SetSize();
            }
        }

        ButtonSize _Size { get; set; }
        /// <summary>
        /// Every assignment reruns SetSize, even when the value is unchanged.
        /// </summary>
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
        /// Text button. An empty text leaves the label hidden, and a null color takes the theme's
        /// primary color.
        /// </summary>
        public AVButton(ButtonStyle style = ButtonStyle.Primary, string text = "", AVColor? color = null, Func<Task>? onClick = null)
        {
            Lock = new AVLockObject();
            VFrame = new AVFrame();
            VStack = new AVVerticalStack(distribution: Core.Distribution.Fill) { Distribution = Core.Distribution.Center };
            Image = new AVImage(20) { IsVisible = false };
            HStack = new AVHorizontalStack(distribution: Core.Distribution.Fill) { Distribution = Core.Distribution.Center };
            Label = new AVLabel(TextStyle.Bold) { FontSize = 16, Alignment = Core.Alignment.Center, Text = text };
           
            // Color has to be set before Style, because the Style setter calls SetColor(Color).
            if (color == null)
            {
                Color = Pelbedor.Instance.Theme.PrimaryColor;
            }
            else
            {
                Color = color;   
            }

            // Order matters here: CornerRadius needs HStack and VFrame, Style sets VFrame padding
            // and builds appearances from Color, and Size runs SetSize, which reads Style to
            // choose between link and boxed padding.
            CornerRadius = 8;
            Style = style;
            Size = ButtonSize.Large;
            
            Identifier = "btn."+text;
            
            // Image is added before Label, so the icon comes first in the row.
            HStack.Add(Image);
            HStack.Add(Label);
            Label.IsVisible = text != "";
         
            VStack.Add(HStack);
            VFrame.Content = VStack;

            Content = VFrame;
            
            OnButtonClick = onClick;
            HasPressedEffect = true;

            // The lambda is added to whatever OnClick already holds rather than replacing it.
            OnClick = OnClick + (async () =>
            {
                // A disabled button ignores the tap without taking the lock.
                if (IsDisabled == false)
                {
                    // A true result from Lock() ends this tap without running the handler. Click
                    // and long click share one lock, so neither handler starts while the other is
                    // still awaited. Unlock() runs once the awaited handler returns or throws.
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
            
            // Same pattern as the tap lambda, awaiting OnButtonLongClick instead. It is attached
            // even when no long-click handler exists, and IsRightClickEnabled is what the
            // OnButtonLongClick setter toggles.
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

            // Right click starts off; a later OnButtonLongClick assignment turns it on.
            IsRightClickEnabled = false;
        }

        /// <summary>
        /// Icon-only button. Image is created visible with the icon as its source and Label stays
        /// null, so SetSize uses the icon-only padding until Text is assigned.
        /// </summary>
        public AVButton(AVIcon icon, ButtonStyle style = ButtonStyle.Primary, AVColor? color = null, Func<Task>? onClick = null)
        {
            Lock = new AVLockObject();
            VFrame = new AVFrame();
            VStack = new AVVerticalStack(distribution: Core.Distribution.Fill) { Distribution = Core.Distribution.Center };
            Image = new AVImage(20) { Source = icon };
            HStack = new AVHorizontalStack(distribution: Core.Distribution.Fill) { Distribution = Core.Distribution.Center };

            if (color == null)
            {
                Color = Pelbedor.Instance.Theme.PrimaryColor;
            }
            else
            {
                Color = color;   
            }

            CornerRadius = 8;
            Style = style;
            Size = ButtonSize.Large;
            
            // The identifier is "btn." followed by the icon's ToString() text.
            Identifier = "btn."+icon.ToString();
            
            HStack.Add(Image);
            VStack.Add(HStack);
            VFrame.Content = VStack;

            Content = VFrame;
            
            OnButtonClick = onClick;
            HasPressedEffect = true;

            // Same disabled check and shared lock as the text constructor's lambdas, so taps and
            // long taps on an icon button follow the same rules.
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
        /// Does nothing when IsDisposable is false. Otherwise it drops both event chains, including
        /// the lambdas the constructor added, and both handlers before base.Dispose. The long-click
        /// handler is cleared through its backing property, which leaves IsRightClickEnabled as it
        /// was.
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
        /// Link styles get zero padding. Boxed styles get a bottom inset one less than the top,
        /// because the Style setter adds 1 of bottom padding to VFrame; for Large with a label, the
        /// top is 10 and the bottom is 9 + 1 = 10. A Size other than Large, Medium or Small changes
        /// nothing.
        /// </summary>
        private void SetSize()
        {
            if (Size == ButtonSize.Large)
            {
                // A gap of 6 between icon and label only while the icon is visible; otherwise no
                // gap.
                HStack.Spacing = Image.IsVisible ? 6 : 0;
                if (Style == ButtonStyle.Link || Style == ButtonStyle.LinkSecondary)
                {
                    if (Label != null)
                    {
                        Label.Style = TextStyle.Body;
                        Label.FontAttributes = FontAttributes.Bold;
                    }

                    HStack.Padding = new Thickness(0, 0, 0, 0);
                }
                else
                {
                    if (Label != null)
                    {
                        Label.Style = TextStyle.Body;
                        Label.FontAttributes = FontAttributes.Bold;
                    }

                    // A missing label counts as hidden. An icon-only Large button therefore gets
                    // 12, 12, 12, 11, which is 12 on every side once VFrame's extra 1 at the
                    // bottom is added.
                    if (Label?.IsVisible ?? false)
                    {
                        HStack.Padding = new Thickness(16, 10, 16, 9);
                    }
                    else
                    {
                        HStack.Padding = new Thickness(12, 12, 12, 11);
                    }
                }
            }
            else if (Size == ButtonSize.Medium)
            {
                // Medium uses a smaller gap of 4 and the Small text style.
                HStack.Spacing = Image.IsVisible ? 4 : 0;
                
                if (Style == ButtonStyle.Link || Style == ButtonStyle.LinkSecondary)
                {
                    if (Label != null)
                    {
                        Label.Style = TextStyle.Small;
                        Label.FontAttributes = FontAttributes.Bold;
                        HStack.Padding = new Thickness(0, 0, 0, 0);
                    }
                }
                else
                {
                    if (Label != null)
                    {
                        Label.Style = TextStyle.Small;
                        Label.FontAttributes = FontAttributes.Bold;
                    }

                    // Labelled Medium gets 14 at the sides and 10 at top and bottom (9 + 1 from
                    // VFrame); icon-only Medium gets 10 all round.
                    if (Label?.IsVisible ?? false)
                    {
                        HStack.Padding = new Thickness(14, 10, 14, 9);
                    }
                    else
                    {
                        HStack.Padding = new Thickness(10, 10, 10, 9);
                    }
                }
            }
            else if (Size == ButtonSize.Small)
            {
                // Small uses the same gap of 6 as Large, with the Small text style.
                HStack.Spacing = Image.IsVisible ? 6 : 0;
                
                if (Style == ButtonStyle.Link || Style == ButtonStyle.LinkSecondary)
                {
                    if (Label != null)
                    {
                        Label.Style = TextStyle.Small;
                        Label.FontAttributes = FontAttributes.Bold;
                    }
                    
                    HStack.Padding = new Thickness(0, 0, 0, 0);
                }
                else
                {
                    if (Label != null)
                    {
                        Label.Style = TextStyle.Small;
                        Label.FontAttributes = FontAttributes.Bold;
                    }

                    // Labelled Small gets 12 at the sides and 8 at top and bottom (7 + 1);
                    // icon-only Small gets 8 all round.
                    if (Label?.IsVisible ?? false)
                    {
                        HStack.Padding = new Thickness(12, 8, 12, 7);
                    }
                    else
                    {
                        HStack.Padding = new Thickness(8, 8, 8, 7);
                    }
                }
            }
        }

        ButtonStyle _Style { get; set; }
        /// <summary>
        /// Changing the style resets VFrame padding and rebuilds every state appearance through
        /// SetColor with the stored Color. Link styles get no padding, so nothing shows below the
        /// text. Other styles get 1 at the bottom, where VFrame's own background shows as a strip
        /// under VStack.
        /// </summary>
        public ButtonStyle Style
        {
            get => _Style;
            set
            {
                _Style = value;

                if (Style == ButtonStyle.Link || Style == ButtonStyle.LinkSecondary)
                {
                    VFrame.Padding = new Thickness(0, 0, 0, 0);
                }
                else
                {
                    VFrame.Padding = new Thickness(0, 0, 0, 1);
                }

                SetColor(Color);
            }
        }

        /// <summary>
        /// Stores the color and registers one ButtonAppearance per control state for the current
        /// Style, then calls OnStateChanged so the current state picks up the new set. Primary
        /// derives every enabled color from color; Secondary and Tertiary use palette colors; Link
        /// uses color only for text; LinkSecondary uses palette text colors only.
        /// </summary>
        public void SetColor(AVColor color, AVColor? parentColor = null)
        {
            Color = color;
            
            if (Style == ButtonStyle.Primary)
            {
                // Luminosity steps rise from Normal to Pressed. The background goes from color to
                // step 1 on hover and step 2 when pressed or active. The border goes from step 2
                // to 4 and the shadow from step 1 to 3. The text stays color.GetTextColor() in
                // every enabled state.
                BorderThickness = 1;

                SetAppearance(ControlState.Normal, new ButtonAppearance
                {
                    BackgroundColor = color,
                    BorderColor = color.ScaleLuminosity(2),
                    InnerShadowColor = color.ScaleLuminosity(1),
                    TextColor = color.GetTextColor()
                });

                SetAppearance(ControlState.Hovered, new ButtonAppearance
                {
                    BackgroundColor = color.ScaleLuminosity(1),
                    BorderColor = color.ScaleLuminosity(2),
                    InnerShadowColor = color.ScaleLuminosity(1),
                    TextColor = color.GetTextColor()
                });

                SetAppearance(ControlState.Pressed, new ButtonAppearance
                {
                    BackgroundColor = color.ScaleLuminosity(2),
                    BorderColor = color.ScaleLuminosity(4),
                    InnerShadowColor = color.ScaleLuminosity(3),
                    TextColor = color.GetTextColor()
                });

                // A separate entry for Active combined with Hovered, with the same colors as
                // Pressed and Active.
                SetAppearance([ControlState.Active, ControlState.Hovered], new ButtonAppearance
                {
                    BackgroundColor = color.ScaleLuminosity(2),
                    BorderColor = color.ScaleLuminosity(4),
                    InnerShadowColor = color.ScaleLuminosity(3),
                    TextColor = color.GetTextColor()
                });
                
                SetAppearance(ControlState.Active, new ButtonAppearance
                {
                    BackgroundColor = color.ScaleLuminosity(2),
                    BorderColor = color.ScaleLuminosity(4),
                    InnerShadowColor = color.ScaleLuminosity(3),
                    TextColor = color.GetTextColor()
                });

                // Disabled ignores color and has no InnerShadowColor, so Apply fills VFrame with
                // the disabled background and the bottom strip blends in.
                SetAppearance(ControlState.Disabled, new ButtonAppearance
                {
                    BackgroundColor = AVColors.Background(Core.BackgroundColor.Disabled),
                    BorderColor = AVColors.Border(Core.BorderColor.DisabledSubtle),
                    TextColor = AVColors.Foreground(ForegroundColor.Disabled)
                });
            }
            else if (Style == ButtonStyle.Secondary)
            {
                BorderThickness = 1;

                // Uses palette colors and ignores color. In the dark theme InnerShadowColor equals
                // the background, so the bottom strip is invisible; in the light theme it takes
                // the tertiary border color, so a strip shows.
                if (Pelbedor.Instance.Theme.IsDarkTheme)
                {
                    SetAppearance(ControlState.Normal, new ButtonAppearance
                    {
                        BackgroundColor = AVColors.Background(Core.BackgroundColor.Primary),
                        BorderColor = AVColors.Border(Core.BorderColor.Primary),
                        InnerShadowColor = AVColors.Background(Core.BackgroundColor.Primary),
                        TextColor = AVColors.Text(Core.TextColor.Secondary)
                    });

                    SetAppearance(ControlState.Hovered, new ButtonAppearance
                    {
                        BackgroundColor = AVColors.Background(Core.BackgroundColor.PrimaryHover),
                        BorderColor = AVColors.Border(Core.BorderColor.Primary),
                        InnerShadowColor = AVColors.Background(Core.BackgroundColor.PrimaryHover),
                        TextColor = AVColors.Text(Core.TextColor.Secondary)
                    });

                    SetAppearance(ControlState.Pressed, new ButtonAppearance
                    {
                        BackgroundColor = AVColors.Background(Core.BackgroundColor.PrimaryPressed),
                        BorderColor = AVColors.Border(Core.BorderColor.Primary),
                        InnerShadowColor = AVColors.Background(Core.BackgroundColor.PrimaryPressed),
                        TextColor = AVColors.Text(Core.TextColor.SecondaryHover)
                    });

                    SetAppearance([ControlState.Active, ControlState.Hovered], new ButtonAppearance
                    {
                        BackgroundColor = AVColors.Background(Core.BackgroundColor.PrimaryPressed),
                        BorderColor = AVColors.Border(Core.BorderColor.Primary),
                        InnerShadowColor = AVColors.Background(Core.BackgroundColor.PrimaryPressed),
                        TextColor = AVColors.Text(Core.TextColor.SecondaryHover)
                    });
                    
                    SetAppearance(ControlState.Active, new ButtonAppearance
                    {
                        BackgroundColor = AVColors.Background(Core.BackgroundColor.PrimaryPressed),
                        BorderColor = AVColors.Border(Core.BorderColor.Primary),
                        InnerShadowColor = AVColors.Background(Core.BackgroundColor.PrimaryPressed),
                        TextColor = AVColors.Text(Core.TextColor.SecondaryHover)
                    });
                }
                else
                {
                    SetAppearance(ControlState.Normal, new ButtonAppearance
                    {
                        BackgroundColor = AVColors.Background(Core.BackgroundColor.Primary),
                        BorderColor = AVColors.Border(Core.BorderColor.Primary),
                        InnerShadowColor = AVColors.Border(Core.BorderColor.Tertiary),
                        TextColor = AVColors.Text(Core.TextColor.Secondary)
                    });

                    SetAppearance(ControlState.Hovered, new ButtonAppearance
                    {
                        BackgroundColor = AVColors.Background(Core.BackgroundColor.PrimaryHover),
                        BorderColor = AVColors.Border(Core.BorderColor.Primary),
                        InnerShadowColor = AVColors.Border(Core.BorderColor.Tertiary),
                        TextColor = AVColors.Text(Core.TextColor.Secondary)
                    });

                    SetAppearance(ControlState.Pressed, new ButtonAppearance
                    {
                        BackgroundColor = AVColors.Background(Core.BackgroundColor.PrimaryPressed),
                        BorderColor = AVColors.Border(Core.BorderColor.Primary),
                        InnerShadowColor = AVColors.Border(Core.BorderColor.Tertiary),
                        TextColor = AVColors.Text(Core.TextColor.SecondaryHover)
                    });

                    SetAppearance([ControlState.Active, ControlState.Hovered], new ButtonAppearance
                    {
                        BackgroundColor = AVColors.Background(Core.BackgroundColor.PrimaryPressed),
                        BorderColor = AVColors.Border(Core.BorderColor.Primary),
                        InnerShadowColor = AVColors.Border(Core.BorderColor.Tertiary),
                        TextColor = AVColors.Text(Core.TextColor.SecondaryHover)
                    });
                    
                    SetAppearance(ControlState.Active, new ButtonAppearance
                    {
                        BackgroundColor = AVColors.Background(Core.BackgroundColor.PrimaryPressed),
                        BorderColor = AVColors.Border(Core.BorderColor.Primary),
                        InnerShadowColor = AVColors.Border(Core.BorderColor.Tertiary),
                        TextColor = AVColors.Text(Core.TextColor.SecondaryHover)
                    });
                }
                
                // The disabled Secondary state keeps the primary background and switches to the
                // subtle disabled border and disabled text.
                SetAppearance(ControlState.Disabled, new ButtonAppearance
                {
                    BackgroundColor = AVColors.Background(Core.BackgroundColor.Primary),
                    BorderColor = AVColors.Border(Core.BorderColor.DisabledSubtle),
                    TextColor = AVColors.Foreground(ForegroundColor.Disabled)
                });
            }
            else if (Style == ButtonStyle.Tertiary)
            {
                // No border and no InnerShadowColor, so Apply paints VFrame with the same
                // background as VStack. That background is transparent except while hovered or
                // pressed.
                BorderThickness = 0;
                
                SetAppearance(ControlState.Normal, new ButtonAppearance
                {
                    BackgroundColor = AVColors.Transparent,
                    TextColor = AVColors.Text(Core.TextColor.Tertiary)
                });

                SetAppearance(ControlState.Hovered, new ButtonAppearance
                {
                    BackgroundColor = AVColors.Background(Core.BackgroundColor.PrimaryHover),
                    TextColor = AVColors.Text(Core.TextColor.TertiaryHover)
                });

                SetAppearance(ControlState.Pressed, new ButtonAppearance
                {
                    BackgroundColor = AVColors.Background(Core.BackgroundColor.PrimaryPressed),
                    TextColor = AVColors.Text(Core.TextColor.TertiaryHover)
                });

                SetAppearance(ControlState.Disabled, new ButtonAppearance
                {
                    BackgroundColor = AVColors.Transparent,
                    TextColor = AVColors.Foreground(ForegroundColor.Disabled)
                });
            }
            else if (Style == ButtonStyle.Link)
            {
                // Only text color and decoration are set for enabled states. Hovered and Pressed
                // add an underline; Normal has none, so Apply resets the decoration to None when
                // the button returns to Normal.
                BorderThickness = 0;
                
                SetAppearance(ControlState.Normal, new ButtonAppearance
                {
                    TextColor = color
                });

                SetAppearance(ControlState.Hovered, new ButtonAppearance
                {
                    TextColor = color.ScaleLuminosity(1),
                    TextDecorations = TextDecorations.Underline
                });

                SetAppearance(ControlState.Pressed, new ButtonAppearance
                {
                    TextColor = color.ScaleLuminosity(2),
                    TextDecorations = TextDecorations.Underline
                });

                SetAppearance(ControlState.Disabled, new ButtonAppearance
                {
                    BackgroundColor = AVColors.Transparent,
                    TextColor = AVColors.Foreground(ForegroundColor.Disabled)
                });
            }
            else if (Style == ButtonStyle.LinkSecondary)
            {
                // Like Link but with palette text colors, so color is only stored.
                BorderThickness = 0;
                
                SetAppearance(ControlState.Normal, new ButtonAppearance
                {
                    TextColor = AVColors.Text(Core.TextColor.Tertiary)
                });

                SetAppearance(ControlState.Hovered, new ButtonAppearance
                {
                    TextColor = AVColors.Text(Core.TextColor.TertiaryHover),
                    TextDecorations = TextDecorations.Underline
                });

                SetAppearance(ControlState.Pressed, new ButtonAppearance
                {
                    TextColor = AVColors.Text(Core.TextColor.SecondaryHover),
                    TextDecorations = TextDecorations.Underline
                });

                SetAppearance(ControlState.Disabled, new ButtonAppearance
                {
                    BackgroundColor = AVColors.Transparent,
                    TextColor = AVColors.Foreground(ForegroundColor.Disabled)
                });
            }
            
            OnStateChanged(null, null);

        }
        
        /// <summary>
        /// The tap and long-tap lambdas check IsDisabled, so a disabled button runs neither
        /// handler.
        /// </summary>
        public void Disable()
        {
            IsDisabled = true;
        }
        
        public void Enable()
        {
            IsDisabled = false;
        }
        
        /// <summary>
        /// Extends the base Appearance with text, border, inner-shadow and decoration values. A
        /// null value leaves that part of the button unchanged, except TextDecorations, where null
        /// resets the label to no decoration.
        /// </summary>
        class ButtonAppearance : Appearance
        {
            public AVColor? TextColor { get; set; }
            public AVColor? BorderColor { get; set; }
            public AVColor? InnerShadowColor { get; set; }
            public TextDecorations? TextDecorations { get; set; }

            public ButtonAppearance()
            {
            }

            public override void Apply(AVComponent component)
            {
                base.Apply(component);

                if (component is AVButton button)
                {
                    if (BackgroundColor != null)
                    {
                        // VStack gets the background only once HStack has a renderer; before that
                        // the background change is skipped.
                        if (button.HStack!.Renderer != null)
                        {
                            button.VStack.BackgroundColor = BackgroundColor;
                        }
                    }

                    // VFrame prefers InnerShadowColor and falls back to BackgroundColor. With
                    // VFrame's bottom padding of 1, this is the color of the strip below VStack.
                    if (InnerShadowColor != null)
                    {
                        button.VFrame.BackgroundColor = InnerShadowColor;
                    }
                    else if (BackgroundColor != null)
                    {
                        button.VFrame.BackgroundColor = BackgroundColor;
                    }

                    if (BorderColor != null)
                    {
                        // On iOS the border color goes on VFrame and elsewhere on the button
                        // itself, while SetColor sets BorderThickness on the button in both cases.
                        if (Pelbedor.Instance.Platform == Platform.iOS)
                        {
                            button.VFrame.BorderColor = BorderColor;
                        }
                        else
                        {
                            button.BorderColor = BorderColor;
                        }
                    }

                    // The text color also tints the icon, so icon and text match. Each is skipped
                    // while its view has no renderer.
                    if (TextColor != null)
                    {
                        if (button.Label?.Renderer != null)
                        {
                            button.Label.TextColor = TextColor;
                        }
            
                        if (button.Image.Renderer != null)
                        {
                            button.Image.TintColor = TextColor;
                        }
                    }

                    // The decoration falls back to None when none is given, so an underline from
                    // hover or press does not remain after leaving that state.
                    if (button.Label != null)
                    {
                        if (TextDecorations is {} y)
                        {
                            button.Label.TextDecorations = y;
                        }
                        else
                        {
                            button.Label.TextDecorations = Core.TextDecorations.None;
                        }
                    }
                }
                
            }
        }
    }
}
