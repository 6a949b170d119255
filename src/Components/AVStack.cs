/*
 * Provides vertical and horizontal stack components that hold no layout state of their own. Each
 * one asks the framework's factory for a stack renderer with a fixed orientation and hands it to
 * the AVComponent base. It then forwards every property and method to that renderer through the
 * Renderer cast. The constructor bodies set spacing, distribution and stack options only after the
 * base constructor has stored the renderer, so those setters already have a target. Both types
 * implement IEnumerable and expose Add, and enumeration walks the renderer's Childrens list.
 */
using Pelbedor.Core;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Pelbedor.Components
{
    /// <summary>
    /// Represents a vertical stack layout component that arranges its child components in a vertical sequence.
    /// </summary>
    /// <remarks>AVVerticalStack automatically positions its children one after another along the vertical axis, applying
    /// configurable spacing, distribution, and style options. Child components are added using the Add method.
    /// The stack manages layout invalidation and platform-specific customization through the underlying renderer.</remarks>
    public class AVVerticalStack : AVComponent, IAVStack, IEnumerable<IAVComponent>
    {
        /// <summary>
        /// Casts the base renderer on every access. A renderer that does not implement IAVStack
        /// makes this throw InvalidCastException, while a null base renderer yields null.
        /// </summary>
        private IAVStack Renderer => (IAVStack)base.Renderer;

        /// <summary>
        /// Read-only, because the orientation is fixed by the factory argument in the constructor:
        /// Vertical for this class.
        /// </summary>
        public Orientation Orientation => Renderer.Orientation;
        public int Spacing { get => Renderer.Spacing; set => Renderer.Spacing = value; }
        public Distribution Distribution { get => Renderer.Distribution; set => Renderer.Distribution = value; }
        public StackOptions StackOptions { get => Renderer.StackOptions; set => Renderer.StackOptions = value; }
        public int CornerRadius { get => Renderer.CornerRadius; set => Renderer.CornerRadius = value; }
        public Thickness Padding { get => Renderer.Padding; set => Renderer.Padding = value; }
        public List<IAVComponent> Childrens => Renderer.Childrens;
        public Corner[] ActiveCorners { get => Renderer.ActiveCorners; set => Renderer.ActiveCorners = value; }
        public bool ClipToBounds { get => Renderer.ClipToBounds; set => Renderer.ClipToBounds = value; }
        public double X => Renderer.X;
        public double Y => Renderer.Y;
        public int BorderThickness 
        { 
            get => Renderer.BorderThickness; 
            // The setter does nothing when Renderer is null instead of throwing, but the getter
            // still dereferences it directly.
            set 
            {
                if (Renderer != null) 
                {
                    Renderer.BorderThickness = value;
                }
            }
        }
        public AVColor BorderColor 
        { 
            get => Renderer.BorderColor; 
            set 
            {
                if (Renderer != null) 
                {
                    Renderer.BorderColor = value;
                }
            }
        }

        /// <summary>
        /// Example: new AVVerticalStack() yields Spacing 16, Distribution.Fill and
        /// StackOptions.Fill. new AVVerticalStack(spacing: 0) keeps 0, since only a null spacing
        /// falls back to 16.
        /// </summary>
        public AVVerticalStack(Distribution distribution = Distribution.Fill, int? spacing = null) : base(Pelbedor.Instance.Factory.AVStack(Orientation.Vertical))
        {
            if (spacing.HasValue) Spacing = spacing.Value; else Spacing = 16;

            Distribution = distribution;
            StackOptions = StackOptions.Fill;
        }

        /// <summary>
        /// Chains to the first constructor with Distribution.Fill and no spacing, so the stack
        /// already has spacing 16 when the components are added.
        /// </summary>
        public AVVerticalStack(params AVComponent[] components) : this(Distribution.Fill)
        {
            Add(components);
        }

        public void SetFill(AVComponent component) => Renderer.SetFill(component);

        /// <summary>
        /// The null-conditional call makes this a no-op when Renderer is null. The same holds for
        /// every forwarding method here that uses ?., but not for SetFill.
        /// </summary>
        public void SetPercent(AVComponent component, float percent) => Renderer?.SetPercent(component, percent);

        public void SetPixel(AVComponent component, int pixel) => Renderer?.SetPixel(component, pixel);

        public void Clear() => Renderer?.Clear();

        public void Add(params IAVComponent[] views) => Renderer?.Add(views);

        public void Remove(IAVComponent component) => Renderer?.Remove(component);

        public void RemoveAt(int index) => Renderer?.RemoveAt(index);

        public void Insert(AVComponent component, int index) => Renderer?.Insert(component, index);

        public void InvalidateLayout() => Renderer?.InvalidateLayout();

        /// <summary>
        /// Passes the action to the generic OniOS overload with IAVStackiOS as the type argument;
        /// OnAndroid does the same with IAVStackAndroid.
        /// </summary>
        public void OniOS(Action<IAVStackiOS> action) => this.OniOS<IAVStackiOS>(action);

        public void OnAndroid(Action<IAVStackAndroid> action) => this.OnAndroid<IAVStackAndroid>(action);

        /// <summary>
        /// Enumerates the renderer's Childrens list. A List&lt;T&gt; enumerator throws
        /// InvalidOperationException if that list changes during the loop, so do not Add or Remove
        /// while iterating.
        /// </summary>
        public IEnumerator<IAVComponent> GetEnumerator() => Childrens.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Returns this so padding can be set inline, for example new AVVerticalStack(a,
        /// b).SetPadding(t).
        /// </summary>
        public AVVerticalStack SetPadding(Thickness thickness)
        {
            this.Padding = thickness;
            return this;
        }
    }

    /// <summary>
    /// Horizontal counterpart of AVVerticalStack, with the same forwarding to the renderer and the
    /// same defaults, except that the factory is asked for a stack with Orientation.Horizontal.
    /// </summary>
    public class AVHorizontalStack : AVComponent, IAVStack, IEnumerable<IAVComponent>
    {
        private IAVStack Renderer => (IAVStack)base.Renderer;

        public Orientation Orientation => Renderer.Orientation;
        public int Spacing { get => Renderer.Spacing; set => Renderer.Spacing = value; }
        public Distribution Distribution { get => Renderer.Distribution; set => Renderer.Distribution = value; }
        public StackOptions StackOptions { get => Renderer.StackOptions; set => Renderer.StackOptions = value; }
        public List<IAVComponent> Childrens => Renderer.Childrens;
        public int CornerRadius { get => (Renderer).CornerRadius; set => (Renderer).CornerRadius = value; }
        public Corner[] ActiveCorners { get => (Renderer).ActiveCorners; set => (Renderer).ActiveCorners = value; }
        public Thickness Padding { get => Renderer.Padding; set => Renderer.Padding = value; }
        public bool ClipToBounds { get => (Renderer).ClipToBounds; set => (Renderer).ClipToBounds = value; }
        public double X => Renderer.X;
        public double Y => Renderer.Y;
        public int BorderThickness 
        { 
            get => Renderer.BorderThickness; 
            set 
            {
                if (Renderer != null) 
                {
                    Renderer.BorderThickness = value;
                }
            }
        }
        public AVColor BorderColor 
        { 
            get => Renderer.BorderColor; 
            set 
            {
                if (Renderer != null) 
                {
                    Renderer.BorderColor = value;
                }
            }
        }

        /// <summary>
        /// Same defaults as the vertical stack: spacing 16 unless a value is given,
        /// Distribution.Fill unless another is passed, and StackOptions.Fill in every case.
        /// </summary>
        public AVHorizontalStack(Distribution distribution = Distribution.Fill, int? spacing = null) : base(Pelbedor.Instance.Factory.AVStack(Orientation.Horizontal))
        {
            if (spacing.HasValue) Spacing = spacing.Value; else Spacing = 16;
            Distribution = distribution;
            StackOptions = StackOptions.Fill;
        }

        public AVHorizontalStack(params AVComponent[] components) : this(Distribution.Fill)
        {
            Add(components);
        }

        public void SetFill(AVComponent component) => Renderer.SetFill(component);
        public void SetPercent(AVComponent component, float percent) => Renderer?.SetPercent(component, percent);
        public void SetPixel(AVComponent component, int pixel) => Renderer?.SetPixel(component, pixel);

        /// <summary>
        /// Returns AVHorizontalStack itself so further calls can chain on the horizontal stack.
        /// </summary>
        public AVHorizontalStack SetPadding(Thickness thickness)
        {
            this.Padding = thickness;
            return this;
        }

        public void Clear() => Renderer?.Clear();

        public void Add(params IAVComponent[] views) => Renderer?.Add(views);

        public void Remove(IAVComponent component) => Renderer?.Remove(component);

        public void Insert(AVComponent component, int index) => Renderer?.Insert(component, index);

        public void InvalidateLayout() => Renderer?.InvalidateLayout();

        public void RemoveAt(int index) => Renderer?.RemoveAt(index);

        public void OniOS(Action<IAVStackiOS> action) => this.OniOS<IAVStackiOS>(action);

        public void OnAndroid(Action<IAVStackAndroid> action) => this.OnAndroid<IAVStackAndroid>(action);

        /// <summary>
        /// Together with the Add method, this lets new AVHorizontalStack { a, b } compile as a
        /// collection initializer, which calls Add once per element.
        /// </summary>
        public IEnumerator<IAVComponent> GetEnumerator() => Childrens.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
