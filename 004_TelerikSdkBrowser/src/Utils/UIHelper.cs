/*
 * Static helpers for WPF views: they turn a Windows Forms icon into an image source and map a
 * state name to a relative image path.
 */
using System.Drawing;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Telerik.Sdk.Browser.Utils
{
    public class UIHelper
    {
        public static ImageSource GetImageSourceFromIcon(Icon icon)
        {
            if (icon == null)
            {
                return null;
            }
            // The bitmap covers the whole icon, from (0,0) to its width and height.
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, new System.Windows.Int32Rect(0, 0, icon.Width, icon.Height), BitmapSizeOptions.FromEmptyOptions());
        }

        public static string GetStateImageUrl(string state)
        {
            if (string.IsNullOrEmpty(state))
            {
                return string.Empty;
            }
            // e.g. state "Ok" gives "../Resources/Images/Ok.png"; null or empty gives an empty
            // string.
            return "../Resources/Images/" + state + ".png";
        }
    }
}
