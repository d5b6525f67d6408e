/*
 * Configures the downloaded-report base for biography reports by supplying a view ID and the
 * binary data type of the report. Parameters, commands, feature states and enable/disable logic
 * are left entirely to the base.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;

namespace DORRIVIK.Shared.VL
{
    public class BiographieRptVL : DownloadedReportBaseVL
    {
        #region Constructors

        public BiographieRptVL()
            : base()
        {
        }

        #endregion

        #region Overrides

        protected override string ViewID
        {
            get { return "BIOGRAPHIE_RPT"; }
        }

        protected override EnumBinaryDataType ReportBinType
        {
            get
            {
                return EnumBinaryDataType.BiographieRpt;
            }
        }

        /// <summary>
        /// These four overrides only forward to the base, so report-specific parameters, commands,
        /// features or enable rules would go after each base call.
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

        #endregion
    }
}
