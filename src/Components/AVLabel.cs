/*
 * Wraps a label renderer from the factory and forwards text and style properties to it. The text
 * and style setters skip the write when the renderer is null, while their getters, the Scale
 * properties and LayoutIfNeeded use it unguarded. The text constructor chains to the style
 * constructor, so style, primary text colour, start alignment and zero minimum lines are set
 * before the text.
 */
namespace Pelbedor.Components;

using System;
using global::Pelbedor.Core;

/// <summary>
///     Represents a label component that displays text with customizable styling and alignment options.
/// </summary>
public class AVLabel : AVComponent, IAVLabel
{
    /// <summary>
    /// A null base renderer casts to null, which the setter checks catch; a non-null renderer of
    /// another type throws InvalidCastException.
    /// </summary>
    private IAVLabel Renderer => (IAVLabel)base.Renderer;

    public AVColor TextColor
    {
        get => Renderer.TextColor;
        set
        {
            if (Renderer != null)
            {
                Renderer.TextColor = value;
            }
        }
    }

    public string Text
    {
        get => Renderer.Text;
        set
        {
            if (Renderer != null)
            {
                Renderer.Text = value;
            }
        }
    }

    public string FontFamily
    {
        get => Renderer.FontFamily;
        set
        {
            if (Renderer != null)
            {
                Renderer.FontFamily = value;
            }
        }
    }

    public FontAttributes FontAttributes
    {
        get => Renderer.FontAttributes;
        set
        {
            if (Renderer != null)
            {
                Renderer.FontAttributes = value;
            }
        }
    }

    public int FontSize
    {
        get => Renderer.FontSize;
        set
        {
            if (Renderer != null)
            {
                Renderer.FontSize = value;
            }
        }
    }

    public TextStyle Style
    {
        get => Renderer.Style;
        set
        {
            if (Renderer != null)
            {
                Renderer.Style = value;
            }
        }
    }

    public Alignment Alignment
    {
        get => Renderer.Alignment;
        set
        {
            if (Renderer != null)
            {
                Renderer.Alignment = value;
            }
        }
    }

    public int MinimumLines
    {
        get => Renderer.MinimumLines;
        set
        {
            if (Renderer != null)
            {
                Renderer.MinimumLines = value;
            }
        }
    }

    public TextDecorations TextDecorations
    {
        get => Renderer.TextDecorations;
        set
        {
            if (Renderer != null)
            {
                Renderer.TextDecorations = value;
            }
        }
    }

    /// <summary>
    /// Unlike the properties above, the scale setters have no null check.
    /// </summary>
    public double Scale
    {
        get => Renderer.Scale;
        set => Renderer.Scale = value;
    }

    public double ScaleY
    {
        get => Renderer.ScaleY;
        set => Renderer.ScaleY = value;
    }

    public double ScaleX
    {
        get => Renderer.ScaleX;
        set => Renderer.ScaleX = value;
    }

   
     
    /// <summary>
    /// The chained constructor runs first, so Text is assigned after all defaults are in place.
    /// </summary>
    public AVLabel(string text, TextStyle style = TextStyle.Body) : this(style)
    {
        Text = text;
    }

    public AVLabel(TextStyle style = TextStyle.Body) : base(Pelbedor.Instance.Factory.AVLabel())
    {
        Style = style;
        // global:: stops TextColor binding to this class's TextColor property and Pelbedor binding
        // to the Pelbedor type.
        TextColor = AVColors.Text(global::Pelbedor.Core.TextColor.Primary);
        Alignment = Alignment.Start;
        MinimumLines = 0;
    }
    
    /// <summary>
    /// Hides the base method so callers get an action typed to the label's iOS interface, passed
    /// through to the generic base call.
    /// </summary>
    public new void OniOS(Action<IAVLabeliOS> action) => base.OniOS<IAVLabeliOS>(action);
    
    /// <summary>
    /// Same as OniOS, with the label's Android interface.
    /// </summary>
    public new void OnAndroid(Action<IAVLabelAndroid> action) => base.OnAndroid<IAVLabelAndroid>(action);

    public void LayoutIfNeeded() => Renderer.LayoutIfNeeded();
}
