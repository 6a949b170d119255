using Pelbedor.Core;

namespace Pelbedor.Components;

/// <summary>
/// Compact button whose look per state comes from ButtonAppearance entries.
/// </summary>
public class AVSmallButton : AVTouchView
{
    public AVLabel Label { get; set; }
    private AVImage Image { get; set; }
    protected AVColor OriginalBackgroundColor { get; set; } = AVColors.Transparent;
    
    // Store the original button color for disable/enable operations
    private AVColor ButtonColor { get; set; } = AVColors.Transparent;

    public string? Text
    {
        get => Label.IsVisible ? Label.Text : null;
        set
        {
            if (value == null)
            {
                Label.IsVisible = false;
            }
            else
            {
                Label.IsVisible = true;
                Label.Text = value;
            }
        
            // The identifier follows the text, so a null value gives "btn." alone.
            Identifier = "btn." + value;
        }
    }
    

    public AVImage.ImageSource? Source
    {
        get => Image.IsVisible ? Image.Source : null;
        set
        {
            if (value == null)
            {
                Image.IsVisible = false;
            }
            else
            {
                Image.IsVisible = true;
                Image.Source = value;
            }
        }
    }
    
    /// <summary>
    /// A size of 40 or less gives equal 8 padding; any other size keeps the default padding.
    /// </summary>
    public AVSmallButton(string? text = null, AVImage.ImageSource? image = null, AVColor? color = null, Func<Task>? onClick = null, int size = -1)
    {
        Label = new AVLabel(TextStyle.Button)
        {
            FontSize = 14,
            Text = text ?? "",
            Alignment = Alignment.Center,
            IsVisible = text != null,
        };
        
        // The image is sized 16 and stays hidden until a source is given.
        Image = new AVImage(16)
        {
            IsVisible = image != null
        };
        if(image != null) Image.Source = image;
        
        CornerRadius = 6;
        Padding = new Thickness(16f, 8f, 16f, 8f);
        
        var stack = new AVHorizontalStack()
        {
            Distribution = Distribution.Center,
            Spacing = 4,
        };
        
        if(size > 0)
        {
            if (size <= 40)
            {
                Padding = new Thickness(8f);
            }
        }
        
        Content = stack;
        
        stack.Add(Image, Label);
        
        // Wraps the callback so a null onClick gives a click that does nothing.
        OnClick = async () =>
        {
            if(onClick != null) await onClick();
        };
        
        HasPressedEffect = true;
        
        // Specific appearances for disabled state
        SetAppearance(ControlState.Disabled, new ButtonAppearance
        {
            BackgroundColor = Pelbedor.Instance.Theme.GrayShadeOne,
            TextColor = Pelbedor.Instance.Theme.GrayShadeTwo
        });
        
        // A null colour falls back to the theme's primary colour.
        if (color == null)
        {
            SetColor(Pelbedor.Instance.Theme.PrimaryColor);
            return;
        }
        SetColor(color);
    }

    /// <summary>
    /// Custom appearance class for buttons that extends the base appearance system
    /// with button-specific properties and application logic.
    /// </summary>
    private class ButtonAppearance : Appearance
    {
        /// <summary>
        /// The text color to apply when this appearance is active.
        /// </summary>
        public AVColor? TextColor { get; set; }
        
        public ButtonAppearance()
        {
        }
        
        /// <summary>
        /// Applies the button appearance properties to the target component.
        /// Handles both the base appearance properties and button-specific properties.
        /// </summary>
        /// <param name="component">The component to apply this appearance to</param>
        public override void Apply(AVComponent component)
        {
            // Apply base appearance properties
            base.Apply(component);
            
            // Apply button-specific properties
            if (component is AVSmallButton button)
            {
                // Only apply text color if explicitly specified
                if (TextColor != null)
                {
                    // The same colour tints the icon so it matches the text.
                    button.Label.TextColor = TextColor;
                    button.Image.TintColor = TextColor;
                }
            }
        }
    }
    
    /// <summary>
    /// Stores the colour so Enable can rebuild every state appearance from it. The parentColor
    /// argument is not read.
    /// </summary>
    public void SetColor(AVColor color, AVColor? parentColor = null)
    {
        ButtonColor = color;
        OriginalBackgroundColor = color;
        BackgroundColor = color;
        Label.TextColor = color.GetTextColor();
        Image.TintColor = color.GetTextColor();
        
        // Set appearance for the normal state
        SetAppearance(ControlState.Normal, new ButtonAppearance
        {
            BackgroundColor = color,
            TextColor = color.GetTextColor()
        });
        
        // Hover state: background with adjusted luminosity
        SetAppearance(ControlState.Hovered, new ButtonAppearance
        {
            BackgroundColor = color.WithLuminosity(0.35f)
        });
        
        // Pressed state: background with adjusted luminosity
        SetAppearance(ControlState.Pressed, new ButtonAppearance
        {
            BackgroundColor = color.WithLuminosity(0.30f)
        });
    }
    
    /// <summary>
    /// Changes only the current background; ButtonColor and the state appearances are left as they
    /// were, so Enable restores the SetColor colour.
    /// </summary>
    public void SetBackgroundColor(AVColor color)
    {
        OriginalBackgroundColor = color;
        BackgroundColor = color;
    }
    
    public void SetPadding(Thickness thickness)
    {
        Padding = thickness;
    }
    
    /// <summary>
    /// Sets the grey look directly as well as through IsDisabled, so the button greys out even
    /// before any state appearance is applied.
    /// </summary>
    public void Disable()
    {
        IsDisabled = true;
        BackgroundColor = Pelbedor.Instance.Theme.GrayShadeOne;
        Label.TextColor = Pelbedor.Instance.Theme.GrayShadeTwo;
        Image.TintColor = Pelbedor.Instance.Theme.GrayShadeTwo;
    }
    
    /// <summary>
    /// Calls SetColor again so the text, tint and state appearances that Disable overwrote get
    /// restored.
    /// </summary>
    public void Enable()
    {
        IsDisabled = false;
        // Restore to normal state appearance
        SetColor(ButtonColor);
    }
}
