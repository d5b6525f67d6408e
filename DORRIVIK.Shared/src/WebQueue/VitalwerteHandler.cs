/*
 * Handles Vitalwerte records through the inherited standard handler behaviour, supplying only the
 * table-definition and business-object types.
 */
namespace DORRIVIK.Shared.WebQueue
{
	using System;
	using Zendanix.Belmerel.Shared;
	using Zendanix.Belmerel.Shared.REST;

	using SQLite;

	using Backend.RR;

	public class VitalwerteHandler : StandardHandlerBase
	{
		#region Constructor

		public VitalwerteHandler()
		{
		}
		#endregion



		protected override Type TableDefType
		{
			get { return typeof(VitalwerteDefBO); }
		}

		protected override Type BOType
		{
			get { return typeof(VitalwerteBO); }
		}
	}
}
