/*
 * Registers the Schicht resource with HandlerBase. Processing of single objects and of lists is
 * forwarded unchanged, so the base class relies only on the table-definition and business-object
 * types declared below.
 */
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level10;
using System;
using System.Collections.Generic;

namespace DORRIVIK.Shared.WebQueue
{
    #region Schicht

    public class SchichtHandler : HandlerBase
    {
        protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
        {
            return base.OnProcessObject(rr, login, password);
        }

        protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password)
        { base.OnProcessList(list, login, password); }

        /// <summary>
        /// These two types are all the base class needs from this handler.
        /// </summary>
        protected override Type TableDefType
        {
            get { return typeof(SchichtDefBO); }
        }

        protected override Type BOType
        {
            get { return typeof(SchichtBO); }
        }
    }

    #endregion
}
