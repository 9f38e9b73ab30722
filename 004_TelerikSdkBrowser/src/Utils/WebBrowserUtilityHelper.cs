/*
 * Handlers for property-change callbacks on WPF WebBrowser controls. Each callback ignores senders
 * that are not WebBrowser. It applies the new value as HTML text, as a URL, or as the object
 * exposed to page script, and then calls SuppressScriptErrors(true). A single replaceable instance
 * serves all callers.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Sdk.Browser.Utils
{
    public class WebBrowserUtilityHelper : IWebBrowserUtilityHelper
    {
        /// <summary>
        /// Built on first read of Instance; the internal setter replaces it, and null makes the
        /// next read build a new one.
        /// </summary>
        private static IWebBrowserUtilityHelper instance;

        public static IWebBrowserUtilityHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new WebBrowserUtilityHelper();
                }
                return instance;
            }
            internal set
            {
                instance = value;
            }
        }

        public void HtmlSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            WebBrowser webBrowser = sender as WebBrowser;
            if (webBrowser != null)
            {
                string newSource = e.NewValue as string;
                // A null or empty value leaves the current page showing, and SuppressScriptErrors
                // is not called.
                if (!string.IsNullOrEmpty(newSource))
                {
                    webBrowser.NavigateToString(newSource);
                    webBrowser.SuppressScriptErrors(true);
                }
            }
        }

        public void BindableSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            WebBrowser webBrowser = sender as WebBrowser;
            if (webBrowser != null)
            {
                string url = e.NewValue as string;
                // A null or empty URL clears Source. Any other value must be an absolute URI, or
                // the Uri constructor throws UriFormatException.
                webBrowser.Source = !string.IsNullOrEmpty(url) ? new Uri(url) : null;
                webBrowser.SuppressScriptErrors(true);
            }
        }

        public void ScriptingHelperPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            WebBrowser webBrowser = sender as WebBrowser;
            if (webBrowser != null)
            {
                // A value that is not a ScriptingHelper, including null, leaves ObjectForScripting
                // as it was.
                ScriptingHelper helper = e.NewValue as ScriptingHelper;
                if (helper != null)
                {
                    webBrowser.ObjectForScripting = helper;
                    webBrowser.SuppressScriptErrors(true);
                }
            }
        }
    }
}
