// Stand-in for the maker's tile view: an ItemsControl that shows each item in a RadTileViewItem
// laid out in a uniform grid, with ContentTemplate as the tiles' content and ItemTemplate as their
// header (as ItemsControl prepares a headered container). Maximizing one tile minimizes the
// others; restoring it restores them all.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Telerik.Windows.Controls
{
    public class RadTileView : ItemsControl
    {
        public static readonly DependencyProperty ContentTemplateProperty =
            DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(RadTileView));

        public RadTileView()
        {
            this.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(UniformGrid)));
        }

        public DataTemplate ContentTemplate
        {
            get { return (DataTemplate)this.GetValue(ContentTemplateProperty); }
            set { this.SetValue(ContentTemplateProperty, value); }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadTileViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is RadTileViewItem;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var tile = (RadTileViewItem)element;
            if (tile != item)
            {
                tile.Content = item;
                tile.ContentTemplate = this.ContentTemplate;
            }
        }

        internal void OnTileStateChanged(RadTileViewItem changedTile)
        {
            if (changedTile.TileState == TileViewItemState.Minimized)
            {
                return;
            }

            var othersState = changedTile.TileState == TileViewItemState.Maximized ? TileViewItemState.Minimized : TileViewItemState.Restored;

            foreach (var item in this.Items)
            {
                var tile = this.ItemContainerGenerator.ContainerFromItem(item) as RadTileViewItem;
                if (tile != null && tile != changedTile)
                {
                    tile.TileState = othersState;
                }
            }
        }
    }
}
