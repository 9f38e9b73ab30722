/*
 * Backs a WPF folder-picking control. Text holds the chosen path and Description holds the prompt,
 * both as dependency properties, and the BrowseFolder handler opens the Windows Forms folder
 * dialog seeded with them. The base class is written in full because System.Windows.Forms also
 * defines a UserControl type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace Telerik.Sdk.Browser.Controls
{
    public partial class FolderPicker : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Text binds two-way by default, so a plain binding in markup writes picked folders back
        /// to its source without Mode=TwoWay.
        /// </summary>
        public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(FolderPicker), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(FolderPicker), new PropertyMetadata(null, null));

        public FolderPicker()
        {
            this.InitializeComponent();
        }

        public string Text
        {
            get
            {
                return this.GetValue(TextProperty) as string;
            }
            set
            {
                this.SetValue(TextProperty, value);
            }
        }

        public string Description
        {
            get
            {
                return this.GetValue(DescriptionProperty) as string;
            }
            set
            {
                this.SetValue(DescriptionProperty, value);
            }
        }

        private void BrowseFolder(object sender, RoutedEventArgs e)
        {
            using (var folderBrowserDialog = new FolderBrowserDialog())
            {
                folderBrowserDialog.Description = this.Description;
                folderBrowserDialog.SelectedPath = this.Text;
                folderBrowserDialog.ShowNewFolderButton = true;

                DialogResult result = folderBrowserDialog.ShowDialog();

                if (result == DialogResult.OK)
                {
                    this.Text = folderBrowserDialog.SelectedPath;
                    // Pushing the binding explicitly sends the new path to the source at once,
                    // whatever UpdateSourceTrigger the binding uses. Without a binding the
                    // expression is null and this step is skipped. Cancelling the dialog leaves
                    // Text untouched.
                    var bindingExpression = this.GetBindingExpression(TextProperty);
                    if (bindingExpression != null)
                    {
                        bindingExpression.UpdateSource();
                    }
                }
            }
        }
    }
}
