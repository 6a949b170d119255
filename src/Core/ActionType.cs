/*
 * Lists the outcome kinds success, error and warning.
 */
namespace Pelbedor.Core
{
    public enum ActionType
    {
        Success,
        Error,
        Warning
    }
}
