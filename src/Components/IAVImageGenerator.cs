/*
 * Declares a component with a letter and three colours that are read-only here, so through this
 * interface they change only through the Update overloads; Generate takes a path.
 */
using Pelbedor.Core;

namespace Pelbedor.Components
{
    public interface IAVImageGenerator : IAVComponent
    {
        string Letter { get; }
        AVColor InsideColor { get; }
        AVColor InsideStrokeColor { get; }
        AVColor OutsideStrokeColor { get; }

        void Update(AVColor colorOne, AVColor colorTwo, AVColor colorThree);
        void Update(string letter, AVColor colorOne, AVColor colorTwo, AVColor colorThree);
        void Update(string letter);
        void Generate(string path);
    }
}
