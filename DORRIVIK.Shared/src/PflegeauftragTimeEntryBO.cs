#if DOTNET_STANDARD
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
    [DataContract]
    [System.Diagnostics.DebuggerDisplay("{GetType()} {BO.EreignisDatum} - {BO.EreignisBemerkung}")]
    public class PflegeauftragTimeEntryBO : BOEnhancer<PflegeleistungTimeEntryDefBO, int>
    {
        public PflegeauftragTimeEntryBO(PflegeleistungTimeEntryDefBO origBO) : base(origBO)
        {
        }
    }

}
#endif
