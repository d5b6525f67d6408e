/*
 * Design-time data-sync view that fills SyncAreaList with four sample areas of different
 * SyncAreaType values and sets a sample ErrorMessage text.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL
{
	#region Demo Stuff

	public class DataSyncDemoVL : DataSyncVL
	{
		public DataSyncDemoVL()
		{
			SyncAreaList.Add(new SyncArea("Area1", SyncAreaType.Lookups));
			SyncAreaList.Add(new SyncArea("Area2", SyncAreaType.GlobalData));
			SyncAreaList.Add(new SyncArea("Area3", SyncAreaType.BewohnerData));
			SyncAreaList.Add(new SyncArea("Area3", SyncAreaType.PendingWrites));
			ErrorMessage = "This will be replaced by error message.";
		}
	}

	#endregion

}
