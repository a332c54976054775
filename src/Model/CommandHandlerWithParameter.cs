using System;
using System.Windows.Input;

namespace DalteNo.Model
{
    /// <summary>
    /// Like CommandHandler, but hands the control's CommandParameter to the action.
    /// </summary>
    public class CommandHandlerWithParameter : ICommand
    {
        private readonly Action<object> _action;
        private readonly bool _canExecute;

        public CommandHandlerWithParameter(Action<object> action, bool canExecute)
        {
            _action = action;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return _canExecute;
        }

        public void Execute(object parameter)
        {
            _action(parameter);
        }
    }
}
