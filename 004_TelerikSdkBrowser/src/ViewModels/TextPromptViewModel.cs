/*
 * Backs a text prompt dialog: Prompt holds the question and Input holds the typed answer, and each
 * raises a change notification only when its value changes. OkayCommand closes the view with
 * DialogResult true, but only once Input is non-empty.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Telerik.Sdk.Browser.Utils;
using Telerik.Sdk.DatabaseToolUi.Utils;
using Telerik.Sdk.Browser.Contracts;

namespace Telerik.Sdk.Browser.ViewModels
{
    [Export]
    public class TextPromptViewModel : ViewModelBase<ITextPromptView>
    {
        private string input;
        private string prompt;

        [ImportingConstructor]
        public TextPromptViewModel(ITextPromptView view)  : base(view)
        {
        }

        public string Input
        {
            get { return input; }
            set { if (input != value){input = value; OnPropertyChanged("Input");} }
        }

        public string Prompt
        {
            get { return prompt; }
            set { if (prompt != value) { prompt = value; OnPropertyChanged("Prompt"); } }
        }

        private ICommand okayCommand;
        public ICommand OkayCommand
        {
            get
            {
                if (this.okayCommand == null)
                {
                    this.okayCommand = new RelayCommand(o => CloseAction());
                }

                return this.okayCommand;
            }
        }

        /// <summary>
        /// An empty or null input returns without feedback and leaves the dialog open. DialogResult
        /// is set before Close, so the caller's ShowDialog returns true.
        /// </summary>
        private void CloseAction()
        {
            if(string.IsNullOrEmpty(input))
            {
                return;
            }
            View.DialogResult = true;
            View.Close();
        }
    }

}
