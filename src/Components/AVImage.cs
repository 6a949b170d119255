/*
 * Wraps a platform image renderer obtained from the factory, and every property forwards to it.
 * The nested ImageSource reduces either a plain string or an icon to a single string Value. Its
 * implicit conversions let callers assign strings or AVIcon values straight to Source.
 */
using System;
using Pelbedor.Utils;

namespace Pelbedor.Components;
public class AVImage : AVComponent, IAVImage
{
	/// <summary>
	/// Reinterprets the base renderer as the image interface that all the properties below forward
	/// to.
	/// </summary>
	IAVImage Renderer => (IAVImage)base.Renderer;

	/// <summary>
	/// The setters do nothing when no renderer is present, while the getters read the renderer
	/// directly.
	/// </summary>
	public int WidthRequest { get => Renderer.WidthRequest; set { if (Renderer != null) Renderer.WidthRequest = value; } }
	public int HeightRequest { get => Renderer.HeightRequest; set { if (Renderer != null) Renderer.HeightRequest = value; } }
	public Core.AVColor TintColor { get => Renderer.TintColor; set { if (Renderer != null) Renderer.TintColor = value; } }
	public AVImage.ImageSource Source { get => Renderer.Source; set { if (Renderer != null) Renderer.Source = value; } }
	public Core.Aspect Aspect { get => Renderer.Aspect; set { if (Renderer != null) Renderer.Aspect = value; } }
	public float Scale { get => Renderer.Scale; set { if (Renderer != null) Renderer.Scale = value; } }
	public int Rotation { get => Renderer.Rotation; set { if (Renderer != null) Renderer.Rotation = value; } }

	public AVImage() : base(Pelbedor.Instance.Factory.AVImage())
	{
		// New images default to AspectFit unless a caller changes Aspect afterwards.
		Aspect = Core.Aspect.AspectFit;
	}

	public AVImage(int size) : this()
	{
		HeightRequest = size;
		WidthRequest = size;
	}

	public AVImage(int width, int height) : this()
	{
		WidthRequest = width;
		HeightRequest = height;
	}

	public void InvalidateLayout() => Renderer.InvalidateLayout();

	/// <summary>
	/// Passes the action to the generic OnAndroid helper with the Android-specific image interface.
	/// </summary>
	public void OnAndroid(Action<IAVImageAndroid> action) => this.OnAndroid<IAVImageAndroid>(action);

    public class ImageSource
    {
        public string Value { get; set; }

        public ImageSource(string source)
        {
            Value = source;
        }

        /// <summary>
        /// For icons, the stored Value is the path that the icon returns for the requested size and
        /// optional tint.
        /// </summary>
        public ImageSource(AVIcon icon, AVIconSize size = AVIconSize.Regular, string tint = null)
        {
            Value = icon.Path(size, tint);
        }


        public static implicit operator ImageSource(string source)
        {
            return new ImageSource(source);
        }

        public static implicit operator ImageSource(AVIcon source)
        {
            return new ImageSource(source);
        }
    }

}
