/*
 * Holds a platform content renderer. Native casts it to the requested type, and Dispose disposes
 * it and detaches it.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    /// <summary>
    /// プラットフォームレンダラーのコンテンツをラップする構造体
    /// </summary>
    public class AVContent : IAVContent
    {
        public IAVContent? Renderer { get; set; }

        public AVContent(IAVContent content)
        {
            Renderer = content;
        }

        /// <summary>
        /// ネイティブクラスにアクセスして使用するためのメゾット
        /// </summary>
        /// <typeparam name="NativeType">ネイティブクラス</typeparam>
        /// <returns></returns>
        public NativeType? Native<NativeType>() where NativeType : class
        {
            // Unlike AVComponent.Native, this is an explicit cast, so a mismatched type throws an
            // InvalidCastException rather than returning null. A null renderer returns null.
            return (NativeType?)Renderer;
        }

        public virtual void Dispose()
        {
            Renderer?.Dispose();
            Renderer = null;
        }
    }
}
