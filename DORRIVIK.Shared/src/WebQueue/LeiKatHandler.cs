/*
 * Ties HandlerBase processing to LeiKat data. Both processing overrides call the base
 * implementation unchanged, so the class only supplies LeiKatDefBO as the table type and LeiKatBO
 * as the business type.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

using DORRIVIK.Shared;
using SQLite;
using Newtonsoft.Json;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend.RR.V1_Level2;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;

namespace DORRIVIK.Shared.WebQueue
{
    public class LeiKatHandler : HandlerBase
    {
        protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
        {

            return base.OnProcessObject(rr, login, password);
        }
        protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password)
        {
            base.OnProcessList(list, login, password);
        }

        /// <summary>
        /// These two type properties are the only LeiKat-specific members of this handler.
        /// </summary>
        protected override Type TableDefType
        {
            get { return typeof(LeiKatDefBO); }
        }
        protected override Type BOType
        {
            get { return typeof(LeiKatBO); }
        }
    }
}
