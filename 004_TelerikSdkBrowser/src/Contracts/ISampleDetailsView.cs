using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Contracts
{
    /// <summary>
    /// View of the selected sample's description and commands.
    /// </summary>
    public interface ISampleDetailsView : IView
    {
    }
}
