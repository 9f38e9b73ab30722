/*
 * Code-behind for the community resources view; its hyperlink click handler opens each link's
 * target through SystemUtil.
 */
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Views
{
    [Export(typeof(ICommunityResourcesView))]
    public partial class CommunityResourcesView : UserControl, ICommunityResourcesView
    {
        #region Constructor(s)

        public CommunityResourcesView()
        {
            InitializeComponent();
        }
        #endregion Constructor(s)

        #region Handler(s)

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Clicks from anything other than a Hyperlink are ignored and left unhandled; for a
            // hyperlink, the URI string goes to StartProcess and the click is marked handled so it
            // routes no further.
            var hyperlink = sender as Hyperlink;
            if (hyperlink != null)
            {
                var navigateURI = hyperlink.NavigateUri.ToString();
                SystemUtil.Instance.StartProcess(new ProcessStartInfo(navigateURI));
                e.Handled = true;
            }
        } 
        #endregion Handler(s)
    }
}
