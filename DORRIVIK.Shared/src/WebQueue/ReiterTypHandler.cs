/*
 * Hooks the ReiterTyp resource into HandlerBase. Object and list processing forward directly to
 * the base implementation, so the handler's behaviour is fixed by the table-definition and
 * business-object types it returns.
 */
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level9;
using System;
using System.Collections.Generic;

namespace DORRIVIK.Shared.WebQueue
{
    #region ReiterTyp

    public class ReiterTypHandler : HandlerBase
    {
        protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
        {
            return base.OnProcessObject(rr, login, password);
        }

        protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password)
        { base.OnProcessList(list, login, password); }

        /// <summary>
        /// Changing either type here changes which table and business object the base class works
        /// with for this resource.
        /// </summary>
        protected override Type TableDefType
        {
            get { return typeof(ReiterTypDefBO); }
        }

        protected override Type BOType
        {
            get { return typeof(ReiterTypBO); }
        }
    }

    #endregion
}
