/*
 * Handles Zusatzblatt records through the inherited standard handler behaviour, supplying only the
 * table-definition and business-object types.
 */
namespace DORRIVIK.Shared.WebQueue
{
	using System;
	using Zendanix.Belmerel.Shared;
	using Zendanix.Belmerel.Shared.REST;

	using SQLite;

	using Backend.RR;

	public class ZusatzblattHandler : StandardHandlerBase
	{
		#region Constructor

		public ZusatzblattHandler()
		{
		}
		#endregion



		protected override Type TableDefType
		{
			get { return typeof(ZusatzblattDefBO); }
		}

		protected override Type BOType
		{
			get { return typeof(ZusatzblattBO); }
		}
	}
}
