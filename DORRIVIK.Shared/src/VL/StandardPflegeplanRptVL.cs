/*
 * Report view logic identified as STANDARDPFLEGEPLAN_RPT. It supplies only its view ID and the
 * StdPflegeplanungRpt binary data type to DownloadedReportBaseVL. Its parameter, command,
 * feature-state and enable/disable overrides just call the base, so downloading and display come
 * from the base class.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL
{
    public class StandardPflegeplanRptVL : DownloadedReportBaseVL
    {

		protected override string ViewID { get { return "STANDARDPFLEGEPLAN_RPT"; } }
    
		protected override EnumBinaryDataType ReportBinType { get { return EnumBinaryDataType.StdPflegeplanungRpt; } }

		#region Initialize Parameters
		protected override void OnInitializeParameters()
		{
			base.OnInitializeParameters();
		}
		#endregion

		#region Initialize Commands

		protected override void OnInitializeCommands()
	{
	    base.OnInitializeCommands();
			 } 
		#endregion

		#region Initialize FeatureStates
		protected override void OnInitializeFeatureStates()
	{
	    base.OnInitializeFeatureStates();
			 }
		#endregion



	protected override void OnEnableDisable()
	{
	    base.OnEnableDisable();
	    
		
	
	}

    }
}
