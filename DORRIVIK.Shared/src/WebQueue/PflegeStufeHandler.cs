/*
 * Binds one resource kind to HandlerBase. Single objects and lists go unchanged to the base class,
 * so how data is stored depends entirely on the table-definition and business-object types this
 * class reports.
 */
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level7;
using System;
using System.Collections.Generic;

namespace DORRIVIK.Shared.WebQueue
{
    #region PflegeStufe
    public class PflegeStufeHandler : HandlerBase
    {
        protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
	    {return base.OnProcessObject(rr, login, password);
	    
        }

        protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password)
        { base.OnProcessList(list, login, password); }

        protected override Type TableDefType
        {
            get { return typeof(PflegeStufeDefBO); }
        }

        protected override Type BOType
        {
            get { return typeof(PflegeStufeBO); }
        }
    }

    #endregion
}
