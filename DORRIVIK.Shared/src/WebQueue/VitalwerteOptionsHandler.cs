/*
 * Handles Vitalwerte option records through the inherited standard handler behaviour, supplying
 * only the table-definition and business-object types.
 */
namespace DORRIVIK.Shared.WebQueue
{
	using System;
	using Zendanix.Belmerel.Shared;
	using Zendanix.Belmerel.Shared.REST;

	using SQLite;

	using Backend.RR;

	public class VitalwerteOptionsHandler : StandardHandlerBase
	{
		#region Constructor

		public VitalwerteOptionsHandler()
		{
		}
		#endregion



		protected override Type TableDefType
		{
			get { return typeof(VitalwerteOptionsDefBO); }
		}

		protected override Type BOType
		{
			get { return typeof(VitalwerteOptionsBO); }
		}
	}
}
