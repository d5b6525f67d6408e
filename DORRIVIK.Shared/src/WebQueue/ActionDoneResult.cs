/*
 * Defines two broadcast event argument types, one of them carrying a server availability flag, and
 * ActionDoneResult. The handlers return ActionDoneResult to report, for each item they process,
 * the item's global ID, its business object and the kind of change made.
 */
using System;
using DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared.WebQueue
{
	public class DateTimeChangedEventArgs : Zendanix.Belmerel.Shared.BroadcastEventArgs
	{
		public DateTimeChangedEventArgs()
		: base()
		{
		}
	}

	public class ServerAvailabilityChangedEventArgs : Zendanix.Belmerel.Shared.BroadcastEventArgs
	{
		public ServerAvailabilityChangedEventArgs(bool serveravailable)
		: base()
		{
			ServerAvailable = serveravailable;
		}

		public bool ServerAvailable { get; set; }
	}

	/// <summary>
	/// One entry per stored item, with BO holding the business object built from the saved table
	/// row.
	/// </summary>
	public class ActionDoneResult
	{
		public Guid globalID { get; set; }
		public object BO { get; set; }
		public ObjectProcessedEnum actiontype { get; set; }
	}
}
