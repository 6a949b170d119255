using System.Collections.Generic;
using System.Linq;
using Pelbedor.Core;

namespace Pelbedor.Components
{
    /// <summary>
    /// A component that creates a responsive grid layout.
    /// </summary>
    public class AVResponsiveView                : AVComponent, IAVResponsiveView
    {
        /// <summary>
        /// Every member forwards to the platform renderer created by the factory.
        /// </summary>
        private IAVResponsiveView                Renderer
                                                { get => (IAVResponsiveView)base.Renderer; }

        public int                              Spacing
                                                { get => Renderer.Spacing; set => Renderer.Spacing = value; }

        public Thickness                        Padding
                                                { get => Renderer.Padding; set => Renderer.Padding = value; }

        /// <summary>
        /// Constructs a new instance of ResponsiveView.
        /// </summary>
        public AVResponsiveView()
        : base(Pelbedor.Instance.Factory.AVResponsiveView()) 
        {
        }

        /// <summary>
        /// Creates a new grid.
        /// </summary>
        public void SetGrid(ContentSize minimumContentSize, params int[] configuration)
        {
            Renderer.SetGrid(minimumContentSize, configuration);
        }

        /// <summary>
        /// Returns the component located at the specified position.
        /// </summary>
        public IAVStack? GetStackLayout(int left = 0, int top = 0)
        {
            return Renderer.GetStackLayout(left, top);
        }

        /// <summary>
        /// Returns all components in the grid layout.
        /// </summary>
        public List<IAVStack> GetStackLayouts()
        {
            return Renderer.GetStackLayouts();
        }

        /// <summary>
        /// Adds a component in the specified position.
        /// </summary>
        public void Add(IAVComponent view, int x = 0, int y = 0)
        {
            Renderer.Add(view, x, y);
        }

        /// <summary>
        /// Removes the specified component from the grid list.
        /// </summary>
        public void Remove(IAVComponent view)
        {
            Renderer.Remove(view);
        }

        /// <summary>
        /// Clears the components from the grid layout in the specified area.
        /// </summary>
        public void Clear(int x = -1, int y = -1)
        {
            Renderer.Clear(x, y);
        }

        /// <summary>
        /// Applies a padding in the specified component.
        /// </summary>
        public void SetPadding(Thickness thickness, int x, int y)
        {
            Renderer.SetPadding(thickness, x, y);
        }

        /// <summary>
        /// Applies a explicity width in the specified component.
        /// </summary>
        public void SetPixelWidth(int size, int x, int y)
        {
            Renderer.SetPixelWidth(size, x, y);
        }

        /// <summary>
        /// Sets the component fullscreen.
        /// </summary>
        public void SetFullScreen()
        {
            Renderer.SetFullScreen();
        }
    }
}
