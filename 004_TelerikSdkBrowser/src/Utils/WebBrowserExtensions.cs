/*
 * Uses reflection to read the private _axIWebBrowser2 field of a WPF WebBrowser and set Silent on
 * the COM browser behind it. Passing hide as true suppresses script error dialogs.
 */
using System.Reflection;
using System.Windows.Controls;

namespace Telerik.Sdk.Browser.Utils
{
    /// <summary>
    /// Shows/Hides the Script errors each time a WebBrowser loads different custom HTML.
    /// </summary>
    public static class WebBrowserExtensions
    {
        public static void SuppressScriptErrors(this WebBrowser webBrowser, bool hide)
        {
            FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2",
                  BindingFlags.Instance | BindingFlags.NonPublic);
            // If the field does not exist, the call does nothing.
            if (fiComWebBrowser == null)
            {
                return;
            }

            object objComWebBrowser = fiComWebBrowser.GetValue(webBrowser);
            // The field is null until the underlying ActiveX control exists, and in that case
            // nothing is set.
            if (objComWebBrowser == null)
            {
                return;
            }

            objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { hide });
        }
    }
}
