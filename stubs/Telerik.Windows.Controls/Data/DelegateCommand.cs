// Stand-in for the maker's DelegateCommand (Telerik.Windows.Controls): a command that runs the
// action it is given. Stands on no WPF type (ICommand lives in System.dll).
namespace Telerik.Windows.Controls
{
    using System;
    using System.Windows.Input;

    public class DelegateCommand : ICommand
    {
        private readonly Action<object> execute;

        public DelegateCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            this.execute(parameter);
        }
    }
}
