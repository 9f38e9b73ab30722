// Stand-in for the maker's tile: a HeaderedContentControl with a state that a double click
// toggles between Maximized and Restored. The state is inherited by the tile's content, so a
// RadFluidContentControl inside it shows the content that fits the state.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    public class RadTileViewItem : HeaderedContentControl
    {
        public static readonly DependencyProperty TileStateProperty = DependencyProperty.RegisterAttached(
            "TileState",
            typeof(TileViewItemState),
            typeof(RadTileViewItem),
            new FrameworkPropertyMetadata(TileViewItemState.Restored, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTileStateChanged));

        public TileViewItemState TileState
        {
            get { return (TileViewItemState)this.GetValue(TileStateProperty); }
            set { this.SetValue(TileStateProperty, value); }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            this.TileState = this.TileState == TileViewItemState.Maximized ? TileViewItemState.Restored : TileViewItemState.Maximized;
        }

        private static void OnTileStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tile = d as RadTileViewItem;
            if (tile != null)
            {
                var tileView = ItemsControl.ItemsControlFromItemContainer(tile) as RadTileView;
                if (tileView != null)
                {
                    tileView.OnTileStateChanged(tile);
                }
            }
        }
    }
}
