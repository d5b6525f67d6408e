/*
 * Defines the Verordnung report view layer: VerordnungRptVL hands DownloadedReportBaseVL the view
 * ID "VERORDNUNG_RPT" and the VerordnungRpt binary data type. Its four initialize and enable
 * overrides only defer to the base class. VerordnungRptDemoVL adds nothing beyond an empty
 * constructor.
 */
using System.Linq.Expressions;

using Zendanix.Belmerel.Shared;
using Newtonsoft.Json;


using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL
{
	public class VerordnungRptDemoVL : VerordnungRptVL
	{
		public VerordnungRptDemoVL ()
		{
		}
	}

	public class VerordnungRptVL: DownloadedReportBaseVL
	{
		public VerordnungRptVL ()
		{
		}

		protected override string ViewID
		{
			get
			{
				return "VERORDNUNG_RPT";
			}
		}

		protected override EnumBinaryDataType ReportBinType
		{
			get
			{
				return EnumBinaryDataType.VerordnungRpt;
			}
		}

		protected override void OnInitializeParameters ()
		{
			base.OnInitializeParameters ();
		}

		protected override void OnInitializeCommands()
		{
			base.OnInitializeCommands ();
		}
	
		protected override void OnInitializeFeatureStates ()
		{
			base.OnInitializeFeatureStates ();
		}

		protected override void OnEnableDisable ()
		{
			base.OnEnableDisable ();
		}
	}
}
