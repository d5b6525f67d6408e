/*
 * Wraps a FachPersonDefBO in BOEnhancer with int keys and adds no members of its own.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
  [DebuggerDisplay("{GetType()} {BO.Name}")]
  [DataContract]
  public class FachPersonBO : BOEnhancer<FachPersonDefBO, int>
  {
    public FachPersonBO(FachPersonDefBO origBO)
      : base(origBO)
    {
    }
  }
}
