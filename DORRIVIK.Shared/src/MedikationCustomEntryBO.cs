/*
 * Wraps a MedikationCustomEntryDefBO in BOEnhancer with an integer key, handing the given
 * definition straight to the base constructor.
 */
using SQLite;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
  [DataContract]
  [DebuggerDisplay("{GetType()} {BO.EreignisDatum} - {BO.EreignisBemerkung}")]
  public class MedikationCustomEntryBO : BOEnhancer<MedikationCustomEntryDefBO, int>
  {
    public MedikationCustomEntryBO(MedikationCustomEntryDefBO origBO) : base(origBO) { }
  }
}
