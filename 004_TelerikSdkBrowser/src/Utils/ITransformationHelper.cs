/*
 * Transforms an XmlDocument with the file at xsltPath and returns a string.
 */
using System.Xml;

namespace Telerik.Sdk.Browser.Utils
{
    public interface ITransformationHelper
    {
        string Transform(XmlDocument document, string xsltPath);
    }
}
