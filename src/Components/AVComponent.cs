/*
 * Base wrapper for the components. Each one holds a platform renderer from the factory and
 * forwards its properties, gestures and removal to it. Setters do nothing when there is no
 * renderer, as after Dispose. Getters marked with ! (Parent, IsVisible, Alpha, Width, Height) need
 * a renderer and throw a NullReferenceException without one. The constructor subscribes to
 * SizeAllocated, so size events that carry SizeAllocatedEventsArgs reach the virtual
 * OnSizeAllocated. Native unwraps renderers that are themselves components until it reaches the
 * platform object. OniOS and OnAndroid run an action only on the matching platform.
 */
using Pelbedor;
using Pelbedor.Core;
using Pelbedor.Gestures;

namespace Pelbedor.Components
{
    /// <summary>
    /// イベント引数で高さ、幅を渡したために追加
    /// </summary>
    public class SizeAllocatedEventsArgs : EventArgs
    {
        public int Width { get; set; }
        public int Height { get; set; }

        public SizeAllocatedEventsArgs(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    /// <summary>
    /// コンポネントのベースクラス
    /// </summary>
    public class AVComponent : IAVComponent
    {
        /// <summary>
        /// プラットフォームのレンダラー
        /// </summary>
        public IAVComponent? Renderer { get; set; }

        /// <summary>
        /// 親のコンポーネント
        /// Canvasは親がない場合あり親がWindow、WinowsなどのPlatformの場合はnullが帰ってくる
        /// </summary>
        public IAVComponent? Parent => Renderer!.Parent;

        /// <summary>
        /// 表示 / 非表示
        /// </summary>
        public bool IsVisible
        {
            // Reading requires a renderer; writing is skipped when there is none.
            get => Renderer!.IsVisible;
            set
            {
                if (Renderer != null) Renderer.IsVisible = value;
            }
        }

        /// <summary>
        /// 要素表示前に設定しなければならない
        /// 背景色を見る
        /// Renderer内でBackgroundにアルファ値を返している
        /// </summary>
        public AVColor BackgroundColor
        {
            // Once the renderer is gone, this reads as transparent instead of throwing.
            get => Renderer?.BackgroundColor ?? AVColors.Transparent;
            set
            {
                if (Renderer != null) Renderer.BackgroundColor = value;
            }
        }

        /// <summary>
        /// 透明度
        /// 0から1まで
        /// </summary>
        public float Alpha
        {
            get => Renderer!.Alpha;
            set
            {
                if (Renderer != null) Renderer.Alpha = value;
            }
        }

        public double TranslationX
        {
            // Without a renderer, the translation reads as 0 and writes are ignored.
            get => Renderer?.TranslationX ?? 0;
            set
            {
                if (Renderer != null)
                {
                    Renderer.TranslationX = value;
                }
            }
        }

        public double TranslationY
        {
            get => Renderer?.TranslationY ?? 0;
            set
            {
                if (Renderer != null)
                {
                    Renderer.TranslationY = value;
                }
            }
        }

        /// <summary>
        /// Viewの幅
        /// 表示しているときに取得すること
        /// </summary>
        public double Width => Renderer!.Width;

        /// <summary>
        /// Viewの高さ
        /// 表示しているときに取得すること
        /// </summary>
        public double Height => Renderer!.Height;

        /// <summary>
        /// サイズが変更されたときのイベント発火
        /// </summary>
        public EventHandler? SizeAllocated
        {
            // The handler is stored on the renderer, so += reads the renderer's handler, combines
            // it and writes it back. Without a renderer it reads null and the write is dropped.
            get => Renderer?.SizeAllocated;
            set
            {
                if (Renderer is not null)
                {
                    Renderer.SizeAllocated = value;
                }
            }
        }

        /// <summary>
        /// 消されたくないやつはfalseに
        /// </summary>
        public bool IsDisposable { get; set; } = true;

        public AVComponent(IAVComponent component)
        {
            this.Renderer = component;

            // This must follow the Renderer assignment, because SizeAllocated reads and writes
            // through the renderer.
            SizeAllocated += OnSizeAllocated;
        }

        /// <summary>
        /// A component with IsDisposable false survives Dispose untouched. Otherwise the renderer
        /// is disposed and detached, and from then on the forwarding setters do nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (IsDisposable is false)
            {
                return;
            }
            Renderer?.Dispose();
            Renderer = null;
        }

        private void OnSizeAllocated(object? sender, EventArgs e)
        {
            // Only SizeAllocatedEventsArgs are forwarded, and any other EventArgs is ignored. Note
            // that height is passed before width.
            if (e is SizeAllocatedEventsArgs se)
            {
                this.OnSizeAllocated(se.Height, se.Width);
            }
        }

        /// <summary>
        /// Subclasses override this to react to new sizes, with height as the first argument.
        /// </summary>
        protected virtual void OnSizeAllocated(double height, double width) { }

        /// <summary>
        /// プラットフォーム共通のジェスチャー追加メゾット
        /// </summary>
        /// <param name="gesture"></param>
        public void AddGestureRecognizer(AVGestureRecognizer gesture)
        {
            Renderer!.AddGestureRecognizer(gesture);
        }

        /// <summary>
        /// プラットフォーム共通のジェスチャー削除メゾット
        /// </summary>
        /// <param name="gesture"></param>
        public void RemoveGestureRecognizer(AVGestureRecognizer gesture)
        {
            Renderer!.RemoveGestureRecognizer(gesture);
        }

        /// <summary>
        /// ネイティブクラスのメンバにアクセスしたい場合はこのメゾットを使って取得して、アクセスノードを追加して対応する
        /// </summary>
        /// <typeparam name="NativeType">ネイティブクラス</typeparam>
        /// <returns></returns>
        public NativeType? Native<NativeType>() where NativeType : class
        {
            // When the renderer is another component, the lookup recurses into that component's
            // renderer. Otherwise it is a plain as cast, so a type mismatch gives null.
            return Renderer is AVComponent renderer ?
                renderer.Native<NativeType>() :
                Renderer as NativeType;
        }

        /// <summary>
        /// 親から子供を削除する
        /// </summary>
        public void RemoveFromParent()
        {
            Renderer!.RemoveFromParent();
        }

        /// <summary>
        /// iOSのにキャストして実行するメソッド
        /// </summary>
        protected void OniOS<NativeType>(Action<NativeType> action) where NativeType : class, IPlatformiOS
        {
            // The action is skipped silently when the platform differs or when the native object
            // is not of the requested type.
            if (Instance.Platform is Platform.iOS && Native<NativeType>() is NativeType native)
            {
                action(native);
            }
        }

        /// <summary>
        /// Androidにキャストして実行するメソッド
        /// </summary>
        protected void OnAndroid<NativeType>(Action<NativeType> action) where NativeType : class, IPlatformAndroid
        {
            // Same check as OniOS, for Android.
            if (Instance.Platform is Platform.Android && Native<NativeType>() is NativeType native)
            {
                action(native);
            }
        }
    }
}
