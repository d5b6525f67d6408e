/*
 * Connects the RaumGerat resource to HandlerBase without changing any processing. Both overrides
 * forward directly to the base class, and storage follows the two type properties below.
 */
using DORRIVIK.Shared.Backend.RR;
using System;
using System.Collections.Generic;

namespace DORRIVIK.Shared.WebQueue
{
    #region RaumGerat

    public class RaumGeratHandler : HandlerBase
    {
        protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
        {
            return base.OnProcessObject(rr, login, password);
        }

        protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password)
        { base.OnProcessList(list, login, password); }

        /// <summary>
        /// The base class uses this type for the stored table rows and BOType for the business
        /// objects it builds.
        /// </summary>
        protected override Type TableDefType
        {
            get { return typeof(RaumGeratDefBO); }
        }

        protected override Type BOType
        {
            get { return typeof(RaumGeratBO); }
        }
    }

    #endregion
}
