/*
 * Runs a page command when any Android View is clicked, checking CanExecute first. Unlike a button
 * binding it does not watch the command, so the view's enabled state is never touched, and the
 * command can be swapped at any time through the Command setter. The generic class passes a fixed
 * parameter, set at construction or through CommandParameter, to both CanExecute and Execute.
 */
using System;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Shared;

namespace Zendanix.Belmerel.Android
{
	public class ClickBinding : BindingBase
	{
		View _view;
		PageCommand _command;

		public ClickBinding(View view, PageCommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("'command' must be non-null.");
			}

			if (view == null)
			{
				throw new ArgumentNullException("'button' must be non-null.");
			}

			Command = command;
			SetView(view);
		}

		public override View View
		{
			get { return _view; }
		}

		/// <summary>
		/// Detaches the previous view's Click before attaching to the new one; view must be
		/// non-null.
		/// </summary>
		void SetView(View view)
		{
			if (_view != null)
			{
				_view.Click -= View_Click;
			}

			_view = view;
			_view.Click += View_Click;
		}

		void View_Click(object sender, EventArgs e)
		{
			// A null command, possible through the public setter, makes clicks no-ops.
			if (_command == null)
			{
				return;
			}

			if (_command.CanExecute(null))
			{
				_command.Execute(null);
			}
		}

		public PageCommand Command
		{
			get
			{
				return _command;
			}
			set
			{
				_command = value;
			}
		}

		public override void Resume()
		{
			base.Resume();
		}

		/// <summary>
		/// Detaches the click handler so the view stops invoking this binding.
		/// </summary>
		protected override void OnDispose()
		{
			base.OnDispose();

			if (View != null)
			{
				View.Click -= View_Click;
			}
		}
	}
	public class ClickBinding<TCommandParameter> : BindingBase
	{
		View _view;
		PageCommand<TCommandParameter> _command;
		TCommandParameter _commandParameter;

		public ClickBinding(View view, PageCommand<TCommandParameter> command, TCommandParameter cmdparam)
		{
			if (command == null)
			{
				throw new ArgumentNullException("'command' must be non-null.");
			}

			if (view == null)
			{
				throw new ArgumentNullException("'button' must be non-null.");
			}

			Command = command;
			CommandParameter = cmdparam;
			SetView(view);
		}

		public override View View
		{
			get { return _view; }
		}

		void SetView(View view)
		{
			if (_view != null)
			{
				_view.Click -= View_Click;
			}

			_view = view;
			_view.Click += View_Click;
		}

		void View_Click(object sender, EventArgs e)
		{
			if (_command == null)
			{
				return;
			}

			// The stored parameter is read at click time, so changes made through CommandParameter
			// after construction take effect on the next click.
			if (_command.CanExecute(_commandParameter))
			{
				_command.Execute(_commandParameter);
			}
		}

		public PageCommand<TCommandParameter> Command
		{
			get
			{
				return _command;
			}
			set
			{
				_command = value;
			}
		}


		public TCommandParameter CommandParameter
		{
			get
			{
				return _commandParameter;
			}
			set
			{
				_commandParameter = value;
			}
		}

		public override void Resume()
		{
			base.Resume();
		}

		protected override void OnDispose()
		{
			base.OnDispose();

			if (View != null)
			{
				View.Click -= View_Click;
			}
		}
	}
}
