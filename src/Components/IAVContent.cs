/*
 * Minimal disposable content contract, the type that SetRootPage accepts.
 */
namespace Pelbedor.Components;
public interface IAVContent
{
    void Dispose();
}
