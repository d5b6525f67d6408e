/*
 * Binds StationDefBO and StationBO as the row and result types for station data. It derives
 * directly from HandlerBase rather than StandardHandlerBase, so the GlobalID merge and
 * Pflegebericht handling there do not apply, and both overrides only forward to HandlerBase.
 */
using System;
using System.Collections.Generic;

using SQLite;

using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.WebQueue;
using Zendanix.Belmerel.Shared.REST;
using Zendanix.Belmerel.Shared.Extensions;


namespace DORRIVIK.Shared.WebQueue
{
    public class StationHandler : HandlerBase
    {
        override protected List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
        {
            return base.OnProcessObject(rr, login, password);
        }

        override protected void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password)
        {
            base.OnProcessList(list, login, password);
        }

        protected override Type TableDefType
        {
            get { return typeof(StationDefBO); }
        }

        protected override Type BOType
        {
            get { return typeof(StationBO); }
        }
    }
}
