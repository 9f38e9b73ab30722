// Stand-in for the maker's TabControl control: the stock WPF TabControl.
namespace Telerik.Windows.Controls
{
    public class RadTabControl : System.Windows.Controls.TabControl
    {
    }
}
