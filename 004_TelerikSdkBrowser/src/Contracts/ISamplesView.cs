using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Contracts
{
    /// <summary>
    /// View of the Samples tab, which holds the navigation and details views.
    /// </summary>
    public interface ISamplesView : IView
    {
    }
}
