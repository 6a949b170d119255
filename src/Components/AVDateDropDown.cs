/*
 * Shows a titled chip with the selected date; a tap opens an AVDatePicker. When the picker closes,
 * OnItemSelected receives the date and the chip text is refreshed. Date, MaximumDate and SetDates
 * act on the picker itself. The Date setter and SetDates also rewrite the chip text in the "yyyy
 * MMMM d" format, using the current culture's month name. Disable and Enable switch the touch
 * feedback and the opacity together.
 */
using Pelbedor.Core;
using Pelbedor.Utils;

namespace Pelbedor.Components
{
    /// <summary>
    /// 日付の選択を行うドロップダウン
    /// </summary>
    public class AVDateDropDown : AVVerticalStack
    {
        /// <summary>
        /// ドラムロール
        /// </summary>
        AVDatePicker Picker { get; set; }

        /// <summary>
        /// タイトルのラベル
        /// </summary>
        AVLabel TitleLabel { get; set; }

        /// <summary>
        /// 選択した日付のラベル
        /// </summary>
        AVLabel ItemLabel { get; set; }

        /// <summary>
        /// タップしてドラムロールを表示するTouchView
        /// </summary>
        AVTouchView TouchView { get; set; }

        /// <summary>
        /// 背景のフレーム
        /// </summary>
        AVFrame Frame { get; set; }

        /// <summary>
        /// 矢印のアイコン
        /// </summary>
        AVImage Image { get; set; }

        /// <summary>
        /// 選択したときのイベント
        /// </summary>
        public Func<object, Task>? OnItemSelected { get; set; }

        /// <summary>
        /// Goes straight to the picker without touching the chip text.
        /// </summary>
        public DateTime? MaximumDate
        {
            get => Picker.MaximumDate;
            set
            {
                Picker.MaximumDate = value;
            }
        }

        /// <summary>
        /// 選択した値
        /// </summary>
        public DateTime Date
        {
            get
            {
                return Picker.Date;
            }
            set
            {
                Picker.Date = value;
                // The text is formatted from Date as it reads back from the picker, not from the
                // incoming value.
                if (ItemLabel is not null) ItemLabel.Text = Date.ToString("yyyy MMMM d");
            }
        }

        /// <summary>
        /// 表示するテキストのリスト
        /// </summary>
        public List<string> ItemsSource { get; private set; } = [];

        AVLockObject Lock = new();

        /// <summary>
        /// Only an empty title hides the title label, so a null title leaves it visible.
        /// </summary>
        public AVDateDropDown(string? title = "") : base()
        {
            TitleLabel = new AVLabel(title, TextStyle.Small)
            {
                TextColor = Instance.Theme.LightTextColor
            };
            TouchView = new AVTouchView();
            Frame = new AVFrame()
            {
                BackgroundColor = Instance.Theme.ChipBackgroundColor,
                CornerRadius = 6,
                Padding = new Thickness(12, 9)
            };
            Picker = new AVDatePicker();
            Image = new AVImage(15)
            {
                Source = new AVImage.ImageSource(AVIcon.ChevronDown, AVIconSize.Small),
                Aspect = Aspect.AspectFit,
                TintColor = Frame.BackgroundColor.GetTextColor(),
            };
            ItemLabel = new AVLabel(TextStyle.Small);
            Constructor(title);
        }

        /// <summary>
        /// The handler is dropped before the base dispose, and a non-disposable instance keeps it.
        /// </summary>
        public override void Dispose()
        {
            if (IsDisposable is false)
            {
                return;
            }
            OnItemSelected = null;

            base.Dispose();
        }

        void Constructor(string? title = "")
        {
            Spacing = 5;
            // A title hidden here is shown again by SetTitle.
            if (title == "")
            {
                TitleLabel.IsVisible = false;
            }

            TouchView.Content = Frame;
            this.Add(TitleLabel);
            this.Add(TouchView);

            AVHorizontalStack content = new();
            content.Add(ItemLabel);
            content.Add(Image);
            Frame.Content = content;

            // Pressed and hovered states reuse the chip color at luminosity 0.35 and 0.3.
            TouchView.SetAppearance(ControlState.Normal, new(Frame)
            {
                BackgroundColor = Instance.Theme.ChipBackgroundColor
            });
            TouchView.SetAppearance(ControlState.Pressed, new(Frame)
            {
                BackgroundColor = Instance.Theme.ChipBackgroundColor.WithLuminosity(0.35f),
            });
            TouchView.SetAppearance(ControlState.Hovered, new(Frame)
            {
                BackgroundColor = Instance.Theme.ChipBackgroundColor.WithLuminosity(0.3f),
            });
            // Every tap shows the same picker, so the date and the bounds from MaximumDate and
            // SetDates are kept.
            TouchView.OnClick = async () =>
            {
                // OnClose is reassigned on each tap, replacing the earlier handler, so one close
                // runs one handler.
                Picker.OnClose = async () =>
                {
                    // Date reads the picker, so the handler and label receive the chosen value.
                    if (OnItemSelected is not null) await OnItemSelected(this.Date);
                    if (ItemLabel is not null) ItemLabel.Text = Date.ToString("yyyy MMMM d");
                };
                await Picker.Show();
            };

            // Setting Date here also writes the first chip text, since ItemLabel was created
            // before this method ran.
            Date = DateTime.Now;
        }

        public void SetTitle(string title)
        {
            TitleLabel.Text = title;
            TitleLabel.IsVisible = true;
        }

        /// <summary>
        /// Disable also dims the whole control to 0.3 alpha. Enable turns both effects back on and
        /// restores full alpha, whatever they were before.
        /// </summary>
        public void Disable()
        {
            TouchView.IsDisabled = true;
            TouchView.HasPressedEffect = false;
            TouchView.HasHoverEffect = false;
            this.Alpha = 0.3f;
        }

        public void Enable()
        {
            TouchView.IsDisabled = false;
            TouchView.HasPressedEffect = true;
            TouchView.HasHoverEffect = true;
            this.Alpha = 1;
        }

        public void SetDates(DateTime min, DateTime max, DateTime today)
        {
            // The bounds can only narrow. A new minimum is taken only if it is at or after the
            // current minimum and before the current maximum. A new maximum is taken only if it is
            // at or before the current maximum and after the given min. When a picker bound is
            // null, the lifted comparison is false, so that bound is never set here.
            if (min >= Picker.MinimumDate && min < Picker.MaximumDate) Picker.MinimumDate = min;
            if (max <= Picker.MaximumDate && max > min) Picker.MaximumDate = max;
            // The date is set even when a bound was rejected, and the chip text is taken from the
            // today argument itself.
            Picker.Date = today;
            if (ItemLabel is not null) ItemLabel.Text = today.ToString("yyyy MMMM d");
        }

        public void SetError(bool error)
        {
            // Clearing the error gives back the LightTextColor the title started with.
            TitleLabel.TextColor = error ? Instance.Theme.ErrorColor : Instance.Theme.LightTextColor;
        }
    }
}
