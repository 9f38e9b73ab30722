/*
 * A window exported as ITextPromptView whose code-behind only loads the content defined in its
 * XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Telerik.Sdk.Browser.Contracts;

namespace Telerik.Sdk.Browser.Views
{
    [Export(typeof(ITextPromptView))]
    public partial class TextPromptView : Window, ITextPromptView
    {
        public TextPromptView()
        {
            this.InitializeComponent();
        }
    }
}
