/*
 * Declares a popup that a navigation controller holds in its Popups list, with content, a header
 * and footer, an alignment per axis, padding, size requests, translation and a PresentationMode,
 * plus flags for closing on a background click, pass-through, auto dismissal and system padding.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVPopup : IAVContent
    {
        AVColor BackgroundColor { get; set; }
        bool CloseWhenBackgroundIsClicked { get; set; }
        bool Undisposable { get; set; }
        bool IsPassThrough { get; set; }

        AVComponent Content { get; set; }
        PopupAlignment HorizontalAlignment { get; set; }
        PopupAlignment VerticalAlignment { get; set; }
        Thickness Padding { get; set; }
        PresentationMode PresentationMode { get; set; }
        bool IsAutoDismissable { get; set; }
        bool HasSystemPadding { get; set; }
        int WidthRequest { get; set; }
        int HeightRequest { get; set; }
        string Identifier { get; set; }
        double TranslationX { get; set; }
        double TranslationY { get; set; }
        Action? Appearing { get; set; }
        Action? Disappearing { get; set; }

        Task Dismiss();
        void OnAppearing();
        void Refresh();
        void AddHeader(AVComponent view);
        void AddFooter(AVComponent view);


        Action? OnDispose { get; set; }
    }

    /// <summary>
    /// PopupAlignment serves both HorizontalAlignment and VerticalAlignment, so Leading and
    /// Trailing apply along whichever axis they are set on, and Fill is a fourth option beside the
    /// edge and centre positions.
    /// </summary>
    public enum PopupAlignment
    {
        Leading,
        Center,
        Trailing,
        Fill
    }

    /// <summary>
    /// Default is the first member and so the zero value of the enum, used when no other mode is
    /// set.
    /// </summary>
    public enum PresentationMode
    {
        Default,
        Popover,
        BottomSheet
    }
}
