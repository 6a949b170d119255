/*
 * Shows a tappable color swatch: a title label above a bordered canvas that paints a light-gray
 * and white checkerboard, then fills the whole surface with the current color. With SkiaSharp's
 * default blending, a partly transparent color lets the checkerboard show through. A tap builds a
 * color picker notification from the factory, seeded with the current color, the alpha flag and
 * the title text. Its callback stores the chosen color through SetColor, which repaints the
 * canvas, and then forwards the color to OnColorPicked. SetColor is also the way callers set the
 * color and the alpha flag that the next tap passes to the picker.
 */
using Pelbedor;
using Pelbedor.Core;
using Pelbedor.Notifications;

using SkiaSharp;

namespace Pelbedor.Components
{
    /// <summary>
    /// デザインを選べるカラーピッカー
    /// </summary>
    public class AVColorDisplay : AVTouchView
    {
        /// <summary>
        /// タイトル
        /// </summary>
        AVLabel Title { get; set; }

        /// <summary>
        /// 選択したときのイベント
        /// </summary>
        public Func<AVColor, Task>? OnColorPicked { get; set; }

        /// <summary>
        /// アルファ値適用済みの色
        /// 背景色の場合要素を透過させてそれをセットする
        /// </summary>
        /// <returns></returns>
        public AVColor Color { get; set; } = AVColors.Transparent;

        /// <summary>
        /// アルファ値を扱うか
        /// </summary>
        bool IsAlphaEnabled { get; set; } = false;

        /// <summary>
        /// 全体スタック
        /// </summary>
        /// <returns></returns>
        AVVerticalStack Stack { get; set; }

        /// <summary>
        /// 表示する色のキャンバス
        /// </summary>
        /// <returns></returns>
        SKCanvasView Canvas { get; set; }

        public AVColorDisplay(string title)
        {
            Canvas = new SKCanvasView();
            Canvas.HeightRequest = 35;
            AVVerticalStack stack = new();
            Content = stack;
            // This handler runs on every repaint, and SetColor requests one through
            // InvalidateSurface, so it always draws the latest Color.
            Canvas.OnPaintSurface = e =>
            {
                SKImageInfo info = e.Info;
                SKSurface surface = e.Surface;
                SKCanvas canvas = surface.Canvas;
                // The canvas is cleared to this view's background color before anything is drawn,
                // so nothing from the previous paint remains under the new fill.
                canvas.Clear(this.BackgroundColor.ToSKColor());
                float widthRatio = (float)info.Width / 256;

                // Checker cells are 7 pixels, and a cell's color follows the parity of x/7 + y/7.
                // For example, x=0, y=0 gives 0 (light gray), and x=7, y=0 gives 1 (white).
                int bandSize = 7;

                // 白黒チェッカー透過ボードを表示する
                using (var paint = new SKPaint())
                {
                    SKColor dark = SKColors.LightGray;
                    SKColor bright = SKColors.White;

                    paint.IsAntialias = false;

                    for (int x = 0; x < info.Width; x += bandSize)
                    {
                        for (int y = 0; y < info.Height; y += bandSize)
                        {
                            SKColor color = ((x / bandSize + y / bandSize) % 2 == 0) ? dark : bright;
                            paint.Color = color;
                            canvas.DrawRect(new SKRect(x, y, (x + 1) * bandSize, y + bandSize), paint);
                        }
                    }
                }

                // Each channel of Color is cast straight to byte for the SkiaSharp brush, and the
                // alpha channel decides how much of the checkerboard stays visible.
                SKColor brushColor = new(
                    (byte)this.Color.Red,
                    (byte)this.Color.Green,
                    (byte)this.Color.Blue,
                    (byte)this.Color.Alpha
                );
                using (var paint = new SKPaint())
                {
                    paint.Color = brushColor;
                    canvas.DrawRect(new SKRect(0, 0, info.Width, info.Height), paint);
                }
            };
            // The canvas ignores input, so taps fall through to this touch view and reach OnClick.
            Canvas.InputTransparent = true;

            Title = new AVLabel(title, TextStyle.Small);
            // The one-unit padding on a separator-colored stack leaves a thin separator-colored
            // frame around the canvas.
            AVVerticalStack displayStack = new()
            {
                Padding = 1,
                BackgroundColor = Instance.Theme.SeparatorColor
            };
            Stack = new AVVerticalStack();
            Stack.Add(Canvas);
            displayStack.Add(Stack);
            AVVerticalStack content = new()
            {
                Spacing = 5
            };
            content.Add(Title, displayStack);
            this.Content = content;

			OnClick = this.OnClickAction;
        }

        /// <summary>
        /// When IsDisposable is false, nothing is released, neither the canvas nor the callback.
        /// Otherwise the canvas is disposed and the handler is dropped before the base dispose
        /// runs.
        /// </summary>
        public override void Dispose()
        {
            if (IsDisposable is false)
            {
                return;
            }
            Canvas?.Dispose();
            OnColorPicked = null;
            base.Dispose();
        }

        /// <summary>
        /// The flag and color are stored first, so the repaint requested afterwards draws the new
        /// color.
        /// </summary>
        public void SetColor(AVColor color, bool alphaEnabled)
        {
            this.IsAlphaEnabled = alphaEnabled;
            this.Color = color;
            this.Canvas.InvalidateSurface();
        }

        private async Task OnClickAction()
        {
            // A new notification is built on every tap from the current state. The callback keeps
            // IsAlphaEnabled as it is and passes OnColorPicked the color it has just stored.
            var notification = Instance.Factory.AVColorPickerNotification(this.Color, this.IsAlphaEnabled, this.Title.Text, async (color) =>
            {
                this.SetColor(color, this.IsAlphaEnabled);
                if (OnColorPicked is not null) await OnColorPicked(this.Color);
            });
            await notification.Present();
        }
    }
}
