namespace Pelbedor.Core
{
    /// <summary>
    /// Maps the elapsed share of an animation (0 to 1) to the share of its change.
    /// </summary>
    public class Easing
    {
        public static readonly Easing Linear = new Easing(x => x);

        public static readonly Easing CubicInOut = new Easing(x => x < 0.5 ? 4 * x * x * x : 1 - Math.Pow(-2 * x + 2, 3) / 2);

        private readonly Func<double, double> _easingFunc;

        public Easing(Func<double, double> easingFunc)
        {
            _easingFunc = easingFunc;
        }

        public double Ease(double v)
        {
            return _easingFunc(v);
        }
    }
}
