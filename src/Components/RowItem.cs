/*
 * Holds the display state of one list row: text, colours, badges, potentials, images, a percent
 * bar and metadata. The constructor and SetColors record the default text colours, and SetColors
 * also records the default background. Select switches between those defaults and the selected
 * look. SetPotential expands PotentialViewModel entries into per-column visibility and values,
 * plus two colour and image slots per column.
 */
using Pelbedor.Core;
namespace Pelbedor.Components;
public class RowItem : IAVListViewItem
{
    public string Id { get; set; }
    public int Row { get; set; }
    public AVColor BackgroundColor { get; set; }
    public AVColor SelectedBackgroundColor { get; set; } = AVColors.Transparent;
    private AVColor? DefaultBackgroundColor { get; set; }
    public string[] Text { get; set; }
    public FontAttributes[] FontAttributes { get; set; }
    public AVColor[] DefaultTextColor { get; set; }
    public AVColor[] TextColor { get; set; }
    public AVColor[] Badges { get; set; }
    public AVColor[] BadgesText { get; set; }
    public DataListView.PotentialViewModel[] Potentials { get; set; }
    public bool Selected { get; set; }
    public string[] MotivationColor { get; set; }
    public string[] PotentialImageSource { get; set; }
    public bool[] PotentialsVisible { get; set; }
    public int[] PotentialValue { get; set; }
    public int[] Width { get; set; }
    public AVColor[] ImagesColor { get; set; }
    public List<string>[] Images { get; set; }
    public List<float>[] ImagesOpacity { get; set; }
    public Distribution[] ImagesAlignment { get; set; }
    public int? PercentBarValue { get; set; }
    public AVColor PercentBarColor { get; set; }
    public string[] Metadata { get; set; }


    /// <summary>
    /// DefaultTextColor gets its own copy through ToArray, while TextColor keeps the caller's
    /// array, so Select's writes to TextColor also change that array.
    /// </summary>
    public RowItem(int id, string[] text, FontAttributes[] fontAttributes, AVColor[] textColors, int[] width)
    {
        Id = id.ToString();
        Text = text;
        FontAttributes = fontAttributes;
        DefaultTextColor = textColors.ToArray();
        TextColor = textColors;
        Width = width;
    }
    /// <summary>
    /// Text colours follow the same copying rule as in the constructor, and the background becomes
    /// both the current and the default one.
    /// </summary>
    public void SetColors(AVColor background, AVColor selectedBackground, AVColor[] text)
    {
        SelectedBackgroundColor = selectedBackground;
        DefaultTextColor = text.ToArray();
        TextColor = text;
        BackgroundColor = background;
        DefaultBackgroundColor = background;
    }

    /// <summary>
    /// The width array's length is used as the column count.
    /// </summary>
    public void SetPotential(DataListView.PotentialViewModel[] potentialViews, int[] width) => SetPotential(potentialViews, width.Length);

    /// <summary>
    /// The arrays are sized from columns, so potentialViews may hold at most that many entries.
    /// Example with columns 3 and a Star entry at index 1: PotentialsVisible[1] becomes true, slot
    /// 2 gets the entry's colour and ImageOne, and slot 3 gets the theme's light text colour and
    /// ImageTwo.
    /// </summary>
    public void SetPotential(DataListView.PotentialViewModel[] potentialViews, int columns)
    {
        Potentials = potentialViews;
        MotivationColor = new string[columns * 2];
        PotentialImageSource = new string[columns * 2];
        PotentialsVisible = new bool[columns];
        PotentialValue = new int[columns];
        for (var i = 0; i < Potentials.Length; i++)
        {
            var potential = Potentials[i];
            if (potential != null)
            {
                PotentialsVisible[i] = true;
                PotentialValue[i] = potential.PotentialValue;
                if (potential.PotentialType == AVPotentialType.Star)
                {
                    MotivationColor[i * 2] = potential.Color.GetHexString();
                    PotentialImageSource[i * 2] = potential.ImageOne;

                    MotivationColor[(i * 2) + 1] = Pelbedor.Instance.Theme.LightTextColor.GetHexString();
                    PotentialImageSource[(i * 2) + 1] = potential.ImageTwo;
                }
                else
                {
                    // Non-star types use the first of the column's two slots.
                    MotivationColor[i * 2] = potential.Color.GetHexString();
                }
            }
            else
            {
                PotentialsVisible[i] = false;
            }
        }
    }

    /// <summary>
    /// Toggles the current selection.
    /// </summary>
    public void Select(bool delay)
    {
        Select(delay, !Selected);
    }

    public void Select(bool delay, bool select)
    {
        Selected = select;
        // Unselected rows get back the background given in SetColors, or none.
        BackgroundColor = Selected ? SelectedBackgroundColor : DefaultBackgroundColor;
        if (Selected)
        {
            for (var i = 0; i < TextColor.Length; i++)
            {
                // Selected columns keep their own default colour. Only columns using the theme
                // text colour take a contrast colour from the selected background, or the theme
                // colour when that background is null. Example: with defaults of red and the theme
                // colour, the first stays red and the second follows the background.
                if (DefaultTextColor[i] != Pelbedor.Instance.Theme.TextColor)
                {
                    TextColor[i] = DefaultTextColor[i];
                }
                else
                {
                    TextColor[i] = BackgroundColor?.GetTextColor() ?? Pelbedor.Instance.Theme.TextColor;
                }
            }
                
        }
        else
        {
            // Unselecting resets every column to its default, which needs DefaultTextColor to be
            // at least as long as TextColor.
            for (var i = 0; i < TextColor.Length; i++)
            {
                TextColor[i] = DefaultTextColor[i];
            }
        }
    }
}
