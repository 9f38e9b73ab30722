/*
 * Supplies XML content along with an integer order and a name unique to each provider.
 */
using System.Xml;

namespace Telerik.Sdk.Browser.Contracts
{
    public interface IGettingStartedContentProvider
    {
        XmlDocument Content { get; }
        int Order { get; }
        string ProviderUniqueName { get; }
    }
}
