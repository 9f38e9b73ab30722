/*
 * Resolves a path string and produces an ImageSource for a given Document.
 */
using System.Windows.Media;
using Telerik.Sdk.Browser.Models;

namespace Telerik.Sdk.Browser.Utils
{
    public interface IDocumentUtils
    {
        string GetActualPath(string path);
        ImageSource GetImage(Document document);
    }
}
