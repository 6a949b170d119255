/*
 * Shows a virtual key's upper-cased text in a small bold label inside a padded, rounded frame
 * coloured from the theme.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;

public class AVKeyboardIcon : AVFrame
{
    private AVLabel Label { get; set; }
    
    public AVKeyboardIcon(VirtualKey key)
    {
        Padding = 4;
        CornerRadius = 4;
        BackgroundColor = Pelbedor.Instance.Theme.DrawerSelectedColor;

        Label = new AVLabel(TextStyle.Small)
        {
            FontAttributes = FontAttributes.Bold,
            Text = key.GetString().ToUpper(),
            TextColor = BackgroundColor.GetTextColor()
        };

        Content = Label;
    }
}
