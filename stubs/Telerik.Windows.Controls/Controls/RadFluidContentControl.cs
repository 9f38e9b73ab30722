// Stand-in for the maker's fluid content control: shows SmallContent, Content or LargeContent
// as the state of the tile that holds it is Minimized, Restored or Maximized.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class RadFluidContentControl : ContentControl
    {
        public static readonly DependencyProperty SmallContentProperty =
            DependencyProperty.Register("SmallContent", typeof(object), typeof(RadFluidContentControl), new PropertyMetadata(OnContentsChanged));

        public static readonly DependencyProperty LargeContentProperty =
            DependencyProperty.Register("LargeContent", typeof(object), typeof(RadFluidContentControl), new PropertyMetadata(OnContentsChanged));

        public static readonly DependencyProperty StateProperty = RadTileViewItem.TileStateProperty.AddOwner(
            typeof(RadFluidContentControl),
            new FrameworkPropertyMetadata(TileViewItemState.Restored, FrameworkPropertyMetadataOptions.Inherits, OnContentsChanged));

        private static readonly DependencyPropertyKey VisibleContentPropertyKey =
            DependencyProperty.RegisterReadOnly("VisibleContent", typeof(object), typeof(RadFluidContentControl), new PropertyMetadata(null));

        public static readonly DependencyProperty VisibleContentProperty = VisibleContentPropertyKey.DependencyProperty;

        static RadFluidContentControl()
        {
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetBinding(ContentPresenter.ContentProperty, new Binding("VisibleContent") { RelativeSource = RelativeSource.TemplatedParent });
            TemplateProperty.OverrideMetadata(typeof(RadFluidContentControl), new FrameworkPropertyMetadata(new ControlTemplate(typeof(RadFluidContentControl)) { VisualTree = presenter }));
            ContentProperty.OverrideMetadata(typeof(RadFluidContentControl), new FrameworkPropertyMetadata(OnContentsChanged));
        }

        public object SmallContent
        {
            get { return this.GetValue(SmallContentProperty); }
            set { this.SetValue(SmallContentProperty, value); }
        }

        public object LargeContent
        {
            get { return this.GetValue(LargeContentProperty); }
            set { this.SetValue(LargeContentProperty, value); }
        }

        /// <summary>
        /// Here State is a TileViewItemState that the control inherits from the tile holding it. In
        /// the maker's control, the state has its own Small, Normal and Large values.
        /// </summary>
        public TileViewItemState State
        {
            get { return (TileViewItemState)this.GetValue(StateProperty); }
            set { this.SetValue(StateProperty, value); }
        }

        public object VisibleContent
        {
            get { return this.GetValue(VisibleContentProperty); }
        }

        private static void OnContentsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (RadFluidContentControl)d;
            object visible = control.Content;
            if (control.State == TileViewItemState.Minimized && control.SmallContent != null)
            {
                visible = control.SmallContent;
            }
            else if (control.State == TileViewItemState.Maximized && control.LargeContent != null)
            {
                visible = control.LargeContent;
            }

            control.SetValue(VisibleContentPropertyKey, visible);
        }
    }
}
