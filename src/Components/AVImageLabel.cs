/*
 * Wraps a platform renderer that draws text and an image together. Every property reads and writes
 * the renderer directly. The factory receives the text, image, size, distribution and image
 * position when the renderer is created, and the image position cannot be changed later.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;

public class AVImageLabel : AVComponent, IAVImageLabel
{
	IAVImageLabel Renderer => (IAVImageLabel)base.Renderer;

	public AVColor TextColor { get => Renderer.TextColor; set => Renderer.TextColor = value; }
	public AVColor TintColor { get => Renderer.TintColor; set => Renderer.TintColor = value; }
	public TextStyle Style { get => Renderer.Style; set => Renderer.Style = value; }
	public FontAttributes FontAttributes { get => Renderer.FontAttributes; set => Renderer.FontAttributes = value; }
	public string Text { get => Renderer.Text; set => Renderer.Text = value; }
	public AVImage.ImageSource Source { get => Renderer.Source; set => Renderer.Source = value; }
	public int ImageHeight { get => Renderer.ImageHeight; set => Renderer.ImageHeight = value; }
	public int ImageWidth { get => Renderer.ImageWidth; set => Renderer.ImageWidth = value; }
	public int Spacing { get => Renderer.Spacing; set => Renderer.Spacing = value; }
	public Distribution Distribution { get => Renderer.Distribution; set => Renderer.Distribution = value; }
	public int WidthRequest { get => Renderer.WidthRequest; set => Renderer.WidthRequest = value; }
	public int HeightRequest { get => Renderer.HeightRequest; set => Renderer.HeightRequest = value; }

	public AVImageLabel(string text, string image, int size, Distribution distribution = Distribution.Center, ImagePosition position = ImagePosition.Leading)
		: base(Pelbedor.Instance.Factory.AVImageLabel(text, image, size, distribution, position))
	{
		// The spacing is set to 8 after the factory call, so it replaces whatever spacing the
		// renderer started with.
		Spacing = 8;
	}
}
