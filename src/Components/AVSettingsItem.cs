using System;
using System.Threading.Tasks;
using Pelbedor.Core;

namespace Pelbedor.Components
{
    /// <summary>
    /// A component that represents a settings item.
    /// </summary>
    public abstract class AVSettingsItem : AVComponent, IAVSettings
    {
        /// <summary>
        /// Subclasses pass in a factory renderer that must implement IAVSettings, otherwise this
        /// cast fails.
        /// </summary>
        private IAVSettings                                         Renderer
                                                                => (IAVSettings)base.Renderer;
        public Func<Task>?                                          Click
                                                                { get => Renderer.Click; set => Renderer.Click = value; }
        public string?                                              Title
                                                                { get => Renderer.Title; set => Renderer.Title = value; }

        public new bool                                             IsDisabled
                                                                { get => Renderer.IsDisabled; set => Renderer.IsDisabled = value; }
        /// <summary>
        /// Changing visibility also updates the separators of sibling settings items in the same
        /// stack.
        /// </summary>
        public new bool                                             IsVisible
                                                                { get => base.IsVisible; set => SetIsVisible(value); }

        /// <summary>
        /// Constructor
        /// </summary>
        protected AVSettingsItem(IAVComponent component)
        : base(component)
        {
        }

        /// <summary>
        /// Removes the image tint in the actual component.
        /// </summary>
        public void RemoveImageTint()
        {
            Renderer.RemoveImageTint();
        }

        /// <summary>
        /// Adds a separator line in the top of the component.
        /// </summary>
        public void AddTopSeparator()
        {
            Renderer.AddTopSeparator();
        }

        /// <summary>
        /// Removes the separator line from the top.
        /// </summary>
        public void RemoveTopSeparator()
        {
            Renderer.RemoveTopSeparator();
        }

        /// <summary>
        /// Disables the component.
        /// </summary>
        public void Disable()
        {
            Renderer.IsDisabled                                     = true;
        }

        /// <summary>
        /// Enables the component.
        /// </summary>
        public void Enable()
        {
            Renderer.IsDisabled                                     = false;
        }

        private void SetIsVisible(bool value)
        {
            base.IsVisible = value;

            // Only the first visible settings item in the parent stack has no top separator, so
            // hiding the first row moves the missing separator to the next visible one.
            if (Parent is IAVStack parent)
            {
                var children                                          = parent.Childrens;
                int visibleCount                                      = 0;

                for (int i = 0; i < children.Count; i++)
                {
                    // Hidden rows and children that are not settings items are skipped and do not
                    // count.
                    if (children[i].IsVisible && children[i] is IAVSettings settings)
                    {
                        if (visibleCount == 0)
                        {
                            settings.RemoveTopSeparator();
                        }
                        else
                        {
                            settings.AddTopSeparator();
                        }
                        visibleCount++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A component that represents a settings item in the extra style.
    /// </summary>
    public class AVSettingsNavigator                                 : AVSettingsItem, IAVSettingsNavigator
    {
        private IAVSettingsNavigator                                     Renderer
                                => (IAVSettingsNavigator)base.Renderer;

        /// <summary>
        /// Constructor
        /// </summary>
        public AVSettingsNavigator(string title, string imageSource = "", AVColor? themeColor = null, string description = "")
        :base(Pelbedor.Instance.Factory.AVSettingsNavigator(title, imageSource, themeColor, description))
        {
        }

        /// <summary>
        /// Changes the navigator style to selected.
        /// </summary>
        public void Select()
        {
            Renderer.Select();
        }

        /// <summary>
        /// Changes the navigator style to unselected.
        /// </summary>
        public void Unselect()
        {
            Renderer.Unselect();
        }

        /// <summary>
        /// Sets a right image or icon in the settings.
        /// </summary>
        public void SetRightImage(string path, AVColor? tintColor = null)
        {
            Renderer.SetRightImage(path, tintColor);
        }

        /// <summary>
        /// Sets in the settings a custom view.
        /// </summary>
        public void SetCustomView(AVComponent view)
        {
            Renderer.SetCustomView(view);
        }

        /// <summary>
        /// Sets the left main image.
        /// </summary>
        public void SetImage(string source)
        {
            Renderer.SetImage(source);
        }

        /// <summary>
        /// Sets the secondary description.
        /// </summary>
        public void SetDescription(string description)
        {
            Renderer.SetDescription(description);
        }

        /// <summary>
        /// The explicit interface member sends IAVComponent visibility changes through the
        /// separator-updating setter as well.
        /// </summary>
        bool IAVComponent.IsVisible
        {
            get => IsVisible;
            set => IsVisible = value;
        }
    }
}
