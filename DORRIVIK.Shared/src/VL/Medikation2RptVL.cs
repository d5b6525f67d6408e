/*
 * Configures DownloadedReportBaseVL for one report by supplying the MEDIKATION2_RPT view id and
 * the Medikation2Rpt binary data type. Its parameter, command, feature-state and enable/disable
 * overrides only call the base implementation.
 */
using System;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.WebQueue;
using Power = System.Math;

namespace DORRIVIK.Shared.VL
{
	public class Medikation2RptVL : DownloadedReportBaseVL
	{
		public Medikation2RptVL()
        {
		}
		
		#region DORRIVIKViewLogicBase overrides
		
		protected override string ViewID
		{
			get
			{
				return "MEDIKATION2_RPT";
			}
		}

        /// <summary>
        /// Handed to the base class as the report's binary data type.
        /// </summary>
        protected override EnumBinaryDataType ReportBinType
        {
            get
            {
				return EnumBinaryDataType.Medikation2Rpt;
            }
        }

		protected override void OnInitializeParameters ()
		{
			base.OnInitializeParameters ();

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
