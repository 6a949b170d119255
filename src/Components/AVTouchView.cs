/*
 * Wraps a touch renderer made by the factory, forwards most properties to it, and adds a separate
 * appearance for each state. AppearanceForState maps states to Appearance objects. The constructor
 * points the renderer's StateChanged callback at OnStateChanged, which applies the current state's
 * appearance (or Normal if that state has none) and then raises hover start or hover end.
 * HasPressedEffect and HasHoverEffect put a removed appearance aside in a private field so it can
 * be restored later. BackgroundColor and Alpha write into the Normal appearance when it has no
 * View, so a later state change does not overwrite the value.
 */
using Pelbedor.Core;

namespace Pelbedor.Components;

public class AVTouchView : AVComponent, IAVTouchView
{
    /// <summary>
    /// Casts the base renderer on every access, so the factory object passed in the constructor
    /// must be an IAVTouchView for any forwarded member to work.
    /// </summary>
    private IAVTouchView Renderer => (IAVTouchView)base.Renderer;

    public string Identifier { get => Renderer.Identifier; set => Renderer.Identifier = value; }
    public int WidthRequest { get => Renderer.WidthRequest; set => Renderer.WidthRequest = value; }
    public int HeightRequest { get => Renderer.HeightRequest; set => Renderer.HeightRequest = value; }
    public AVColor BorderColor { get => Renderer.BorderColor; set => Renderer.BorderColor = value; }
    public AVComponent Content { get => Renderer.Content; set => Renderer.Content = value; }
    public Thickness Padding { get => Renderer.Padding; set => Renderer.Padding = value; }
    public CornerRadius CornerRadius { get => Renderer.CornerRadius; set => Renderer.CornerRadius = value; }
    public int BorderThickness { get => Renderer.BorderThickness; set => Renderer.BorderThickness = value; }
    public int Rotation { get => Renderer.Rotation; set => Renderer.Rotation = value; }
    public bool IsDisabled { get => Renderer.IsDisabled; set => Renderer.IsDisabled = value; }
    public bool IsActive { get => Renderer.IsActive; set => Renderer.IsActive = value; }
    /// <summary>
    /// The constructor sets this to OnStateChanged; replacing it stops appearances from being
    /// applied and stops the hover callbacks from firing.
    /// </summary>
    public Action<States, States> StateChanged { get => Renderer.StateChanged; set => Renderer.StateChanged = value; }

    /// <summary>
    /// False takes the Pressed appearance away and keeps it; true puts the kept one back.
    /// </summary>
    public bool HasPressedEffect
    {
        set
        {
            if (!value)
            {
                // Keeps the current Pressed appearance, or the one already kept if none is set
                // now, so setting false twice does not lose it.
                RemovedPressedEffect = AppearanceForState.GetValueOrDefault(ControlState.Pressed) ?? RemovedPressedEffect;
                SetAppearance(ControlState.Pressed, null);
            }
            else if (RemovedPressedEffect != null)
            {
                // Restores only when something was kept; setting true with nothing kept leaves the
                // Pressed entry as it is.
                SetAppearance(ControlState.Pressed, RemovedPressedEffect);
                RemovedPressedEffect = null;
            }
        }
    }

    /// <summary>
    /// Same keep-and-restore scheme as HasPressedEffect, applied to the Hovered appearance.
    /// </summary>
    public bool HasHoverEffect
    {
        set
        {
            if (!value)
            {
                RemovedHoverEffect = AppearanceForState.GetValueOrDefault(ControlState.Hovered) ?? RemovedHoverEffect;
                SetAppearance(ControlState.Hovered, null);
            }
            else if (RemovedHoverEffect != null)
            {
                SetAppearance(ControlState.Hovered, RemovedHoverEffect);
                RemovedHoverEffect = null;
            }
        }
    }

    /// <summary>
    /// Hold the appearances removed by the two effect setters until they are switched back on; null
    /// means there is nothing to restore.
    /// </summary>
    private Appearance? RemovedPressedEffect;
    private Appearance? RemovedHoverEffect;

    public bool IsRightClickEnabled { get => Renderer.IsRightClickEnabled; set => Renderer.IsRightClickEnabled = value; }
    public bool IsClickEnabled { get => Renderer.IsClickEnabled; set => Renderer.IsClickEnabled = value; }
    public bool ClipToBounds { get => Renderer.ClipToBounds; set => Renderer.ClipToBounds = value; }
    public Func<Task> OnLongClick { get => Renderer.OnLongClick; set => Renderer.OnLongClick = value; }
    public new Func<Task> OnClick
    {
        get => Renderer.OnClick;
        set
        {
            Renderer.OnClick = value;
            // A null handler also puts the pressed look aside. Assigning a handler again does not
            // bring it back; that takes HasPressedEffect = true.
            if (value == null)
            {
                HasPressedEffect = false;
            }
        }
    }
    /// <summary>
    /// Not forwarded to the renderer; OnStateChanged invokes these when entering or leaving
    /// Hovered.
    /// </summary>
    public Func<Task> OnHoverStarted { get; set; }
    public Func<Task> OnHoverEnded { get; set; }
    public Corner[] ActiveCorners { get => Renderer.ActiveCorners; set => Renderer.ActiveCorners = value; }
    public bool InputTransparent { get => Renderer.InputTransparent; set => Renderer.InputTransparent = value; }
    public double X => Renderer.X;
    public double Y => Renderer.Y;
    public double Scale { get => Renderer.Scale; set => Renderer.Scale = value; }
    public double ScaleX { get => Renderer.ScaleX; set => Renderer.ScaleX = value; }
    public double ScaleY { get => Renderer.ScaleY; set => Renderer.ScaleY = value; }

    /// <summary>
    /// TouchView tem propriedades para ter uma aparencia diferente para cada estado
    /// Caso queira alterar a cor do estado normal, utilize este encapsulamento
    /// </summary>
    public new AVColor BackgroundColor
    {
        // Reads from the Normal appearance only when it has no View, and a null color there reads
        // as transparent; otherwise returns the base component's color.
        get => AppearanceForState.GetValueOrDefault(ControlState.Normal) is { View: null } normal ? normal.BackgroundColor ?? AVColors.Transparent : base.BackgroundColor;
        set
        {
            if (AppearanceForState.ContainsKey(ControlState.Normal) && AppearanceForState[ControlState.Normal].View == null)
            {
                AppearanceForState[ControlState.Normal].BackgroundColor = value;
                // Reapplies the appearance at once, so the new Normal color shows if the control
                // is in Normal or in a state that has no appearance of its own.
                OnStateChanged();
                return;
            }
            base.BackgroundColor = value;
        }
    }

    /// <summary>
    /// TouchView tem propriedades para ter uma aparencia diferente para cada estado
    /// Caso queira alterar a opacidade do estado normal, utilize este encapsulamento
    /// </summary>
    public new float Alpha
    {
        // Returns 1 when there is no Normal appearance, without reading base.Alpha, and unlike the
        // BackgroundColor getter it does not check View.
        get => AppearanceForState.GetValueOrDefault(ControlState.Normal)?.Alpha ?? 1;
        set
        {
            if (AppearanceForState.ContainsKey(ControlState.Normal) && AppearanceForState[ControlState.Normal].View == null)
            {
                AppearanceForState[ControlState.Normal].Alpha = value;
                OnStateChanged();
                return;
            }
            base.Alpha = value;
        }
    }

    /// <summary>
    /// The renderer holds this dictionary; SetAppearance edits it in place.
    /// </summary>
    public Dictionary<States, Appearance> AppearanceForState { get => Renderer.AppearanceForState; set => Renderer.AppearanceForState = value; }

    public States States
    {
        get => Renderer.States;
        set
        {
            Renderer.States = value;
        }
    }

    /// <summary>
    /// Routes the renderer's state transitions to OnStateChanged, and content clips to bounds by
    /// default.
    /// </summary>
    public AVTouchView() : base(Pelbedor.Instance.Factory.AVTouchView())
    {
        ClipToBounds = true;
        StateChanged = OnStateChanged;
    }

    public AVTouchView(AVComponent view) : this()
    {
        Content = view;
    }

    /// <summary>
    /// Null removes the state's entry and does nothing if the entry is absent; otherwise the entry
    /// is added or replaced. Nothing is reapplied here, so the new look shows at the next state
    /// change.
    /// </summary>
    public void SetAppearance(States state, Appearance appearance)
    {
        if (appearance == null)
        {
            if (AppearanceForState.ContainsKey(state)) {
                AppearanceForState.Remove(state);
            }
            return;
        }

        if (AppearanceForState.ContainsKey(state))
        {
            AppearanceForState[state] = appearance;
        }
        else
        {
            AppearanceForState.Add(state, appearance);
        }
    }

    /// <summary>
    /// Both parameters default to null so the property setters can call this only to reapply.
    /// Example: going from Hovered to Pressed applies Pressed (or Normal if Pressed is absent) and
    /// fires OnHoverEnded.
    /// </summary>
    protected virtual void OnStateChanged(States previousState = null, States currentState = null)
    {
        if (AppearanceForState.ContainsKey(States))
        {
            var appearanceCurrent = AppearanceForState[States];
            appearanceCurrent.Apply(this);
        }
        else if (AppearanceForState.ContainsKey(ControlState.Normal))
        {
            var appearanceNormal = AppearanceForState[ControlState.Normal];
            appearanceNormal.Apply(this);
        }

        // Entering Hovered is checked first, so at most one hover callback fires per change.
        if (currentState != null && currentState == ControlState.Hovered)
        {
            OnHoverStarted?.Invoke();
        }
        else if (previousState != null && previousState == ControlState.Hovered)
        {
            OnHoverEnded?.Invoke();
        }
    }

    /// <summary>
    /// Adiciona um efeito padrão de opacidade para os estados Pressed e Hovered
    /// </summary>
    public void SetOpacityEffect()
    {
        // Uses the renderer's own default effect, while the overload below builds the appearances
        // here.
        Renderer.SetOpacityEffect();
    }

    /// <summary>
    /// Adiciona um efeito padrão de opacidade para os estados Pressed e Hovered
    /// </summary>
    public void SetOpacityEffect(AVComponent view)
    {
        // Pressed fades to alpha 0.5 and Hovered to 0.75, replacing any appearances already set
        // for those states.
        SetAppearance(ControlState.Pressed, new Appearance(view)
        {
            Alpha = 0.5f,
        });

        SetAppearance(ControlState.Hovered, new Appearance(view)
        {
            Alpha = 0.75f,
        });
    }

    /// <summary>
    /// Adiciona um efeito padrão de mudança de cor para os estados Pressed e Hovered
    /// </summary>
    public void SetColorChangeEffect(AVComponent view)
    {
        // Colors are read from the current theme when this is called.
        SetAppearance(ControlState.Pressed, new Appearance(view)
        {
            BackgroundColor = Pelbedor.Instance.Theme.ChipBackgroundColor,
        });

        SetAppearance(ControlState.Hovered, new Appearance(view)
        {
            BackgroundColor = Pelbedor.Instance.Theme.ProgressBarColor,
        });
    }

    /// <summary>
    /// Adiciona um efeito padrão de mudança de cor para os estados Pressed e Hovered
    /// </summary>
    public void SetColorChangeEffect()
    {
        // Same colors as the overload with a view, but the appearances carry no view.
        SetAppearance(ControlState.Pressed, new Appearance()
        {
            BackgroundColor = Pelbedor.Instance.Theme.ChipBackgroundColor,
        });

        SetAppearance(ControlState.Hovered, new Appearance()
        {
            BackgroundColor = Pelbedor.Instance.Theme.ProgressBarColor,
        });
    }

    public void OnAndroid(Action<IAVFrameAndroid> action)
    {
        // Passes the action to the base generic hook, typed to the frame's Android interface.
        OnAndroid<IAVFrameAndroid>(action);
    }

    public void InvalidateLayout()
    {
        Renderer.InvalidateLayout();
    }
}
