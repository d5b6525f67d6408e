/*
 * Binds the shared web-queue processing to settings data: TableDefType names SettingsDefBO as the
 * stored row type and BOType names SettingsBO as the object built from it, while OnProcessObject
 * passes each object unchanged to the base implementation.
 */
using System;
using System.Collections.Generic;

using SQLite;

using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.WebQueue;
using Zendanix.Belmerel.Shared.REST;
using Newtonsoft.Json;
using Zendanix.Belmerel.Shared.Extensions;


namespace DORRIVIK.Shared.WebQueue
{
	public class SettingsHandler : StandardHandlerBase
	{
		public SettingsHandler() : base()
		{
		}

        protected override Type TableDefType
        {
            get { return typeof(SettingsDefBO); }
        }

        protected override Type BOType
        {
            get { return typeof(SettingsBO); }
        }

        override protected List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
        {
            return base.OnProcessObject(rr, login, password);
        }
    }
}
