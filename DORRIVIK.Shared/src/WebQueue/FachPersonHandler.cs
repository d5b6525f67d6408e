/*
 * Ties FachPerson records to HandlerBase directly rather than to the standard base, giving it
 * their table definition and business object types. Its object and list overrides only call the
 * base with the same arguments, so all processing happens there.
 */
using System;
using System.Collections.Generic;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using Newtonsoft.Json;
using SQLite;

namespace DORRIVIK.Shared.WebQueue
{
	public class FachPersonHandler : HandlerBase
	{
		protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
		{
			return base.OnProcessObject(rr, login, password);
		}

		protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password)
		{
			base.OnProcessList(list, login, password);
		}
		#region implemented abstract members of HandlerBase

		protected override Type TableDefType
		{
			get
			{
				return typeof(FachPersonDefBO);
			}
		}

		protected override Type BOType
		{
			get
			{
				return typeof(FachPersonBO);
			}
		}

		#endregion

	}
}
