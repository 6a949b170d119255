/*
 * Stacks a row of labelled markers above a row of coloured bars whose widths follow stored
 * proportions. Setting Count rebuilds both rows. SetColor, SetBarDetail, SetPercent and
 * SetPercents then change one or more entries by index, so each index must be below Count. Bars,
 * Percents and ImageLabels are index-aligned lists, filled together by the rebuild.
 */
using System.Linq;
using Pelbedor.Core;

namespace Pelbedor.Components;

public class AVMultiBar : AVVerticalStack
{
    int _Count;

    AVHorizontalStack GuideStack { get; set; }

    AVHorizontalStack BarStack { get; set; }

    List<AVView> Bars { get; set; }

    List<AVImageLabel> ImageLabels { get; set; }

    List<float> Percents { get; set; }

    /// <summary>
    /// Every set, even to the same value, clears and rebuilds all bars, labels and guides, so
    /// earlier colors, texts and percents are lost.
    /// </summary>
    public int Count
    {
        get => _Count;
        set
        {
            _Count = value;
            OnCountChanged();
        }
    }

    public AVMultiBar() : base(Distribution.Fill)
    {
        Spacing = 0;
        GuideStack = new AVHorizontalStack(Distribution.Fill)
        {
            Spacing = 0,
            StackOptions = StackOptions.FillEqually,
            Padding = new Thickness(2, 0,0,0)
        };
        BarStack = new AVHorizontalStack(Distribution.Fill)
        {
            CornerRadius = 6,
            Spacing = 0,
            StackOptions = StackOptions.Percent
        };

        Add(GuideStack);
        Add(BarStack);

        ImageLabels = [];
        Percents = [];
        Bars = [];

        _Count = 0;
    }

    private void OnCountChanged()
    {
        BarStack.Clear();
        Bars.Clear();
        Percents.Clear();

        // Each new bar starts with weight 1, so the normalization that follows gives equal shares:
        // with Count 4, each becomes 0.25.
        for (var i = 0; i < Count; i++)
        {
            var bar = GetBar();
            Bars.Add(bar);
            BarStack.Add(bar);
            Percents.Add(1);
        }
        UpdatePercents();

        GuideStack.Clear();
        ImageLabels.Clear();
        for (var i = 0; i < Count; i++)
        {
            // The normalized share is applied only here, after UpdatePercents has run.
            BarStack.SetPercent(Bars[i], Percents[i]);

            var guideContainer = GetGuideContainer();

            var labelStack = new AVVerticalStack(Distribution.Fill)
            {
                Distribution = Distribution.Center
            };
            var imageLabel = new AVImageLabel("", "", 16, Distribution.Center, ImagePosition.Leading);
            imageLabel.TextColor = Pelbedor.Instance.Theme.LightTextColor;

            ImageLabels.Add(imageLabel);
            labelStack.Add(imageLabel);
            guideContainer.Add(labelStack);

            // Guides go only between entries, so Count 3 yields three label containers but two
            // guides.
            if (i < Count - 1)
            {
                var guide = GetGuide();
                guideContainer.Add(guide);
            }

            GuideStack.Add(guideContainer);
        }
    }

    /// <summary>
    /// Scales the weights in place so they sum to 1; an empty list is left alone.
    /// </summary>
    private void UpdatePercents()
    {
        var count = Percents.Count;
        if (count > 0)
        {
            var sum = Percents.Sum();
            // Skips the division when all weights are zero, so no NaN values are produced.
            if (sum > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    Percents[i] = (Percents[i] / sum);
                }
            }
        }
    }

    public void SetBarDetail(string source, string title, int index)
    {
        ImageLabels[index].Source = source;
        ImageLabels[index].Text = title;
    }

    private AVView GetBar()
    {
        var bar = new AVView
        {
            HeightRequest = 12,
        };
        return bar;
    }

    private AVView GetGuide()
    {
        var guide = new AVView
        {
            HeightRequest = 8,
            BackgroundColor = Pelbedor.Instance.Theme.LightTextColor,
            WidthRequest = 2,
        };
        return guide;
    }

    private AVHorizontalStack GetGuideContainer()
    {
        var guideContainer = new AVHorizontalStack(Distribution.Fill)
        {
            BackgroundColor = AVColors.Transparent,
            Distribution = Distribution.Center
        };

        return guideContainer;
    }

    public void SetColor(AVColor color, int index)
    {
        Bars[index].BackgroundColor = color;
    }

    /// <summary>
    /// The value is stored and applied as given; it is not normalized against the other bars.
    /// </summary>
    public void SetPercent(float percent, int index)
    {
        Percents[index] = percent;
        BarStack.SetPercent(Bars[index], percent);
    }

    public void SetPercents(params float[] percents)
    {
        // Entries past the array length are not animated, and the array must not be longer than
        // Bars.
        var count = percents.Length;
        for (int i = 0; i < count; i++)
        {
            // A copy is needed because the lambda runs later, after the shared loop variable has
            // moved on.
            var index = i;
            AVAnimation.Animate(
                this,
                v => BarStack.SetPercent(Bars[index], (float)v),
                Percents[i],
                percents[i]
            );
        }

        // Runs after the loop, because each Animate call reads the old Percents[i] as its start
        // value when it is made.
        Percents = [.. percents];
    }
}
