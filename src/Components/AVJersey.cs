/*
 * Wraps a jersey renderer from the factory and forwards nearly every property and method to it, so
 * the class keeps no fields of its own. Per-state looks live in the renderer's AppearanceForState
 * dictionary. SetAppearance adds, replaces or removes entries, and OnStateChanged applies the
 * entry for the current States, falling back to the Normal entry. BackgroundColor and Alpha write
 * into the Normal appearance and reapply it when that appearance has no View; otherwise they go to
 * the base component.
 */
namespace Pelbedor.Components;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using global::Pelbedor.Core;

/// <summary>
///     Represents a component that displays a jersey with customizable activation and deactivation effects.
/// </summary>
/// <remarks>
///     The <see cref="AVJersey" /> class encapsulates a native jersey renderer and provides properties to customize
///     various attributes of the jersey, such as its appearance, dimensions, identifier, model, and visual effects for
///     activation and deactivation.
/// </remarks>
public class AVJersey() : AVComponent(Pelbedor.Instance.Factory.AVJersey()), IAVJersey
{
    /// <summary>
    /// Casts the base renderer on every access; the factory's jersey renderer must implement
    /// IAVJersey, or each member that reads it throws InvalidCastException.
    /// </summary>
    private IAVJersey Renderer => (IAVJersey)base.Renderer;

    public string Identifier
    {
        get => Renderer.Identifier;
        set => Renderer.Identifier = value;
    }

    public string Name
    {
        get => Renderer.Name;
        set => Renderer.Name = value;
    }

    public string Number
    {
        get => Renderer.Number;
        set => Renderer.Number = value;
    }

    public int Model
    {
        get => Renderer.Model;
        set => Renderer.Model = value;
    }

    public Action OnPress
    {
        get => Renderer.OnPress;
        set => Renderer.OnPress = value;
    }

    public Action OnLongPress
    {
        get => Renderer.OnLongPress;
        set => Renderer.OnLongPress = value;
    }

    public int WidthRequest
    {
        get => Renderer.WidthRequest;
        set => Renderer.WidthRequest = value;
    }

    public int HeightRequest
    {
        get => Renderer.HeightRequest;
        set => Renderer.HeightRequest = value;
    }

    public AVColor BorderColor
    {
        get => Renderer.BorderColor;
        set => Renderer.BorderColor = value;
    }

    public AVComponent Content
    {
        get => Renderer.Content;
        set => Renderer.Content = value;
    }

    public Thickness Padding { get => Renderer.Padding; set => Renderer.Padding = value; }

    public CornerRadius CornerRadius {
        get => Renderer.CornerRadius;
        set => Renderer.CornerRadius = value;
    }

    public int BorderThickness
    {
        get => Renderer.BorderThickness;
        set => Renderer.BorderThickness = value;
    }

    public int Rotation
    {
        get => Renderer.Rotation;
        set => Renderer.Rotation = value;
    }

    public bool IsDisabled
    {
        get => Renderer.IsDisabled;
        set => Renderer.IsDisabled = value;
    }

    public bool IsActive
    {
        get => Renderer.IsActive;
        set => Renderer.IsActive = value;
    }

    public Action<States, States> StateChanged
    {
        get => Renderer.StateChanged;
        set => Renderer.StateChanged = value;
    }

    public bool HasPressedEffect
    {
        // There is no getter. Any value other than true removes the Pressed appearance, while true
        // does nothing, so a removed entry is not restored here.
        set { if (value != true) SetAppearance(ControlState.Pressed, null); }
    }

    public bool HasHoverEffect
    {
        // Same rule as HasPressedEffect, for the Hovered appearance.
        set { if (value != true) SetAppearance(ControlState.Hovered, null); }
    }

    public bool IsRightClickEnabled
    {
        get => Renderer.IsRightClickEnabled;
        set => Renderer.IsRightClickEnabled = value;
    }

    public bool IsClickEnabled
    {
        get => Renderer.IsClickEnabled;
        set => Renderer.IsClickEnabled = value;
    }

    public bool ClipToBounds
    {
        get => Renderer.ClipToBounds;
        set => Renderer.ClipToBounds = value;
    }

    public Func<Task> OnLongClick
    {
        get => Renderer.OnLongClick;
        set => Renderer.OnLongClick = value;
    }

    public Func<Task> OnClick
    {
        get => Renderer.OnClick;
        // Assigning null also removes the Pressed appearance through HasPressedEffect; assigning a
        // handler again later does not bring that entry back.
        set { Renderer.OnClick = value; if (value == null) HasPressedEffect = false; }
    }

    public Corner[] ActiveCorners { get => Renderer.ActiveCorners; set => Renderer.ActiveCorners = value; }

    /// <summary>
    /// X and Y are read-only and come straight from the renderer.
    /// </summary>
    public double X => Renderer.X;
    public double Y => Renderer.Y;

    public double Scale
    {
        get => Renderer.Scale;
        set => Renderer.Scale = value;
    }

    public double ScaleX
    {
        get => Renderer.ScaleX;
        set => Renderer.ScaleX = value;
    }

    public double ScaleY
    {
        get => Renderer.ScaleY;
        set => Renderer.ScaleY = value;
    }

    public AVColor BackgroundColor
    {
        // Needs a Normal entry in AppearanceForState, since the dictionary indexer throws
        // KeyNotFoundException otherwise; a null colour reads as Transparent.
        get => AppearanceForState[ControlState.Normal].BackgroundColor ?? AVColors.Transparent;
        set
        {
            // Without a View, the colour is stored in the Normal appearance and reapplied, so it
            // is still there when a later state change falls back to Normal; with a View, it is
            // set on the base component only.
            if (AppearanceForState[ControlState.Normal].View == null)
            {
                AppearanceForState[ControlState.Normal].BackgroundColor = value;
                OnStateChanged();
            }
            else base.BackgroundColor = value;
        }
    }

    public float Alpha
    {
        // A missing alpha reads as 1, fully opaque.
        get => AppearanceForState[ControlState.Normal].Alpha ?? 1;
        set
        {
            if (AppearanceForState[ControlState.Normal].View == null)
            {
                AppearanceForState[ControlState.Normal].Alpha = value;
                OnStateChanged();
            }
            else base.Alpha = value;
        }
    }

    public Dictionary<States, Appearance> AppearanceForState
    {
        get => Renderer.AppearanceForState;
        set => Renderer.AppearanceForState = value;
    }

    public States States
    {
        get => Renderer.States;
        set { Renderer.States = value; }
    }

    public bool InputTransparent
    {
        get => Renderer.InputTransparent;
        set => Renderer.InputTransparent = value;
    }

    /// <summary>
    /// A null appearance removes the entry for the state and does nothing if there is none;
    /// otherwise the entry is added or replaced. Nothing is reapplied here, so the change shows at
    /// the next OnStateChanged.
    /// </summary>
    public void SetAppearance(States state, Appearance appearance)
    {
        if (appearance == null)
        {
            if (AppearanceForState.ContainsKey(state))
                AppearanceForState.Remove(state);
        }
        else
        {
            if (AppearanceForState.ContainsKey(state))
                AppearanceForState[state] = appearance;
            else AppearanceForState.Add(state, appearance);
        }
    }

    /// <summary>
    /// Both parameters are ignored and the current States is used. For example, if States is
    /// Hovered after HasHoverEffect was set false, there is no Hovered entry and the Normal
    /// appearance is applied; if Normal is missing too, nothing happens.
    /// </summary>
    protected virtual void OnStateChanged(States previousState = null, States currentState = null)
    {
        if (AppearanceForState.ContainsKey(States))
        {
            var appearance = AppearanceForState[States];
            appearance.Apply(this);
        }
        else if (AppearanceForState.ContainsKey(ControlState.Normal))
        {
            var appearance = AppearanceForState[ControlState.Normal];
            appearance.Apply(this);
        }
    }

    public void SetOpacityEffect() => Renderer.SetOpacityEffect();

    /// <summary>
    /// All colour arrays and strings go to the renderer unchanged, with no checks here.
    /// </summary>
    public void Build(int model, int[] colorOne, int[] colorTwo, int[] colorThree, int[] nameColor,
        bool hasNameStroke,
        int[] nameStrokeColor, int[] numberColor, bool hasNumberStroke, int[] numberStrokeColor, string name,
        string number)
        => Renderer.Build(model, colorOne, colorTwo, colorThree, nameColor, hasNameStroke, nameStrokeColor, numberColor,
            hasNumberStroke, numberStrokeColor, name, number);

    public void Update(string number) => Renderer.Update(number);

    public void InvalidateLayout() => Renderer.InvalidateLayout();
}
