/*
 * Wraps a VitalwerteOptionsDefBO in BOEnhancer with an int key, adding nothing beyond the base
 * constructor.
 */
using System.Runtime.Serialization;
using System.Diagnostics;

namespace DORRIVIK.Shared
{
	[DataContract]
	[DebuggerDisplay("{GetType()} {BO.BewohnerID}")]
	public class VitalwerteOptionsBO : BOEnhancer<VitalwerteOptionsDefBO, int>
	{
		public VitalwerteOptionsBO (VitalwerteOptionsDefBO origBO) : base (origBO)
		{
		}
	}
}
