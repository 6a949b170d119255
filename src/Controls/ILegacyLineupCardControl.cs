/*
 * Declares a lineup card control with name, detail, description, face, team image, injury,
 * potential and lock elements, most with their own visibility flags, plus colours, a progress
 * ring, an active state and a small mode.
 */
using Pelbedor.Core;
using Pelbedor.Components;

namespace Pelbedor.Controls
{
    public interface ILegacyLineupCardControl
    {
        AVColor BackgroundColor { get; set; }
        bool IsPlayerFaceVisible { get; set; }
        string Name { get; set; }
        string DetailText { get; set; }
        string Description { get; set; }
        AVImage LockImage { get; set; }
        bool IsDescriptionVisible { get; set; }
        AVColor NameColor { get; set; }
        bool IsInError { get; set; }
        bool IsLockVisible { get; set; }
        int NameSize { get; set; }
        bool IsInjuryVisible { get; set; }
        bool IsPotentialVisible { get; set; }
        AVImage.ImageSource Face { get; set; }
        AVColor FaceBackgroundColor { get; set; }
        AVProgressRing ProgressRing { get; set; }
        AVImage.ImageSource TeamImage { get; set; }
        AVLabel DescriptionLabel { get; set; }
        bool IsTeamVisible { get; set; }
        string InjuryText { get; set; }
        string PotentialText { get; set; }
        /// <summary>
        /// IsPotentialShort is write-only, so its value cannot be read back through this interface.
        /// </summary>
        bool IsPotentialShort { set; }
        bool Active { get; set; }

        void SetPotential(int potential, int motivation, int position);
        /// <summary>
        /// SetActive has overloads with and without a bool, alongside the settable Active property.
        /// </summary>
        void SetActive(bool isActive);
        void SetActive();
        void AddProgressRing();
        void SetSmall();
    }
}
