/*
 * Draws a two-sided comparison: a row of labels above a 6-unit-high bar split between a left frame
 * and a right frame. The row holds the left value with its secondary label, a center label, and
 * the right secondary label with the right value. SetLabels writes the label text, either as raw
 * values or as each side's share of the total. SetPercent turns two values, or a percent, into the
 * bar split, stores a clamped Percent, and shows or hides the bars. Labels and bar are updated
 * independently, so callers set both. SetColors paints the two bars.
 */
using System.Globalization;
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public class AVComparatorBar : AVVerticalStack
    {
        /// <summary>
        /// パーセント
        /// 50以上でlowerBetterを入れると、50~0でLeft、50~100でRightを塗る
        /// </summary>
        /// <value></value>
        public int Percent { get; private set; } = 0;

        /// <summary>
        /// 棒グラフを格納するスタックビュー
        /// </summary>
        AVHorizontalStack Grid { get; set; }

        /// <summary>
        /// 左のラベル
        /// </summary>
        AVLabel LeftLabel { get; set; }

        /// <summary>
        /// 左のラベル
        /// </summary>
        AVLabel LeftLabelSecondary { get; set; }

        /// <summary>
        /// 真ん中のラベル
        /// </summary>
        AVLabel CenterLabel { get; set; }

        /// <summary>
        /// 右のラベル
        /// </summary>
        AVLabel RightLabel { get; set; }
        /// <summary>
        /// This label sits on the inner side of the right value, which mirrors the left group.
        /// </summary>
        AVLabel RightLabelSecondary { get; set; }

        /// <summary>
        /// 左の棒グラフ
        /// </summary>
        AVFrame LeftBar { get; set; }

        /// <summary>
        /// 右の棒グラフ
        /// </summary>
        AVFrame RightBar { get; set; }

        public AVComparatorBar() : base()
        {
            this.Spacing = 2;
            AVFrame slideFrame = new()
            {
                CornerRadius = 0,
                Padding = 0,
                HeightRequest = 6
            };
            // The 4-unit spacing is the gap between the two bars, and both bars share the 3-unit
            // corner radius.
            Grid = new AVHorizontalStack()
            {
                CornerRadius = 3,
                Spacing = 4
            };
            LeftBar = new AVFrame()
            {
                HeightRequest = 6
            };
            RightBar = new AVFrame()
            {
                HeightRequest = 6
            };
            LeftBar.CornerRadius = 3;
            RightBar.CornerRadius = 3;
            slideFrame.Content = Grid;
            // In percent mode each child takes the fraction given by SetPercent. Both bars start
            // at 0.5, so before the first SetPercent call the bar is split evenly.
            Grid.StackOptions = StackOptions.Percent;
            Grid.Add(LeftBar);
            Grid.Add(RightBar);
            Grid.SetPercent(LeftBar, 0.5f);
            Grid.SetPercent(RightBar, 0.5f);
            LeftLabel = new AVLabel(TextStyle.Title4)
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Instance.Theme.TextColor
            };
            LeftLabelSecondary = new AVLabel(TextStyle.Body)
            {
                TextColor = Instance.Theme.LightTextColor
            };
            CenterLabel = new AVLabel(TextStyle.Body)
            {
                Alignment = Alignment.Center,
                TextColor = Instance.Theme.LightTextColor
            };
            RightLabelSecondary = new AVLabel(TextStyle.Body)
            {
                TextColor = Instance.Theme.LightTextColor
            };
            RightLabel = new AVLabel(TextStyle.Title4)
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Instance.Theme.TextColor
            };

            AVHorizontalStack row = new()
            {
                Distribution = Distribution.Trailing
            };
            // The left group lists the main label first and the right group lists it last, so the
            // secondary labels sit next to the center label.
            row.Add(new AVHorizontalStack([LeftLabel, LeftLabelSecondary])
            {
                Spacing = 4,
                Distribution = Distribution.Center
            });
            row.Add(CenterLabel);
            row.Add(new AVHorizontalStack([RightLabelSecondary, RightLabel])
            {
                Spacing = 4,
                Distribution = Distribution.Center
            });
            row.SetFill(CenterLabel);
            this.Add(row);
            this.Add(slideFrame);
        }

        ///<summary>
        /// 左右と中央のラベルを設定
        /// </summary>
        /// <param name="left"></param>
        /// <param name="center"></param>
        /// <param name="right"></param>
        public void SetLabels(int left, object? center, int right, bool percentageDisplay)
        {
            // In percentage mode each side becomes its share of left+right. A zero total gives
            // 50/50, and a zero side gives 0 or 100. For example, left 1 and right 2 give 33 and
            // 67, shown as "33.0" and "67.0".
            if (percentageDisplay)
            {
                int leftPercentage;
                // Testing the total first keeps the division below from ever running with a zero
                // denominator.
                if (left + right == 0)
                {
                    leftPercentage = 50;
                }
                else if (left == 0)
                {
                    leftPercentage = 0;
                }
                else if (right == 0)
                {
                    leftPercentage = 100;
                }
                else
                {
                    // Convert.ToInt32 rounds halves to even. For example, left 1 and right 7 give
                    // exactly 12.5, which becomes 12, so the right share is 88.
                    leftPercentage = Convert.ToInt32(100 * ((float)left / (float)(left + right)));
                }
                // The right share is taken as the complement, so the two shares always add up to
                // 100.
                int rightPercentage = 100 - leftPercentage;
                if (left.ToString() != "")
                {
                    LeftLabel.Text = leftPercentage.ToString("0.0", CultureInfo.InvariantCulture.NumberFormat);
                }
                // A null center yields null, not "", so the label is cleared. Only an empty-string
                // center leaves the old text in place.
                if (center?.ToString() != "")
                {
                    CenterLabel.Text = center?.ToString() ?? "";
                }
                if (right.ToString() != "")
                {
                    RightLabel.Text = rightPercentage.ToString("0.0", CultureInfo.InvariantCulture.NumberFormat);
                }
            }
            else
            {
                // Raw values are written with the default integer format.
                if (left.ToString() != "")
                {
                    LeftLabel.Text = left.ToString();
                }
                if (center?.ToString() != "")
                {
                    CenterLabel.Text = center?.ToString() ?? "";
                }
                if (right.ToString() != "")
                {
                    RightLabel.Text = right.ToString();
                }
            }
        }

        ///<summary>
        /// 左右と中央のラベルを設定
        /// </summary>
        /// <param name="left"></param>
        /// <param name="center"></param>
        /// <param name="right"></param>
        public void SetLabels(float left, object? center, float right, bool percentageDisplay)
        {
            // Uses the same split as the int overload, but writes the shares back into left and
            // right. Both modes then share one formatting path: one decimal place with a point.
            // For example, 2.5 and 7.5 give "25.0" and "75.0" in percentage mode, or "2.5" and
            // "7.5" as raw values.
            if (percentageDisplay)
            {
                int leftPercentage;
                if (left + right == 0)
                {
                    leftPercentage = 50;
                }
                else if (left == 0)
                {
                    leftPercentage = 0;
                }
                else if (right == 0)
                {
                    leftPercentage = 100;
                }
                else
                {
                    leftPercentage = Convert.ToInt32(100 * (left / (left + right)));
                }
                int rightPercentage = 100 - leftPercentage;
                left = leftPercentage;
                right = rightPercentage;
            }
            if (left.ToString() != "")
            {
                LeftLabel.Text = left.ToString("0.0", CultureInfo.InvariantCulture.NumberFormat);
            }
            if (center?.ToString() != "")
            {
                CenterLabel.Text = center?.ToString() ?? "";
            }
            if (right.ToString() != "")
            {
                RightLabel.Text = right.ToString("0.0", CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        /// <summary>
        /// 左右と中央のラベルを設定
        /// </summary>
        /// <param name="left"></param>
        /// <param name="center"></param>
        /// <param name="right"></param>
        public void SetLabels(string left, string center, string right)
        {
            // An empty string leaves that label unchanged, so a caller can update just one or two
            // labels.
            if (left != "")
            {
                LeftLabel.Text = left;
            }
            if (center != "")
            {
                CenterLabel.Text = center;
            }
            if (right != "")
            {
                RightLabel.Text = right;
            }
        }

        /// <summary>
        /// 左右の下に付ける小さいラベルを入力
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public void SetSecondaryLabels(string left, string right)
        {
            // Both secondary labels are always overwritten, and "" blanks them.
            LeftLabelSecondary.Text = left;
            RightLabelSecondary.Text = right;
        }

        /// <summary>
        /// パーセントをセット
        /// パーセント計算して↓を呼んでいるだけなので何かあったら下で処理する
        /// </summary>
        /// <param name="valueLeft"></param>
        /// <param name="valueRight"></param>
        /// <param name="higherBetter"></param>
        public void SetPercent(int valueLeft, int valueRight, bool higherBetter = true, bool animate = false, AVPage? onPageApprearing = null)
        {
            // Uses the same share rule as SetLabels. For example, 3 and 1 give 75, and 0 and 0
            // give 50. The result is passed to the percent overload.
            int percent;
            if (valueLeft + valueRight == 0)
            {
                percent = 50;
            }
            else if (valueLeft == 0)
            {
                percent = 0;
            }
            else if (valueRight == 0)
            {
                percent = 100;
            }
            else
            {
                percent = Convert.ToInt32(100 * ((float)valueLeft / (float)(valueLeft + valueRight)));
            }
            SetPercent(percent, higherBetter, animate, onPageApprearing);
        }

        /// <summary>
        /// パーセントをセット
        /// SetLabel呼ばずにPercentに反映することも可能
        /// </summary>
        /// <param name="valueLeft"></param>
        /// <param name="valueRight"></param>
        /// <param name="higherBetter"></param>
        public void SetPercent(float valueLeft, float valueRight, bool higherBetter = true, bool animate = false, AVPage? onPageApprearing = null)
        {
            // Float version of the same conversion, for example 0.5 and 1.5 give 25.
            int percent;
            if (valueLeft + valueRight == 0)
            {
                percent = 50;
            }
            else if (valueLeft == 0)
            {
                percent = 0;
            }
            else if (valueRight == 0)
            {
                percent = 100;
            }
            else
            {
                percent = Convert.ToInt32(100 * (valueLeft / (valueLeft + valueRight)));
            }
            SetPercent(percent, higherBetter, animate, onPageApprearing);
        }

        /// <summary>
        /// パーセントをセット
        /// </summary>
        /// <param name="percent"></param>
        /// <param name="higherBetter"></param>
        public void SetPercent(int percent, bool higherBetter = true, bool animate = false, AVPage? onPageAppearing = null)
        {
            int prevPercent = Percent;
            // Percent is clamped to 0–100, so 120 is stored as 100 and -5 as 0.
            Percent = Math.Max(0, Math.Min(100, percent));

            float animationDuration = Percent == 100 || Percent == 0 ? 0.0f : 0.005f;

            // When lower values are better, the stored Percent is the complement, so 30 becomes
            // 70.
            if (!higherBetter)
            {
                Percent = 100 - Percent;
            }

            bool END = false;
            {
                // Each bar's fraction is the percent over 100, so 40 gives 0.4 on the left and 0.6
                // on the right.
                Grid.SetPercent(LeftBar, percent / 100.0f);
                Grid.SetPercent(RightBar, (100 - percent) / 100.0f);

                // At 100 only the left bar is shown, at 0 only the right bar, and in between both
                // bars.
                if (percent == 100)
                {
                    LeftBar.IsVisible = true;
                    RightBar.IsVisible = false;
                }
                else if (percent == 0)
                {
                    LeftBar.IsVisible = false;
                    RightBar.IsVisible = true;
                }
                else
                {
                    LeftBar.IsVisible = true;
                    RightBar.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// 左右の棒グラフの色を設定
        /// </summary>
        /// <param name="left"></param>
        /// <param name="Right"></param>
        public void SetColors(AVColor left, AVColor Right)
        {
            // Only the two bars are recolored; the label colors are untouched.
            LeftBar.BackgroundColor = left;
            RightBar.BackgroundColor = Right;
        }
    }
}
