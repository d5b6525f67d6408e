/*
 * Serializable record holding a MandID and an optional time stamp of the last sync.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
	[DataContract]
	public class LastSync
	{
		public LastSync()
		{
		}

		[DataMember]
		public string MandID { get; set; }

		[DataMember]
		public DateTimeOffset? LastSyncStamp { get; set; }
	}
}
