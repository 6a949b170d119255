/*
 * Keeps a list of control states without repeats, with rules tying them together: adding any state
 * other than Normal drops Normal, Hovered and Pressed push each other out, and emptying the list
 * puts Normal back. Equality compares contents without regard to order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelbedor.Components
{
    /// <summary>Represents a set of flags for visual states.</summary>
    public class States : List<ControlState>
    {
        public States(params ControlState[] states)
        {
            Add(states);
        }
        public void Add(params ControlState[] states)
        {
            foreach (var i in states) Add(i);
        }
        public void Add(ControlState state)
        {
            // A state already present is not added again.
            if (!this.Any(x => x == state))
            {
                base.Add(state);
            }
            // Example: {Normal} plus Hovered gives {Normal, Hovered}, then {Hovered}; adding
            // Pressed then gives {Pressed}.
            if (state != ControlState.Normal) Remove(ControlState.Normal);
            if (state == ControlState.Hovered) Remove(ControlState.Pressed);
            else if (state == ControlState.Pressed) Remove(ControlState.Hovered);
        }
        public void Remove(params ControlState[] states)
        {
            foreach (var i in states) Remove(i);
        }
        public void Remove(ControlState state)
        {
            if (this.Any(x => x == state))
            {
                base.Remove(state);
            }
            // Example: removing Pressed from {Pressed} leaves {Normal}.
            if (Count == 0)
            {
                Add(ControlState.Normal);
            }
        }
        public override string ToString()
        {
            var str = "";
            foreach (var i in this)
            {
                str += i.ToString();
                // No separator follows the final element.
                if (i != this.Last()) str += ", ";
            }
            return str;
        }
        public States Copy()
        {
            return new States(ToArray());
        }
        public static bool operator ==(States lhs, States rhs)
        {
            // Two null operands are equal; one null operand is not.
            if (lhs is null || rhs is null) return lhs is null && rhs is null;
            if (lhs.Count == rhs.Count)
            {
                // Equal counts plus membership means order is ignored, so {Hovered, Focused}
                // equals {Focused, Hovered}.
                return lhs.All(x => rhs.Contains(x));
            }
            return false;
        }
        public static bool operator !=(States lhs, States rhs) => !(lhs == rhs);
        public static implicit operator States(ControlState state)
        {
            return new States(state);
        }
        public override bool Equals(object obj)
        {
            var _obj = obj as States;
            if (_obj is not null)
            {
                return _obj == this;
            }
            return false;
        }
        public override int GetHashCode()
        {
            // A constant hash keeps lists with the same states in different orders hashing alike,
            // matching the order-blind equality.
            return 0;
        }
    }
}
