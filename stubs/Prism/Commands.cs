// Stand-in for Prism's Prism.Commands (Prism.Core 8): DelegateCommand and DelegateCommand<T> as
// QuickCastUI calls them; the commands can always execute.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        readonly Action mExecute;

        public DelegateCommand(Action executeMethod)
        {
            mExecute = executeMethod;
        }

        /// <summary>
        /// Handlers are dropped here; Prism keeps them and raises this event from
        /// RaiseCanExecuteChanged.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            mExecute();
        }
    }

    public class DelegateCommand<T> : ICommand
    {
        readonly Action<T> mExecute;

        public DelegateCommand(Action<T> executeMethod)
        {
            mExecute = executeMethod;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            mExecute((T)parameter);
        }
    }
}
