/*
 * Handles house payloads by running the shared storing logic unchanged. It names HausDefBO as the
 * table whose rows FinalizeData marks synced, and HausBO as its business object type.
 */
using System;
using System.Collections.Generic;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared.WebQueue
{
    public class HausHandler : HandlerBase
    {
        /// <summary>
        /// Both overrides only call the base, so house payloads follow the shared mapping table.
        /// </summary>
        protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
        {
            return base.OnProcessObject(rr, login, password);
        }

        protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password)
        {
            base.OnProcessList(list, login, password);
        }

        protected override Type TableDefType
        {
            get
            {
                return typeof(HausDefBO);
            }
        }

        protected override Type BOType
        {
            get
            {
                return typeof(HausBO);
            }
        }
    }
}
