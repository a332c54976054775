using System;
using System.Windows.Input;

namespace DalteNo.Model
{
    /// <summary>
    /// Runs an action with the control's CommandParameter when a bound control's command fires.
    /// Whether it can run is fixed when it is made, so CanExecuteChanged is never raised.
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
