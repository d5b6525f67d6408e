/*
 * Maps menu items to the MenuItemDefBO table and the MenuItemBO business object; both processing
 * overrides only call the HandlerBase versions, so all create, update and list logic comes from
 * the base class.
 */
using System;
using System.Collections.Generic;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend.RR.V1_Level2;
using DORRIVIK.Shared.WebQueue;

namespace DORRIVIK.Shared.WebQueue
{
	public class MenuItemHandler : HandlerBase
	{
		protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
		{
			return base.OnProcessObject (rr, login, password);
		}
		protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password){
			base.OnProcessList (list, login, password);
		}

		protected override Type TableDefType { get { return typeof(MenuItemDefBO); } }
		protected override Type BOType { get { return typeof(MenuItemBO); } }
	}
}
