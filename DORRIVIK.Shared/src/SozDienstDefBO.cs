/*
 * Gives SozDienstDefBO an empty constructor and one that fills the record from a resource
 * representation through Merge.
 */
using System.Runtime.CompilerServices;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
	public partial class SozDienstDefBO
	{
		public SozDienstDefBO()
		{ }

		public SozDienstDefBO(DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase rr)
		{
			Merge(rr);
		}
	}
}
