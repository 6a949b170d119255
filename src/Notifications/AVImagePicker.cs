/*
 * Delegates image picking to a platform renderer that the factory creates once per instance. Both
 * properties read and write the renderer's own state, so this class keeps none of its own.
 */
using System;
using System.Threading.Tasks;
using Pelbedor.Components;
using Pelbedor.Utils;
using Pelbedor.Core;
using SkiaSharp;

namespace Pelbedor.Notifications
{
    public class AVImagePicker
    {
        
        IAVImagePicker Renderer { get; set; }


        public Boolean IsImageBeingPicked
        {
            get { return Renderer.IsImageBeingPicked; }
            set { Renderer.IsImageBeingPicked = value; }
        }

        public Action<String> OnImagePicked
        {
            get { return Renderer.OnImagePicked; }
            set { Renderer.OnImagePicked = value; }
        }

        public AVImagePicker()
        {
            Renderer = Pelbedor.Instance.Factory.AVImagePicker();
        }

        /// <summary>
        /// Returns no value and completes when the renderer's SelectImage task completes.
        /// </summary>
        public async Task SelectImage(AVPage sender, string directory, string file)
        {
            await Renderer.SelectImage(sender, directory, file);

        }
    }
}
