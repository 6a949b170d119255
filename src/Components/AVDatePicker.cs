/*
 * Wraps a platform date picker from the factory as AVContent. Date, the optional bounds and
 * OnClose all live on the renderer. Show displays it with the values set beforehand, and OnClose
 * is the hook that callers such as the drop-down use to act on the result.
 */
using Pelbedor;
using Pelbedor.Core;
using Pelbedor.Notifications;



namespace Pelbedor.Components
{
    /// <summary>
    /// プラットフォームのドロップダウンを使って日付選択を行う
    /// </summary>
    public class AVDatePicker : AVContent, IAVDatePicker
    {
        ///<summary>
        /// Rendererから取得したIAVDatePicker
        ///</summary>
        private IAVDatePicker Renderer => (IAVDatePicker)base.Renderer!;

        /// <summary>
        /// 今選択している日付
        /// </summary>
        public DateTime Date { get => Renderer.Date; set => Renderer.Date = value; }

        /// <summary>
        /// 選択できる日付の最小
        /// </summary>
        public DateTime? MinimumDate { get => Renderer.MinimumDate; set => Renderer.MinimumDate = value; }

        /// <summary>
        /// 選択できる日付の最大
        /// </summary>
        public DateTime? MaximumDate { get => Renderer.MaximumDate; set => Renderer.MaximumDate = value; }

        /// <summary>
        /// ドラムロールを閉じたときのイベント
        /// </summary>
        public Func<Task>? OnClose { get => Renderer.OnClose; set => Renderer.OnClose = value; }

        /// <summary>
        /// The Renderer property casts the factory result to IAVDatePicker, so any other type
        /// throws an InvalidCastException on first use.
        /// </summary>
        public AVDatePicker() : base(Instance.Factory.AVDatePicker())
        {
        }

        /// <summary>
        /// セットした値でドラムロールを表示する
        /// </summary>
        /// <returns></returns>
        public async Task Show()
        {
            // The returned task is the renderer's own, so when it completes depends on the
            // platform renderer.
            await Renderer.Show();
        }
    }
}
