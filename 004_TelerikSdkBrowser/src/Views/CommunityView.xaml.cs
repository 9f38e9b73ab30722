/*
 * Code-behind that only builds its XAML; it is exported as ICommunityView so that
 * CommunityViewModel's importing constructor can receive it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Telerik.Sdk.Browser.Contracts;

namespace Telerik.Sdk.Browser.Views
{
    [Export(typeof(ICommunityView))]
    public partial class CommunityView : UserControl, ICommunityView
    {
        #region Constructor(s)

        public CommunityView()
        {
            InitializeComponent();
        }
        #endregion Constructor(s)
    }
}
