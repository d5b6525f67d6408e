/*
 * Wraps a MedikationTimeEntryDefBO in BOEnhancer with an integer key, passing the given definition
 * directly to the base constructor.
 */
using SQLite;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
  [DataContract]
  [DebuggerDisplay("{GetType()} {BO.EreignisDatum} - {BO.EreignisBemerkung}")]
  public class MedikationTimeEntryBO : BOEnhancer<MedikationTimeEntryDefBO, int>
  {
    public MedikationTimeEntryBO(MedikationTimeEntryDefBO origBO) : base(origBO) { }
  }
}
