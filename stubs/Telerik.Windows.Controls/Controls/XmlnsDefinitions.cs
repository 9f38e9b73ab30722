// Stand-in for the maker's UI controls: maps the controls of this folder to the XAML namespace
// that the program's views use.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
