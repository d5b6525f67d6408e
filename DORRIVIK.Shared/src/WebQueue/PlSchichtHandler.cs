/*
 * Binds the PlSchicht resource to HandlerBase. Single objects and lists pass unchanged to the base
 * class, which works only from the table-definition and business-object types reported below.
 */
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level8;
using System;
using System.Collections.Generic;

namespace DORRIVIK.Shared.WebQueue
{
    #region PlSchicht

    public class PlSchichtHandler : HandlerBase
    {
        protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
        {
            return base.OnProcessObject(rr, login, password);
        }

        protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password)
        { base.OnProcessList(list, login, password); }

        /// <summary>
        /// These two types are the only handler-specific data the base class receives from this
        /// class.
        /// </summary>
        protected override Type TableDefType
        {
            get { return typeof(PlSchichtDefBO); }
        }

        protected override Type BOType
        {
            get { return typeof(PlSchichtBO); }
        }
    }

    #endregion
}
