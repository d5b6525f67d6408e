/*
 * Typed counterpart of PageCommand with the same Enabled-flag gating and notifications. Before
 * calling the Action<T>, Execute checks the untyped ICommand parameter and casts it to T.
 */
using System;
using System.Windows.Input;

namespace Zendanix.Belmerel.Shared
{
    public class PageCommand<T> : PageCommandBase, IBelmerelCommand<T>, ICommand
    {
        private Action<T> _action;
        /// <summary>
        /// This defaults to false and the constructor leaves it unset, so the command starts
        /// disabled.
        /// </summary>
        private bool _enabled;

        public PageCommand(string key, Action<T> action)
        {
            Key = key;
            Action = action;
        }

        public Action<T> Action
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
            // The test uses `is`, so null passes but a boxed value of another type fails even if
            // it is convertible. With T as long, passing a boxed int 5 throws ArgumentException.
            if (parameter != null && !(parameter is T)) throw new ArgumentException(string.Format("Argument 'parameter' must be of type {0}", typeof(T).Name));

            var action = Action;
            // A null parameter becomes default(T): 0 when T is int, or null for a reference type.
            if (action != null) action(parameter == null ? default(T) : (T)parameter);
        }
    }
}
