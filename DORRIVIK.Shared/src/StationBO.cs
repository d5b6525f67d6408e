/*
 * Wraps a StationDefBO in the shared BOEnhancer base without adding members; the debugger display
 * shows the wrapped Name.
 */
using System.Runtime.Serialization;
using System.Diagnostics;
using Zendanix.Belmerel.Shared;
using SQLite;
using Newtonsoft.Json;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared
{
	[DataContract ()]
	[DebuggerDisplay ("{GetType()} {BO.Name}")]
	public class StationBO : BOEnhancer<StationDefBO,int>
	{
		public StationBO (StationDefBO origBO) : base (origBO)
		{
		}
	}
}
