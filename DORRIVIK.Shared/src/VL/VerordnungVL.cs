/*
 * Keeps the resident's currently valid orders in VerordnungList, each wrapped in a VerordAdapter,
 * and exposes a filtered, date-descending view of them for binding. The first load replaces the
 * list and selects the newest order. Refreshes, started by the view or by a local change to the
 * VerordnungBO list, merge the server list into the existing adapters by GlobalID so bound rows
 * survive. A single changed order is merged into its adapter in place. FullTextSearch rebuilds the
 * filter, and the selected order's GlobalID is saved and restored with the view state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Utils;
using Zendanix.Belmerel.Shared;


namespace DORRIVIK.Shared.VL
{
	/// <summary>
	/// Medical orders of a resident (menu entry VERORDNUNG): the current orders, newest first,
	/// searchable by text; new ones are added and existing ones opened or edited on VERORDNUNG_EDIT.
	/// </summary>
	public class VerordnungVL : EDKMViewLogicBase
	{
		#region State ViewID
		protected override string ViewID { get {
			return "VERORDNUNG";
		} }
		#endregion

		private ObservableCollection<VerordAdapter> _verordnungList = new ObservableCollection<VerordAdapter>();
		private int _bewohnerid;
		private CollectionView<VerordAdapter> _filteredVerordnungList;
		/// <summary>
		/// Guards the lazy creation of the filtered view, so only one CollectionView is ever built
		/// over VerordnungList.
		/// </summary>
		private object _filteredVerordnungList_lock = new object();
		private VerordAdapter _currentVERORD;

		protected override int? BewohnerID { get { return _bewohnerid; } }
		protected override EnumDokumentKategorie? ExtDokumenteKategorie { get { return EnumDokumentKategorie.Verord; } }

		protected override void OnLocalBOListChanged(Type t)
		{
			base.OnLocalBOListChanged(t);

			// Only changes to the order list reload; other BO types are left to the base class.
			if (t == typeof(VerordnungBO))
				LongActionAsync(RefreshVerordnungs);
		}

		protected override void OnLocalBOChanged(object BO)
		{
			base.OnLocalBOChanged(BO);

			// The change is merged into the shown adapter, so bound rows and the selection stay.
			if (BO is VerordnungBO changed)
				VerordnungList.FirstOrDefault(x => x.Item.GlobalID == changed.GlobalID)?.Item.BO.Merge(changed.BO);
		}

		protected override async Task OnLoadDataAsync()
		{
			await base.OnLoadDataAsync();

			// A missing or non-numeric ID leaves _bewohnerid at 0.
			int.TryParse(Parameters["BewohnerID"], out _bewohnerid);

			VerordnungList.Clear();
			// A failed load yields an empty list instead of null.
			VerordnungList.AddRange(await LoadVerordnungList(_bewohnerid) ?? new List<VerordAdapter>());
			// The list is sorted newest first, so the newest order is selected.
			CurrentVERORD = VerordnungList.FirstOrDefault();
			// The filter is set only after the list is filled.
			UpdateFilter();
		}

		protected async override Task OnRefreshDataAsync()
		{
			await base.OnRefreshDataAsync();

			int.TryParse(Parameters["BewohnerID"], out _bewohnerid);
			await RefreshVerordnungs();
		}

		protected Task RefreshVerordnungs()
		{
			// The continuation changes the bound list, so it runs on the UI scheduler; a failed
			// load leaves the list as it is.
			return LoadVerordnungList(_bewohnerid).ContinueWith(t =>
			{
				// The selection is taken before the list is synced so it can be checked
				// afterwards.
				var tmpitem = CurrentVERORD;
				if (t.IsFaulted || t.Result == null)
					return;

				// Rows are matched by GlobalID and merged in place; the comparer takes its
				// arguments in reverse order, so the list stays newest first.
				VerordnungList.SyncList(t.Result, x => x.Item.GlobalID, (target, source) =>
				{
					// Local data is replaced only by a newer server copy or a rejected one; with a
					// local ModifiedOn of 10:05 and a server one of 10:00, the local change stays.
					if (source.Item.BO.ModifiedOn > target.Item.BO.ModifiedOn || source.Item.BO.Rejected)
						target.Item.BO.Merge(source.Item.BO);
				}, (item1, item2) => item2.Item.BO.VerordnungDatum.CompareTo(item1.Item.BO.VerordnungDatum));

				// If the selected order was removed by the sync, the selection moves to the newest
				// order.
				if (tmpitem != null && !VerordnungList.Contains(tmpitem))
					CurrentVERORD = VerordnungList.FirstOrDefault();
				EnableDisable();
			}, EDKMApplicationSource.Application.UITaskScheduler);
		}

		private async Task<List<VerordAdapter>> LoadVerordnungList(int bewohnerid)
		{
			// The orders valid now.
			var ent = await EDKMApplicationSource.Application.CoreBackend.GetVerordnungList(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, bewohnerid, DateTimeOffset.Now, DateTimeOffset.Now, true);
			if (ent == null || ent.HasError)
				return null;
			return new List<VerordAdapter>(ent.Payload.OrderByDescending(x => x.BO.VerordnungDatum).Select(x => new VerordAdapter(x)));
		}

		#region State Save/Restore and Params
		public override void OnSaveState(IDictionary<string, object> storage)
		{
			base.OnSaveState(storage);

			// Nothing is stored when no order is selected.
			if (CurrentVERORD != null)
				storage.Set("CurrentItem", CurrentVERORD.Item.GlobalID);
		}

		public override void OnLoadState(IDictionary<string, object> storage)
		{
			base.OnLoadState(storage);

			// Matched by GlobalID; when nothing matches, no order is selected.
			CurrentVERORD = VerordnungList.FirstOrDefault(x => x.Item.GlobalID == storage.Get<Guid>("CurrentItem"));
			UpdateFilter();
		}

		protected override void OnInitializeParameters()
		{
			base.OnInitializeParameters();

			Parameters.Add("BewohnerID", "0");
		}
		#endregion

		#region State Commands
		protected override void OnInitializeCommands()
		{
			base.OnInitializeCommands();

			Commands.Add(new PageCommand("AddCommand", OnAddCommand));
			Commands.Add(new PageCommand<VerordAdapter>("OpenCommand", OnOpenCommand));
			Commands.Add(new PageCommand<VerordAdapter>("EditCommand", OnEditCommand));
		}

		/// <summary>
		/// Each command property looks the command up by its key in Commands.
		/// </summary>
		public PageCommand AddCommand { get { return (PageCommand)Commands.FirstOrDefault(x => x.Key == "AddCommand"); } }
		public PageCommand<VerordAdapter> OpenCommand { get { return (PageCommand<VerordAdapter>)Commands.FirstOrDefault(x => x.Key == "OpenCommand"); } }
		public PageCommand<VerordAdapter> EditCommand { get { return (PageCommand<VerordAdapter>)Commands.FirstOrDefault(x => x.Key == "EditCommand"); } }
		#endregion

		public ObservableCollection<VerordAdapter> VerordnungList
		{
			get { return _verordnungList; }
		}

		public CollectionView<VerordAdapter> FilteredVerordnungList
		{
			// Created on first access under the lock and reused afterwards.
			get
			{ lock (_filteredVerordnungList_lock) { if (_filteredVerordnungList == null) _filteredVerordnungList = new CollectionView<VerordAdapter>(VerordnungList); return _filteredVerordnungList; } }
		}

		public VerordAdapter CurrentVERORD
		{
			get { return _currentVERORD; }
			set
			{
				// Setting the same adapter raises no change.
				if (value == CurrentVERORD)
					return;

				_currentVERORD = value;
				OnPropertyChanged("CurrentVERORD");
			}
		}

		[ViewLogicState]
		private string _fullTextSearch = String.Empty;
		public string FullTextSearch
		{
			get { return _fullTextSearch; }
			set
			{
				// Equal text, or any change while the logic is loading, is ignored and does not
				// touch the filter.
				if (String.Equals(value, FullTextSearch) || Status == EnumViewLogicState.Loading)
					return;

				_fullTextSearch = value;
				OnPropertyChanged("FullTextSearch");
				UpdateFilter();
			}
		}

		private void UpdateFilter()
		{
			// Case-insensitive match on the order, its remark, the professional and the plan.
			string fulltextsearch = (FullTextSearch ?? String.Empty).ToLower();
			// An empty search shows every order; otherwise a single matching non-empty field is
			// enough.
			FilteredVerordnungList.Filter = (VerordAdapter b) => fulltextsearch.Length == 0
				|| new[] { b.Item.VerordnungInfo, b.Item.VerordnungBemerkung, b.Item.FachPersonName, b.Item.FachPersonBemerkung, b.Item.BedarfDescription, b.Item.IntervallDescription, b.Item.TabelleDescription }
					.Any(x => !String.IsNullOrEmpty(x) && x.ToLower().Contains(fulltextsearch));
			// Sorted by order date and reversed, so the newest order comes first.
			FilteredVerordnungList.OrderBy = (VerordAdapter b) => b.Item.BO.VerordnungDatum;
			FilteredVerordnungList.Reverse = true;
		}

		#region Helper
		private void OnAddCommand()
		{
			// No order ID is passed here; the edit screen gets the resident and the CreateNew
			// flag.
			NavigateToAsync("VERORDNUNG_EDIT", PrepareParams("BewohnerID", _bewohnerid, "CreateNew", "1"));
		}

		private void OnOpenCommand(VerordAdapter item)
		{
			// The opened order is also selected, so it is the one saved with the view state.
			CurrentVERORD = item;
			NavigateToAsync("VERORDNUNG_EDIT", PrepareParams("VerordnungID", item.Item.GlobalID));
		}

		private void OnEditCommand(VerordAdapter item)
		{
			CurrentVERORD = item;
			NavigateToAsync("VERORDNUNG_EDIT", PrepareParams("VerordnungID", item.Item.GlobalID, "EditMode", "1"));
		}
		#endregion

		#region EnableDisable
		protected override void OnEnableDisable()
		{
			base.OnEnableDisable();

			GoBackCommand.Enabled = false;
			AddCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Insert && !EDKMApplicationSource.Application.EmergencyMode;
			// Viewing is always allowed; adding and editing need the matching access right and no
			// emergency mode.
			OpenCommand.Enabled = true;
			EditCommand.Enabled = EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Update && !EDKMApplicationSource.Application.EmergencyMode;
		}
		#endregion

		#region Adapter
		[System.Runtime.Serialization.DataContract]
		public class VerordAdapter : ItemAdapter<VerordnungBO>
		{
			public VerordAdapter(VerordnungBO adaptedbo) : base(adaptedbo, false)
			{
			}
		}
		#endregion
	}
}
