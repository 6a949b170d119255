/*
 * Declares a single conversion from any object value to a string.
 */
namespace Pelbedor.Components
{
    public interface IFormatter
    {
        string Format(object value);
    }
}
