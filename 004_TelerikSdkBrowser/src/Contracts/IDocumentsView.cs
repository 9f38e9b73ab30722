using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Contracts
{
    /// <summary>
    /// View of the documents list.
    /// </summary>
    public interface IDocumentsView : IView
    {
    }
}
