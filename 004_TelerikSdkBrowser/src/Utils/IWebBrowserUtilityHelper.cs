/*
 * Three handlers with the WPF property-changed callback signature, one each for changes to an HTML
 * source, a bindable source and a scripting helper property.
 */
using System.Windows;
namespace Telerik.Sdk.Browser.Utils
{
    public interface IWebBrowserUtilityHelper
    {
        void HtmlSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e);
        void BindableSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e);
        void ScriptingHelperPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e);
    }
}
