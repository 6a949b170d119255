/*
 * Groups settings rows into one card under an optional description and an optional upper-cased
 * title. From top to bottom the outer stack holds the description, then the title, then the inner
 * Layout stack. Add, Remove and Insert accept any components, but they keep only those that
 * implement IAVSettings, in SettingsItems and in Layout, in the same order. After each change,
 * RefreshSeparators and RefreshCorners restyle the rows from that list. In full-width mode,
 * separators above and below Layout take the place of the rounded border.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;

public class AVSettings : AVVerticalStack
{
    /// <summary>
    /// Mirrors the order of Layout's children, so an index used here lines up with Layout.Insert
    /// and with the first/last checks in the refresh methods.
    /// </summary>
    private List<IAVSettings> SettingsItems { get; set; }
    private AVVerticalStack Layout { get; set; }
    private bool IsFullWidth { get; set; }
    
    private AVLabel? TitleLabel { get; set; }
    
    /// <summary>
    /// An empty title or description means that header is not created; isFullWidth is stored before
    /// Constructor runs because Constructor reads IsFullWidth.
    /// </summary>
    public AVSettings(string title = "", string description = "", bool isFullWidth = false) : base()
    {
        SettingsItems = new List<IAVSettings>();
        IsFullWidth = isFullWidth;

        Layout = new AVVerticalStack()
        {
            Spacing = 0,
            Padding = 0,
            ClipToBounds = true
        };
        
        // Layout must exist before this call, since Constructor appends it to the outer stack.
        Constructor(title, description);
    }
    
    private void Constructor( string title = "", string description = "")
    {
        StackOptions = StackOptions.EqualSpacing;
        Spacing = 4;
        
        if (description != "")
        {
            var descriptionLabel = new AVLabel(description, TextStyle.Small)
            {
                TextColor = Pelbedor.Instance.Theme.LightTextColor,
            };

            var descriptionStack = new AVHorizontalStack()
            {
                Padding = new Thickness(20f, 0f),
            };
            
            descriptionStack.Add(descriptionLabel);
            
            // base.Add is needed here because this class's own Add keeps only IAVSettings
            // components and would drop the header stack.
            base.Add(descriptionStack);
        }
        
        if (title != "")
        {

            // Create title AVLabel
            TitleLabel = new AVLabel(title.ToUpper(), TextStyle.Small)
            {
                TextColor = Pelbedor.Instance.Theme.LightTextColor,
            };
            
            var titleStack = new AVHorizontalStack()
            {
                Padding = new Thickness(20f, 0f),
            };
            
            titleStack.Add(TitleLabel);
            base.Add(titleStack);
        }
        
        // Everything that later goes through Add or Insert ends up inside Layout, never in the
        // outer stack.
        base.Add(Layout);

        if (IsFullWidth)
        {
            // Counts the header stacks so the top separator lands directly above Layout; with both
            // a title and a description the index is 2, which places it between the title stack
            // and Layout.
            int index = 0;
            if(title != "") index++;
            if(description != "") index++;
            base.Insert(new AVSeparator(), index);
            
            base.Add(new AVSeparator());
        }
        else
        {
            // In card mode Layout gets the border, and ClipToBounds (set in the constructor) keeps
            // row content inside the 12-point rounded corners.
            Layout.BorderThickness = 1;
            Layout.BorderColor = AVColors.Border(Core.BorderColor.Secondary);
            Layout.CornerRadius = 12;
        }
    }
    
    public void SetTitle(string text)
    {
        if (TitleLabel != null)
        {
            TitleLabel.Text = text.ToUpper();
        }
    }

    public void Add(params AVComponent[] item)
    {            
        foreach (var i in item)
        {
            // Components that do not implement IAVSettings are skipped without any error.
            if(i is IAVSettings settingsItem)
            {
                SettingsItems.Add(settingsItem);
                Layout.Add(i);
            }
        }
        
        // Both refreshes run once, after the whole batch, so every row is styled against the final
        // list.
        RefreshSeparators();
        RefreshCorners();
    }
    
    public void Remove(params AVComponent[] item)
    {
        foreach (var i in item)
        {
            if(i is IAVSettings settingsItem)
            {
                SettingsItems.Remove(settingsItem);
                Layout.Remove(settingsItem);
            }
        }
        RefreshSeparators();
        RefreshCorners();
    }
    
    public void Insert(AVComponent item, int index)
    {
        if(item is IAVSettings settingsItem)
        {
            // Example with three rows: -1 becomes 2, which inserts before the last row; -5 is
            // clamped to 0. An index above Count makes List.Insert throw before Layout is touched,
            // so the two collections stay in step.
            if(index < 0)
            {
                // If negative, count from the end of the list 
                index = Math.Max(0, SettingsItems.Count + index);
            }

            SettingsItems.Insert(index, settingsItem);
            Layout.Insert(item, index);
            RefreshSeparators();
        }
        RefreshCorners();
    }
    
    /// <summary>
    /// Only visible rows count. For rows [hidden, A, B], A becomes the first visible row and has no
    /// top separator, while B gets one. Hidden rows keep whatever separator they already had.
    /// </summary>
    public void RefreshSeparators()
    {
        int index = 0;
        for (int i = 0; i < SettingsItems.Count; i++)
        {
            if (SettingsItems[i].IsVisible)
            {
                if (index == 0)
                {
                    SettingsItems[i].RemoveTopSeparator();
                }
                else
                {
                    SettingsItems[i].AddTopSeparator();
                }
                index++;
            }
        }
    }
    
    public void RefreshCorners()
    {
        // On every platform except Windows, corner shaping is left entirely to the renderers.
        if(Pelbedor.Instance.Platform != Core.Platform.Windows) return;
        
        // If there is only one item, make sure that the corners are rounded
        if (SettingsItems.Count == 1)
        {
            // Only rows whose renderer is an IAVTouchView are reshaped; any other row is skipped.
            var view = (SettingsItems[0] as AVSettingsItem)?.Renderer as IAVTouchView;
            if (view != null)
            {
                view.CornerRadius = 12;
            }
            return;
        }
        
        // Rows are compared by reference against First and Last, and visibility is ignored here,
        // unlike RefreshSeparators. With two rows, the first is rounded on top and the second on
        // the bottom. An empty list skips the loop.
        foreach (var item in SettingsItems)
        {
            // Check if it's the first
            if (item == SettingsItems.First())
            {
                var view = (item as AVSettingsItem)?.Renderer as IAVTouchView;
                if (view != null)
                {
                    view.CornerRadius = 12;
                    // The radius applies only to the listed corners, so the row's bottom edge
                    // stays square against the next row.
                    view.ActiveCorners = [Corner.TopLeading, Corner.TopTrailing];
                }
            }
            // Check if it's the last
            else if (item == SettingsItems.Last())
            {
                var view = (item as AVSettingsItem)?.Renderer as IAVTouchView;
                if (view != null)
                {
                    view.CornerRadius = 12;
                    view.ActiveCorners = [Corner.BottomLeading, Corner.BottomTrailing];
                }
            }
            else
            {
                var view = (item as AVSettingsItem)?.Renderer as IAVTouchView;
                if (view != null)
                {
                    // Reset corner radius
                    view.CornerRadius = 0;
                }
            }
        }
    }
    
    /// <summary>
    /// Neither refresh method runs here, and the header and the full-width separators outside
    /// Layout stay in place.
    /// </summary>
    public void Clear()
    {
        SettingsItems.Clear();
        Layout.Clear();
    }
}
