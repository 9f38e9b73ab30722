using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Contracts
{
    /// <summary>
    /// View of the Community tab, which holds the feeds and resources views.
    /// </summary>
    public interface ICommunityView : IView
    {
    }
}
