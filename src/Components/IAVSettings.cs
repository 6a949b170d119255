/*
 * Declares the base that the settings rows below extend: a title, an optional async click handler,
 * a disabled flag, and calls for the image tint and a top separator.
 */
using System;

namespace Pelbedor.Components
{
    public interface IAVSettings:IAVComponent
    {
        Func<Task>? Click { get; set; }
        string Title { get; set; }
        bool IsDisabled { get; set; }
     
        void RemoveImageTint();

        void AddTopSeparator();
        void RemoveTopSeparator();
    }
}
