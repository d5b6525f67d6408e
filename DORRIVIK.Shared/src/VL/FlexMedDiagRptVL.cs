/*
 * Report view logic built on DownloadedReportBaseVL that supplies only its view ID and the
 * FlexMedDiagRpt binary data type; its parameter, command, feature-state and enable overrides just
 * call the base.
 */
using DORRIVIK.Shared;
using Zendanix.Belmerel.Shared;
using Newtonsoft.Json;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL
{
	public class FlexMedDiagRptVL : DownloadedReportBaseVL
	{
		public FlexMedDiagRptVL ()
		{
		}

		protected override string ViewID { get { return "FLEXMEDDIAG_RPT"; } }
	
		protected override EnumBinaryDataType ReportBinType
		{
			get { return EnumBinaryDataType.FlexMedDiagRpt; }
		}

		protected override void OnInitializeParameters()
		{
			base.OnInitializeParameters();
		}

		protected override void OnInitializeCommands()
		{
			base.OnInitializeCommands();
		}

		protected override void OnInitializeFeatureStates()
		{
			base.OnInitializeFeatureStates();
		}

		protected override void OnEnableDisable()
		{
			base.OnEnableDisable();
		}
	}
}
