// Stand-in for the maker's tile states: how large a tile of RadTileView is shown.
namespace Telerik.Windows.Controls
{
    public enum TileViewItemState
    {
        Restored,
        Minimized,
        Maximized
    }
}
