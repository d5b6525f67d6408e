/*
 * Handles WundPhoto records through the inherited standard handler behaviour, supplying only the
 * table-definition and business-object types. The OnProcessObject override passes the call and its
 * result straight through to the base.
 */
namespace DORRIVIK.Shared.WebQueue
{
	using System;
	using System.Collections.Generic;
	using Zendanix.Belmerel.Shared;
	using Zendanix.Belmerel.Shared.REST;

	using SQLite;

	using Backend.RR;

	public class WundPhotoHandler : StandardHandlerBase
	{
		#region Constructor

		public WundPhotoHandler()
		{
		}
		#endregion

		protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
		{
			return base.OnProcessObject(rr, login, password);
		}

		protected override Type TableDefType
		{
			get { return typeof(WundPhotoDefBO); }
		}

		protected override Type BOType
		{
			get { return typeof(WundPhotoBO); }
		}
	}
}
