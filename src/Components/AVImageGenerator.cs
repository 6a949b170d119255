/*
 * Wraps a platform renderer that draws a letter with an inside color, an inside stroke and an
 * outside stroke, at a default height of 62. Generate hands the renderer a path to write the image
 * to.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;
public class AVImageGenerator : AVComponent, IAVImageGenerator
{


	IAVImageGenerator Renderer => (IAVImageGenerator)base.Renderer;

	public string Letter => Renderer.Letter;

	public AVColor InsideColor => Renderer.InsideColor;


	public AVColor InsideStrokeColor => Renderer.InsideStrokeColor;

	public AVColor OutsideStrokeColor => Renderer.OutsideStrokeColor;

	/// <summary>
	/// Accents are removed from the letter only here. Update(string) passes its letter to the
	/// renderer unchanged.
	/// </summary>
	public AVImageGenerator(string letter, AVColor insideColor, AVColor insideStrokeColor, AVColor outsideStrokeColor, int height = 62)
		: base(Pelbedor.Instance.Factory.AVImageGenerator(Pelbedor.Instance.RemoveAccent(letter), insideColor, insideStrokeColor, outsideStrokeColor, height))
	{

	}

	public void Update(AVColor colorOne, AVColor colorTwo, AVColor colorThree) => Renderer.Update(colorOne, colorTwo, colorThree);
	public void Update(string letter, AVColor colorOne, AVColor colorTwo, AVColor colorThree)
	{
		// The letter is updated before the colors.
		Update(letter);
		Update(colorOne, colorTwo, colorThree);
	}

	public void Update(string letter) => Renderer.Update(letter);



	public void Generate(string path) => Renderer.Generate(path);




}
