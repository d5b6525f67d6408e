/*
 * Wraps a PlSchichtDefBO in BOEnhancer with an int key and adds no members; the debugger shows the
 * wrapped object's Kuerzel and Bezeichnung.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Zendanix.Belmerel.Shared;

using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend.RR.V1_Level2;

using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.Kuerzel} - {BO.Bezeichnung}")]
    public class PlSchichtBO : BOEnhancer<PlSchichtDefBO, int>
    {
        public PlSchichtBO(PlSchichtDefBO origBO)
            : base(origBO)
        { }
    }
}
