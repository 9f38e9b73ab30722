/*
 * Converts in both directions between ContentState and the Telerik TileViewItemState for data
 * binding. SmallContent maps to Minimized, NormalContent to Restored and LargeContent to
 * Maximized. Any other value maps to the restored or normal state in either direction.
 */
namespace Telerik.Sdk.Browser.Utils
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class TileStateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or is not a ContentState.
            ContentState state = (ContentState)value;

            switch (state)
            {
                case ContentState.SmallContent:
                    return Telerik.Windows.Controls.TileViewItemState.Minimized;
                case ContentState.NormalContent:
                    return Telerik.Windows.Controls.TileViewItemState.Restored;
                case ContentState.LargeContent:
                    return Telerik.Windows.Controls.TileViewItemState.Maximized;
                // Values outside the three named states fall back to Restored rather than failing.
                default:
                    return Telerik.Windows.Controls.TileViewItemState.Restored;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // As in Convert, a null or differently typed value throws during unboxing.
            Telerik.Windows.Controls.TileViewItemState state = (Telerik.Windows.Controls.TileViewItemState)value;

            switch (state)
            {
                case Telerik.Windows.Controls.TileViewItemState.Minimized:
                    return ContentState.SmallContent;
                case Telerik.Windows.Controls.TileViewItemState.Restored:
                    return ContentState.NormalContent;
                case Telerik.Windows.Controls.TileViewItemState.Maximized:
                    return ContentState.LargeContent;
                default:
                    return ContentState.NormalContent;
            }
        }
    }
}
