/*
 * Binds an Android Button to a page command. A click runs the command when CanExecute allows it.
 * The command's Enabled property, watched through PropertyChanged, drives Button.Enabled unless
 * SuppressEnabledControl is set. Each setter detaches handlers from the object it replaces before
 * attaching to the new one, and OnDispose detaches what is left. Enabled changes raised while the
 * base class's _suspended flag is set are dropped, so Resume re-reads Command.Enabled. The generic
 * class does the same for commands that take a parameter, which a delegate supplies at click time.
 */
using System;
using Android.Widget;
using Zendanix.Belmerel.Shared;
using Android.Views;

namespace Zendanix.Belmerel.Android
{
	public class ButtonBinding : BindingBase
	{
		/// <summary>
		/// When true, the binding never writes Button.Enabled; clicks still go through CanExecute.
		/// </summary>
		bool _suppressEnabledControl;
		Button _button;
		PageCommand _command;

		public ButtonBinding(Button button, PageCommand command, bool suppressEnabledControl = false)
		{
			if (command == null)
			{
				throw new ArgumentNullException("'command' must be non-null.");
			}

			if (button == null)
			{
				throw new ArgumentNullException("'button' must be non-null.");
			}

			Command = command;
			Button = button;
			SuppressEnabledControl = suppressEnabledControl;

			// Runs the same path an Enabled change takes, so the initial sync honours both
			// SuppressEnabledControl and _suspended.
			Command_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Enabled"));
		}

		public bool SuppressEnabledControl
		{
			get
			{
				return _suppressEnabledControl;
			}
			set
			{
				// Turning suppression off resyncs Enabled from the command now. The flag is cleared
				// first, so only _suspended can block the handler, not suppression.
				if (_suppressEnabledControl && !value)
				{
					_suppressEnabledControl = value;
					Command_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Enabled"));
				}

				_suppressEnabledControl = value;
			}
		}

		public override View View
		{
			get { return _button; }
		}

		/// <summary>
		/// Gets or sets the button associated with the binding.
		/// </summary>
		/// <value>The button.</value>
		public Button Button
		{
			get
			{
				return _button;
			}
			// The old button is detached first so it no longer runs the command; value must be
			// non-null, since its Click event is subscribed without a check.
			set
			{
				if (_button != null)
				{
					_button.Click -= Button_Click;
				}

				_button = value;
				_button.Click += Button_Click;

				UpdateControlFromCommand();
			}
		}

		void Button_Click(object sender, EventArgs e)
		{
			if (_command == null)
			{
				return;
			}

			// Clicks are checked with CanExecute even when the button is enabled, so a suppressed
			// or stale Enabled state cannot run a command that refuses.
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
			// Null is accepted: the old command is detached, clicks become no-ops and the button
			// keeps its last Enabled value.
			set
			{
				if (_command != null)
				{
					_command.PropertyChanged -= Command_PropertyChanged;
				}

				_command = value;

				if (_command != null)
				{
					_command.PropertyChanged += Command_PropertyChanged;
					UpdateControlFromCommand();
				}
			}
		}

		void Command_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (_suspended)
			{
				return;
			}

			// Only Enabled matters here; other property names are ignored.
			if (e.PropertyName == "Enabled")
			{
				UpdateControlFromCommand();
			}
		}

		void UpdateControlFromCommand()
		{
			if (Button != null && Command != null && !_suppressEnabledControl)
			{
				Button.Enabled = Command.Enabled;
			}
		}

		/// <summary>
		/// Enabled changes that arrived while _suspended was set were dropped by
		/// Command_PropertyChanged, so Resume re-reads Command.Enabled.
		/// </summary>
		public override void Resume()
		{
			base.Resume();

			UpdateControlFromCommand();
		}

		/// <summary>
		/// Detaches both handlers so the button and the command stop calling into this binding.
		/// </summary>
		protected override void OnDispose()
		{
			base.OnDispose();

			if (Button != null)
			{
				Button.Click -= Button_Click;
			}

			if (Command != null)
			{
				Command.PropertyChanged -= Command_PropertyChanged;
			}
		}
	}

	/// <summary>
	/// Binds a Button to a Command.
	/// </summary>
	public class ButtonBinding<TCommandParameter> : BindingBase
	{
		bool _suppressEnabledControl;
		Button _button;
		PageCommand<TCommandParameter> _command;
		/// <summary>
		/// Called at click time rather than stored as a value, so each click gets the current
		/// parameter; the constructor does not check it for null, so it must be set before the
		/// first click.
		/// </summary>
		Func<TCommandParameter> _commandParameterDelegate;

		/// <summary>
		/// Create a binding for a Button and Command.
		/// </summary>
		/// <param name="button">Button.</param>
		/// <param name="command">Command.</param>
		public ButtonBinding(Button button, PageCommand<TCommandParameter> command, Func<TCommandParameter> commandParameterDelegate, bool suppressEnabledControl = false)
		{
			if (command == null)
			{
				throw new ArgumentNullException("'command' must be non-null.");
			}

			if (button == null)
			{
				throw new ArgumentNullException("'button' must be non-null.");
			}

			Command = command;
			CommandParameterDelegate = commandParameterDelegate;
			Button = button;
			SuppressEnabledControl = suppressEnabledControl;

			Command_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Enabled"));
		}

		public bool SuppressEnabledControl
		{
			get
			{
				return _suppressEnabledControl;
			}
			set
			{
				if (_suppressEnabledControl && !value)
				{
					_suppressEnabledControl = value;
					Command_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Enabled"));
				}

				_suppressEnabledControl = value;
			}
		}

		public override View View
		{
			get { return _button; }
		}

		/// <summary>
		/// Gets or sets the button associated with the binding.
		/// </summary>
		/// <value>The button.</value>
		public Button Button
		{
			get
			{
				return _button;
			}
			set
			{
				if (_button != null)
				{
					_button.Click -= Button_Click;
				}

				_button = value;
				_button.Click += Button_Click;

				UpdateControlFromCommand();
			}
		}

		void Button_Click(object sender, EventArgs e)
		{
			if (_command == null)
			{
				return;
			}

			// The delegate runs twice per click, once for CanExecute and once for Execute, so a
			// delegate with changing results can pass a different value to each.
			if (_command.CanExecute(CommandParameterDelegate()))
			{
				_command.Execute(CommandParameterDelegate());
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
				if (_command != null)
				{
					_command.PropertyChanged -= Command_PropertyChanged;
				}

				_command = value;

				if (_command != null)
				{
					_command.PropertyChanged += Command_PropertyChanged;
					UpdateControlFromCommand();
				}
			}
		}

		public Func<TCommandParameter> CommandParameterDelegate
		{
			get
			{
				return _commandParameterDelegate;
			}
			set
			{
				_commandParameterDelegate = value;
			}
		}

		void Command_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (_suspended)
			{
				return;
			}

			if (e.PropertyName == "Enabled")
			{
				UpdateControlFromCommand();
			}
		}

		void UpdateControlFromCommand()
		{
			if (Button != null && Command != null && !_suppressEnabledControl)
			{
				Button.Enabled = Command.Enabled;
			}
		}

		public override void Resume()
		{
			base.Resume();

			UpdateControlFromCommand();
		}

		protected override void OnDispose()
		{
			base.OnDispose();

			if (Button != null)
			{
				Button.Click -= Button_Click;
			}

			if (Command != null)
			{
				Command.PropertyChanged -= Command_PropertyChanged;
			}
		}
	}
}
