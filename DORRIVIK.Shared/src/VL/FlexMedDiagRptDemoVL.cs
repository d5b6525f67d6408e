/*
 * Demo variant of FlexMedDiagRptVL that adds no behavior of its own.
 */
using DORRIVIK.Shared;
using Zendanix.Belmerel.Shared;
using Newtonsoft.Json;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL
{
	public class FlexMedDiagRptDemoVL : FlexMedDiagRptVL
	{
		public FlexMedDiagRptDemoVL ()
		{
		}
	}
}
