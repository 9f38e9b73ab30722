/*
 * Backs a yes-or-no dialog about missing requirements: the view shows the Requirements list, and
 * two commands end the dialog with a result. YesCommand sets the view's DialogResult to true and
 * NoCommand sets it to false, then each closes the view, so the code that showed the dialog reads
 * the answer from that result. Both commands are built on first read.
 */
namespace Telerik.Sdk.Browser.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Windows.Input;

    using Telerik.Sdk.Browser.Contracts;
    using Telerik.Sdk.Browser.Models;
    using Telerik.Sdk.DatabaseToolUi.Utils;

    public class RequirementsMissingViewModel : ViewModelBase<IRequirementsMissingView>
    {
        private List<Requirement> requirements;

        private ICommand yesCommand;
        private ICommand noCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="RequirementsMissingViewModel"/> class.
        /// </summary>
        /// <param name="view">The view.</param>
        [ImportingConstructor]
        public RequirementsMissingViewModel(IRequirementsMissingView view)
            : base(view)
        {
        }

        /// <summary>
        /// Gets or sets the requirements.
        /// </summary>
        /// <value>The requirements.</value>
        public List<Requirement> Requirements
        {
            get
            { 
                return this.requirements; 
            }

            set
            {
                // Replacing the whole list raises PropertyChanged; adding to or removing from the
                // existing List does not.
                this.requirements = value;
                this.OnPropertyChanged("Requirements");
            }
        }

        /// <summary>
        /// Gets the yes command.
        /// </summary>
        /// <value>The yes command.</value>
        public ICommand YesCommand
        {
            get
            {
                if (this.yesCommand == null)
                {
                    this.yesCommand = new RelayCommand(o => this.YesAction());
                }

                return this.yesCommand;
            }
        }

        private void YesAction()
        {
            // DialogResult is set before Close, so the answer is already in place when the dialog
            // ends.
            this.View.DialogResult = true;
            this.View.Close();
        }

        /// <summary>
        /// Gets the no command.
        /// </summary>
        /// <value>The no command.</value>
        public ICommand NoCommand
        {
            get
            {
                if (this.noCommand == null)
                {
                    this.noCommand = new RelayCommand(o => this.NoAction());
                }

                return this.noCommand;
            }
        }

        private void NoAction()
        {
            // Same order as YesAction, but with a false result.
            this.View.DialogResult = false;
            this.View.Close();
        }
    }
}
