using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Contracts
{
    /// <summary>
    /// View of the Getting Started tab: the tiles of the getting-started providers.
    /// </summary>
    public interface IGettingStartedView : IView
    {
    }
}
