/*
 * Declares three attached properties for XAML: HtmlSource, BindableSource and ScriptingHelper.
 * Each one has static Get and Set accessors and a change callback. Every callback only forwards
 * the sender and change arguments to WebBrowserUtilityHelper.Instance, so all real behaviour lives
 * in that helper. Each property defaults to null.
 */
using System.Windows;

namespace Telerik.Sdk.Browser.Utils
{
    /// <summary>
    /// This is a class that provides some dependency properties to the built-in WebBrowser.
    /// </summary>
    public static class WebBrowserUtility
    {
        /// <summary>
        /// Through UIPropertyMetadata the callback runs only when the value actually changes, so
        /// setting the same HTML string again does not re-run it.
        /// </summary>
        public static readonly DependencyProperty HtmlSourceProperty =
          DependencyProperty.RegisterAttached("HtmlSource",
          typeof(string),
          typeof(WebBrowserUtility),
          new UIPropertyMetadata(null, HtmlSourcePropertyChanged));

        public static string GetHtmlSource(DependencyObject obj)
        {
            return (string)obj.GetValue(HtmlSourceProperty);
        }

        public static void SetHtmlSource(DependencyObject obj, string value)
        {
            obj.SetValue(HtmlSourceProperty, value);
        }

        public static void HtmlSourcePropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            WebBrowserUtilityHelper.Instance.HtmlSourcePropertyChanged(sender, e);
        }

        /// <summary>
        /// Follows the same pattern as HtmlSource, but its changes go to the helper's
        /// BindableSourcePropertyChanged handler.
        /// </summary>
        public static readonly DependencyProperty BindableSourceProperty =
          DependencyProperty.RegisterAttached("BindableSource",
          typeof(string),
          typeof(WebBrowserUtility),
          new UIPropertyMetadata(null, BindableSourcePropertyChanged));

        public static string GetBindableSource(DependencyObject obj)
        {
            return (string)obj.GetValue(BindableSourceProperty);
        }

        public static void SetBindableSource(DependencyObject obj, string value)
        {
            obj.SetValue(BindableSourceProperty, value);
        }

        public static void BindableSourcePropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            WebBrowserUtilityHelper.Instance.BindableSourcePropertyChanged(sender, e);
        }

        /// <summary>
        /// Holds a ScriptingHelper, whose HandleLink opens only absolute http, https and mailto
        /// links as a separate process and ignores anything else.
        /// </summary>
        public static readonly DependencyProperty ScriptingHelperProperty =
           DependencyProperty.RegisterAttached("ScriptingHelper",
           typeof(ScriptingHelper),
           typeof(WebBrowserUtility),
           new UIPropertyMetadata(null, ScriptingHelperPropertyChanged));

        public static ScriptingHelper GetScriptingHelper(DependencyObject obj)
        {
            return (ScriptingHelper)obj.GetValue(ScriptingHelperProperty);
        }

        public static void SetScriptingHelper(DependencyObject obj, ScriptingHelper value)
        {
            obj.SetValue(ScriptingHelperProperty, value);
        }

        public static void ScriptingHelperPropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            WebBrowserUtilityHelper.Instance.ScriptingHelperPropertyChanged(sender, e);
        }
    }
}
