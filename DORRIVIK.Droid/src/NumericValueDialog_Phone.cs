/*
 * Lets the user pick a decimal between MinValue and MaxValue with a seek bar, plus and minus
 * buttons or typed text, keeping the bar, the text and Data.Value in step. Seek positions are
 * whole steps from MinValue: position p means MinValue + p × Step. Typed text is parsed only after
 * a one-second pause in typing, and OK, plus and minus stay disabled until that text parses to a
 * value in range. The flags _initializing, _settingSeeker and _changingText mute the change
 * handlers while code updates a control, so the bar and the text don't feed back into each other.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.ComponentModel;
using System.Text;
using Zendanix.Belmerel.Mobile;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Activity = AndroidX.Fragment.App.FragmentActivity;
using Syncfusion.SfDataGrid;
using Android.Content;
using AndroidX.Fragment.App;
using Syncfusion.SfImageEditor;
using Android.Graphics;
using System.Threading;
using Android.Text;


namespace DORRIVIK.Droid
{
	public class NumericValueDialog_Phone : EDKMDialogBase<BrowseNumericValueArgs>
	{
		public NumericValueDialog_Phone(Activity parentActivity) : base(parentActivity)
		{
		}

		protected override int ContentViewID { get { return Resource.Layout.NumericValueDialog_Phone; } }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// These defaults stand unless OK or Clear is pressed.
			DataContext.Result = DialogResultEnum.Cancel;
			DataContext.Data.Chosen = false;
		}

		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();

			UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.okButton), "Global_Ok", "Ok", null, null, null, false, false);
			UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.clearButton), "Global_Clear", "Clear", null, null, null, false, false);
		}

		/// <summary>
		/// One converter instance is shared by all dialogs of this type.
		/// </summary>
		private static DecimalToStringConverter _decimalCnv = new DecimalToStringConverter();

		private Button _okButton;
		private Button _clearButton;
		private Button _plusButton;
		private Button _minusButton;
		private Android.Widget.EditText _editValue;
		private SeekBar _seekValue;
		private bool _initializing = false;
		private bool _changingText = false;
		private bool _settingSeeker = false;
		private Timer _timer;

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			var titleView = FindViewById<TextView>(Resource.Id.titleTextView);
			_seekValue = FindViewById<SeekBar>(Resource.Id.seekValue);
			_editValue = FindViewById<Android.Widget.EditText>(Resource.Id.editValue);
			_okButton = FindViewById<Button>(Resource.Id.okButton);
			_clearButton = FindViewById<Button>(Resource.Id.clearButton);
			_plusButton = FindViewById<Button>(Resource.Id.plusButton);
			_minusButton = FindViewById<Button>(Resource.Id.minusButton);
			titleView.Text = DataContext.Data.Caption;
			_editValue.TextChanged += _editValue_TextChanged;
			_initializing = true;
			_seekValue.ProgressChanged += _seekValue_ProgressChanged;
			// The bar spans (MaxValue − MinValue) / Step positions, rounded up: 0 to 10 with Step
			// 0.5 gives Max 20. _initializing mutes ProgressChanged while Max is set.
			_seekValue.Max = (int)Math.Ceiling((DataContext.Data.MaxValue - DataContext.Data.MinValue) / DataContext.Data.Step);
			_initializing = false;
			// With no starting value, the midpoint is used: 0 to 10 gives 5.
			if (!DataContext.Data.Value.HasValue)
				DataContext.Data.Value = DataContext.Data.MinValue + (DataContext.Data.MaxValue - DataContext.Data.MinValue) / 2;
			_settingSeeker = true;
			// Value 5, MinValue 0 and Step 0.5 give position 10. A value between steps is rounded
			// up on the bar (4.3 gives position 9), while Value itself stays 4.3.
			_seekValue.Progress = (int)Math.Ceiling((DataContext.Data.Value.Value - DataContext.Data.MinValue) / DataContext.Data.Step);
			_changingText = true;
			_editValue.Text = (string)_decimalCnv.Convert(DataContext.Data.Value, DataContext.Data.DecimalPlaces, null);
			_changingText = false;
			_settingSeeker = false;

			// Clear is shown only when a null result is allowed; Invisible keeps its space in the
			// layout.
			if (DataContext.Data.AllowNull)
				_clearButton.Visibility = ViewStates.Visible;
			else
				_clearButton.Visibility = ViewStates.Invisible;

			_okButton.Click += OkButton_Click;
			_clearButton.Click += ClearButton_Click;
			_minusButton.Click += MinusButton_Click;
			_plusButton.Click += PlusButton_Click;
		}

		private void _editValue_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
		{
			if (_changingText)
				return;
			// Each keystroke drops the pending timer and starts a new one, so parsing waits for
			// one second after the last change.
			if (_timer != null)
			{
				_timer.Dispose();
				_timer = null;
			}
			_timer = new Timer(TimerCallback, null, (int)TimeSpan.FromSeconds(1).TotalMilliseconds, (int)TimeSpan.FromSeconds(1).TotalMilliseconds);
			// The buttons are disabled so they can't act on a Value that the typed text no longer
			// matches.
			_okButton.Enabled = false;
			_minusButton.Enabled = false;
			_plusButton.Enabled = false;
		}

		private void TimerCallback(object state)
		{
			// The timer is disposed on its first run, so the one-second period never repeats.
			_timer.Dispose();
			_timer = null;
			// The callback runs on a worker thread, so the parsing and button updates are posted
			// to the application's main context.
			Android.App.Application.SynchronizationContext.Post(s =>
			{
				var ok = ParseText();
				// If the text does not parse, the buttons stay disabled until valid text is
				// entered or the bar is moved.
				if (ok)
				{
					_okButton.Enabled = true;
					_minusButton.Enabled = true;
					_plusButton.Enabled = true;
				}
			}, null);
		}

		private bool ParseText()
		{
			var nullableValue = _decimalCnv.ConvertBack(_editValue.Text, "decimal?", null) as decimal?;
			// Only a value within MinValue and MaxValue, both included, is accepted; empty,
			// unreadable or out-of-range text returns false and leaves Value unchanged.
			if (nullableValue.HasValue && nullableValue.Value >= DataContext.Data.MinValue && nullableValue.Value <= DataContext.Data.MaxValue)
			{
				_settingSeeker = true;
				DataContext.Data.Value = nullableValue.Value;
				_seekValue.Progress = (int)Math.Ceiling((DataContext.Data.Value.Value - DataContext.Data.MinValue) / DataContext.Data.Step);
				_changingText = true;
				// The text is rewritten in its formatted form with DecimalPlaces, and
				// _changingText keeps this from restarting the timer.
				_editValue.Text = (string)_decimalCnv.Convert(DataContext.Data.Value, DataContext.Data.DecimalPlaces, null);
				_changingText = false;
				_settingSeeker = false;
				return true;
			}
			return false;
		}

		private void _seekValue_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
		{
			if (_initializing || _settingSeeker)
				return;
			// Position 3 with Step 0.5 and MinValue 1 gives 2.5.
			DataContext.Data.Value = e.Progress * DataContext.Data.Step + DataContext.Data.MinValue;
			_changingText = true;
			_editValue.Text = (string)_decimalCnv.Convert(DataContext.Data.Value, DataContext.Data.DecimalPlaces, null);
			// A bar move gives a valid value, so the buttons disabled during typing are enabled
			// again.
			_okButton.Enabled = true;
			_minusButton.Enabled = true;
			_plusButton.Enabled = true;
			_changingText = false;
		}

		public override void OnDismiss(IDialogInterface dialog)
		{
			base.OnDismiss(dialog);

			_okButton.Click -= OkButton_Click;
			_clearButton.Click -= ClearButton_Click;
			_minusButton.Click -= MinusButton_Click;
			_plusButton.Click -= PlusButton_Click;
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			DataContext.Result = DialogResultEnum.Ok;
			DataContext.Data.Chosen = true;
			Dismiss();
		}

		private void ClearButton_Click(object sender, EventArgs e)
		{
			// Clear ends with a null value, but still reports Ok and sets Chosen.
			DataContext.Data.Value = null;
			DataContext.Result = DialogResultEnum.Ok;
			DataContext.Data.Chosen = true;
			Dismiss();
		}

		private void MinusButton_Click(object sender, EventArgs e)
		{
			// Changing Progress raises ProgressChanged, which updates Value and the text; SeekBar
			// keeps Progress between 0 and Max.
			_seekValue.Progress--;
		}

		private void PlusButton_Click(object sender, EventArgs e)
		{
			_seekValue.Progress++;
		}
	}
}
