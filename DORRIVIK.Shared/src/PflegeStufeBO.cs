/*
 * Wraps a PflegeStufeDefBO through BOEnhancer with an int key and adds no members of its own.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
 
namespace DORRIVIK.Shared
{
  [DataContract]
  [DebuggerDisplay("{GetType()} {BO.Bezeichnung}")]
  public class PflegeStufeBO : BOEnhancer<PflegeStufeDefBO, int>
  {
	public PflegeStufeBO(PflegeStufeDefBO origBO) : base(origBO)		
	{

	}

};
}
