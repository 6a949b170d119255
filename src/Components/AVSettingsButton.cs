/*
 * Plain tappable settings row whose renderer the platform factory builds from its title, image,
 * colour and description.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;

public class AVSettingsButton : AVSettingsItem
{
    public AVSettingsButton(string title, string imageSource = "", AVColor? themeColor = null, string description = "") : base(Pelbedor.Instance.Factory.AVSettingsButton(title, imageSource, themeColor, description))
    {
    }
}
