/*
 * Date picker content with optional bounds, an asynchronous Show and an awaitable close callback.
 */
namespace Pelbedor.Components;
public interface IAVDatePicker : IAVContent
{
    DateTime Date { get; set; }
    DateTime? MinimumDate { get; set; }
    DateTime? MaximumDate { get; set; }
    Func<Task> OnClose { get; set; }
    Task Show();
}
