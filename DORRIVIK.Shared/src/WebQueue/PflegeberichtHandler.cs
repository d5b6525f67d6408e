/*
 * Binds Pflegebericht records to the PflegeberichtDefBO table and the PflegeberichtBO type; all
 * processing, including the undo that MedikationHandler calls, comes from StandardHandlerBase.
 */
using System;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared.WebQueue
{
	public class PflegeberichtHandler : StandardHandlerBase
	{
		public PflegeberichtHandler() : base() { }

		protected override Type TableDefType { get { return typeof(PflegeberichtDefBO); } }
		protected override Type BOType { get { return typeof(PflegeberichtBO); } }
	}
}
