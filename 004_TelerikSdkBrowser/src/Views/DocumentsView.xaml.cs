/*
 * User control exported to MEF under IDocumentsView; its only member bridges IView.DataContext to
 * the control's own DataContext so a view model can be attached through the interface.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Views
{
    [Export(typeof(IDocumentsView))]
    public partial class DocumentsView : UserControl, IDocumentsView
    {
        public DocumentsView()
        {
            this.InitializeComponent();
        }

        object IView.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
