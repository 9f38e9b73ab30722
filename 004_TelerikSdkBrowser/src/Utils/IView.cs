/*
 * Base for the view interfaces, which inherit its settable DataContext object.
 */
namespace Telerik.Sdk.Browser.Utils
{
    public interface IView
    {
        object DataContext { get; set; }
    }
}
