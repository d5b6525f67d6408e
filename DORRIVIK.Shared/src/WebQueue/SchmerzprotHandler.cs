/*
 * Binds one resource kind to StandardHandlerBase by naming its table-definition and
 * business-object types; no processing member is overridden, so all handling comes from the base
 * class.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level4;
using DORRIVIK.Shared.Backend.RR.V1_Level6;
using System;

namespace DORRIVIK.Shared.WebQueue
{
    #region Schmerzprot 

    public class SchmerzprotHandler : StandardHandlerBase
    {
        public SchmerzprotHandler() 
        { }
        protected override System.Type TableDefType
        {
            get { return typeof(SchmerzprotDefBO); }
        }

        protected override System.Type BOType
        {
            get { return typeof(SchmerzprotBO); }
        }
    }

    #endregion
}
