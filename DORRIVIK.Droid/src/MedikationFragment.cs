using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Views;
using Android.Widget;

using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using static DORRIVIK.Shared.VL.MedikationVL;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// The resident's medication list: search, the plan type filters, one row per medication
	/// (tap opens it, the more button offers the actions its flags allow) and the add button that
	/// leads to MEDIKATION_EDIT.
	/// </summary>
	[Activity(Label = "DORRIVIKDroid.App", Icon = "@drawable/applogo_icon", MainLauncher = false, WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
	[ViewRegistration("MEDIKATION", DeviceFormEnum.Phone | DeviceFormEnum.Tablet | DeviceFormEnum.Desktop, DevicePlatformEnum.Android)]
	public class MedikationFragment : DORRIVIKFragmentBase
	{
		protected override ViewLogicBase CreateViewLogic() => new MedikationVL();

		protected MedikationVL Logic => base.Logic as MedikationVL;

		// The more button of a recycled row is mapped to the row it shows now.
		private Dictionary<Button, MedAdapter> _moreButtonItems = new Dictionary<Button, MedAdapter>();

		/// <summary>The dialogs of the form: the phone view shows their phone variants.</summary>
		protected virtual BrowseActionDialog CreateActionDialog() => new BrowseActionDialog(Activity);

		protected virtual BrowseBestellungDetailDialog CreateBestellungDetailDialog() => new BrowseBestellungDetailDialog(Activity);

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			return inflater.Inflate(Resource.Layout.MedikationLayout, null);
		}

		protected override void OnCustomizeControls()
		{
			base.OnCustomizeControls();

			UICustMgr.CustomizeElement(this, FindViewById<TextView>(Resource.Id.allergies_label), "MedikationView_MedikationAllergie", "Drug allergies");
			UICustMgr.CustomizeElement(this, FindViewById<ToggleButton>(Resource.Id.onDemandButton), "MedikationView_FilterOnDemand", "On demand");
			UICustMgr.CustomizeElement(this, FindViewById<ToggleButton>(Resource.Id.onIntervalButton), "MedikationView_FilterInterval", "Interval");
			UICustMgr.CustomizeElement(this, FindViewById<ToggleButton>(Resource.Id.onTimeTableButton), "MedikationView_FilterTimeTable", "Time table");
			UICustMgr.CustomizeElement(this, FindViewById<ToggleButton>(Resource.Id.OnCustomButton), "MedikationView_FilterCustom", "Custom");
		}

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			SetupListHeadBindings(Logic, Logic.AddCommand, Logic.FilteredMedikationList);
			SetupButtonBinding(FindViewById<Button>(Resource.Id.allergies_label), Logic.AllergyCommand);

			// Each filter shows or hides the medications of its plan type.
			SetupToggleButtonBinding(FindViewById<ToggleButton>(Resource.Id.onDemandButton), Logic, "OnDemandOn");
			SetupToggleButtonBinding(FindViewById<ToggleButton>(Resource.Id.onIntervalButton), Logic, "IntervalOn");
			SetupToggleButtonBinding(FindViewById<ToggleButton>(Resource.Id.onTimeTableButton), Logic, "TimeTableOn");
			SetupToggleButtonBinding(FindViewById<ToggleButton>(Resource.Id.OnCustomButton), Logic, "CustomOn");

			SetupListViewBinding(FindViewById<ListView>(Resource.Id.MedikationtList), Logic.FilteredMedikationList, RenderMedItem, Logic, "CurrentMED");
		}

		private View RenderMedItem(MedAdapter item, int position, IEnumerable<MedAdapter> items, View convertView, ViewGroup parent)
		{
			var itemView = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.MedikationItemLayout, null);

			Button mb = itemView.FindViewById<Button>(Resource.Id.more_button);
			_moreButtonItems.Set(mb, item);
			mb.Click -= MoreButton_Click;
			mb.Click += MoreButton_Click;

			// The dosage follows the plan type; a custom plan has no one-line description.
			string dosierung = item.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Bedarf ? "BedarfDescription"
				: item.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Intervall ? "IntervallDescription"
				: item.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle ? "TabelleDescription" : null;
			SetupListRowBindings(itemView, Logic.OpenCommand, item, item.Item, Resource.Id.leftRelative,
				(Resource.Id.medikamentTextView, "MedikamentInfo"), (Resource.Id.vonbisTextView, "FromTo"), (Resource.Id.bestelltdurchSpinner, "FachPersonName"),
				(Resource.Id.medikamentkommEditText, "MedikamentBemerkung"), (Resource.Id.dosierungTextView, dosierung));

			return itemView;
		}

		/// <summary>
		/// The actions of the row whose more button was tapped, each enabled by the row's flag; the
		/// chosen one runs if its command still can.
		/// </summary>
		private async void MoreButton_Click(object sender, EventArgs e)
		{
			if (!_moreButtonItems.TryGetValue(sender as Button, out MedAdapter med))
				return;

			var actions = new List<Tuple<string, string, bool, PageCommand<MedAdapter>>>
			{
				Tuple.Create("Global_Edit", "Edit", med.EditEnabled, Logic.EditCommand),
				Tuple.Create("MedikationView_Absetzen", "Absetzen", med.AbsetzenEnabled, Logic.AbsetzenCommand),
				Tuple.Create("MedikationView_VorzeitigAbsetzen", "Vorzeitig absetzen", med.VorzeitigAbsetzenEnabled, Logic.VorzeitigAbsetzenCommand),
				Tuple.Create("MedikationView_Visieren", "Visieren", med.VisierenEnabled, Logic.VisierenCommand),
				Tuple.Create("Global_Reiter", "Reiter", med.ReiterEnabled, Logic.ReiterCommand),
				Tuple.Create("Global_Delete", "Delete", med.DeleteEnabled, Logic.DeleteCommand),
				Tuple.Create("MedikationView_Bestellen", "Order", med.OrderEnabled, Logic.OrderCommand),
			};
			var chosen = await CreateActionDialog().ShowDialogAsync(actions.Select((x, i) => new ActionDescriptor
			{
				ID = i,
				DisplayName = DORRIVIKApplication.Current.GetStringTranslation(x.Item1, x.Item2),
				IconName = string.Empty,
				Enabled = x.Item3,
				Selected = false
			}).ToList());

			var act = chosen.Result == DialogResultEnum.Ok ? chosen.Data.FirstOrDefault(x => x.Selected) : null;
			if (act != null && actions[act.ID].Item4.CanExecute(med))
				actions[act.ID].Item4.Execute(med);
		}

		/// <summary>
		/// An order asks for its details; it is placed only when the user confirms.
		/// </summary>
		protected override async Task OnViewActionRequested(ViewRequestArgs e)
		{
			await base.OnViewActionRequested(e);
			if (e.Handled)
				return;

			if (e is BrowseBestellungDetailArgs bbda)
			{
				var d = await CreateBestellungDetailDialog().ShowDialogAsync(bbda);
				bbda.Chosen = d.Result == DialogResultEnum.Ok;
				e.Handled = true;
			}
		}
	}
}
