using System;

namespace DalteNo.Model
{
    /// <summary>
    /// Runs an action when a bound control's command fires; the command parameter is not used.
    /// </summary>
    public class CommandHandler : CommandHandlerWithParameter
    {
        public CommandHandler(Action action, bool canExecute)
            : base(parameter => action(), canExecute)
        {
        }
    }
}
