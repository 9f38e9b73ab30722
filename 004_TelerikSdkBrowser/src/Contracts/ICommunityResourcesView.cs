using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Contracts
{
    /// <summary>
    /// View of the community resources: links opened outside the application.
    /// </summary>
    public interface ICommunityResourcesView : IView
    {
    }
}
