/*
 * Wraps a parameterless delegate as an ICommand whose availability is a plain Enabled flag, not a
 * predicate. Setting Enabled raises PropertyChanged and then CanExecuteChanged, so bound controls
 * can re-query CanExecute. Execute refuses to run while the command is disabled.
 */
using System;
using System.Windows.Input;

namespace Zendanix.Belmerel.Shared
{
    public class PageCommand : PageCommandBase, IBelmerelCommand, ICommand
    {
        private Action _action;
        /// <summary>
        /// This starts false and the constructor never sets it, so a new command is disabled and
        /// Execute throws until Enabled is set to true.
        /// </summary>
        private bool _enabled;

        public PageCommand(string key, Action action)
        {
            Key = key;
            Action = action;
        }

        public Action Action
        {
            get { return _action; }
            set
            {
                if (_action == value) return;
                _action = value;
                OnPropertyChanged(nameof(Action));
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                OnPropertyChanged(nameof(Enabled));
                OnCanExecuteChanged();
            }
        }

        /// <summary>
        /// The parameter is ignored, so availability depends only on Enabled.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return Enabled;
        }

        public event EventHandler CanExecuteChanged;

        protected void OnCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler != null) handler(this, null);
        }

        public void Execute(object parameter)
        {
            if (!CanExecute(null)) throw new InvalidOperationException("Command cannot be executed, because it IsEnabled property is set to false. Check CanExecute property before executing.");

            // Action is read into a local once, so clearing it concurrently cannot null it between
            // the check and the call. A null Action makes Execute do nothing.
            var action = Action;
            if (action != null) action();
        }
    }
}
