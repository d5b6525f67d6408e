/*
 * Provides an empty constructor and one that fills the station from a resource representation.
 */
using System.Runtime.CompilerServices;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
	public partial class StationDefBO
	{
		public StationDefBO()
		{ }

		public StationDefBO(DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase rr)
		{
			Merge(rr);
		}
	}
}
