// Stand-in for the maker's TabItem control: the stock WPF TabItem.
namespace Telerik.Windows.Controls
{
    public class RadTabItem : System.Windows.Controls.TabItem
    {
    }
}
