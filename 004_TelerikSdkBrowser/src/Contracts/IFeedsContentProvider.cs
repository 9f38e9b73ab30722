/*
 * Supplies feed content as an XmlDocument through a single read-only property.
 */
using System.Xml;

namespace Telerik.Sdk.Browser.Contracts
{
    public interface IFeedsContentProvider
    {
        XmlDocument Content { get; }
    }
}
