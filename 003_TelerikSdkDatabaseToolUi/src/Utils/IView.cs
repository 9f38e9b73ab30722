/*
 * Exposes only a settable DataContext, the object a view binds against.
 */
namespace Telerik.Sdk.DatabaseToolUi.Utils
{
    public interface IView
    {
        object DataContext { get; set; }
    }
}
