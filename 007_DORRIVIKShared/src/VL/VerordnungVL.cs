using System.Collections.ObjectModel;
using DORRIVIK.Shared.Utils;


namespace DORRIVIK.Shared.VL
{
	/// <summary>
	/// Medical orders of a resident. No view of this app shows the list; it holds what its
	/// design-time subclass VerordnungDemoVL fills.
	/// </summary>
	public class VerordnungVL : EDKMViewLogicBase
	{
		#region State ViewID
		protected override string ViewID { get {
			return "VERORDNUNG";
		} }
		#endregion

		private ObservableCollection<VerordAdapter> _verordnungList = new ObservableCollection<VerordAdapter>();

		public ObservableCollection<VerordAdapter> VerordnungList
		{
			get { return _verordnungList; }
		}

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
