/*
 * Renders a phone screen that shows one day's list of care records, with day navigation, full-text
 * search, refresh, add and document buttons. The base fragment creates the view logic through
 * CreateViewLogic, and this class binds the logic's properties and commands to the widgets in
 * OnCreateBindings. Each list row is built in RenderItem, which binds one PflegenachweisBO to a
 * recycled row layout. That binding covers colored strips, action buttons wired to row commands,
 * enabled and visible flags, and texts that turn to the negative signal color while the item
 * reports an error.
 */
using System;
using System.Collections.ObjectModel;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Content.Res;
using Android.Content;
using Android.OS;
using DORRIVIK.Shared.VL;
using Android.Graphics;
using DORRIVIK.Shared;
using AndroidX.Fragment.App;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// Registers this view under the given key for the phone form factor on all platforms.
	/// AdjustPan makes the window pan to keep the focused field visible instead of resizing when
	/// the keyboard opens.
	/// </summary>
	[Zendanix.Belmerel.Shared.ViewRegistration("LEISTUNGSNACHWEIS2", Zendanix.Belmerel.Shared.DeviceFormEnum.Phone, Zendanix.Belmerel.Shared.DevicePlatformEnum.All)]
	[Activity(Label = "DORRIVIKDroid.App", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged, Icon = "@drawable/applogo_icon", MainLauncher = false)]

	public class PflegenachweisFragment_Phone : DORRIVIKFragmentBase
	{
		/// <summary>
		/// Each color is read through a factory lambda, so Resources is not touched in the
		/// constructor. It is first read when Get is called during row rendering, once the fragment
		/// has its view.
		/// </summary>
		private Zendanix.Belmerel.Shared.SafeCachedValue<Android.Graphics.Color> _appBackColor;
		private Zendanix.Belmerel.Shared.SafeCachedValue<Android.Graphics.Color> _appForeColor;
		private Zendanix.Belmerel.Shared.SafeCachedValue<Android.Graphics.Color> _pnErledigtColor;
		private Zendanix.Belmerel.Shared.SafeCachedValue<Android.Graphics.Color> _pnNichtErledigtColor;
		private Zendanix.Belmerel.Shared.SafeCachedValue<Android.Graphics.Color> _pnGeneratedColor;
		private Zendanix.Belmerel.Shared.SafeCachedValue<Android.Graphics.Color> _appBackAccentColor;
		private Zendanix.Belmerel.Shared.SafeCachedValue<Android.Graphics.Color> _negativeSignalColor;

		/// <summary>
		/// These converters are static, so one instance is shared by every instance of this
		/// fragment.
		/// </summary>
		private static UpdateRightConverter _updateRightCnv = new UpdateRightConverter();
		private static Zendanix.Belmerel.Shared.DateTimeConverter _dateTimeCnv = new Zendanix.Belmerel.Shared.DateTimeConverter();
		private static Zendanix.Belmerel.Android.SolidColorConverter _colorCnv = new Zendanix.Belmerel.Android.SolidColorConverter();
		private static Zendanix.Belmerel.Shared.DecimalToStringConverter _decToStringCnv = new Zendanix.Belmerel.Shared.DecimalToStringConverter();
		private static SchichtToStringConverter _schichtToStringCnv = new SchichtToStringConverter();
		private static PNErledigtTextConverter _pnErledigtTextConverter = new PNErledigtTextConverter();

		private ObservableCollection<PflegenachweisBO> _headerList = new ObservableCollection<PflegenachweisBO>();
		/// <summary>
		/// Formats the header date with the short date pattern.
		/// </summary>
		Zendanix.Belmerel.Shared.FormatConverter _formatCnv = new Zendanix.Belmerel.Shared.FormatConverter();

		public PflegenachweisFragment_Phone()
			: base()
		{

			_appBackColor = new Zendanix.Belmerel.Shared.SafeCachedValue<Android.Graphics.Color>(() => { return Resources.GetColor(Resource.Color.AppBackgroundColor); });
			_appForeColor = new Zendanix.Belmerel.Shared.SafeCachedValue<Android.Graphics.Color>(() => { return Resources.GetColor(Resource.Color.AppForegroundColor); });
			_negativeSignalColor = new Zendanix.Belmerel.Shared.SafeCachedValue<Android.Graphics.Color>(() => { return Resources.GetColor(Resource.Color.NegativeSignal); });
			_pnErledigtColor = new Zendanix.Belmerel.Shared.SafeCachedValue<Android.Graphics.Color>(() => { return Resources.GetColor(Resource.Color.PnErledigtColor); });
			_pnNichtErledigtColor = new Zendanix.Belmerel.Shared.SafeCachedValue<Android.Graphics.Color>(() => { return Resources.GetColor(Resource.Color.PnNichtErledigtColor); });
			_pnGeneratedColor = new Zendanix.Belmerel.Shared.SafeCachedValue<Android.Graphics.Color>(() => { return Resources.GetColor(Resource.Color.PnGeneratedColor); });
			_appBackAccentColor = new Zendanix.Belmerel.Shared.SafeCachedValue<Android.Graphics.Color>(() => { return Resources.GetColor(Resource.Color.AppBackgroundAccentColor); });

		}
		/// <summary>
		/// The base class obtains its view logic from this factory. Logic casts it back, so the
		/// cast only holds while this method returns a PflegenachweisVL.
		/// </summary>
		protected override Zendanix.Belmerel.Shared.ViewLogicBase CreateViewLogic() { return new PflegenachweisVL(); }
		protected PflegenachweisVL Logic { get { return (PflegenachweisVL)base.Logic; } }
		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{

			// Inflating with a null parent means the root element's layout_ attributes are not
			// resolved against the container.
			return inflater.Inflate(Resource.Layout.pflegenachweis, null);
		}

		protected override void OnCustomizeControls()
		{
			// Base customization runs first. The two elements are then customized by key, with the
			// given fallback texts.
			base.OnCustomizeControls();
			UICustMgr.CustomizeElement(this, FindViewById<View>(Resource.Id.PflnachweisNoData4Marker), "Global_NoData", "(no data available)");
			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.PflnachweisSearchbuttonuiwrapper2Button), "Global_Search", "Search");

		}
		protected override void OnCreateBindings()
		{

			base.OnCreateBindings();


			SetupViewVisibilityBinding(FindViewById<ProgressBar>(Resource.Id.PflnachweisProgressBar), Logic, "ProgressIndicator");
			SetupButtonBinding(FindViewById<Button>(Resource.Id.PflnachweisContinue3Button), Logic.RefreshCommand, false);
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.PflnachweisSearchboxuiwrapper4Input), Logic, "FullTextSearch");

			// Any year of 2000 or earlier counts as no date and clears the text. For example, a
			// default DateTimeOffset has year 1 and shows an empty string. Later dates are
			// converted to local time and formatted with the "d" pattern, using the UI culture's
			// two-letter language code.
			SetupSetterBinding(FindViewById<TextView>(Resource.Id.PflnachweisCurrentDateTextView), Logic, "CurrentDate", (DateTimeOffset dt, TextView view) =>
			{
				if (dt.Year > 2000)
				{
					view.Text = _formatCnv.Convert(dt.LocalDateTime, "d", System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
				}
				else
				{
					view.Text = "";
				}
			});
			// The weekday comes from the DateTimeOffset's own date, not its local time. Formatting
			// the DayOfWeek enum yields its member name, such as "Monday".
			SetupSetterBinding(FindViewById<TextView>(Resource.Id.WochentagTxt), Logic, "CurrentDate", (DateTimeOffset dt, TextView view) =>
			{
				if (dt.Year > 2000)
				{
					view.Text = (string.Format("{0}", dt.DayOfWeek));
				}
				else
				{
					view.Text = "";
				}
			});
			// The previous and next day buttons run the logic's left and right commands, which
			// change CurrentDate and so refresh both date texts.
			SetupButtonBinding(FindViewById<Button>(Resource.Id.PflnachweisPreviousDayBtn), Logic.LeftCommand, false);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.PflnachweisNextDayBtn), Logic.RightCommand, false);
			// Each visible row is produced by RenderItem, and the list selection is tied to the
			// logic's CurrentPN property.
			SetupListViewBinding<DORRIVIK.Shared.PflegenachweisBO>(FindViewById<ListView>(Resource.Id.PflnachweisListView), Logic.PN_ALL_List, RenderItem, Logic, "CurrentPN");
			SetupEditTextBinding(FindViewById<EditText>(Resource.Id.PflnachweisSearchboxuiwrapper4Input), Logic, "FullTextSearch");
			SetupButtonBinding(FindViewById<Button>(Resource.Id.PflnachweisCreateAnotherButton), Logic.AddCommand, false);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.PflnachweisPDFButton), Logic.ExtDokumenteCommand, false);

			// Gone rather than Invisible, so the hidden marker takes no layout space.
			SetupSetterBinding(FindViewById<View>(Resource.Id.PflnachweisNoData4Marker), Logic.NoDataFS, "Visible",
					  (bool value, View v) =>
					  {
						  v.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
					  });

		}

		/// <summary>
		/// ListView hands back recycled rows in convertView. Every sub-view therefore has its old
		/// bindings removed before new ones are set up. Without that, a reused row would keep
		/// reacting to the item it showed before.
		/// </summary>
		View RenderItem(PflegenachweisBO item, int position, System.Collections.Generic.IEnumerable<PflegenachweisBO> items, View convertView, ViewGroup parent)
		{
			if (convertView == null)
			{
				// A new row is inflated only when no recycled view is offered.
				convertView = Activity.LayoutInflater.Inflate(Resource.Layout.pflegenachweis_help, null);
			}

			RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.PflnachweisHorizontalLine12));
			// The strip takes the color of the item's ReiterTyp through the color converter. With
			// no ReiterTyp it falls back to the accent background color.
			SetupSetterBinding(convertView.FindViewById<RelativeLayout>(Resource.Id.PflnachweisHorizontalLine12), item, "ReiterTyp",
					   (ReiterTypBO reiter, RelativeLayout ll) =>
					   {
						   if (reiter == null)
						   {
							   ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.AppBackgroundAccentColor));
							   return;
						   }
						   ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
					   }
			);

			RemoveBindings(convertView.FindViewById<RelativeLayout>(Resource.Id.PflnachweisHorizontaleine));
			SetupSetterBinding(convertView.FindViewById<RelativeLayout>(Resource.Id.PflnachweisHorizontaleine), item, "ReiterTyp",
					   (ReiterTypBO reiter, RelativeLayout ll) =>
					   {
						   if (reiter == null)
						   {
							   ll.SetBackgroundColor(this.Resources.GetColor(Resource.Color.AppBackgroundAccentColor));
							   return;
						   }
						   ll.SetBackgroundColor(_colorCnv.Convert(reiter.BO.Color, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
					   }
			);

			RemoveBindings(convertView.FindViewById<Button>(Resource.Id.PflnachweisClosebuttonuiwrapper));
			// These three row buttons pass the item's GlobalID as the command parameter, while the
			// toggle, start, stop and cancel buttons below pass the whole item.
			SetupButtonBinding(convertView.FindViewById<Button>(Resource.Id.PflnachweisClosebuttonuiwrapper), Logic.ReiterCommand,
				item.GlobalID, true);

			RemoveBindings(convertView.FindViewById<Button>(Resource.Id.PflnachweisSubmitzeitenbuchungenbuttonuiwrapper8Button));
			SetupButtonBinding(convertView.FindViewById<Button>(Resource.Id.PflnachweisSubmitzeitenbuchungenbuttonuiwrapper8Button), 
				Logic.DeleteCommand, item.GlobalID, true);

			RemoveBindings(convertView.FindViewById<Button>(Resource.Id.PflnachweisAcceptzeitenbuchungenbuttonuiwrapper8Button));
			SetupButtonBinding(convertView.FindViewById<Button>(Resource.Id.PflnachweisAcceptzeitenbuchungenbuttonuiwrapper8Button), 
				Logic.OpenCommand, item.GlobalID, true);

			// These enabled bindings come after the removals at the matching buttons above, so
			// they are not cleared again.
			SetupViewEnabledBinding(convertView.FindViewById<Button>(Resource.Id.PflnachweisClosebuttonuiwrapper), item, "ReiterEnabled", false);
			SetupViewEnabledBinding(convertView.FindViewById<Button>(Resource.Id.PflnachweisSubmitzeitenbuchungenbuttonuiwrapper8Button), item, "DeleteEnabled", false);
			SetupViewEnabledBinding(convertView.FindViewById<Button>(Resource.Id.PflnachweisAcceptzeitenbuchungenbuttonuiwrapper8Button), item, "OpenEnabled", false);

			TextView tv;

			// Shows the creator text. The HasError binding colors it red-signal or normal
			// foreground.
			tv = convertView.FindViewById<TextView>(Resource.Id.ErstelltDatumAnzeigeId);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "CreatedBy");
			SetupSetterBinding(tv, item, "HasError",
				(bool haserror, TextView v) =>
				{
					if (haserror)
					{
						v.SetTextColor(_negativeSignalColor.Get());
					}
					else
					{
						v.SetTextColor(_appForeColor.Get());
					}
				});

			tv = convertView.FindViewById<TextView>(Resource.Id.DienstZeit);
			RemoveBindings(tv);
			// Binding to "Self" passes the whole item, so one setter can read several properties.
			// While ZeitVon is unset the planned range SollVonBis is shown; once it has a value,
			// the actual range IstVonBis replaces it.
			SetupSetterBinding(tv, item, "Self",
				(PflegenachweisBO pn, TextView v) =>
				{
					if (pn.HasError)
					{
						v.SetTextColor(_negativeSignalColor.Get());
					}
					else
					{
						v.SetTextColor(_appForeColor.Get());
					}
					if (!pn.BO.ZeitVon.HasValue)
					{
						v.Text = pn.SollVonBis;
					}
					else
					{
						v.Text = pn.IstVonBis;
					}

				});

			Android.Widget.Button b;

			// The toggle's caption comes from the completed-text converter. Its background
			// switches to the accent color once ErledigtDatum is set, and stays PnErledigtColor
			// before that. ErledigtVisible hides it with Gone.
			b = convertView.FindViewById<Button>(Resource.Id.PflnachweisToggle);
			RemoveBindings(b);
			SetupButtonBinding(b, Logic.ErledigtCommand, item, true);
			SetupSetterBinding(b, item, "Self", (PflegenachweisBO pn, Button d) =>
			{
				((TextView)d).Text = _pnErledigtTextConverter.Convert(pn, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
				if (pn.HasError)
				{
					((TextView)d).SetTextColor(_negativeSignalColor.Get());
				}
				else
				{
					((TextView)d).SetTextColor(_appForeColor.Get());
				}
				if (pn.BO.ErledigtDatum.HasValue)
				{
					((View)d).SetBackgroundColor(_appBackAccentColor.Get());
				}
				else
				{
					((View)d).SetBackgroundColor(_pnErledigtColor.Get());
				}
				((View)d).Enabled = pn.ErledigtEnabled;
				((View)d).Visibility = pn.ErledigtVisible ? ViewStates.Visible : ViewStates.Gone;
			});

			RelativeLayout rl;

			rl = convertView.FindViewById<RelativeLayout>(Resource.Id.Updates);
			RemoveBindings(rl);
			// This panel uses the inverse of the toggle's flag. When ErledigtVisible is true the
			// panel is Gone, and when it is false the panel shows, so at most one of the two is
			// visible.
			SetupSetterBinding(rl, item, "Self", (PflegenachweisBO pn, RelativeLayout d) =>
			{
				((View)d).Visibility = pn.ErledigtVisible ? ViewStates.Gone : ViewStates.Visible;
			});

			// Start, stop and cancel each receive the item as their parameter. Each is enabled by
			// its own flag on the item: StartEnabled, StopEnabled and CancelEnabled.
			b = convertView.FindViewById<Button>(Resource.Id.PflnachweisStart);
			RemoveBindings(b);
			SetupButtonBinding(b, Logic.StartCommand, item, true);
			SetupSetterBinding(b, item, "Self", (PflegenachweisBO pn, Button d) =>
			{
				((View)d).Enabled = pn.StartEnabled;
			});

			b = convertView.FindViewById<Button>(Resource.Id.PflnachweisStop);
			RemoveBindings(b);
			SetupButtonBinding(b, Logic.StopCommand, item, true);
			SetupSetterBinding(b, item, "Self", (PflegenachweisBO pn, Button d) =>
			{
				((View)d).Enabled = pn.StopEnabled;
			});

			b = convertView.FindViewById<Button>(Resource.Id.PflnachweisRefreshButton);
			RemoveBindings(b);
			SetupButtonBinding(b, Logic.CancelCommand, item, true);
			SetupSetterBinding(b, item, "Self", (PflegenachweisBO pn, Button d) =>
			{
				((View)d).Enabled = pn.CancelEnabled;
			});


			// Shows the item's TaskInfo text, colored by HasError like the other row texts.
			tv = convertView.FindViewById<TextView>(Resource.Id.RoundTripStatusTxt);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "TaskInfo");
			SetupSetterBinding(tv, item, "HasError",
				(bool haserror, TextView v) =>
				{
					if (haserror)
					{
						v.SetTextColor(_negativeSignalColor.Get());
					}
					else
					{
						v.SetTextColor(_appForeColor.Get());
					}
				});

			// Shows the item's description comment, with the same error coloring.
			tv = convertView.FindViewById<TextView>(Resource.Id.PN_Comment);
			RemoveBindings(tv);
			SetupTextViewBinding(tv, item, "BeschreibungKommentar");
			SetupSetterBinding(tv, item, "HasError",
				(bool haserror, TextView v) =>
				{
					if (haserror)
					{
						v.SetTextColor(_negativeSignalColor.Get());
					}
					else
					{
						v.SetTextColor(_appForeColor.Get());
					}
				});


			// The returned view may come back later as convertView for a different item, which is
			// why all bindings are rebuilt on every call.
			return convertView;
		}

	}
}
