/*
 * Defines the kinds of constraint and the renderer contract for a layout that places its children
 * through constraints. Callers add children, then attach constraints in one of four ways: a list
 * of kinds, explicit AVConstraint objects, one kind with a constant, or x and y offsets.
 */
namespace Pelbedor.Components;

public enum AVConstraints
{
    LeadingToLeading,
    TrailingToTrailing,
    TopToTop,
    BottomToBottom,
    CenterXToCenterX,
    CenterYToCenterY,
    CenterToCenter,
    Width,
    Height,
    Embed
}

public interface IAVConstraintLayout : IAVComponent, IAVSizeable
{
    List<IAVComponent> Childrens { get; }
    bool ClipToBounds { get; set; }
    void Add(AVComponent component);
    void Remove(AVComponent component);
    void Constraint(AVComponent from,params AVConstraints[] constraints);
    void Constraint(params AVConstraint[] constraints);
    void Constraint(AVComponent from,AVConstraints constraints, int constant);
    void Constraint(AVComponent from, int x, int y);
    void InvalidateLayout();
    void Clear();
}
