// Stand-in for the maker's Button control: the stock WPF Button.
namespace Telerik.Windows.Controls
{
    public class RadButton : System.Windows.Controls.Button
    {
    }
}
