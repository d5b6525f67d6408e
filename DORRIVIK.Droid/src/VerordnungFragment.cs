/*
 * Binds the order list of VerordnungVL to the screen. The list head gets the add command and the
 * filtered list. The ListView shows FilteredVerordnungList and keeps the current selection in the
 * logic's CurrentVERORD. Each row is built by RenderVerordItem, which binds the row's texts and
 * its tap to the open command and its edit button to the edit command.
 */
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;

using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using static DORRIVIK.Shared.VL.VerordnungVL;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// The resident's medical orders: search, one row per order (tap opens it, its edit button
	/// edits it) and the add button that leads to VERORDNUNG_EDIT.
	/// </summary>
	[Activity(Label = "DORRIVIKDroid.App", Icon = "@drawable/applogo_icon", MainLauncher = false, WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
	[ViewRegistration("VERORDNUNG", DeviceFormEnum.Phone | DeviceFormEnum.Tablet | DeviceFormEnum.Desktop, DevicePlatformEnum.Android)]
	public class VerordnungFragment : DORRIVIKFragmentBase
	{
		protected override ViewLogicBase CreateViewLogic() => new VerordnungVL();

		/// <summary>
		/// Casts the base logic; it is null if CreateViewLogic returns a different type.
		/// </summary>
		protected VerordnungVL Logic => base.Logic as VerordnungVL;

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			return inflater.Inflate(Resource.Layout.VerordnungLayout, null);
		}

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			SetupListHeadBindings(Logic, Logic.AddCommand, Logic.FilteredVerordnungList);
			SetupListViewBinding(FindViewById<ListView>(Resource.Id.VerordnungList), Logic.FilteredVerordnungList, RenderVerordItem, Logic, "CurrentVERORD");
		}

		private View RenderVerordItem(VerordAdapter item, int position, IEnumerable<VerordAdapter> items, View convertView, ViewGroup parent)
		{
			// Recycled rows are reused; only a new row is inflated.
			var itemView = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.VerordnungItemLayout, null);

			// The plan in one line, by its type; a custom plan has none.
			string plan = item.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Bedarf ? "BedarfDescription"
				: item.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Intervall ? "IntervallDescription"
				: item.Item.PlanDescriptor.PlaningType == PlaningTypeEnum.Tabelle ? "TabelleDescription" : null;
			SetupListRowBindings(itemView, Logic.OpenCommand, item, item.Item, Resource.Id.leftRelative,
				(Resource.Id.VerordnungName, "VerordnungInfo"), (Resource.Id.vonbisTextView, "FromTo"), (Resource.Id.bestelltdurchSpinner, "FachPersonName"),
				(Resource.Id.VerordnungBemerkung, "VerordnungBemerkung"), (Resource.Id.dosierungTextView, plan));

			// A recycled row's button still carries the binding made for the item it showed
			// before; removing it first leaves one binding, for the current item.
			RemoveBindings(itemView.FindViewById<Button>(Resource.Id.editButton));
			SetupButtonBinding(itemView.FindViewById<Button>(Resource.Id.editButton), Logic.EditCommand, item);

			return itemView;
		}
	}
}
