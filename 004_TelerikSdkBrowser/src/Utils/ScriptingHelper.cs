using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Telerik.Sdk.Browser.Utils
{
    /// <summary>
    /// This class serves as helper for the WebBrowserUtility.
    /// </summary>
    [ComVisible(true)]
    public class ScriptingHelper
    {
        /// <summary>
        /// This method opens the specified link in a separate process.
        /// </summary>
        /// <param name="link">The URL to be opened.</param>
        public void HandleLink(string link)
        {
            // Links that are not absolute or not http, https or mailto are ignored without error.
            Uri uri;
            if (!Uri.TryCreate(link, UriKind.Absolute, out uri) || !IsWebLink(uri))
            {
                return;
            }

            // Opens the link with the system's default handler for its scheme.
            SystemUtil.Instance.StartProcess(new ProcessStartInfo(uri.AbsoluteUri));
        }

        private static bool IsWebLink(Uri uri)
        {
            return uri.Scheme == Uri.UriSchemeHttp
                || uri.Scheme == Uri.UriSchemeHttps
                || uri.Scheme == Uri.UriSchemeMailto;
        }
    }
}
