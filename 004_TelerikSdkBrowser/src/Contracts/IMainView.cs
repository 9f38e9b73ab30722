/*
 * View contract for the main window: the inherited DataContext plus a Show call.
 */
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Contracts
{
    public interface IMainView : IView
    {
        void Show();
    }
}
