using System;
using System.Windows.Input;

namespace Telerik.Sdk.DatabaseToolUi.Utils
{
    /// <summary>
    /// The command is needed for delegating the commands for the control to the View. This "View" is the actual UI
    /// of the concrete Control.
    /// Its implementation is similar to the classical ICommand implementation featured in the MVVM pattern.
    /// </summary>
    public class RelayCommand : ICommand
    {
        /// <summary>
        /// Required; the constructor rejects null.
        /// </summary>
        private readonly Action<object> _execute;
        /// <summary>
        /// Optional; null means the command can always run.
        /// </summary>
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            _execute = execute;
            _canExecute = canExecute;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        /// <summary>
        /// Relies on WPF's CommandManager to requery, so callers never raise this event themselves.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
