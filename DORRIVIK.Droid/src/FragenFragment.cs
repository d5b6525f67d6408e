using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Views;
using Android.Widget;

using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
	/// <summary>
	/// The resident's questions to the professionals, newest first: search, one row per question
	/// (tap opens it; edit, answer, tab and delete as the row allows) and the add button that
	/// leads to FRAGEN_EDIT.
	/// </summary>
	[Activity(Label = "DORRIVIKDroid.App", Icon = "@drawable/applogo_icon", MainLauncher = false, WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateUnchanged)]
	[ViewRegistration("FRAGEN", DeviceFormEnum.Phone | DeviceFormEnum.Tablet | DeviceFormEnum.Desktop, DevicePlatformEnum.Android)]
	public class FragenFragment : DORRIVIKFragmentBase
	{
		protected override ViewLogicBase CreateViewLogic() => new FragenVL();

		protected FragenVL Logic => base.Logic as FragenVL;

		static DateTimeConverter _dateTimeCnv = new DateTimeConverter();

		protected override View OnCreateRootView(LayoutInflater inflater, ViewGroup container)
		{
			return inflater.Inflate(Resource.Layout.FragenLayout, null);
		}

		protected override void OnCreateBindings()
		{
			base.OnCreateBindings();

			SetupListHeadBindings(Logic, Logic.AddCommand, Logic.FilteredFragenList);
			SetupListViewBinding(FindViewById<ListView>(Resource.Id.FragenList), Logic.FilteredFragenList, RenderFragenItem, Logic, "CurrentFRG");
		}

		private View RenderFragenItem(FragenBO item, int position, IEnumerable<FragenBO> items, View convertView, ViewGroup parent)
		{
			var itemView = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.FragenItemLayout, null);

			SetupListRowBindings(itemView, Logic.OpenCommand, item, item, Resource.Id.nrReiter,
				(Resource.Id.txtFragen, "BO.Fragen"), (Resource.Id.txtFachPerson, "FachPersonName"), (Resource.Id.txtDatumErledigt, "Erledigt"), (Resource.Id.txtKommErledigt, "BO.Antwort"));
			var tex = itemView.FindViewById<TextView>(Resource.Id.txtDatum);
			RemoveBindings(tex);
			SetupTextViewBinding(tex, item, "KontaktDatum", _dateTimeCnv);

			// Each row command acts on this question, as far as the row's flag allows.
			foreach (var (id, command, flag) in new[] { (Resource.Id.btnEdit, Logic.EditCommand, "EditEnabled"), (Resource.Id.AnswerButton, Logic.AnswerCommand, "AnswerEnabled"), (Resource.Id.btnReiter, Logic.ReiterCommand, "ReiterEnabled"), (Resource.Id.btnLoschen, Logic.DeleteCommand, "DeleteEnabled") })
			{
				var btn = itemView.FindViewById<Button>(id);
				RemoveBindings(btn);
				SetupButtonBinding(btn, command, item, autoEnabled: false);
				SetupViewEnabledBinding(btn, item, flag);
			}

			return itemView;
		}

		/// <summary>
		/// An answer is entered in the answer dialog; it counts as given only when confirmed.
		/// </summary>
		protected override async Task OnViewActionRequested(ViewRequestArgs e)
		{
			await base.OnViewActionRequested(e);
			if (e.Handled)
				return;

			if (e is OpenFragenAntwortArgs ofa)
			{
				var d = await new FragenAntwortDialog_Phone(Activity).ShowDialogAsync(ofa);
				ofa.Done = d.Result == DialogResultEnum.Ok;
				e.Handled = true;
			}
		}
	}
}
