namespace Pelbedor.Components
{
    public static class AVComponentExtensions
    {
        /// <summary>
        /// Where the component lies in the window, as the platform reports it.
        /// </summary>
        public static (double ViewportX, double ViewportY) GetRelativePosition(this AVComponent component)
        {
            return Pelbedor.Instance.Factory.GetRelativePosition(component);
        }

        /// <summary>
        /// The nearest parent of the given type, or null when no parent up the tree is one.
        /// </summary>
        public static T? FindParentOfType<T>(this IAVComponent component) where T : class
        {
            IAVComponent? parent = component.Parent;
            while (parent != null && parent is not T)
            {
                parent = parent.Parent;
            }
            return parent as T;
        }
    }
}
