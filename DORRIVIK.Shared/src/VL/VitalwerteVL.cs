/*
 * Runs the vital-signs page for one resident. It loads that resident's measurements from the
 * backend and wraps each one in a VWAdapter that carries a computed BMI, trends and warnings. It
 * exposes one master list, a main filtered view and twelve per-type views for the list and the
 * graphs. OnLoadDataAsync loads the options and measurements, restores the visible types from the
 * current user's LastVWVisible string, then runs UpdateFilter, UpdateGraphLimits and
 * RefreshWarnings while the views are paused; OnNavigatedFrom writes that string back. Change
 * notifications from elsewhere merge or reload the data and re-run the warning checks. Commands
 * open the edit page, set or clear the Reiter type, or deactivate an entry, and OnEnableDisable
 * gates them by access rights and emergency mode.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

using System.Runtime.Serialization;
using Newtonsoft.Json;
using SQLite;

using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Utils;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.VL
{
	/// <summary>
	/// View logic for the vital-signs page. Every CollectionView property is built over the
	/// instance held in VitalwerteList, so adding, removing or merging entries in that collection
	/// is what changes the views. BewohnerID and ViewID feed the base class.
	/// </summary>
	public class VitalwerteVL : DORRIVIKViewLogicBase
	{
		// DataMember attribute to mark fields which can be saved to suspend storage
		// Mark each field with attribute [ViewLogicState] which should be restored after a suspend operation
		// Use property naming convention <Field Name> :	_MyField	->	MyField

		[ViewLogicState]
		private int _bewohnerid;

		/// <summary>
		/// Holds the resident-specific limits and weight-change settings. OnLoadDataAsync replaces
		/// a failed fetch with a default options object, so after loading RefreshWarnings can read
		/// .BO directly. The range getters still test the field for null because bindings may read
		/// them before loading has run.
		/// </summary>
		[ViewLogicState]
		private VitalwerteOptionsBO _bewohneroptions;

		/// <summary>
		/// True unless the resident's Anrede lookup item has an IntData other than 1. It picks the
		/// man or woman account BMI bounds in RefreshWarnings, BMIRangeWidth and BMIRangeMin, and
		/// it stays true when the resident or the lookup item cannot be found.
		/// </summary>
		private bool _mann = true;

		#region View Properties

		/// <summary>
		/// Backing instance for VitalwerteList, ordered newest first by effective date after
		/// loading. The load, refresh and delete paths clear, add, sync and remove entries in place
		/// rather than assigning a new collection.
		/// </summary>
		public ObservableCollection<VWAdapter> _vitalwerteList = new ObservableCollection<VWAdapter>();

		/// <summary>
		/// Main list view, created on first read without a filter; UpdateFilter later assigns its
		/// type and full-text filter and, one time only, its ordering.
		/// </summary>
		private CollectionView<VWAdapter> _filteredVitalwerteList;
		/// <summary>
		/// Guards only the lazy creation inside the FilteredVitalwerteList getter; every per-type
		/// view below has its own lock object for the same purpose.
		/// </summary>
		private object _filteredVitalwerteList_lock = new object();

		/// <summary>
		/// Pulse view field, created by PulsVitalwerteList on first read; PulsMax, PulsMin and the
		/// pulse branch of UpdateFilter read it.
		/// </summary>
		private CollectionView<VWAdapter> _pulsVitalwerteList;
		private object _pulsVitalwerteList_lock = new object();

		/// <summary>
		/// Temperature view field, read by TemperaturMax, TemperaturMin and the temperature branch
		/// of UpdateFilter.
		/// </summary>
		private CollectionView<VWAdapter> _temperaturVitalwerteList;
		private object _temperaturVitalwerteList_lock = new object();

		/// <summary>
		/// Blood-pressure view field; the graph axis takes its top from the systolic values and its
		/// bottom from the diastolic values in this view.
		/// </summary>
		private CollectionView<VWAdapter> _blutDruckVitalwerteList;
		private object _blutDruckVitalwerteList_lock = new object();

		/// <summary>
		/// Blood-sugar view field, created lazily and refiltered by the blood-sugar branch of
		/// UpdateFilter.
		/// </summary>
		private CollectionView<VWAdapter> _blutZuckerVitalwerteList;
		private object _blutZuckerVitalwerteList_lock = new object();

		/// <summary>
		/// Weight view field; GewichtMax and GewichtMin compute the weight axis from it.
		/// </summary>
		private CollectionView<VWAdapter> _gewichtVitalwerteList;
		private object _gewichtVitalwerteList_lock = new object();

		/// <summary>
		/// BMI view field; it selects entries by the adapter's HasBMI, which LoadVitalwerteList
		/// computes, not by a flag stored on the BO.
		/// </summary>
		private CollectionView<VWAdapter> _bmiVitalwerteList;
		private object _bmiVitalwerteList_lock = new object();

		/// <summary>
		/// Height view field, created lazily like the other per-type views.
		/// </summary>
		private CollectionView<VWAdapter> _grosseVitalwerteList;
		private object _grosseVitalwerteList_lock = new object();

		/// <summary>
		/// Respiration-rate view field, read by AtemfreqMax and AtemfreqMin.
		/// </summary>
		private CollectionView<VWAdapter> _atemfreqVitalwerteList;
		private object _atemfreqVitalwerteList_lock = new object();

		/// <summary>
		/// Oxygen view field, read by O2Max and O2Min.
		/// </summary>
		private CollectionView<VWAdapter> _o2VitalwerteList;
		private object _o2VitalwerteList_lock = new object();

		/// <summary>
		/// Knee-height view field, read by KniehoheMax and KniehoheMin.
		/// </summary>
		private CollectionView<VWAdapter> _kniehoheVitalwerteList;
		private object _kniehoheVitalwerteList_lock = new object();

		/// <summary>
		/// Quickwert view field, read by QuickwertMax and QuickwertMin.
		/// </summary>
		private CollectionView<VWAdapter> _quickwertVitalwerteList;
		private object _quickwertVitalwerteList_lock = new object();

		/// <summary>
		/// Custom-value view field, read by CustomMax and CustomMin.
		/// </summary>
		private CollectionView<VWAdapter> _customVitalwerteList;
		private object _customVitalwerteList_lock = new object();

		/// <summary>
		/// Backing field for the selected entry. RefreshVitalWerte replaces it with the newest
		/// entry when it disappears from the list, and OnSaveState persists its GlobalID.
		/// </summary>
		public VWAdapter _currentVW;

		/// <summary>
		/// Starts true so that one type is visible before OnLoadDataAsync restores the saved
		/// choice; from then on the On setters keep at least one of the twelve flags true.
		/// </summary>
		[ViewLogicState]
		private bool _pulsOn = true;

		/// <summary>
		/// Off by default; OnLoadDataAsync turns it on only when LastVWVisible contains TEMP.
		/// </summary>
		[ViewLogicState]
		private bool _temperaturOn;

		/// <summary>
		/// Turned on at load when the saved string contains BLUTDRUCK.
		/// </summary>
		[ViewLogicState]
		private bool _blutDruckOn;

		/// <summary>
		/// Turned on at load when the saved string contains BLUTZUCKER.
		/// </summary>
		[ViewLogicState]
		private bool _blutZuckerOn;

		/// <summary>
		/// Turned on at load when the saved string contains GEWICHT.
		/// </summary>
		[ViewLogicState]
		private bool _gewichtOn;

		/// <summary>
		/// Turned on at load when the saved string contains BMI.
		/// </summary>
		[ViewLogicState]
		private bool _bmiOn;

		/// <summary>
		/// Turned on at load when the saved string contains GROSSE.
		/// </summary>
		[ViewLogicState]
		private bool _grosseOn;

		/// <summary>
		/// Turned on at load when the saved string contains ATEMFREQ.
		/// </summary>
		[ViewLogicState]
		private bool _atemfreqOn;

		/// <summary>
		/// Turned on at load when the saved string contains O2.
		/// </summary>
		[ViewLogicState]
		private bool _o2On;

		/// <summary>
		/// Turned on at load when the saved string contains KNIEHOHE.
		/// </summary>
		[ViewLogicState]
		private bool _kniehoheOn;

		/// <summary>
		/// Turned on at load when the saved string contains QUICKWERT.
		/// </summary>
		[ViewLogicState]
		private bool _quickwertOn;

		/// <summary>
		/// Turned on at load when the saved string contains CUSTOMWERT.
		/// </summary>
		[ViewLogicState]
		private bool _customOn;

		/// <summary>
		/// Search text that UpdateFilter matches, ignoring case, against each adapter's display
		/// texts; an empty value lets every entry through the main view's text test.
		/// </summary>
		[ViewLogicState]
		private string _fullTextSearch = string.Empty;

		#endregion

		public VitalwerteVL()
		{
			// Phones start in list mode; on other device forms ListviewOn keeps whatever the base
			// class sets.
			if (DORRIVIKApplicationSource.Application.CurrentDeviceForm == DeviceFormEnum.Phone)
			{
				ListviewOn = true;
			}
		}

		#region ViewLogic Event Handling

		/// <summary>
		/// Also serves as the key for GetAccessRight in OnEnableDisable, so the user's rights for
		/// this page decide which commands are enabled.
		/// </summary>
		protected override string ViewID => "VITALWERTE";

		/// <summary>
		/// Hands the parsed page parameter to the base class; it is 0 until OnLoadDataAsync parses
		/// it, and also when parsing fails.
		/// </summary>
		protected override int? BewohnerID => _bewohnerid;

		protected override EnumDokumentKategorie? ExtDokumenteKategorie => EnumDokumentKategorie.VitalWert;

		// Catch changes of local business objects here
		// Refresh data in case of any change
		protected override void OnLocalBOListChanged(System.Type t)
		{
			// Base handling runs first; the type checks below are independent, and each one
			// triggers only its own refresh.
			base.OnLocalBOListChanged(t);

			// Changes of vitalwerte list
			if (t == typeof(VitalwerteBO))
			{
				// A changed VitalwerteBO list triggers a reload through LongActionAsync, and
				// RefreshVitalWerte merges the new data into the existing entries by GlobalID
				// instead of rebuilding the list.
				LongActionAsync(RefreshVitalWerte);
			}

			if (t == typeof(VitalwerteOptionsBO))
			{
				// Option changes only affect the limits, so the warnings are recomputed without
				// reloading. RefreshWarnings contains no await, so its work is finished when the
				// call returns even though the task is not awaited.
				RefreshWarnings();
			}

			if (t == typeof(SettingsBO))
			{
				// Account settings hold the global limits, so a change to them also recomputes the
				// warnings.
				RefreshWarnings();
			}
		}

		// Catch changes of local business objects here
		// Refresh data in case of change on current bewohner object
		protected override void OnLocalBOChanged(object BO)
		{
			base.OnLocalBOChanged(BO);

			// A null object carries nothing to merge or compare.
			if (BO == null) return;

			// Changed data in currently selected Vitalwert
			if (BO == null) return;
			// Uses an exact type comparison, so an instance of a type derived from VitalwerteBO
			// does not take this branch.
			if (BO.GetType() == typeof(VitalwerteBO))
			{
				var vwchanged = BO as VitalwerteBO;

				// Finds the displayed entry with the same GlobalID; a changed object that is not
				// in the loaded list is ignored.
				var vw = VitalwerteList.FirstOrDefault((x) => x.Item.GlobalID == vwchanged.GlobalID);

				// Merges into the existing BO, so the same adapter stays in the list. No
				// reordering, trend or BMI recalculation happens in this method.
				vw?.Item.BO.Merge(vwchanged.BO);
			}

			// Die Optionen für den aktuellen Bewohner müssen nachgeladen werden
			if ((BO.GetType() == typeof(VitalwerteOptionsBO)) && (BO != null))
			{
				var voption = BO as VitalwerteOptionsBO;
				// Only options that belong to the resident shown on this page trigger a warning
				// recomputation; options for other residents are skipped.
				if (voption.BO.BewohnerID == _bewohnerid)
					RefreshWarnings();
			}

			// Globale Einstellungen
			if (BO.GetType() == typeof(SettingsBO))
			{
				// Global settings carry the account-wide limits, so every entry's warnings are
				// checked again.
				RefreshWarnings();
			}
		}

		protected override void OnNavigatedFrom(bool navigateBack)
		{
			// Base handling runs first; the rest of the method stores which vital types were
			// visible so the next OnLoadDataAsync can restore them.
			base.OnNavigatedFrom(navigateBack);

			// Builds an underscore-separated token string; for example, pulse and weight visible
			// gives PULS_GEWICHT_. OnLoadDataAsync reads it back with substring tests, so a token
			// must not be removed or renamed on one side only.
			var sb = new StringBuilder();
			if (PulsOn) sb.AppendFormat("PULS_");
			if (TemperaturOn) sb.AppendFormat("TEMP_");
			if (BlutDruckOn) sb.AppendFormat("BLUTDRUCK_");
			if (BlutZuckerOn) sb.AppendFormat("BLUTZUCKER_");
			if (GewichtOn) sb.AppendFormat("GEWICHT_");
			if (BMIOn) sb.AppendFormat("BMI_");
			if (GrosseOn) sb.AppendFormat("GROSSE_");
			if (AtemfreqOn) sb.AppendFormat("ATEMFREQ_");
			if (O2On) sb.AppendFormat("O2_");
			if (KniehoheOn) sb.AppendFormat("KNIEHOHE_");
			if (QuickwertOn) sb.AppendFormat("QUICKWERT_");
			if (CustomOn) sb.AppendFormat("CUSTOMWERT_");

			// Reloads the current user from the database first; the returned flag decides whether
			// the user is written at all.
			bool fetchuser = BelmerelTask.Sync(() =>
			{
				return DORRIVIKApplicationSource.Application.UpdateCurrentUserFromDB();
			});

			if (fetchuser)
			{
				// Only LastVWVisible is changed on the freshly loaded user before it is written
				// back through the backend.
				DORRIVIKApplicationSource.Application.CurrentUser.BO.LastVWVisible = sb.ToString();
				var response = BelmerelTask.Sync(() => DORRIVIKApplicationSource.Application.CoreBackend.WriteUser(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentUser));
			}
		}

		//
		// Called to retrieve data for the page
		//
		protected override async Task OnLoadDataAsync()
		{
			// Call base.OnLoadDataAsync() first to be able to work with the parameters passed by the page or navigator
			await base.OnLoadDataAsync();

			// int.TryParse sets _bewohnerid to 0 when the parameter is not a number, and the
			// backend calls below then run with 0.
			int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

			// Vitalwerte Optionen für den derzeitgen Bewohner besorgen
			var optionresponse = await DORRIVIKApplicationSource.Application.CoreBackend.GetVitalwerteOptions(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, _bewohnerid);
			// On error a default options object is used, so later code can dereference
			// _bewohneroptions.BO without a null test.
			if (!optionresponse.HasError) _bewohneroptions = optionresponse.Payload;
			else _bewohneroptions = new VitalwerteOptionsBO(new VitalwerteOptionsDefBO());


			// Ergebnis der Operation in View Property als Observable Collection reinschreiben
			FilteredVitalwerteList.PauseSourceSync();
			// Every view is paused before the master list is cleared and refilled. They are
			// resumed only at the end, after filters, graph limits and warnings are set, so all
			// the bulk changes happen between each pause and resume pair.
			PulsVitalwerteList.PauseSourceSync();
			TemperaturVitalwerteList.PauseSourceSync();
			BlutDruckVitalwerteList.PauseSourceSync();
			BlutZuckerVitalwerteList.PauseSourceSync();
			GewichtVitalwerteList.PauseSourceSync();
			BMIVitalwerteList.PauseSourceSync();
			GrosseVitalwerteList.PauseSourceSync();
			AtemfreqVitalwerteList.PauseSourceSync();
			O2VitalwerteList.PauseSourceSync();
			KniehoheVitalwerteList.PauseSourceSync();
			QuickwertVitalwerteList.PauseSourceSync();
			CustomVitalwerteList.PauseSourceSync();

			// Cleared first, so a failed load, which returns null, leaves an empty list rather
			// than the previous contents.
			VitalwerteList.Clear();
			// Returns the entries already sorted newest first, with BMI and trends filled in, or
			// null on a backend error.
			var vws = await LoadVitalwerteList(_bewohnerid);
			if (vws != null) foreach (var vw in vws) VitalwerteList.Add(vw);


			// The resident record is fetched only for the Anrede lookup that decides _mann.
			var resbew = await DORRIVIKApplicationSource.Application.CoreBackend.GetBewohner(DORRIVIKApplicationSource.Application.CurrentAccount, _bewohnerid);

			// Reset before the lookup, so a failed fetch or an unknown Anrede falls back to the
			// man BMI bounds.
			_mann = true;
			if (!resbew.HasError)
			{
				var anr = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Anrede).FirstOrDefault((x) => x.ID == resbew.Payload.BO.AnredeID);
				if (anr != null)
				{
					// An IntData equal to 1 sets _mann; any other value clears it.
					if (anr.BO.IntData == 1) _mann = true;
					else _mann = false;
				}
			}

			// The order below matters because each On setter ignores any change while every other
			// flag is off. Setting pulse on first guarantees that the other types can be switched
			// on or off freely.
			PulsOn = true;

			// Each line is a substring test against the saved string. A null string counts as
			// empty, which turns every type except pulse off.
			TemperaturOn = (DORRIVIKApplicationSource.Application.CurrentUser.BO.LastVWVisible ?? string.Empty).Contains("TEMP");
			BlutDruckOn = (DORRIVIKApplicationSource.Application.CurrentUser.BO.LastVWVisible ?? string.Empty).Contains("BLUTDRUCK");
			BlutZuckerOn = (DORRIVIKApplicationSource.Application.CurrentUser.BO.LastVWVisible ?? string.Empty).Contains("BLUTZUCKER");
			GewichtOn = (DORRIVIKApplicationSource.Application.CurrentUser.BO.LastVWVisible ?? string.Empty).Contains("GEWICHT");
			BMIOn = (DORRIVIKApplicationSource.Application.CurrentUser.BO.LastVWVisible ?? string.Empty).Contains("BMI");
			GrosseOn = (DORRIVIKApplicationSource.Application.CurrentUser.BO.LastVWVisible ?? string.Empty).Contains("GROSSE");
			AtemfreqOn = (DORRIVIKApplicationSource.Application.CurrentUser.BO.LastVWVisible ?? string.Empty).Contains("ATEMFREQ");
			O2On = (DORRIVIKApplicationSource.Application.CurrentUser.BO.LastVWVisible ?? string.Empty).Contains("O2");
			KniehoheOn = (DORRIVIKApplicationSource.Application.CurrentUser.BO.LastVWVisible ?? string.Empty).Contains("KNIEHOHE");
			QuickwertOn = (DORRIVIKApplicationSource.Application.CurrentUser.BO.LastVWVisible ?? string.Empty).Contains("QUICKWERT");
			CustomOn = (DORRIVIKApplicationSource.Application.CurrentUser.BO.LastVWVisible ?? string.Empty).Contains("CUSTOMWERT");

			// Pulse is decided last. If the string lacks PULS and another type was switched on
			// above, pulse turns off. If no other type is on, the setter refuses and pulse stays
			// on, so an empty string yields pulse only.
			PulsOn = (DORRIVIKApplicationSource.Application.CurrentUser.BO.LastVWVisible ?? string.Empty).Contains("PULS");

			// ChangedScope.All rebuilds the main filter, every adapter's Show flags and the
			// per-type view of each type that is switched on, for the restored choice.
			UpdateFilter(ChangedScope.All);

			// The graph properties compute their values when read, so this call only raises change
			// notifications for them.
			UpdateGraphLimits();

			// Warnings depend on _bewohneroptions and _mann, which are both set above, so this
			// call must stay after them.
			await RefreshWarnings();

			// Resuming happens last, after filters, limits and warnings are in place for the new
			// data.
			FilteredVitalwerteList.ResumeSourceSync();
			PulsVitalwerteList.ResumeSourceSync();
			TemperaturVitalwerteList.ResumeSourceSync();
			BlutDruckVitalwerteList.ResumeSourceSync();
			BlutZuckerVitalwerteList.ResumeSourceSync();
			GewichtVitalwerteList.ResumeSourceSync();
			BMIVitalwerteList.ResumeSourceSync();
			GrosseVitalwerteList.ResumeSourceSync();
			AtemfreqVitalwerteList.ResumeSourceSync();
			O2VitalwerteList.ResumeSourceSync();
			KniehoheVitalwerteList.ResumeSourceSync();
			QuickwertVitalwerteList.ResumeSourceSync();
			CustomVitalwerteList.ResumeSourceSync();
		}

		/// <summary>
		/// Unlike loading, this keeps the current type choice and options and merges fresh data
		/// into the existing list instead of clearing it.
		/// </summary>
		protected override async Task OnRefreshDataAsync()
		{
			// Call base.OnRefreshDataAsync() first to be able to work with the parameters passed by the page or navigator
			await base.OnRefreshDataAsync();

			// Read again in case the page parameter changed since loading; a non-numeric value
			// gives 0.
			int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

			// The per-type views are paused around the merge and the filter update, and resumed
			// below once the graph limits are refreshed.
			PulsVitalwerteList.PauseSourceSync();
			TemperaturVitalwerteList.PauseSourceSync();
			BlutDruckVitalwerteList.PauseSourceSync();
			BlutZuckerVitalwerteList.PauseSourceSync();
			GewichtVitalwerteList.PauseSourceSync();
			BMIVitalwerteList.PauseSourceSync();
			GrosseVitalwerteList.PauseSourceSync();
			AtemfreqVitalwerteList.PauseSourceSync();
			O2VitalwerteList.PauseSourceSync();
			KniehoheVitalwerteList.PauseSourceSync();
			QuickwertVitalwerteList.PauseSourceSync();
			CustomVitalwerteList.PauseSourceSync();

			// Merges by GlobalID and then recomputes the warnings; see RefreshVitalWerte.
			await RefreshVitalWerte();

			// Full scope, because the merge may have added entries that the existing predicates
			// have not yet evaluated.
			UpdateFilter(ChangedScope.All);

			UpdateGraphLimits();

			PulsVitalwerteList.ResumeSourceSync();
			TemperaturVitalwerteList.ResumeSourceSync();
			BlutDruckVitalwerteList.ResumeSourceSync();
			BlutZuckerVitalwerteList.ResumeSourceSync();
			GewichtVitalwerteList.ResumeSourceSync();
			BMIVitalwerteList.ResumeSourceSync();
			GrosseVitalwerteList.ResumeSourceSync();
			AtemfreqVitalwerteList.ResumeSourceSync();
			O2VitalwerteList.ResumeSourceSync();
			KniehoheVitalwerteList.ResumeSourceSync();
			QuickwertVitalwerteList.ResumeSourceSync();
			CustomVitalwerteList.ResumeSourceSync();
		}

		protected async Task RefreshVitalWerte()
		{
			// The continuation runs on the UI task scheduler because it changes VitalwerteList and
			// CurrentVW, which the views and bindings observe.
			await LoadVitalwerteList(_bewohnerid).ContinueWith((t) =>
			{
				// Captured before syncing, so the selection can be checked against the list
				// afterwards.
				var tmpitem = CurrentVW;
				// A faulted load or a null result leaves the list exactly as it is; the warnings
				// are still recomputed below.
				if (t.IsFaulted || t.Result == null) return;

				var res = t.Result;
				// SyncList takes GlobalID as the key. A matching entry receives the fetched BO
				// only when that BO's VitalwerteDatum is later. The comparer orders by
				// VitalwerteDatum, newest first.
				VitalwerteList.SyncList(res, (x) => x.Item.GlobalID,
					(VWAdapter target, VWAdapter source) =>
					{ if (target.Item.BO.VitalwerteDatum < source.Item.BO.VitalwerteDatum) target.Item.BO.Merge(source.Item.BO); }
					,
					(VWAdapter item1, VWAdapter item2) =>
					{
						// Example: item1 dated two days after item2 returns -1, so item1 sorts
						// before it; equal dates return 0.
						if (item1.Item.BO.VitalwerteDatum > item2.Item.BO.VitalwerteDatum) return -1;
						else if (item1.Item.BO.VitalwerteDatum < item2.Item.BO.VitalwerteDatum) return 1;
						return 0;
					}
				);

				// Only a selection that has vanished from the list is replaced, with the newest
				// entry, or with null when the list is now empty. Having no selection at all is
				// left unchanged.
				if (tmpitem != null)
				{
					if (VitalwerteList.FirstOrDefault((x) => x == tmpitem) == null)
						CurrentVW = VitalwerteList.FirstOrDefault();
				}

			}, DORRIVIKApplicationSource.Application.UITaskScheduler);

			// Runs after the sync, so the warnings are computed over the merged list.
			await RefreshWarnings();
		}

		/// <summary>
		/// Überprüft die Limits aller Vitalwerte anhand der Bewohner und der globalen Einstellungen
		/// </summary>
		private async Task RefreshWarnings()
		{
			// The texts are translated once per run and shared by every entry.
			string warning = GetStringTranslation("OutOfRange", "Out of range !!!!");
			string warning1 = GetStringTranslation("BigDiff", "Too big deviation from last measure !!!!");
			// Composite weight warning: {0} takes the deviation text, {1} the earlier weight text,
			// and {2} that measurement's local time in the short g format.
			string warning2 = GetStringTranslation("BigDiff2", "{0} - {1} on {2}");

			// Each entry's warnings are overwritten on every run, so text from earlier limits does
			// not remain after the options or settings change.
			foreach (var vw in VitalwerteList)
			{
				if (vw.Item.HasPuls)
				{
					// CheckVWLimit compares the pulse with both the resident's bounds and the
					// account's bounds; breaching either one sets the warning.
					if (CheckVWLimit<int>(vw.Item.BO.Puls.Value,
						DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_PulsMin,
						DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_PulsMax,
						_bewohneroptions.BO.PulsMin,
						_bewohneroptions.BO.PulsMax)) vw.PulsWarning = warning;
					else vw.PulsWarning = string.Empty;
				}
				else vw.PulsWarning = string.Empty;

				if (vw.Item.HasTemperatur)
				{
					// Same two-source check for temperature, using decimal bounds.
					if (CheckVWLimit<decimal>(vw.Item.BO.Temperatur.Value,
						DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_TemperaturMin,
						DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_TemperaturMax,
						_bewohneroptions.BO.TemperaturMin,
						_bewohneroptions.BO.TemperaturMax)) vw.TemperaturWarning = warning;
					else vw.TemperaturWarning = string.Empty;
				}
				else vw.TemperaturWarning = string.Empty;


				// The systolic check sets or clears BlutdruckWarning. The diastolic check after it
				// can only set it, so either value being out of range leaves the warning in place.
				if (vw.Item.HasBlutdruck && vw.Item.BO.BlutdruckSys.HasValue)
				{
					if (CheckVWLimit<int>(vw.Item.BO.BlutdruckSys.Value,
						DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutdruckSysMin,
						DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutdruckSysMax,
						_bewohneroptions.BO.BlutdruckSysMin,
						_bewohneroptions.BO.BlutdruckSysMax)) vw.BlutdruckWarning = warning;
					else vw.BlutdruckWarning = string.Empty;
				}
				else vw.BlutdruckWarning = string.Empty;

				if (vw.Item.HasBlutdruck && vw.Item.BO.BlutdruckDia.HasValue)
				{
					if (CheckVWLimit<int>(vw.Item.BO.BlutdruckDia.Value,
						DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutdruckDiaMin,
						DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutdruckDiaMax,
						_bewohneroptions.BO.BlutdruckDiaMin,
						_bewohneroptions.BO.BlutdruckDiaMax)) vw.BlutdruckWarning = warning;
				}

				// Blood sugar uses the same resident-then-account bound check with decimal values.
				if (vw.Item.HasBlutzucker)
				{
					if (CheckVWLimit<decimal>(vw.Item.BO.Blutzucker.Value,
						DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutzuckerMin,
						DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutzuckerMax,
						_bewohneroptions.BO.BlutzuckerMin,
						_bewohneroptions.BO.BlutzuckerMax)) vw.BlutzuckerWarning = warning;
					else vw.BlutzuckerWarning = string.Empty;
				}
				else vw.BlutzuckerWarning = string.Empty;

				// Cleared first, because the weight branches below only ever set it.
				vw.GewichtWarning = string.Empty;

				// Resident options decide first. When GewichtWoche has a value, true selects the
				// rate-of-change check and false the min/max check. When it has none, the account
				// settings choose between the same two checks, depending on whether
				// VW_GewichtWocheintervall is set.
				if (vw.Item.HasGewicht)
				{
					// Vorgaben für den Bewohner vorhanden
					if (_bewohneroptions.BO.GewichtWoche.HasValue)
					{
						// Entweder Wochenmax.  . .
						if (_bewohneroptions.BO.GewichtWoche.Value)
						{
							// Skips the rate check when the allowed change or the interval is
							// missing, when the interval is 0 (a divisor below), or when the
							// current weight is 0 (the relative change divides by it).
							if (_bewohneroptions.BO.GewichtChangeIn != null
								&& _bewohneroptions.BO.GewichtWocheIntervall != null
								&& _bewohneroptions.BO.GewichtWocheIntervall != 0
								&& vw.Item.BO.Gewicht != 0)
							{
								// Vorgängermessung suchen
								VWAdapter prev = VitalwerteList.OrderByDescending<VWAdapter, DateTimeOffset>(x => x.Item.BO.MessungDatum == null ? x.Item.BO.VitalwerteDatum : x.Item.BO.MessungDatum.Value)
									.Where
									(x => ((vw.Item.BO.MessungDatum.HasValue ? vw.Item.BO.MessungDatum.Value : vw.Item.BO.VitalwerteDatum)
									- (x.Item.BO.MessungDatum.HasValue ? x.Item.BO.MessungDatum.Value : x.Item.BO.VitalwerteDatum)).Days > 0 && x.Item.HasGewicht == true
									)
									.FirstOrDefault();

								// prev is the latest weight entry whose effective date
								// (MessungDatum, else VitalwerteDatum) lies at least one whole day
								// before this entry. TimeSpan.Days truncates, so a reading taken
								// 23 hours earlier is not a candidate, and D3 below is at least 1.
								if (prev != null)
								{
									// GW is the allowed change per day, in the same percent units
									// as DD1: GewichtChangeIn spread over GewichtWocheIntervall
									// weeks. For example, 2 over 1 week gives 2/7 ≈ 0.286.
									Decimal GW = (Decimal)_bewohneroptions.BO.GewichtChangeIn / ((Decimal)_bewohneroptions.BO.GewichtWocheIntervall * 7);
									Decimal G01 = (Decimal)100.00;
									// G02 is the absolute weight difference; D1 and D2 turn it
									// into a percentage of the current weight.
									Decimal G02 = Math.Abs((Decimal)vw.Item.BO.Gewicht - (Decimal)prev.Item.BO.Gewicht);
									Decimal D1 = G01 * G02;
									Decimal D2 = D1 / (Decimal)vw.Item.BO.Gewicht;
									// D3 is the whole number of days between the two effective
									// dates.
									Decimal D3 = ((vw.Item.BO.MessungDatum.HasValue ? vw.Item.BO.MessungDatum.Value : vw.Item.BO.VitalwerteDatum)
									- (prev.Item.BO.MessungDatum.HasValue ? prev.Item.BO.MessungDatum.Value : prev.Item.BO.VitalwerteDatum)).Days;
									// Worked example: 70 now and 72 seven days earlier give D2 =
									// 100·2/70 ≈ 2.857 and DD1 ≈ 0.408. That exceeds 0.286 and
									// sets the composite warning.
									Decimal DD1 = D2 / D3;
									if (DD1 > GW) vw.GewichtWarning = string.Format(warning2, warning1, prev.Item.GewichtText, (prev.Item.BO.MessungDatum.HasValue ? prev.Item.BO.MessungDatum.Value : prev.Item.BO.VitalwerteDatum).ToLocalTime().ToString("g"));
								}
							}
						}
						else
						// .. oder wenn nicht aktiv, dann Grenzen
						{
							// Bound check used when the resident's weekly check is switched off.
							// Only bounds that have a value are applied, and the upper bound is
							// tested only when the lower one passed.
							if (_bewohneroptions.BO.GewichtMin.HasValue && vw.Item.BO.Gewicht < _bewohneroptions.BO.GewichtMin)
							{
								vw.GewichtWarning = warning;
							}
							else
							if (_bewohneroptions.BO.GewichtMax.HasValue && vw.Item.BO.Gewicht > _bewohneroptions.BO.GewichtMax)
							{
								vw.GewichtWarning = warning;
							}
						}
					}
					// Keine Vorgaben für den Bewohner, dann Prüfung nach den Vorgaben der Globalen Einstellungen
					else
					{
						// Maximal Wochenprüfung aktiv
						if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GewichtWocheintervall != null)
						{
							// Same rate check as the resident branch, using the account-wide
							// change and interval; the zero test keeps the division below defined.
							if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GewichtChangeIn != null
								&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GewichtWocheintervall != null
								&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GewichtWocheintervall != 0
								&& vw.Item.BO.Gewicht != 0)
							{
								// Nach letzter Messung suchen
								VWAdapter prev1 = VitalwerteList.OrderByDescending<VWAdapter, DateTimeOffset>(x => x.Item.BO.MessungDatum == null ? x.Item.BO.VitalwerteDatum : x.Item.BO.MessungDatum.Value)
									.Where
									(x => ((vw.Item.BO.MessungDatum.HasValue ? vw.Item.BO.MessungDatum.Value : vw.Item.BO.VitalwerteDatum)
									- (x.Item.BO.MessungDatum.HasValue ? x.Item.BO.MessungDatum.Value : x.Item.BO.VitalwerteDatum)).Days > 0 && x.Item.HasGewicht == true
									)
									.FirstOrDefault();

								if (prev1 != null)
								{
									// .Value is read only after the null tests above have passed.
									int GEW = DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GewichtChangeIn.Value;
									int GEW1 = DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GewichtWocheintervall.Value;
									// GEW1 * 7 is an int product taken before the decimal
									// division. For example, a change of 3 over 2 weeks gives 3/14
									// ≈ 0.214 per day.
									decimal D1 = (decimal)GEW / (GEW1 * 7);
									decimal D02 = 100.00M;
									decimal D03 = Math.Abs((decimal)vw.Item.BO.Gewicht - (decimal)prev1.Item.BO.Gewicht);
									// D2 is the percentage change relative to the current weight,
									// computed as in the resident branch.
									decimal D2 = (D02 * D03) / (decimal)vw.Item.BO.Gewicht;
									decimal D3 = ((vw.Item.BO.MessungDatum.HasValue ? vw.Item.BO.MessungDatum.Value : vw.Item.BO.VitalwerteDatum)
									- (prev1.Item.BO.MessungDatum.HasValue ? prev1.Item.BO.MessungDatum.Value : prev1.Item.BO.VitalwerteDatum)).Days;
									// Compares the percentage change per day with the allowed rate
									// and, when it is exceeded, names the earlier weight and its
									// local time.
									if (D2 / D3 > D1) vw.GewichtWarning = string.Format(warning2, warning1, prev1.Item.GewichtText, (prev1.Item.BO.MessungDatum.HasValue ? prev1.Item.BO.MessungDatum.Value : prev1.Item.BO.VitalwerteDatum).ToLocalTime().ToString("g"));
								}
							}
						}
						// Ansonsten nur Grenzwertprüfung
						else
						{
							// Account bounds apply only when the resident has no weight option and
							// the account has no weekly interval. Both bounds are tested, and
							// either breach yields the same text.
							if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GewichtMin != null)
							{
								if ((decimal)vw.Item.BO.Gewicht < (decimal)DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GewichtMin)
								{
									vw.GewichtWarning = warning;
								}
							}

							if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GewichtMax != null)
							{
								if ((decimal)vw.Item.BO.Gewicht > (decimal)DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GewichtMax)
								{
									vw.GewichtWarning = warning;
								}
							}
						}
					}
				}

				// _mann selects the man or woman account bounds, while the resident's BMIMin and
				// BMIMax apply in both cases. An entry without a computed BMI gets no warning.
				if (_mann)
				{
					if (vw.HasBMI &&
						CheckVWLimit<decimal>(vw.BMI.Value,
						DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BMIManMin,
						DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BMIManMax,
						_bewohneroptions.BO.BMIMin,
						_bewohneroptions.BO.BMIMax)) vw.BMIWarning = warning;
					else vw.BMIWarning = string.Empty;
				} else
				{
					if (vw.HasBMI &&
						CheckVWLimit<decimal>(vw.BMI.Value,
						DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BMIWomanMin,
						DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BMIWomanMax,
						_bewohneroptions.BO.BMIMin,
						_bewohneroptions.BO.BMIMax)) vw.BMIWarning = warning;
					else vw.BMIWarning = string.Empty;
				}
				

				// Respiration rate uses the int bound check against the AtemFreq fields of the
				// resident and the account.
				if (vw.Item.HasAtem)
				{
					if (CheckVWLimit<int>(vw.Item.BO.AtemFreq.Value,
						DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_AtemfreqMin,
						DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_AtemfreqMax,
						_bewohneroptions.BO.AtemFreqMin,
						_bewohneroptions.BO.AtemFreqMax)) vw.AtemWarning = warning;
					else vw.AtemWarning = string.Empty;
				}
				else vw.AtemWarning = string.Empty;

				// CheckVWLimit runs only when HasGrosse is true; otherwise the warning is cleared.
				if (vw.Item.HasGrosse &&
					CheckVWLimit<decimal>(vw.Item.BO.Grosse.Value,
					DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GrosseMin,
					DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GrosseMax,
					_bewohneroptions.BO.GrosseMin,
					_bewohneroptions.BO.GrosseMax)) vw.GrosseWarning = warning;
				else vw.GrosseWarning = string.Empty;

				// Oxygen follows the same pattern: checked only when HasO2 is true, and cleared
				// otherwise.
				if (vw.Item.HasO2 &&
					CheckVWLimit<decimal>(vw.Item.BO.O2.Value,
					DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_O2Min,
					DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_O2Max,
					_bewohneroptions.BO.O2Min,
					_bewohneroptions.BO.O2Max)) vw.O2Warning = warning;
				else vw.O2Warning = string.Empty;

				// Knee height is checked against the resident and account Kniehohe bounds.
				if (vw.Item.HasKniehohe &&
					CheckVWLimit<decimal>(vw.Item.BO.Kniehohe.Value,
					DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_KniehoheMin,
					DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_KniehoheMax,
					_bewohneroptions.BO.KniehoheMin,
					_bewohneroptions.BO.KniehoheMax)) vw.KniehoheWarning = warning;
				else vw.KniehoheWarning = string.Empty;

				// Quickwert is checked against the resident and account Quickwert bounds.
				if (vw.Item.HasQuickwert &&
					CheckVWLimit<decimal>(vw.Item.BO.Quickwert.Value,
					DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_QuickwertMin,
					DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_QuickwertMax,
					_bewohneroptions.BO.QuickwertMin,
					_bewohneroptions.BO.QuickwertMax)) vw.QuickwertWarning = warning;
				else vw.QuickwertWarning = string.Empty;

				// Custom values have no limit check here, so their warning is always emptied.
				vw.CustomWarning = string.Empty;
			}
		}

		/// <summary>
		/// Raises PropertyChanged for the time range, each axis bound and each range band, so
		/// bindings read them again. All these getters compute from the current views and options
		/// at read time, so call this after data or filter changes.
		/// </summary>
		public void UpdateGraphLimits()
		{
			OnPropertyChanged(nameof(TimeRangeMin));
			OnPropertyChanged(nameof(TimeRangeMax));

			// Update Puls
			OnPropertyChanged(nameof(PulsMax));
			OnPropertyChanged(nameof(PulsMin));

			OnPropertyChanged(nameof(PulsRangeMin));
			OnPropertyChanged(nameof(PulsRangeWidth));

			// Update Temperatur
			OnPropertyChanged(nameof(TemperaturMax));
			OnPropertyChanged(nameof(TemperaturMin));

			OnPropertyChanged(nameof(TemperaturRangeMin));
			OnPropertyChanged(nameof(TemperaturRangeWidth));

			// Update BlutDruck
			OnPropertyChanged(nameof(BlutDruckMax));
			OnPropertyChanged(nameof(BlutDruckMin));

			OnPropertyChanged("BlutDruckRangeMin");
			OnPropertyChanged("BlutDruckRangeWidth");

			// Update BlutZucker
			OnPropertyChanged(nameof(BlutZuckerMax));
			OnPropertyChanged(nameof(BlutZuckerMin));

			OnPropertyChanged(nameof(BlutZuckerRangeMin));
			OnPropertyChanged(nameof(BlutZuckerRangeWidth));

			// Update Gewicht
			OnPropertyChanged(nameof(GewichtMax));
			OnPropertyChanged(nameof(GewichtMin));

			OnPropertyChanged(nameof(GewichtRangeMin));
			OnPropertyChanged(nameof(GewichtRangeWidth));

			// Update BMI
			OnPropertyChanged(nameof(BMIMax));
			OnPropertyChanged(nameof(BMIMin));

			OnPropertyChanged(nameof(BMIRangeMin));
			OnPropertyChanged(nameof(BMIRangeWidth));

			// Update Grosse
			OnPropertyChanged(nameof(GrosseMax));
			OnPropertyChanged(nameof(GrosseMin));

			OnPropertyChanged(nameof(GrosseRangeMin));
			OnPropertyChanged(nameof(GrosseRangeWidth));

			// Update Atemfreq
			OnPropertyChanged(nameof(AtemfreqMax));
			OnPropertyChanged(nameof(AtemfreqMin));

			OnPropertyChanged(nameof(AtemfreqRangeMin));
			OnPropertyChanged(nameof(AtemfreqRangeWidth));

			// Update Sauerstoff
			OnPropertyChanged("SauerstoffMax");
			OnPropertyChanged("SauerstoffMin");

			OnPropertyChanged("SauerstoffRangeMin");
			OnPropertyChanged("SauerstoffRangeWidth");

			// Update Kniehohe
			OnPropertyChanged(nameof(KniehoheMax));
			OnPropertyChanged(nameof(KniehoheMin));

			OnPropertyChanged(nameof(KniehoheRangeMin));
			OnPropertyChanged(nameof(KniehoheRangeWidth));

			// Update QuickWert
			OnPropertyChanged(nameof(QuickwertMax));
			OnPropertyChanged(nameof(QuickwertMin));

			OnPropertyChanged(nameof(QuickwertRangeMin));
			OnPropertyChanged(nameof(QuickwertRangeWidth));

			// Update Custom
			OnPropertyChanged(nameof(CustomMax));
			OnPropertyChanged(nameof(CustomMin));

			OnPropertyChanged("CustomRangeMin");
			OnPropertyChanged("CustomRangeWidth");
		}

		/// <summary>
		/// Returns true when the value lies outside any bound that is set. Resident bounds are
		/// tested before account bounds, but both apply, so the tighter one decides. Example: pulse
		/// 110 with an account max of 120 and a resident max of 100 returns true at the resident
		/// check. Pulse 45 with no resident min and an account min of 50 returns true at the
		/// account check. A value equal to a bound passes.
		/// </summary>
		private bool CheckVWLimit<T> (T value, T? globalmin, T? globalmax, T? bewmin, T? bewmax) where T : struct, IComparable<T>
		{
			if (bewmin != null && (value.CompareTo(bewmin.Value) < 0))
				return true;

			if (bewmax != null && (value.CompareTo(bewmax.Value) > 0))
				return true;

			if (globalmin != null && (value.CompareTo(globalmin.Value) < 0))
				return true;

			if (globalmax != null && (value.CompareTo(globalmax.Value) > 0))
				return true;

			return false;
		}

		/// <summary>
		/// Fetches, filters and enriches the entries for one resident: BMI in a first pass, trends
		/// in a second, and the result is returned newest first.
		/// </summary>
		private async Task<List<VWAdapter>> LoadVitalwerteList(int bewohnerid)
		{
			var response = await DORRIVIKApplicationSource.Application.CoreBackend.GetVitalwerteList(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, bewohnerid, true);
			// Returns null, not an empty list, when the call fails; callers treat null as no data.
			if (response == null || response.HasError) return null;

			// Keeps entries whose VitalwerteDate is on or after local midnight
			// MOB_DaysVitalwertePast days back. A setting of 30 keeps the last 30 days plus today,
			// and 0 keeps only today.
			var reslist = new List<VWAdapter>(
				response.Payload
				.Where(x => x.VitalwerteDate >= DateTimeOffset.Now.Date.AddDays(-1 * DORRIVIKApplicationSource.Application.CurrentAccountSettings.MOB_DaysVitalwertePast))
				.Select(x => new VWAdapter(x)));

			// BMI pass. A weight pairs with the latest height at or before it; the entry itself
			// qualifies, since the test is >=. A height-only entry pairs with the latest weight at
			// or before it. Without a partner, HasBMI is false.
			foreach (var vw in reslist.OrderByDescending<VWAdapter, DateTimeOffset>(x => x.Item.BO.MessungDatum == null ? x.Item.BO.VitalwerteDatum : x.Item.BO.MessungDatum.Value))
			{
				if (vw.Item.BO.Gewicht != null)
				{
					VWAdapter prev = reslist.OrderByDescending<VWAdapter, DateTimeOffset>(x => x.Item.BO.MessungDatum == null ? x.Item.BO.VitalwerteDatum : x.Item.BO.MessungDatum.Value)
						.Where(x => (vw.Item.BO.MessungDatum.HasValue ? vw.Item.BO.MessungDatum.Value : vw.Item.BO.VitalwerteDatum)
						>= (x.Item.BO.MessungDatum.HasValue ? x.Item.BO.MessungDatum.Value : x.Item.BO.VitalwerteDatum) && x.Item.HasGrosse == true)
						.FirstOrDefault();

					if (prev != null)
					{
						// Example: weight 70 with height 1.75 gives 70 / 3.0625 ≈ 22.86.
						vw.BMI = CalculateBMI(vw.Item.BO.Gewicht.Value, prev.Item.BO.Grosse.Value);
						vw.HasBMI = true;
					}
					else
					{
						vw.BMI = null;
						vw.HasBMI = false;
					}
				}
				else if (vw.Item.BO.Grosse != null)
				{
					// Reached only for entries without a weight, so the weight comes from the
					// latest entry at or before this one that has a weight.
					VWAdapter prev = reslist.OrderByDescending<VWAdapter, DateTimeOffset>(x => x.Item.BO.MessungDatum == null ? x.Item.BO.VitalwerteDatum : x.Item.BO.MessungDatum.Value)
						.Where(x => (vw.Item.BO.MessungDatum.HasValue ? vw.Item.BO.MessungDatum.Value : vw.Item.BO.VitalwerteDatum)
						>= (x.Item.BO.MessungDatum.HasValue ? x.Item.BO.MessungDatum.Value : x.Item.BO.VitalwerteDatum) && x.Item.HasGewicht == true)
						.FirstOrDefault();

					if (prev != null)
					{
						vw.BMI = CalculateBMI(prev.Item.BO.Gewicht.Value, vw.Item.BO.Grosse.Value);
						vw.HasBMI = true;
					}
					else
					{
						vw.BMI = null;
						vw.HasBMI = false;
					}
				}
				else
				{
					vw.BMI = null;
					vw.HasBMI = false;
				}
			}

			// Trend pass. It walks from oldest to newest, so each entry is compared with the entry
			// just before it in time, and the oldest entry keeps null trends.
			VWAdapter prevv = null;
			foreach (var vw in reslist.OrderBy<VWAdapter, DateTimeOffset>(x => x.Item.BO.MessungDatum == null ? x.Item.BO.VitalwerteDatum : x.Item.BO.MessungDatum.Value))
			{
				if (prevv != null)
				{
					// Each trend compares against the immediately previous entry, not the previous
					// entry that has that value, so a gap in either entry gives null.
					vw.PulsTrend = this.GetTrend(vw.Item.BO.Puls, prevv.Item.BO.Puls);
					vw.TemperaturTrend = this.GetTrend(vw.Item.BO.Temperatur, prevv.Item.BO.Temperatur);
					// The blood-pressure trend follows the systolic value only.
					vw.BlutdruckTrend = this.GetTrend(vw.Item.BO.BlutdruckSys, prevv.Item.BO.BlutdruckSys);
					vw.BlutzuckerTrend = this.GetTrend(vw.Item.BO.Blutzucker, prevv.Item.BO.Blutzucker);
					vw.GewichtTrend = this.GetTrend(vw.Item.BO.Gewicht, prevv.Item.BO.Gewicht);
					// The BMI trend uses the BMI values computed in the pass above, so that pass
					// must run first.
					vw.BMITrend = this.GetTrend(vw.BMI, prevv.BMI);
					vw.GrosseTrend = this.GetTrend(vw.Item.BO.Grosse, prevv.Item.BO.Grosse);
					vw.AtemTrend = this.GetTrend(vw.Item.BO.AtemFreq, prevv.Item.BO.AtemFreq);
					vw.O2Trend = this.GetTrend(vw.Item.BO.O2, prevv.Item.BO.O2);
					vw.KniehoheTrend = this.GetTrend(vw.Item.BO.Kniehohe, prevv.Item.BO.Kniehohe);
					vw.QuickwertTrend = this.GetTrend(vw.Item.BO.Quickwert, prevv.Item.BO.Quickwert);
					vw.CustomTrend = this.GetTrend(vw.Item.BO.Customwert, prevv.Item.BO.Customwert);
				}
				// Remembered as the comparison partner for the next, later entry.
				prevv = vw;
			}

			// Returned newest first by effective date, which is the order the page list expects.
			return new List<VWAdapter>(reslist.OrderByDescending<VWAdapter, DateTimeOffset>(x => x.Item.BO.MessungDatum == null ? x.Item.BO.VitalwerteDatum : x.Item.BO.MessungDatum.Value));
		}

		/// <summary>
		/// Computes weight divided by height squared, with no unit conversion. A height of 0 throws
		/// DivideByZeroException, because decimal division has no infinity.
		/// </summary>
		private decimal CalculateBMI(decimal weight, decimal height)
		{
			return (weight / (height * height));
		}

		/// <summary>
		/// Returns 1, -1 or 0 when value1 is above, below or equal to value2, and null when either
		/// value is missing. Convert.ToDecimal lets int and decimal values share one comparison.
		/// For example, 72 after 68 gives 1.
		/// </summary>
		private int? GetTrend<T>(T? value1, T? value2) where T : struct
		{
			if (value1 != null && value2 != null)
			{
				var diff = Convert.ToDecimal(value1.Value) - Convert.ToDecimal(value2.Value);
				if (diff > 0) return 1;
				if (diff < 0) return -1;
				return 0;
			}
			return null;
		}

		#endregion

		#region State Management

		//
		// SuspendDataHandling is called before suspending is executed
		// Page specific properties can be saved to storage dictionary
		//
		public override void OnSaveState(IDictionary<string, object> storage)
		{ 
			// The ViewLogicState fields are saved by the base call; only the selected entry's
			// GlobalID is added here.
			base.OnSaveState(storage);

			if (CurrentVW != null)
			{
				storage.Set<string, object>(@"CurrentItem", CurrentVW.Item.GlobalID);
			}
		}

		//
		// ResumeDataHandling is called after resuming from suspension
		// Page specific properties are restored from the storage dictionary
		// View Logic Properties and standard page commands are handled in base type
		//
		public override void OnLoadState(IDictionary<string, object> storage)
		{
			base.OnLoadState(storage);

			// Looks the saved GlobalID up in the current list; if that entry is not loaded,
			// CurrentVW becomes null.
			CurrentVW = VitalwerteList.FirstOrDefault((x) => x.Item.GlobalID == storage.Get<string, System.Guid>(@"CurrentItem"));
		}

		#endregion

		#region Page Parameters

		//
		// Independent parameters which can be passed to this page on navigation
		// Inherit from ViewLogic base class and add all parameters in OnInitializeParameters()
		//
		protected override void OnInitializeParameters()
		{
			base.OnInitializeParameters();

			// The default of "0" makes the parameter exist before navigation supplies a resident.
			Parameters.Add("BewohnerID", "0");
		}

		#endregion

		#region Page Commands

		//
		// Commands executable by the user
		// Inherit from ViewLogic base class and add all page commands here
		//
		protected override void OnInitializeCommands()
		{
			base.OnInitializeCommands();

			// The keys registered here must match the lookups in the command getters below, which
			// search Commands by Key.
			Commands.Add(new PageCommand("AddCommand", OnAddCommand));
			// Open, Edit, Reiter and Delete each receive the GlobalID of the entry they act on.
			Commands.Add(new PageCommand<System.Guid>("OpenCommand", OnOpenCommand));
			Commands.Add(new PageCommand<System.Guid>("EditCommand", OnEditCommand));
			Commands.Add(new PageCommand<System.Guid>("ReiterCommand", OnReiterCommand));
			Commands.Add(new PageCommand<System.Guid>("DeleteCommand", OnDeleteCommand));

		}

		// Getter for commands to avoid frequent casting
		public PageCommand AddCommand => Commands.FirstOrDefault(x => x.Key == "AddCommand") as PageCommand;

		/// <summary>
		/// Each getter searches Commands on every read; the as cast yields null if the key is
		/// missing or the type differs.
		/// </summary>
		public PageCommand<System.Guid> OpenCommand => Commands.FirstOrDefault(x => x.Key == "OpenCommand") as PageCommand<System.Guid>;

		public PageCommand<System.Guid> EditCommand => Commands.FirstOrDefault(x => x.Key == "EditCommand") as PageCommand<System.Guid>;

		public PageCommand<System.Guid> ReiterCommand => Commands.FirstOrDefault(x => x.Key == "ReiterCommand") as PageCommand<System.Guid>;

		public PageCommand<System.Guid> DeleteCommand => Commands.FirstOrDefault(x => x.Key == "DeleteCommand") as PageCommand<System.Guid>;


		#endregion

		#region Feature States

		//
		// Inherit from ViewLogic base class and add all page feature states here
		//
		protected override void OnInitializeFeatureStates()
		{
			base.OnInitializeFeatureStates();

			// Looked up by name through the ImportNewMediaFS property below.
			FeatureStates.Add(new FeatureState("ImportNewMediaFS"));
		}

		public FeatureState ImportNewMediaFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "ImportNewMediaFS");

		#endregion

		#region View Properties

	    /// <summary>
	    /// The CollectionView properties are built over the instance present when each one is first
	    /// read; assigning the same instance again is ignored.
	    /// </summary>
	    public ObservableCollection<VWAdapter> VitalwerteList
	    {
	        get
	        {
	            return _vitalwerteList;
	        }

	        protected set
	        {
	            if (value == _vitalwerteList)
	            {
	                return;
	            }

	            _vitalwerteList = value;
	            OnPropertyChanged(nameof(VitalwerteList));
	        }
	    }

        public CollectionView<VWAdapter> FilteredVitalwerteList
		{
			get
			{
				// Creation happens under the lock, so concurrent first reads get one shared view.
				lock (_filteredVitalwerteList_lock)
				{ 
					if(object.ReferenceEquals(_filteredVitalwerteList,null))
					{
						// The view is created without a predicate; UpdateFilter assigns its
						// Filter, OrderBy and Reverse afterwards.
						_filteredVitalwerteList = new CollectionView<VWAdapter>(VitalwerteList);
					}
					return _filteredVitalwerteList;
				}
			}
		}

		public CollectionView<VWAdapter> PulsVitalwerteList
		{
			get
			{
				lock (_pulsVitalwerteList_lock)
				{
					if (object.ReferenceEquals(_pulsVitalwerteList, null))
					{
						// Built with a HasPuls predicate and MessungDatum as the sort key;
						// UpdateFilter narrows it further by the search text while pulse is on.
						_pulsVitalwerteList = new CollectionView<VWAdapter>
							(VitalwerteList,
							x => x.Item.HasPuls,
							x => x.Item.BO.MessungDatum,
							true);
					}
					return _pulsVitalwerteList;
				}
			}
		}

		public CollectionView<VWAdapter> TemperaturVitalwerteList
		{
			get
			{
				lock (_temperaturVitalwerteList_lock)
				{
					if (object.ReferenceEquals(_temperaturVitalwerteList, null))
					{
						// Built with a HasTemperatur predicate over the master list.
						_temperaturVitalwerteList = new CollectionView<VWAdapter>
							(VitalwerteList,
							x => x.Item.HasTemperatur,
							x => x.Item.BO.MessungDatum,
							true);
					}
					return _temperaturVitalwerteList;
				}
			}
		}

		public CollectionView<VWAdapter> BlutDruckVitalwerteList
		{
			get
			{
				lock (_blutDruckVitalwerteList_lock)
				{
					if (object.ReferenceEquals(_blutDruckVitalwerteList, null))
					{
						// Contains entries with any blood-pressure data; the axis getters read
						// systolic and diastolic values from it separately.
						_blutDruckVitalwerteList = new CollectionView<VWAdapter>
							(VitalwerteList,
							x => x.Item.HasBlutdruck,
							x => x.Item.BO.MessungDatum,
							true);
					}
					return _blutDruckVitalwerteList;
				}
			}
		}

		public CollectionView<VWAdapter> BlutZuckerVitalwerteList
		{
			get
			{
				lock (_blutZuckerVitalwerteList_lock)
				{
					if (object.ReferenceEquals(_blutZuckerVitalwerteList, null))
					{
						// Built with a HasBlutzucker predicate over the master list.
						_blutZuckerVitalwerteList = new CollectionView<VWAdapter>
							(VitalwerteList,
							x => x.Item.HasBlutzucker,
							x => x.Item.BO.MessungDatum,
							true);
					}
					return _blutZuckerVitalwerteList;
				}
			}
		}

		public CollectionView<VWAdapter> GewichtVitalwerteList
		{
			get
			{
				lock (_gewichtVitalwerteList_lock)
				{
					if (object.ReferenceEquals(_gewichtVitalwerteList, null))
					{
						// Built with a HasGewicht predicate; the rate check in RefreshWarnings
						// searches the master list, not this view.
						_gewichtVitalwerteList = new CollectionView<VWAdapter>
							(VitalwerteList,
							x => x.Item.HasGewicht,
							x => x.Item.BO.MessungDatum,
							true);
					}
					return _gewichtVitalwerteList;
				}
			}
		}

		public CollectionView<VWAdapter> BMIVitalwerteList
		{
			get
			{
				lock (_bmiVitalwerteList_lock)
				{
					if (object.ReferenceEquals(_bmiVitalwerteList, null))
					{
						// Predicate on the adapter's HasBMI, so only entries paired with a height
						// or weight in LoadVitalwerteList appear.
						_bmiVitalwerteList = new CollectionView<VWAdapter>
							(VitalwerteList,
							x => x.HasBMI,
							x => x.Item.BO.MessungDatum,
							true);
					}
					return _bmiVitalwerteList;
				}
			}
		}

		public CollectionView<VWAdapter> GrosseVitalwerteList
		{
			get
			{
				lock (_grosseVitalwerteList_lock)
				{
					if (object.ReferenceEquals(_grosseVitalwerteList, null))
					{
						// Built with a HasGrosse predicate over the master list.
						_grosseVitalwerteList = new CollectionView<VWAdapter>
							(VitalwerteList,
							x => x.Item.HasGrosse,
							x => x.Item.BO.MessungDatum,
							true);
					}
					return _grosseVitalwerteList;
				}
			}
		}

		public CollectionView<VWAdapter> AtemfreqVitalwerteList
		{
			get
			{
				lock (_atemfreqVitalwerteList_lock)
				{
					if (object.ReferenceEquals(_atemfreqVitalwerteList, null))
					{
						// Built with a HasAtem predicate over the master list.
						_atemfreqVitalwerteList = new CollectionView<VWAdapter>
							(VitalwerteList,
							x => x.Item.HasAtem,
							x => x.Item.BO.MessungDatum,
							true);
					}
					return _atemfreqVitalwerteList;
				}
			}
		}

		public CollectionView<VWAdapter> O2VitalwerteList
		{
			get
			{
				lock (_o2VitalwerteList_lock)
				{
					if (object.ReferenceEquals(_o2VitalwerteList, null))
					{
						// Built with a HasO2 predicate over the master list.
						_o2VitalwerteList = new CollectionView<VWAdapter>
							(VitalwerteList,
							x => x.Item.HasO2,
							x => x.Item.BO.MessungDatum,
							true);
					}
					return _o2VitalwerteList;
				}
			}
		}

		public CollectionView<VWAdapter> KniehoheVitalwerteList
		{
			get
			{
				lock (_kniehoheVitalwerteList_lock)
				{
					if (object.ReferenceEquals(_kniehoheVitalwerteList, null))
					{
						// Built with a HasKniehohe predicate over the master list.
						_kniehoheVitalwerteList = new CollectionView<VWAdapter>
							(VitalwerteList,
							x => x.Item.HasKniehohe,
							x => x.Item.BO.MessungDatum,
							true);
					}
					return _kniehoheVitalwerteList;
				}
			}
		}

		public CollectionView<VWAdapter> QuickwertVitalwerteList
		{
			get
			{
				lock (_quickwertVitalwerteList_lock)
				{
					if (object.ReferenceEquals(_quickwertVitalwerteList, null))
					{
						// Built with a HasQuickwert predicate over the master list.
						_quickwertVitalwerteList = new CollectionView<VWAdapter>
							(VitalwerteList,
							x => x.Item.HasQuickwert,
							x => x.Item.BO.MessungDatum,
							true);
					}
					return _quickwertVitalwerteList;
				}
			}
		}

		public CollectionView<VWAdapter> CustomVitalwerteList
		{
			get
			{
				lock (_customVitalwerteList_lock)
				{
					if (object.ReferenceEquals(_customVitalwerteList, null))
					{
						// Built with a HasCustomwert predicate over the master list.
						_customVitalwerteList = new CollectionView<VWAdapter>
							(VitalwerteList,
							x => x.Item.HasCustomwert,
							x => x.Item.BO.MessungDatum,
							true);
					}
					return _customVitalwerteList;
				}
			}
		}

		public VWAdapter CurrentVW
		{
			get
			{
				return _currentVW;
			}

			set
			{
				// Compares by reference, so assigning the same adapter raises no notification.
				if (value == CurrentVW)
				{
					return;
				}

				_currentVW = value; OnPropertyChanged(nameof(CurrentVW));
			}
		}

		//
		// Graph handling
		//

		public DateTime TimeRangeMin
		{
			get
			{
				// Takes the earliest local MessungDatum among entries passing the main filter,
				// minus one day of padding. Entries without MessungDatum are skipped; with none
				// left, the result is midnight yesterday. For example, an earliest reading at
				// 14:00 on some day gives 14:00 on the day before.
				DateTime? min = null;
				foreach (var vw in FilteredVitalwerteList.Where(x => x.Item.BO.MessungDatum != null))
				{
					var dt = vw.Item.BO.MessungDatum.Value.LocalDateTime;
					if (min == null) min = dt; if (min > dt) min = dt;
				}

				if (min == null)
				{
					min = DateTime.Now.Date;
				}
				return min.Value.AddDays(-1);
			}
		}

		public DateTime TimeRangeMax
		{
			get
			{
				// Mirror of TimeRangeMin: the latest local MessungDatum plus one day, or midnight
				// tomorrow when no entry has a MessungDatum.
				DateTime? max = null;
				foreach (var vw in FilteredVitalwerteList.Where(x => x.Item.BO.MessungDatum != null))
				{
					var dt = vw.Item.BO.MessungDatum.Value.LocalDateTime;
					if (max == null) max = dt; if (max < dt) max = dt;
				}

				if (max == null)
				{
					max = DateTime.Now.Date;
				}
				return max.Value.AddDays(1);
			}
		}

		/// <summary>
		/// Returns (lower, upper) as (min × 0.95, max × 1.1) of the values, or of the defaults when
		/// there are no values. Example: pulses from 60 to 90 give 57 and 99, and no pulses give 38
		/// and 220 from the 40 and 200 defaults.
		/// </summary>
		private Tuple<decimal, decimal> CalculateGraphRange(IEnumerable<decimal> values, decimal defaultminvalue, decimal defaultmaxvalue)
		{
			decimal vmin, vmax;
			if (values.Any()) { vmax = values.Max(); vmin = values.Min(); }
			else {vmax = defaultmaxvalue; vmin = defaultminvalue; }
			decimal d11 = vmax * (decimal)1.1;
			decimal d12 = vmin * (decimal)0.95;

			return new Tuple<decimal, decimal>(d12, d11);
		}

		//
		// Pulse
		//
		public bool PulsOn
		{
			get
			{
				return _pulsOn;
			}

			set
			{
				// Unchanged values return before the guard, so they raise no notification and
				// trigger no refilter.
				if (value == PulsOn) return;
				// Refuses the change while every other type is off, which keeps at least one type
				// visible. For example, with only pulse on, setting PulsOn to false is ignored.
				if (!(TemperaturOn || BlutDruckOn || BlutZuckerOn || GewichtOn || BMIOn || GrosseOn || AtemfreqOn || O2On || KniehoheOn || QuickwertOn || CustomOn)) return;

				_pulsOn = value; OnPropertyChanged(nameof(PulsOn));
				// Only the pulse scope is refreshed: the main filter, every adapter's Show flags
				// and, while pulse is on, the pulse view.
				UpdateFilter(ChangedScope.TypePuls);
			}
		}

		public decimal PulsMax
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 200; }

				// Only positive pulses count, so zero readings do not pull the axis down; this
				// getter returns the upper bound, max × 1.1.
				return this.CalculateGraphRange(this.PulsVitalwerteList.Where(x => x.Item.BO.Puls.Value > 0).Select(x => (decimal)x.Item.BO.Puls.Value), 40, 200).Item2;
			}
		}

		public decimal PulsMin
		{ 
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 40; }

				// Same range computation as PulsMax, returning the lower bound, min × 0.95.
				return this.CalculateGraphRange(this.PulsVitalwerteList.Where(x => x.Item.BO.Puls.Value > 0).Select(x => (decimal)x.Item.BO.Puls.Value), 40, 200).Item1;
			}
		}

		public double PulsRangeWidth
		{
			get {
				// Resident bounds are used only when both are set, then account bounds when both
				// are set, otherwise 0. Example: a resident range of 50 to 100 gives a width of
				// 50, with PulsRangeMin at 50.
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.PulsMin.HasValue
					&& this._bewohneroptions.BO.PulsMax.HasValue)
				{
					return this._bewohneroptions.BO.PulsMax.Value - this._bewohneroptions.BO.PulsMin.Value;
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_PulsMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_PulsMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_PulsMax.Value - DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_PulsMin.Value;
				}
				return 0.0;
			}
		}

		public double PulsRangeMin
		{
			get
			{
				// Uses the same precedence as PulsRangeWidth, so the band start and width always
				// come from the same source.
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.PulsMin.HasValue
					&& this._bewohneroptions.BO.PulsMax.HasValue)
				{
					return this._bewohneroptions.BO.PulsMin.Value;
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_PulsMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_PulsMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_PulsMin.Value;
				}
				return 0.0;
			}
		}

		//
		// Temperatur
		//
		public bool TemperaturOn
		{
			get
			{
				return _temperaturOn;
			}

			set
			{
				if (value == TemperaturOn) return;
				if (!(PulsOn || BlutDruckOn || BlutZuckerOn || GewichtOn || BMIOn || GrosseOn || AtemfreqOn || O2On || KniehoheOn || QuickwertOn || CustomOn)) return;

				_temperaturOn = value; OnPropertyChanged(nameof(TemperaturOn));
				UpdateFilter(ChangedScope.TypeTemp);
			}
		}

		public decimal TemperaturMax
		{
			get
			{
				// With no positive temperatures, the defaults of 33 and 45 give an axis from 31.35
				// to 49.5.
				decimal defmax = 45;
				if (DORRIVIKApplicationSource.IsDesignMode) { return defmax; }

				return this.CalculateGraphRange(this.TemperaturVitalwerteList.Where(x => x.Item.BO.Temperatur.Value > 0).Select(x => x.Item.BO.Temperatur.Value), 33, defmax).Item2;
			}
		}

		public decimal TemperaturMin
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 33; }

				return this.CalculateGraphRange(this.TemperaturVitalwerteList.Where(x => x.Item.BO.Temperatur.Value > 0).Select(x => x.Item.BO.Temperatur.Value), 33, 45).Item1;
			}
		}

		public double TemperaturRangeWidth
		{
			get
			{
				// The decimal difference is cast to double for the band width; the source
				// precedence matches TemperaturRangeMin.
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.TemperaturMin.HasValue
					&& this._bewohneroptions.BO.TemperaturMax.HasValue)
				{
					return (double)(this._bewohneroptions.BO.TemperaturMax.Value - this._bewohneroptions.BO.TemperaturMin.Value);
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_TemperaturMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_TemperaturMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_TemperaturMax.Value - DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_TemperaturMin.Value;
				}
				return 0.0;
			}
		}

		public double TemperaturRangeMin
		{
			get
			{
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.TemperaturMin.HasValue
					&& this._bewohneroptions.BO.TemperaturMax.HasValue)
				{
					return (double)this._bewohneroptions.BO.TemperaturMin.Value;
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_TemperaturMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_TemperaturMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_TemperaturMin.Value;
				}
				return 0.0;
			}
		}

		//
		// Blutdruck
		//
		public bool BlutDruckOn
		{
			get
			{
				return _blutDruckOn;
			}

			set
			{
				if (value == BlutDruckOn) return;
				// Same guard as the other type flags: the change is ignored while all other types
				// are off.
				if (!(PulsOn || TemperaturOn || BlutZuckerOn || GewichtOn || BMIOn || GrosseOn || AtemfreqOn || O2On || KniehoheOn || QuickwertOn || CustomOn)) return;

				_blutDruckOn = value; OnPropertyChanged(nameof(BlutDruckOn));
				UpdateFilter(ChangedScope.TypeBD);
			}
		}

		public decimal BlutDruckMax
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 200; }

				// The upper bound comes from systolic values, while BlutDruckMin takes diastolic
				// values, so one axis spans both series. For example, systolic up to 140 and
				// diastolic down to 70 give 154 and 66.5.
				return this.CalculateGraphRange(BlutDruckVitalwerteList.Where(x => x.Item.BO.BlutdruckSys.Value > 0).Select(x => (decimal)x.Item.BO.BlutdruckSys.Value), 40, 200).Item2;
			}
		}

		public decimal BlutDruckMin
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 40; }

				return this.CalculateGraphRange(BlutDruckVitalwerteList.Where(x => x.Item.BO.BlutdruckDia.Value > 0).Select(x => (decimal)x.Item.BO.BlutdruckDia.Value), 40, 200).Item1;
			}
		}

		public double BlutDruckSysRangeWidth
		{
			get
			{
				// Systolic band; the diastolic band below uses its own bounds with the same
				// resident-then-account precedence.
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.BlutdruckSysMin.HasValue
					&& this._bewohneroptions.BO.BlutdruckSysMax.HasValue)
				{
					return (double)(this._bewohneroptions.BO.BlutdruckSysMax.Value - this._bewohneroptions.BO.BlutdruckSysMin.Value);
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutdruckSysMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutdruckSysMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutdruckSysMax.Value - DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutdruckSysMin.Value;
				}
				return 0.0;
			}
		}

		public double BlutDruckSysRangeMin
		{
			get
			{
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.BlutdruckSysMin.HasValue
					&& this._bewohneroptions.BO.BlutdruckSysMax.HasValue)
				{
					return (double)this._bewohneroptions.BO.BlutdruckSysMin.Value;
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutdruckSysMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutdruckSysMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutdruckSysMin.Value;
				}
				return 0.0;
			}
		}

		public double BlutDruckDiaRangeWidth
		{
			get
			{
				// Diastolic band width from BlutdruckDiaMin and BlutdruckDiaMax, falling back to
				// the account values, and 0 when neither pair is complete.
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.BlutdruckDiaMin.HasValue
					&& this._bewohneroptions.BO.BlutdruckDiaMax.HasValue)
				{
					return (double)(this._bewohneroptions.BO.BlutdruckDiaMax.Value - this._bewohneroptions.BO.BlutdruckDiaMin.Value);
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutdruckDiaMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutdruckDiaMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutdruckDiaMax.Value - DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutdruckDiaMin.Value;
				}
				return 0.0;
			}
		}

		public double BlutDruckDiaRangeMin
		{
			get
			{
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.BlutdruckDiaMin.HasValue
					&& this._bewohneroptions.BO.BlutdruckDiaMax.HasValue)
				{
					return (double)this._bewohneroptions.BO.BlutdruckDiaMin.Value;
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutdruckDiaMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutdruckDiaMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutdruckDiaMin.Value;
				}
				return 0.0;
			}
		}

		//
		// Blutzucker
		//
		public bool BlutZuckerOn
		{
			get
			{
				return _blutZuckerOn;
			}

			set
			{
				if (value == BlutZuckerOn) return;
				if (!(PulsOn || TemperaturOn || BlutDruckOn || GewichtOn || BMIOn || GrosseOn || AtemfreqOn || O2On || KniehoheOn || QuickwertOn || CustomOn)) return;

				_blutZuckerOn = value; OnPropertyChanged(nameof(BlutZuckerOn));
				UpdateFilter(ChangedScope.TypeBZ);
			}
		}

		public decimal BlutZuckerMax
		{
			get
			{
				decimal defmax = 30;
				if (DORRIVIKApplicationSource.IsDesignMode) { return defmax; }

				// With no positive readings, the defaults of 3 and 30 give an axis from 2.85 to
				// 33.
				return this.CalculateGraphRange(BlutZuckerVitalwerteList.Where(x => x.Item.BO.Blutzucker.Value > 0).Select(x => x.Item.BO.Blutzucker.Value), 3, defmax).Item2;
			}
		}

		public decimal BlutZuckerMin
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 3; }

				return this.CalculateGraphRange(BlutZuckerVitalwerteList.Where(x => x.Item.BO.Blutzucker.Value > 0).Select(x => x.Item.BO.Blutzucker.Value), 3, 30).Item1;
			}
		}

		public double BlutZuckerRangeWidth
		{
			get {
				// Resident blood-sugar bounds when both are set, then account bounds, else 0.
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.BlutzuckerMin.HasValue
					&& this._bewohneroptions.BO.BlutzuckerMax.HasValue)
				{
					return (double)(this._bewohneroptions.BO.BlutzuckerMax.Value - this._bewohneroptions.BO.BlutzuckerMin.Value);
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutzuckerMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutzuckerMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutzuckerMax.Value - DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutzuckerMin.Value;
				}
				return 0.0;
			}
		}

		public double BlutZuckerRangeMin
		{
			get {
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.BlutzuckerMin.HasValue
					&& this._bewohneroptions.BO.BlutzuckerMax.HasValue)
				{
					return (double)this._bewohneroptions.BO.BlutzuckerMin.Value;
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutzuckerMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutzuckerMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BlutzuckerMin.Value;
				} 
				return 0.0;
			}
		}

		//
		// Gewicht
		//
		public bool GewichtOn
		{
			get
			{
				return _gewichtOn;
			}

			set
			{
				if (value == GewichtOn) return;
				if (!(PulsOn || TemperaturOn || BlutDruckOn || BlutZuckerOn || BMIOn || GrosseOn || AtemfreqOn || O2On || KniehoheOn || QuickwertOn || CustomOn)) return;

				_gewichtOn = value; OnPropertyChanged(nameof(GewichtOn));
				UpdateFilter(ChangedScope.TypeGewicht);
			}
		}

		public decimal GewichtMax
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 200; }

				// With no positive weights, the axis spans 28.5 to 220 from the 30 and 200
				// defaults.
				return this.CalculateGraphRange(GewichtVitalwerteList.Where(x => x.Item.BO.Gewicht.Value > 0).Select(x => x.Item.BO.Gewicht.Value), 30, 200).Item2;
			}
		}

		public decimal GewichtMin
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 30; }

				return this.CalculateGraphRange(GewichtVitalwerteList.Where(x => x.Item.BO.Gewicht.Value > 0).Select(x => x.Item.BO.Gewicht.Value), 30, 200).Item1;
			}
		}

		public double GewichtRangeWidth
		{
			get
			{
				// The same GewichtMin and GewichtMax options also drive the bound check in
				// RefreshWarnings when the weekly check is off.
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.GewichtMin.HasValue
					&& this._bewohneroptions.BO.GewichtMax.HasValue)
				{
					return (double)(this._bewohneroptions.BO.GewichtMax.Value - this._bewohneroptions.BO.GewichtMin.Value);
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GewichtMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GewichtMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GewichtMax.Value - DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GewichtMin.Value;
				}
				return 0.0;
			}
		}

		public double GewichtRangeMin
		{
			get
			{
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.GewichtMin.HasValue
					&& this._bewohneroptions.BO.GewichtMax.HasValue)
				{
					return (double)this._bewohneroptions.BO.GewichtMin.Value;
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GewichtMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GewichtMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GewichtMin.Value;
				}
				return 0.0;
			}
		}

		//
		// BMI
		//
		public bool BMIOn
		{
			get
			{
				return _bmiOn;
			}

			set
			{
				if (value == BMIOn) return;
				if (!(PulsOn || TemperaturOn || BlutDruckOn || BlutZuckerOn || GewichtOn || GrosseOn || AtemfreqOn || O2On || KniehoheOn || QuickwertOn || CustomOn)) return;

				_bmiOn = value; OnPropertyChanged(nameof(BMIOn));
				UpdateFilter(ChangedScope.TypeBMI);
			}
		}

		public decimal BMIMax
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 100.0m; }

				// Uses the adapter's computed BMI, not a stored value; the defaults of 20 and 100
				// give 19 and 110 for an empty series.
				return this.CalculateGraphRange(BMIVitalwerteList.Where(x => x.BMI.Value > 0).Select(x => x.BMI.Value), 20, 100).Item2;
			}
		}

		public decimal BMIMin
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 200 / 10; }

				return this.CalculateGraphRange(BMIVitalwerteList.Where(x => x.BMI.Value > 0).Select(x => x.BMI.Value), 20, 100).Item1;
			}
		}

		public double BMIRangeWidth
		{
			get {
				// Resident bounds come first. Without both of them, the man or woman account
				// bounds are chosen by _mann, mirroring the BMI warning check.
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.BMIMin.HasValue
					&& this._bewohneroptions.BO.BMIMax.HasValue)
				{
					return (double)(this._bewohneroptions.BO.BMIMax.Value - this._bewohneroptions.BO.BMIMin.Value);
				}
				if (_mann)
				{
					if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BMIManMin.HasValue
						&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BMIManMax.HasValue)
					{
						return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BMIManMax.Value - DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BMIManMin.Value;
					}
				} else
				{
					if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BMIWomanMin.HasValue
						&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BMIWomanMax.HasValue)
					{
						return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BMIWomanMax.Value - DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BMIWomanMin.Value;
					}
				}
				return 0.0;
			}
		}

		public double BMIRangeMin
		{
			get {
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.BMIMin.HasValue
					&& this._bewohneroptions.BO.BMIMax.HasValue)
				{
					return (double)this._bewohneroptions.BO.BMIMin.Value;
				}
				// Same _mann choice as BMIRangeWidth, so the band start and width match.
				if (_mann)
				{
					if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BMIManMin.HasValue
						&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BMIManMax.HasValue)
					{
						return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BMIManMin.Value;
					}
				} else
				{
					if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BMIWomanMin.HasValue
						&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BMIWomanMax.HasValue)
					{
						return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_BMIWomanMin.Value;
					}
				}
				return 0.0;
			}
		}

		//
		// Größe
		//
		public bool GrosseOn
		{
			get
			{
				return _grosseOn;
			}

			set
			{
				if (value == GrosseOn) return;
				if (!(PulsOn || TemperaturOn || BlutDruckOn || BlutZuckerOn || GewichtOn || BMIOn || AtemfreqOn || O2On || KniehoheOn || QuickwertOn || CustomOn)) return;

				_grosseOn = value; OnPropertyChanged(nameof(GrosseOn));
				UpdateFilter(ChangedScope.TypeGrosse);
			}
		}

		public decimal GrosseMax
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 2.5m; }

				// The defaults of 1.0 and 2.5 give an axis from 0.95 to 2.75 when no heights
				// exist.
				return this.CalculateGraphRange(GrosseVitalwerteList.Where(x => x.Item.BO.Grosse.Value > 0).Select(x => x.Item.BO.Grosse.Value), 1.0m, 2.5m).Item2;
			}
		}

		public decimal GrosseMin
		{
			get
			{
				decimal defmin = 1.0m;
				if (DORRIVIKApplicationSource.IsDesignMode) { return defmin; }

				return this.CalculateGraphRange(GrosseVitalwerteList.Where(x => x.Item.BO.Grosse.Value > 0).Select(x => x.Item.BO.Grosse.Value), 1.0m, 2.5m).Item1;
			}
		}

		public double GrosseRangeWidth
		{
			get {
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.GrosseMin.HasValue
					&& this._bewohneroptions.BO.GrosseMax.HasValue)
				{
					return (double)(this._bewohneroptions.BO.GrosseMax.Value - this._bewohneroptions.BO.GrosseMin.Value);
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GrosseMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GrosseMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GrosseMax.Value - DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GrosseMin.Value;
				}
				return 0.0;
			}
		}

		public double GrosseRangeMin
		{
			get
			{
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.GrosseMin.HasValue
					&& this._bewohneroptions.BO.GrosseMax.HasValue)
				{
					return (double)this._bewohneroptions.BO.GrosseMin.Value;
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GrosseMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GrosseMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_GrosseMin.Value;
				}
				return 0.0;
			}
		}

		//
		// Atemfrequenz
		//
		public bool AtemfreqOn
		{
			get
			{
				return _atemfreqOn;
			}

			set
			{
				if (value == AtemfreqOn) return;
				if (!(PulsOn || TemperaturOn || BlutDruckOn || BlutZuckerOn || GewichtOn || BMIOn || GrosseOn || O2On || KniehoheOn || QuickwertOn || CustomOn)) return;

				_atemfreqOn = value; OnPropertyChanged(nameof(AtemfreqOn));
				UpdateFilter(ChangedScope.TypeAtem);
			}
		}

		public decimal AtemfreqMax
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 180; }

				// Respiration values are cast to decimal for the shared range computation; an
				// empty series spans 28.5 to 198.
				return this.CalculateGraphRange(AtemfreqVitalwerteList.Where(x => x.Item.BO.AtemFreq.Value > 0).Select(x => (decimal)x.Item.BO.AtemFreq.Value), 30, 180).Item2;
			}
		}

		public decimal AtemfreqMin
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 180; }

				return this.CalculateGraphRange(AtemfreqVitalwerteList.Where(x => x.Item.BO.AtemFreq.Value > 0).Select(x => (decimal)x.Item.BO.AtemFreq.Value), 30, 180).Item1;
			}
		}

		public double AtemfreqRangeWidth
		{
			get
			{
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.AtemFreqMin.HasValue
					&& this._bewohneroptions.BO.AtemFreqMax.HasValue)
				{
					// The int difference of the resident bounds is widened to double.
					return this._bewohneroptions.BO.AtemFreqMax.Value - this._bewohneroptions.BO.AtemFreqMin.Value;
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_AtemfreqMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_AtemfreqMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_AtemfreqMax.Value - DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_AtemfreqMin.Value;
				}
				return 0.0;
			}
		}

		public double AtemfreqRangeMin
		{
			get
			{
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.AtemFreqMin.HasValue
					&& this._bewohneroptions.BO.AtemFreqMax.HasValue)
				{
					return this._bewohneroptions.BO.AtemFreqMin.Value;
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_AtemfreqMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_AtemfreqMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_AtemfreqMin.Value;
				}
				return 0.0;
			}
		}

		//
		// Sauerstoff
		//
		public bool O2On
		{
			get
			{
				return _o2On;
			}

			set
			{
				if (value == O2On) return;
				if (!(PulsOn || TemperaturOn || BlutDruckOn || BlutZuckerOn || GewichtOn || BMIOn || GrosseOn || AtemfreqOn || KniehoheOn || QuickwertOn || CustomOn)) return;

				_o2On = value; OnPropertyChanged(nameof(O2On));
				UpdateFilter(ChangedScope.TypeO2);
			}
		}

		public decimal O2Max
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 100; }

				// A lower default of 0 stays 0 after scaling, so an empty series draws from 0 to
				// 110.
				return this.CalculateGraphRange(O2VitalwerteList.Where(x => x.Item.BO.O2.Value > 0).Select(x => x.Item.BO.O2.Value), 00, 100).Item2;
			}
		}

		public decimal O2Min
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 00; }

				return this.CalculateGraphRange(O2VitalwerteList.Where(x => x.Item.BO.O2.Value > 0).Select(x => x.Item.BO.O2.Value), 00, 100).Item1;
			}
		}

		public double O2RangeWidth
		{
			get {
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.O2Min.HasValue
					&& this._bewohneroptions.BO.O2Max.HasValue)
				{
					return (double)(this._bewohneroptions.BO.O2Max.Value - this._bewohneroptions.BO.O2Min.Value);
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_O2Min.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_O2Max.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_O2Max.Value - DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_O2Min.Value;
				}
				return 0.0;
			}
		}

		public double O2RangeMin
		{
			get {
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.O2Min.HasValue
					&& this._bewohneroptions.BO.O2Max.HasValue)
				{
					return (double)this._bewohneroptions.BO.O2Min.Value;
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_O2Min.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_O2Max.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_O2Min.Value;
				}
				return 0.0;
			}
		}

		//
		// Kniehöhe
		//
		public bool KniehoheOn
		{
			get
			{
				return _kniehoheOn;
			}

			set
			{
				if (value == KniehoheOn) return;
				if (!(PulsOn || TemperaturOn || BlutDruckOn || BlutZuckerOn || GewichtOn || BMIOn || GrosseOn || AtemfreqOn || O2On || QuickwertOn || CustomOn)) return;

				_kniehoheOn = value; OnPropertyChanged(nameof(KniehoheOn));
				UpdateFilter(ChangedScope.TypeKnie);
			}
		}

		public decimal KniehoheMax
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 100; }

				// The defaults of 30 and 100 give 28.5 and 110 for an empty series.
				return this.CalculateGraphRange(KniehoheVitalwerteList.Where(x => x.Item.BO.Kniehohe.Value > 0).Select(x => x.Item.BO.Kniehohe.Value), 30, 100).Item2;
			}
		}

		public decimal KniehoheMin
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 30; }

				return this.CalculateGraphRange(KniehoheVitalwerteList.Where(x => x.Item.BO.Kniehohe.Value > 0).Select(x => x.Item.BO.Kniehohe.Value), 30, 100).Item1;
			}
		}

		public double KniehoheRangeWidth
		{
			get
			{
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.KniehoheMin.HasValue
					&& this._bewohneroptions.BO.KniehoheMax.HasValue)
				{
					return (double)(this._bewohneroptions.BO.KniehoheMax.Value - this._bewohneroptions.BO.KniehoheMin.Value);
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_KniehoheMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_KniehoheMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_KniehoheMax.Value - DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_KniehoheMin.Value;
				}
				return 0.0;
			}
		}

		public double KniehoheRangeMin
		{
			get
			{
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.KniehoheMin.HasValue
					&& this._bewohneroptions.BO.KniehoheMax.HasValue)
				{
					return (double)this._bewohneroptions.BO.KniehoheMin.Value;
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_KniehoheMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_KniehoheMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_KniehoheMin.Value;
				}
				return 0.0;
			}
		}

		//
		// QuickWert
		//
		public bool QuickwertOn
		{
			get
			{
				return _quickwertOn;
			}

			set
			{
				if (value == QuickwertOn) return;
				if (!(PulsOn || TemperaturOn || BlutDruckOn || BlutZuckerOn || GewichtOn || BMIOn || GrosseOn || AtemfreqOn || O2On || KniehoheOn || CustomOn)) return;

				_quickwertOn = value; OnPropertyChanged(nameof(QuickwertOn));
				UpdateFilter(ChangedScope.TypeQW);
			}
		}

		public decimal QuickwertMax
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 100; }

				// As with oxygen, an empty series spans 0 to 110.
				return this.CalculateGraphRange(QuickwertVitalwerteList.Where(x => x.Item.BO.Quickwert.Value > 0).Select(x => x.Item.BO.Quickwert.Value), 00, 100).Item2;
			}
		}

		public decimal QuickwertMin
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 00; }

				return this.CalculateGraphRange(QuickwertVitalwerteList.Where(x => x.Item.BO.Quickwert.Value > 0).Select(x => x.Item.BO.Quickwert.Value), 00, 100).Item1;
			}
		}

		public double QuickwertRangeWidth
		{
			get
			{
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.QuickwertMin.HasValue
					&& this._bewohneroptions.BO.QuickwertMax.HasValue)
				{
					return (double)(this._bewohneroptions.BO.QuickwertMax.Value - this._bewohneroptions.BO.QuickwertMin.Value);
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_QuickwertMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_QuickwertMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_QuickwertMax.Value - DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_QuickwertMin.Value;
				}
				return 0.0;
			}
		}

		public double QuickwertRangeMin
		{
			get
			{
				if (this._bewohneroptions != null
					&& this._bewohneroptions.BO.QuickwertMin.HasValue
					&& this._bewohneroptions.BO.QuickwertMax.HasValue)
				{
					return (double)this._bewohneroptions.BO.QuickwertMin.Value;
				}
				if (DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_QuickwertMin.HasValue
					&& DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_QuickwertMax.HasValue)
				{
					return DORRIVIKApplicationSource.Application.CurrentAccountSettings.VW_QuickwertMin.Value;
				}
				return 0.0;
			}
		}

		//
		// Custom
		//
		public bool CustomOn
		{
			get
			{
				return _customOn;
			}

			set
			{
				if (value == CustomOn) return;
				if (!(PulsOn || TemperaturOn || BlutDruckOn || BlutZuckerOn || GewichtOn || BMIOn || GrosseOn || AtemfreqOn || O2On || KniehoheOn || QuickwertOn)) return;

				_customOn = value; OnPropertyChanged(nameof(CustomOn));
				UpdateFilter(ChangedScope.TypeCustom);
			}
		}

		public decimal CustomMax
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 1000; }

				// An empty series spans 0 to 1100.
				return this.CalculateGraphRange(CustomVitalwerteList.Where(x => x.Item.BO.Customwert.Value > 0).Select(x => x.Item.BO.Customwert.Value), 00, 1000).Item2;
			}
		}

		public decimal CustomMin
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode) { return 1000; }

				return this.CalculateGraphRange(CustomVitalwerteList.Where(x => x.Item.BO.Customwert.Value > 0).Select(x => x.Item.BO.Customwert.Value), 00, 1000).Item1;
			}
		}

		public string FullTextSearch
		{
			get
			{
				return this._fullTextSearch;
			}

			set
			{
				// Equal text is ignored, so typing the same value again does not refilter.
				if (string.Equals(value, this.FullTextSearch)) { return; }
				if (this.Status == EnumViewLogicState.Loading) { return; } // Disable changes of the field while loading

				this._fullTextSearch = value;
				this.OnPropertyChanged(nameof(this.FullTextSearch));
				// The Fulltext scope reassigns only the main view's filter; the per-type views
				// keep the filter they received at their last type refresh.
				this.UpdateFilter(ChangedScope.Fulltext);
			}
		}

		//
		// Changed Scopes
		//
		[Flags]
		private enum ChangedScope
		{
			/// <summary>
			/// The flags must stay distinct powers of two because UpdateFilter tests them bit by
			/// bit; a scope is in TypeAny when it holds any of its bits. TypeAny holds every type
			/// without Fulltext, and All adds Fulltext.
			/// </summary>
			Fulltext = 0x01,
			TypePuls = 0x02,
			TypeBD = 0x04,
			TypeTemp = 0x08,
			TypeBZ = 0x10,
			TypeGewicht = 0x20,
			TypeBMI = 0x40,
			TypeGrosse = 0x80,
			TypeAtem = 0x100,
			TypeO2 = 0x200,
			TypeKnie = 0x400,
			TypeQW = 0x800,
			TypeCustom = 0x1000,
			TypeAny = TypePuls | TypeBD | TypeTemp | TypeBZ | TypeGewicht | TypeBMI | TypeGrosse | TypeAtem | TypeO2 | TypeKnie | TypeQW | TypeCustom,
			/// <summary>
			/// Passed by loading and refreshing to rebuild the main filter, the Show flags and
			/// every per-type view that is switched on.
			/// </summary>
			All = Fulltext | TypePuls | TypeBD | TypeTemp | TypeBZ | TypeGewicht | TypeBMI | TypeGrosse | TypeAtem | TypeO2 | TypeKnie | TypeQW | TypeCustom,
		}

		/// <summary>
		/// Rebuilds the filters for the parts named by scope, and gives the main view its ordering
		/// the first time it has none.
		/// </summary>
		private void UpdateFilter(ChangedScope scope)
		{
			Predicate<VWAdapter> fulltextcond;
			// Lowercased copy captured by every predicate below; a later change to FullTextSearch
			// takes effect only through another UpdateFilter call.
			var fulltextsearch = this.FullTextSearch?.ToLower();
			if (String.IsNullOrEmpty(this.FullTextSearch))
			{
				// An empty search accepts every entry.
				fulltextcond = (b) => { return true; };
			}
			else
			{
				// Case-insensitive substring match against each display text, including the
				// adapter's BMIText; the first hit accepts the entry. For example, the search "7"
				// matches an entry whose weight text contains a 7.
				fulltextcond = (b) =>
				{
					if (!String.IsNullOrEmpty(b.Item.PulsText) && b.Item.PulsText.ToLower().Contains(fulltextsearch)) { return true; }
					if (!String.IsNullOrEmpty(b.Item.TemperaturText) && b.Item.TemperaturText.ToLower().Contains(fulltextsearch)) { return true; }
					if (!String.IsNullOrEmpty(b.Item.BlutdruckText) && b.Item.BlutdruckText.ToLower().Contains(fulltextsearch)) { return true; }
					if (!String.IsNullOrEmpty(b.Item.BlutzuckerText) && b.Item.BlutzuckerText.ToLower().Contains(fulltextsearch)) { return true; }
					if (!String.IsNullOrEmpty(b.Item.GewichtText) && b.Item.GewichtText.ToLower().Contains(fulltextsearch)) { return true; }
					if (!String.IsNullOrEmpty(b.BMIText) && b.BMIText.ToLower().Contains(fulltextsearch)) { return true; }
					if (!String.IsNullOrEmpty(b.Item.GrosseText) && b.Item.GrosseText.ToLower().Contains(fulltextsearch)) { return true; }
					if (!String.IsNullOrEmpty(b.Item.AtemText) && b.Item.AtemText.ToLower().Contains(fulltextsearch)) { return true; }
					if (!String.IsNullOrEmpty(b.Item.O2Text) && b.Item.O2Text.ToLower().Contains(fulltextsearch)) { return true; }
					if (!String.IsNullOrEmpty(b.Item.KniehoheText) && b.Item.KniehoheText.ToLower().Contains(fulltextsearch)) { return true; }
					if (!String.IsNullOrEmpty(b.Item.QuickwertText) && b.Item.QuickwertText.ToLower().Contains(fulltextsearch)) { return true; }
					if (!String.IsNullOrEmpty(b.Item.CustomText) && b.Item.CustomText.ToLower().Contains(fulltextsearch)) { return true; }
					return false;
				};
			}

			// An entry passes when any type it has is switched on. On a phone every entry passes
			// regardless of the flags, since each test is combined with IsPhoneDevice.
			Predicate<VWAdapter> typecond = (b) =>
			{
				if ((PulsOn && b.Item.HasPuls) || DORRIVIKApplicationSource.Application.IsPhoneDevice) { return true; }
				if ((TemperaturOn && b.Item.HasTemperatur) || DORRIVIKApplicationSource.Application.IsPhoneDevice) { return true; }
				if ((BlutDruckOn && b.Item.HasBlutdruck) || DORRIVIKApplicationSource.Application.IsPhoneDevice) { return true; }
				if ((BlutZuckerOn && b.Item.HasBlutzucker) || DORRIVIKApplicationSource.Application.IsPhoneDevice) { return true; }
				if ((GewichtOn && b.Item.HasGewicht) || DORRIVIKApplicationSource.Application.IsPhoneDevice) { return true; }
				if ((BMIOn && b.HasBMI) || DORRIVIKApplicationSource.Application.IsPhoneDevice) { return true; }
				if ((GrosseOn && b.Item.HasGrosse) || DORRIVIKApplicationSource.Application.IsPhoneDevice) { return true; }
				if ((AtemfreqOn && b.Item.HasAtem) || DORRIVIKApplicationSource.Application.IsPhoneDevice) { return true; }
				if ((O2On && b.Item.HasO2) || DORRIVIKApplicationSource.Application.IsPhoneDevice) { return true; }
				if ((KniehoheOn && b.Item.HasKniehohe) || DORRIVIKApplicationSource.Application.IsPhoneDevice) { return true; }
				if ((QuickwertOn && b.Item.HasQuickwert) || DORRIVIKApplicationSource.Application.IsPhoneDevice) { return true; }				
				if ((CustomOn && b.Item.HasCustomwert) || DORRIVIKApplicationSource.Application.IsPhoneDevice) { return true; }
				return false;
			};

			// The main filter is reassigned whenever the full text or any type changed, and
			// combines both predicates with AND.
			if (scope.HasFlag(ChangedScope.Fulltext) || (scope & ChangedScope.TypeAny) != 0)
			{
				this.FilteredVitalwerteList.Filter = (b) => typecond.Invoke(b) && fulltextcond.Invoke(b);
			}
			// Ordering is assigned only once: by MessungDatum, falling back to CreatedOn, with
			// Reverse set.
			if (this.FilteredVitalwerteList.OrderBy == null)
			{
				this.FilteredVitalwerteList.OrderBy = (x) => x.Item.BO.MessungDatum != null ? x.Item.BO.MessungDatum.Value : x.Item.BO.CreatedOn;
				this.FilteredVitalwerteList.Reverse = true;
			}

			// Type Visible Flags
			if ((scope & ChangedScope.TypeAny) != 0)
			{
				// Show flags tell each row which values to display; a value shows only when the
				// entry has it and its type is switched on.
				foreach (var vitalwert in this.VitalwerteList)
				{
					vitalwert.ShowPuls = vitalwert.Item.HasPuls && this.PulsOn;
					vitalwert.ShowTemperatur = vitalwert.Item.HasTemperatur && this.TemperaturOn;
					vitalwert.ShowBlutdruck = vitalwert.Item.HasBlutdruck && this.BlutDruckOn;
					vitalwert.ShowBlutzucker = vitalwert.Item.HasBlutzucker && this.BlutZuckerOn;
					vitalwert.ShowGewicht = vitalwert.Item.HasGewicht && this.GewichtOn;
					vitalwert.ShowBMI = vitalwert.HasBMI && this.BMIOn;
					vitalwert.ShowGrosse = vitalwert.Item.HasGrosse && this.GrosseOn;
					vitalwert.ShowAtem = vitalwert.Item.HasAtem && this.AtemfreqOn;
					vitalwert.ShowO2 = vitalwert.Item.HasO2 && this.O2On;
					vitalwert.ShowKniehohe = vitalwert.Item.HasKniehohe && this.KniehoheOn;
					vitalwert.ShowQuickwert = vitalwert.Item.HasQuickwert && this.QuickwertOn;
					vitalwert.ShowCustomwert = vitalwert.Item.HasCustomwert && this.CustomOn;
				}
			}

			// Puls
			if (this.PulsOn && (scope.HasFlag(ChangedScope.TypePuls)))
			{
				// The pulse view is refiltered only when pulse is on and its scope bit is set. It
				// keeps entries whose pulse text contains the search text, which an empty search
				// always does.
				this.PulsVitalwerteList.Filter = (b) => b.Item.HasPuls && !String.IsNullOrEmpty(b.Item.PulsText) && b.Item.PulsText.ToLower().Contains(fulltextsearch);

				if (this.PulsVitalwerteList.OrderBy != null)
				{
					this.PulsVitalwerteList.OrderBy = (x) => x.Item.MessungDatum;
					this.PulsVitalwerteList.Reverse = true;
				}
			}

			// Temperatur
			if (this.TemperaturOn && (scope.HasFlag(ChangedScope.TypeTemp)))
			{
				// The temperature view matches the search only against the temperature text, not
				// the texts of other types.
				this.TemperaturVitalwerteList.Filter = (b) => b.Item.HasTemperatur && !String.IsNullOrEmpty(b.Item.TemperaturText) && b.Item.TemperaturText.ToLower().Contains(fulltextsearch);

				if (this.TemperaturVitalwerteList.OrderBy != null)
				{
					this.TemperaturVitalwerteList.OrderBy = (x) => x.Item.MessungDatum;
					this.TemperaturVitalwerteList.Reverse = true;
				}
			}

			// Blutdruck
			if (this.BlutDruckOn && (scope.HasFlag(ChangedScope.TypeBD)))
			{
				// The blood-pressure view matches the search against BlutdruckText.
				this.BlutDruckVitalwerteList.Filter = (b) => b.Item.HasBlutdruck && !String.IsNullOrEmpty(b.Item.BlutdruckText) && b.Item.BlutdruckText.ToLower().Contains(fulltextsearch);

				if (this.BlutDruckVitalwerteList.OrderBy != null)
				{
					this.BlutDruckVitalwerteList.OrderBy = (x) => x.Item.MessungDatum;
					this.BlutDruckVitalwerteList.Reverse = true;
				}
			}

			// Blutzucker
			if (this.BlutZuckerOn && (scope.HasFlag(ChangedScope.TypeBZ)))
			{
				// The blood-sugar view matches the search against BlutzuckerText.
				this.BlutZuckerVitalwerteList.Filter = (b) => b.Item.HasBlutzucker && !String.IsNullOrEmpty(b.Item.BlutzuckerText) && b.Item.BlutzuckerText.ToLower().Contains(fulltextsearch);

				if (this.BlutZuckerVitalwerteList.OrderBy != null)
				{
					this.BlutZuckerVitalwerteList.OrderBy = (x) => x.Item.MessungDatum;
					this.BlutZuckerVitalwerteList.Reverse = true;
				}
			}

			// Gewicht
			if (this.GewichtOn && (scope.HasFlag(ChangedScope.TypeGewicht)))
			{
				// The weight view matches the search against GewichtText.
				this.GewichtVitalwerteList.Filter = (b) => b.Item.HasGewicht && !String.IsNullOrEmpty(b.Item.GewichtText) && b.Item.GewichtText.ToLower().Contains(fulltextsearch);

				if (this.GewichtVitalwerteList.OrderBy != null)
				{
					this.GewichtVitalwerteList.OrderBy = (x) => x.Item.MessungDatum;
					this.GewichtVitalwerteList.Reverse = true;
				}
			}

			// BMI
			if (this.BMIOn && (scope.HasFlag(ChangedScope.TypeBMI)))
			{
				// The BMI view uses the adapter's HasBMI and its formatted BMIText.
				this.BMIVitalwerteList.Filter = (b) => b.HasBMI && !String.IsNullOrEmpty(b.BMIText) && b.BMIText.ToLower().Contains(fulltextsearch);

				if (this.BMIVitalwerteList.OrderBy != null)
				{
					this.BMIVitalwerteList.OrderBy = (x) => x.Item.MessungDatum;
					this.BMIVitalwerteList.Reverse = true;
				}
			}

			// Größe
			if (this.GrosseOn && (scope.HasFlag(ChangedScope.TypeGrosse)))
			{
				// The height view matches the search against GrosseText.
				this.GrosseVitalwerteList.Filter = (b) => b.Item.HasGrosse && !String.IsNullOrEmpty(b.Item.GrosseText) && b.Item.GrosseText.ToLower().Contains(fulltextsearch);

				if (this.PulsVitalwerteList.OrderBy != null)
				{
					this.GrosseVitalwerteList.OrderBy = (x) => x.Item.MessungDatum;
					this.GrosseVitalwerteList.Reverse = true;
				}
			}

			// Atemfreq
			if (this.AtemfreqOn && (scope.HasFlag(ChangedScope.TypeAtem)))
			{
				// The respiration view matches the search against AtemText.
				this.AtemfreqVitalwerteList.Filter = (b) => b.Item.HasAtem && !String.IsNullOrEmpty(b.Item.AtemText) && b.Item.AtemText.ToLower().Contains(fulltextsearch);

				if (this.AtemfreqVitalwerteList.OrderBy != null)
				{
					this.AtemfreqVitalwerteList.OrderBy = (x) => x.Item.MessungDatum;
					this.AtemfreqVitalwerteList.Reverse = true;
				}
			}

			// O2
			if (this.O2On && (scope.HasFlag(ChangedScope.TypeO2)))
			{
				// The oxygen view matches the search against O2Text.
				this.O2VitalwerteList.Filter = (b) => b.Item.HasO2 && !String.IsNullOrEmpty(b.Item.O2Text) && b.Item.O2Text.ToLower().Contains(fulltextsearch);

				if (this.O2VitalwerteList.OrderBy != null)
				{
					this.O2VitalwerteList.OrderBy = (x) => x.Item.MessungDatum;
					this.O2VitalwerteList.Reverse = true;
				}
			}

			// Kniehohe
			if (this.KniehoheOn && (scope.HasFlag(ChangedScope.TypeKnie)))
			{
				// The knee-height view matches the search against KniehoheText.
				this.KniehoheVitalwerteList.Filter = (b) => b.Item.HasKniehohe && !String.IsNullOrEmpty(b.Item.KniehoheText) && b.Item.KniehoheText.ToLower().Contains(fulltextsearch);

				if (this.KniehoheVitalwerteList.OrderBy != null)
				{
					this.KniehoheVitalwerteList.OrderBy = (x) => x.Item.MessungDatum;
					this.KniehoheVitalwerteList.Reverse = true;
				}
			}

			// QuickWert
			if (this.QuickwertOn && (scope.HasFlag(ChangedScope.TypeQW)))
			{
				// The Quickwert view matches the search against QuickwertText.
				this.QuickwertVitalwerteList.Filter = (b) => b.Item.HasQuickwert && !String.IsNullOrEmpty(b.Item.QuickwertText) && b.Item.QuickwertText.ToLower().Contains(fulltextsearch);

				if (this.QuickwertVitalwerteList.OrderBy != null)
				{
					this.QuickwertVitalwerteList.OrderBy = (x) => x.Item.MessungDatum;
					this.QuickwertVitalwerteList.Reverse = true;
				}
			}

			// Custom
			if (this.CustomOn && (scope.HasFlag(ChangedScope.TypeCustom)))
			{
				// The custom view matches the search against CustomText.
				this.CustomVitalwerteList.Filter = (b) => b.Item.HasCustomwert && !String.IsNullOrEmpty(b.Item.CustomText) && b.Item.CustomText.ToLower().Contains(fulltextsearch);

				if (this.CustomVitalwerteList.OrderBy != null)
				{
					this.CustomVitalwerteList.OrderBy = (x) => x.Item.MessungDatum;
					this.CustomVitalwerteList.Reverse = true;
				}
			}
		}

		#endregion

		#region Page Commands

		public void OnAddCommand()
		{
			// Opens the edit page in create mode for this resident; the list itself is not changed
			// here.
			this.NavigateToAsync("VITALWERTE_EDIT", this.PrepareParams("BewohnerID", _bewohnerid, "CreateNew", "1"));
		}

		public void OnOpenCommand(System.Guid id)
		{
			// Unknown ids are ignored; a known entry becomes CurrentVW before the edit page opens.
			if (VitalwerteList.FirstOrDefault(x => x.Item.GlobalID == id) == null)
			{
				return;
			}

			CurrentVW = this.VitalwerteList.FirstOrDefault(x => x.Item.GlobalID == id);
			this.NavigateToAsync("VITALWERTE_EDIT", this.PrepareParams("VitalwerteID", id));
		}

		public void OnEditCommand(System.Guid id)
		{
			// Same as open, but EditMode is passed and the entry's own GlobalID is sent.
			var vw = VitalwerteList.FirstOrDefault(x => x.Item.GlobalID == id);

			if (vw == null)
			{
				return;
			}

			CurrentVW = vw;
			this.NavigateToAsync("VITALWERTE_EDIT", this.PrepareParams("VitalwerteID", vw.Item.GlobalID, "EditMode", "1"));
		}

		private async void OnReiterCommand(System.Guid id)
		{
			// Asks the view to choose a Reiter type, starting from the entry's current one. A
			// chosen id is written; a chosen null clears the type after a Yes/No prompt. Nothing
			// happens when the dialog is not confirmed.
			var item = VitalwerteList.FirstOrDefault(x => x.Item.GlobalID == id);

			if (item == null)
			{
				return;
			}

			var args = new BrowseReiterTypArgs(item.Item.BO.ReiterTypID);

			await this.RequestViewAction(args);

			// Watch your step, the call back might come on a background thread
			if (args.Chosen)
			{
				if (args.ReiterTypID != null)
				{
					// A serial group id is obtained from the entry's GlobalID before the write and
					// passed along with it.
					var serid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.Item.GlobalID, item.Item.GlobalID);
					// The BO is changed locally before the write, and the BO returned by the
					// backend is merged back afterwards.
					item.Item.BO.ReiterTypID = args.ReiterTypID.Value;
					var response = await DORRIVIKApplicationSource.Application.CoreBackend.WriteVitalwerte(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.Item, serid);
					// When the write fails, the method returns and the local ReiterTypID keeps the
					// chosen value.
					if (response == null || response.HasError) return;

					item.Item.BO.Merge(response.Payload.BO);
				}
				else
				{
					// With no type set there is nothing to clear; otherwise the user must answer
					// Yes.
					if (item.Item.BO.ReiterTypID == null) return;
					if (await this.ShowMessageBoxAsync(DORRIVIKApplicationSource.Application.GetStringTranslation("Global_ReallyClearReiter", "Really clear the Reiter?"), string.Empty, MessageButton.YesNo) != MessageResult.Yes) return;

					var serid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.Item.GlobalID, item.Item.GlobalID);
					item.Item.BO.ReiterTypID = null;
					var response = await DORRIVIKApplicationSource.Application.CoreBackend.WriteVitalwerte(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.Item, serid);
					if (response == null || response.HasError) return;

					item.Item.BO.Merge(response.Payload.BO);
				}
			}

		}

		private async void OnDeleteCommand(System.Guid id)
		{
			var item = VitalwerteList.FirstOrDefault(x => x.Item.GlobalID == id);

			if (item == null)
			{
				return;
			}

			// Deletion is a soft delete: the entry is marked inactive with a remark and written
			// through the backend, and it is removed from the local list only after a successful
			// write.
			var args = new BrowseLoschBemerkungArgs(string.Empty);

			await this.RequestViewAction(args);

			// Watch your step, the call back might come on a background thread
			if (args.Chosen)
			{
				item.Item.BO.IsActive = false;
				item.Item.BO.ModifiedBy = DORRIVIKApplicationSource.Application.CurrentUser.ID;
				item.Item.BO.ModifiedOn = DateTimeOffset.Now.DateTime;
				// The remark holds the local date and time in G format, the user's Kuerzel2 and
				// the text entered in the dialog, separated by spaces.
				item.Item.BO.LoschBemerkung = string.Format("{0:G} {1} {2}", DateTimeOffset.Now.LocalDateTime, DORRIVIKApplicationSource.Application.CurrentUser.BO.Kuerzel2, args.Bemerkung);
				var serid = WebQueueProcessor.Current.ObtainSerialGroupIDFromGlobalContentID(item.Item.GlobalID, item.Item.GlobalID);
				var response = await DORRIVIKApplicationSource.Application.CoreBackend.WriteVitalwerte(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, item.Item, serid);
				if (response == null || response.HasError) return;

				// Removing the entry updates every view built over VitalwerteList; EnableDisable
				// then reapplies the command states.
				VitalwerteList.Remove(item);
				this.EnableDisable();
			}

		}

		//
		// Base class events for CanExecute handling, overload the following methods to handle general events
		//
		protected override void OnEnableDisable()
		{
			base.OnEnableDisable();

			// GoBack is disabled on this page. Add, Edit, Delete and Reiter follow the user's
			// rights for ViewID and are all off in emergency mode, while Open stays enabled.
			GoBackCommand.Enabled = false;
			AddCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(this.ViewID).Insert && !DORRIVIKApplicationSource.Application.EmergencyMode;
			this.OpenCommand.Enabled = true; // Always enabled
			this.EditCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(this.ViewID).Update && !DORRIVIKApplicationSource.Application.EmergencyMode;
			ReiterCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(this.ViewID).Reiterset && !DORRIVIKApplicationSource.Application.EmergencyMode;
			this.DeleteCommand.Enabled = DORRIVIKApplicationSource.Application.CurrentUser.GetAccessRight(this.ViewID).Update && !DORRIVIKApplicationSource.Application.EmergencyMode;

			// Send visible state to lists
			foreach (var item in VitalwerteList)
			{
				// Copies the command states onto every entry, so each row can read them.
				item.Item.EditEnabled = this.EditCommand.Enabled;
				item.Item.DeleteEnabled = this.DeleteCommand.Enabled;
				item.Item.ReiterEnabled = this.ReiterCommand.Enabled;
			}
		}

		#endregion

		/// <summary>
		/// Wraps one VitalwerteBO with values computed on this page: Show flags from UpdateFilter,
		/// trends and BMI from LoadVitalwerteList, and warnings from RefreshWarnings. The notifying
		/// properties raise PropertyChanged only on an actual change; HasBMI is a plain
		/// auto-property.
		/// </summary>
		[DataContract]
		public class VWAdapter : ItemAdapter<VitalwerteBO>
		{
			public VWAdapter(VitalwerteBO adaptedbo)
				: base(adaptedbo, false)
			{ }

			// Additional properties

			private bool _showPuls;
			/// <summary>
			/// True when the entry has a pulse and PulsOn is set; rewritten for every entry on each
			/// type change.
			/// </summary>
			[DataMember]
			public bool ShowPuls
			{
				get
				{
					return _showPuls;
				}
				set
				{
					if (value == ShowPuls)
					{
						return;
					}

					_showPuls = value;
					OnPropertyChanged(nameof(ShowPuls));
				}
			}

			private int? _pulsTrend;
			/// <summary>
			/// Holds 1, -1, 0 or null, from GetTrend against the previous entry in time.
			/// </summary>
			[DataMember]
			public int? PulsTrend
			{
				get
				{
					return _pulsTrend;
				}
				set
				{
					if (value == PulsTrend)
					{
						return;
					}

					_pulsTrend = value;
					OnPropertyChanged(nameof(PulsTrend));
				}
			}

			private string _pulsWarning;
			/// <summary>
			/// Holds the out-of-range text or an empty string, recomputed by RefreshWarnings.
			/// </summary>
			[DataMember]
			public string PulsWarning
			{
				get
				{
					return _pulsWarning;
				}
				set
				{
					if (value == PulsWarning)
					{
						return;
					}

					_pulsWarning = value;
					OnPropertyChanged(nameof(PulsWarning));
				}
			}

			private bool _showTemperatur;
			/// <summary>
			/// True when the entry has a temperature and TemperaturOn is set.
			/// </summary>
			[DataMember]
			public bool ShowTemperatur
			{
				get
				{
					return _showTemperatur;
				}
				set
				{
					if (value == ShowTemperatur)
					{
						return;
					}

					_showTemperatur = value;
					OnPropertyChanged(nameof(ShowTemperatur));
				}
			}

			private int? _temperaturTrend;
			/// <summary>
			/// Temperature trend against the previous entry in time; null when either entry has no
			/// temperature.
			/// </summary>
			[DataMember]
			public int? TemperaturTrend
			{
				get
				{
					return _temperaturTrend;
				}
				set
				{
					if (value == TemperaturTrend)
					{
						return;
					}

					_temperaturTrend = value;
					OnPropertyChanged(nameof(TemperaturTrend));
				}
			}

			private string _temperaturWarning;
			/// <summary>
			/// Out-of-range text from the temperature check, or empty.
			/// </summary>
			[DataMember]
			public string TemperaturWarning
			{
				get
				{
					return _temperaturWarning;
				}
				set
				{
					if (value == TemperaturWarning)
					{
						return;
					}

					_temperaturWarning = value;
					OnPropertyChanged(nameof(TemperaturWarning));
				}
			}

			private bool _showBlutdruck;
			/// <summary>
			/// True when the entry has blood-pressure data and BlutDruckOn is set.
			/// </summary>
			[DataMember]
			public bool ShowBlutdruck
			{
				get
				{
					return _showBlutdruck;
				}
				set
				{
					if (value == ShowBlutdruck)
					{
						return;
					}

					_showBlutdruck = value;
					OnPropertyChanged(nameof(ShowBlutdruck));
				}
			}

			private int? _blutdruckTrend;
			/// <summary>
			/// Follows the systolic value only.
			/// </summary>
			[DataMember]
			public int? BlutdruckTrend
			{
				get
				{
					return _blutdruckTrend;
				}
				set
				{
					if (value == BlutdruckTrend)
					{
						return;
					}

					_blutdruckTrend = value;
					OnPropertyChanged(nameof(BlutdruckTrend));
				}
			}

			private string _blutdruckWarning;
			/// <summary>
			/// Shared by the systolic and diastolic checks; either breach sets it.
			/// </summary>
			[DataMember]
			public string BlutdruckWarning
			{
				get
				{
					return _blutdruckWarning;
				}
				set
				{
					if (value == BlutdruckWarning)
					{
						return;
					}

					_blutdruckWarning = value;
					OnPropertyChanged(nameof(BlutdruckWarning));
				}
			}

			private bool _showBlutzucker;
			/// <summary>
			/// True when the entry has blood sugar and BlutZuckerOn is set.
			/// </summary>
			[DataMember]
			public bool ShowBlutzucker
			{
				get
				{
					return _showBlutzucker;
				}
				set
				{
					if (value == ShowBlutzucker)
					{
						return;
					}

					_showBlutzucker = value;
					OnPropertyChanged(nameof(ShowBlutzucker));
				}
			}

			private int? _blutzuckerTrend;
			/// <summary>
			/// Blood-sugar trend against the previous entry in time.
			/// </summary>
			[DataMember]
			public int? BlutzuckerTrend
			{
				get
				{
					return _blutzuckerTrend;
				}
				set
				{
					if (value == BlutzuckerTrend)
					{
						return;
					}

					_blutzuckerTrend = value;
					OnPropertyChanged(nameof(BlutzuckerTrend));
				}
			}

			private string _blutzuckerWarning;
			/// <summary>
			/// Out-of-range text from the blood-sugar check, or empty.
			/// </summary>
			[DataMember]
			public string BlutzuckerWarning
			{
				get
				{
					return _blutzuckerWarning;
				}
				set
				{
					if (value == BlutzuckerWarning)
					{
						return;
					}

					_blutzuckerWarning = value;
					OnPropertyChanged(nameof(BlutzuckerWarning));
				}
			}

			private bool _showGewicht;
			/// <summary>
			/// True when the entry has a weight and GewichtOn is set.
			/// </summary>
			[DataMember]
			public bool ShowGewicht
			{
				get
				{
					return _showGewicht;
				}
				set
				{
					if (value == ShowGewicht)
					{
						return;
					}

					_showGewicht = value;
					OnPropertyChanged(nameof(ShowGewicht));
				}
			}

			private int? _gewichtTrend;
			/// <summary>
			/// Weight trend against the previous entry in time.
			/// </summary>
			[DataMember]
			public int? GewichtTrend
			{
				get
				{
					return _gewichtTrend;
				}
				set
				{
					if (value == GewichtTrend)
					{
						return;
					}

					_gewichtTrend = value;
					OnPropertyChanged(nameof(GewichtTrend));
				}
			}

			private string _gewichtWarning;
			/// <summary>
			/// Holds either the out-of-range text or the composite deviation text naming the
			/// earlier weight and its time.
			/// </summary>
			[DataMember]
			public string GewichtWarning
			{
				get
				{
					return _gewichtWarning;
				}
				set
				{
					if (value == GewichtWarning)
					{
						return;
					}

					_gewichtWarning = value;
					OnPropertyChanged(nameof(GewichtWarning));
				}
			}

			private bool _showBMI;
			/// <summary>
			/// Depends on the computed HasBMI, not on a BO flag, combined with BMIOn.
			/// </summary>
			[DataMember]
			public bool ShowBMI
			{
				get
				{
					return _showBMI;
				}
				set
				{
					if (value == ShowBMI)
					{
						return;
					}

					_showBMI = value;
					OnPropertyChanged(nameof(ShowBMI));
				}
			}

			private decimal? _BMI;
			/// <summary>
			/// Weight divided by height squared from LoadVitalwerteList, or null when no partner
			/// entry exists; the setter also notifies BMIText, which derives from it.
			/// </summary>
			[DataMember]
			public decimal? BMI 
			{
				get
				{
				   return _BMI;
				}
				set
				{
					if (value == BMI) { return; }

					_BMI = value;

					OnPropertyChanged(nameof(BMI));
					OnPropertyChanged(nameof(BMIText));
				}
			}

			private int? _BMITrend;
			/// <summary>
			/// Compares the computed BMI values of consecutive entries.
			/// </summary>
			[DataMember]
			public int? BMITrend
			{
				get
				{
					return _BMITrend;
				}
				set
				{
					if (value == BMITrend)
					{
						return;
					}

					_BMITrend = value;
					OnPropertyChanged(nameof(BMITrend));
				}
			}

			private string _BMIWarning;
			/// <summary>
			/// Uses the man or woman account bounds chosen by _mann, plus the resident's BMI
			/// bounds.
			/// </summary>
			[DataMember]
			public string BMIWarning
			{
				get
				{
					return _BMIWarning;
				}
				set
				{
					if (value == BMIWarning)
					{
						return;
					}

					_BMIWarning = value;
					OnPropertyChanged(nameof(BMIWarning));
				}
			}

			/// <summary>
			/// Set together with BMI in LoadVitalwerteList; it raises no notification, so filters
			/// see the value it had when they last evaluated.
			/// </summary>
			public bool HasBMI { get; set; }

			/// <summary>
			/// Two decimals in the current culture's N2 format, so 22.857 shows as 22.86; empty
			/// when there is no BMI.
			/// </summary>
			public string BMIText
			{
				get
				{
					if (DORRIVIKApplicationSource.IsDesignMode) { return "37,68 xxxx"; }
					if (BMI.HasValue) { return (BMI.Value.ToString("N2")); }
					return string.Empty;
				}
			}

			private bool _showGrosse;
			/// <summary>
			/// True when the entry has a height and GrosseOn is set.
			/// </summary>
			[DataMember]
			public bool ShowGrosse
			{
				get
				{
					return _showGrosse;
				}
				set
				{
					if (value == ShowGrosse)
					{
						return;
					}

					_showGrosse = value;
					OnPropertyChanged(nameof(ShowGrosse));
				}
			}

			private int? _grosseTrend;
			/// <summary>
			/// Height trend against the previous entry in time.
			/// </summary>
			[DataMember]
			public int? GrosseTrend
			{
				get
				{
					return _grosseTrend;
				}
				set
				{
					if (value == GrosseTrend)
					{
						return;
					}

					_grosseTrend = value;
					OnPropertyChanged(nameof(GrosseTrend));
				}
			}

			private string _grosseWarning;
			/// <summary>
			/// Out-of-range text from the height check, or empty.
			/// </summary>
			[DataMember]
			public string GrosseWarning
			{
				get
				{
					return _grosseWarning;
				}
				set
				{
					if (value == GrosseWarning)
					{
						return;
					}

					_grosseWarning = value;
					OnPropertyChanged(nameof(GrosseWarning));
				}
			}

			private bool _showAtem;
			/// <summary>
			/// True when the entry has a respiration rate and AtemfreqOn is set.
			/// </summary>
			[DataMember]
			public bool ShowAtem
			{
				get
				{
					return _showAtem;
				}
				set
				{
					if (value == ShowAtem)
					{
						return;
					}

					_showAtem = value;
					OnPropertyChanged(nameof(ShowAtem));
				}
			}

			private int? _atemTrend;
			/// <summary>
			/// Compares AtemFreq with the previous entry in time.
			/// </summary>
			[DataMember]
			public int? AtemTrend
			{
				get
				{
					return _atemTrend;
				}
				set
				{
					if (value == AtemTrend)
					{
						return;
					}

					_atemTrend = value;
					OnPropertyChanged(nameof(AtemTrend));
				}
			}

			private string _atemWarning;
			/// <summary>
			/// Out-of-range text from the respiration check, or empty.
			/// </summary>
			[DataMember]
			public string AtemWarning
			{
				get
				{
					return _atemWarning;
				}
				set
				{
					if (value == AtemWarning)
					{
						return;
					}

					_atemWarning = value;
					OnPropertyChanged(nameof(AtemWarning));
				}
			}

			private bool _showO2;
			/// <summary>
			/// True when the entry has an oxygen value and O2On is set.
			/// </summary>
			[DataMember]
			public bool ShowO2
			{
				get
				{
					return _showO2;
				}
				set
				{
					if (value == ShowO2)
					{
						return;
					}

					_showO2 = value;
					OnPropertyChanged(nameof(ShowO2));
				}
			}

			private int? _o2Trend;
			/// <summary>
			/// Compares O2 with the previous entry in time.
			/// </summary>
			[DataMember]
			public int? O2Trend
			{
				get
				{
					return _o2Trend;
				}
				set
				{
					if (value == O2Trend)
					{
						return;
					}

					_o2Trend = value;
					OnPropertyChanged(nameof(O2Trend));
				}
			}

			private string _o2Warning;
			/// <summary>
			/// Out-of-range text from the oxygen check, or empty.
			/// </summary>
			[DataMember]
			public string O2Warning
			{
				get
				{
					return _o2Warning;
				}
				set
				{
					if (value == O2Warning)
					{
						return;
					}

					_o2Warning = value;
					OnPropertyChanged(nameof(O2Warning));
				}
			}

			private bool _showKniehohe;
			/// <summary>
			/// True when the entry has a knee height and KniehoheOn is set.
			/// </summary>
			[DataMember]
			public bool ShowKniehohe
			{
				get
				{
					return _showKniehohe;
				}
				set
				{
					if (value == ShowKniehohe)
					{
						return;
					}

					_showKniehohe = value;
					OnPropertyChanged(nameof(ShowKniehohe));
				}
			}

			private int? _kniehoheTrend;
			/// <summary>
			/// Compares Kniehohe with the previous entry in time.
			/// </summary>
			[DataMember]
			public int? KniehoheTrend
			{
				get
				{
					return _kniehoheTrend;
				}
				set
				{
					if (value == KniehoheTrend)
					{
						return;
					}

					_kniehoheTrend = value;
					OnPropertyChanged(nameof(KniehoheTrend));
				}
			}

			private string _kniehoheWarning;
			/// <summary>
			/// Out-of-range text from the knee-height check, or empty.
			/// </summary>
			[DataMember]
			public string KniehoheWarning
			{
				get
				{
					return _kniehoheWarning;
				}
				set
				{
					if (value == KniehoheWarning)
					{
						return;
					}

					_kniehoheWarning = value;
					OnPropertyChanged(nameof(KniehoheWarning));
				}
			}

			private bool _showQuickwert;
			/// <summary>
			/// True when the entry has a Quickwert and QuickwertOn is set.
			/// </summary>
			[DataMember]
			public bool ShowQuickwert
			{
				get
				{
					return _showQuickwert;
				}
				set
				{
					if (value == ShowQuickwert)
					{
						return;
					}

					_showQuickwert = value;
					OnPropertyChanged(nameof(ShowQuickwert));
				}
			}

			private int? _quickwertTrend;
			/// <summary>
			/// Compares Quickwert with the previous entry in time.
			/// </summary>
			[DataMember]
			public int? QuickwertTrend
			{
				get
				{
					return _quickwertTrend;
				}
				set
				{
					if (value == QuickwertTrend)
					{
						return;
					}

					_quickwertTrend = value;
					OnPropertyChanged(nameof(QuickwertTrend));
				}
			}

			private string _quickwertWarning;
			/// <summary>
			/// Out-of-range text from the Quickwert check, or empty.
			/// </summary>
			[DataMember]
			public string QuickwertWarning
			{
				get
				{
					return _quickwertWarning;
				}
				set
				{
					if (value == QuickwertWarning)
					{
						return;
					}

					_quickwertWarning = value;
					OnPropertyChanged(nameof(QuickwertWarning));
				}
			}

			private bool _showCustomwert;
			/// <summary>
			/// True when the entry has a custom value and CustomOn is set.
			/// </summary>
			[DataMember]
			public bool ShowCustomwert
			{
				get
				{
					return _showCustomwert;
				}
				set
				{
					if (value == ShowCustomwert)
					{
						return;
					}

					_showCustomwert = value;
					OnPropertyChanged(nameof(ShowCustomwert));
				}
			}

			public int? _customTrend;
			/// <summary>
			/// Compares Customwert with the previous entry in time.
			/// </summary>
			[DataMember]
			public int? CustomTrend
			{
				get
				{
					return _customTrend;
				}
				set
				{
					if (value == CustomTrend)
					{
						return;
					}

					_customTrend = value;
					OnPropertyChanged(nameof(CustomTrend));
				}
			}

			private string _customWarning;
			/// <summary>
			/// RefreshWarnings always sets this to an empty string.
			/// </summary>
			[DataMember]
			public string CustomWarning
			{
				get
				{
					return _customWarning;
				}
				set
				{
					if (value == CustomWarning)
					{
						return;
					}

					_customWarning = value;
					OnPropertyChanged(nameof(CustomWarning));
				}
			}
		}
	}
}
