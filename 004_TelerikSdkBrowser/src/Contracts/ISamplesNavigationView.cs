using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Contracts
{
    /// <summary>
    /// View in which the user picks a sample by area, language and complexity.
    /// </summary>
    public interface ISamplesNavigationView : IView
    {
    }
}
