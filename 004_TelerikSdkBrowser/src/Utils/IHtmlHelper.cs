/*
 * Clears a temporary HTML folder and returns a string for a given Sample.
 */
using Telerik.Sdk.Browser.Models;

namespace Telerik.Sdk.Browser.Utils
{
    public interface IHtmlHelper
    {
        void CleanHtmlTemporaryFolder();
        string EnsureHtmlExists(Sample sample);
    }
}
