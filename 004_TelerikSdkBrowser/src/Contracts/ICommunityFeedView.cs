using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Contracts
{
    /// <summary>
    /// View of the community feeds, shown in a web browser.
    /// </summary>
    public interface ICommunityFeedView : IView
    {
    }
}
