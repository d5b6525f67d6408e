/*
 * Defines two report view classes that differ only in the view identifier and binary data type
 * they supply to DownloadedReportBaseVL. Their four initialization and enable/disable hooks each
 * just call the base implementation.
 */
namespace DORRIVIK.Shared.VL
{
    using DORRIVIK.Shared.Backend;
    using Zendanix.Belmerel.Shared;

    public class MedikationRptVL : DownloadedReportBaseVL
    {
        public MedikationRptVL()
        {
        }

        /// <summary>
        /// This string and ReportBinType are the only things that set this class apart from
        /// MedikationRRptVL.
        /// </summary>
        protected override string ViewID { get { return "MEDIKATION_RPT"; } }

        protected override EnumBinaryDataType ReportBinType { get { return EnumBinaryDataType.MedikationRpt; } }

        /// <summary>
        /// The override only forwards to the base; keep the base call first when adding setup here
        /// so inherited parameters are still initialized.
        /// </summary>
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

    public class MedikationRRptVL : DownloadedReportBaseVL
    {
        public MedikationRRptVL()
        {
        }

        protected override string ViewID { get { return "MEDIKATION_R_RPT"; } }

        /// <summary>
        /// Selects the MedikationRRpt binary type for this view instead of MedikationRpt.
        /// </summary>
        protected override EnumBinaryDataType ReportBinType { get { return EnumBinaryDataType.MedikationRRpt; } }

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
