/*
 * Wraps a platform color picker created by the factory. Every member forwards to the renderer cast
 * to IAVColorPicker, so Color always reflects the renderer's current selection.
 */
using Pelbedor;
using Pelbedor.Core;

namespace Pelbedor.Components
{
    /// <summary>
    /// プラットフォームのカラーピッカーを標示する
    /// </summary>
    public class AVColorPicker : AVComponent, IAVColorPicker
    {
        /// <summary>
        /// Rendererから取得したIAVColorPicker
        /// </summary>
        private IAVColorPicker Renderer => (IAVColorPicker)base.Renderer!;

        /// <summary>
        /// アルファ付き最終的に選択した色
        /// </summary>
        public AVColor Color => Renderer.Color;

        /// <summary>
        /// アルファ値の扱い
        /// IsAlphaEnabledはSetColor呼び出し前に入力する
        /// </summary>
        /// <value></value>
        public bool IsAlphaEnabled { get => Renderer.IsAlphaEnabled; set => Renderer.IsAlphaEnabled = value; }

        public AVColorPicker() : base(Instance.Factory.AVColorPicker())
        {
            // Each new picker starts with alpha handling turned on.
            IsAlphaEnabled = true;
        }

        /// <summary>
        /// 色を設定する
        /// </summary>
        /// <param name="color"></param>
        public void SetColor(AVColor color)
        {
            // The color goes to the renderer unchanged, and later reads of Color come back from
            // the renderer.
            Renderer.SetColor(color);
        }
    }
}
