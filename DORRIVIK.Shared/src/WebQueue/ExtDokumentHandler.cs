/*
 * Gives the standard base handler the ExtDokument table definition and business object types. It
 * overrides nothing else, so storing, merging and result reporting for these documents all happen
 * in the base.
 */
using System;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using SQLite;
using DORRIVIK.Shared.Backend.RR.V1_Level10;
using DORRIVIK.Shared.Backend.RR.V1_Level6;
using DORRIVIK.Shared.Backend.RR.V1_Level7;
using DORRIVIK.Shared.Backend.RR.V1_Level8;

namespace DORRIVIK.Shared.WebQueue
{
	public class ExtDokumentHandler : StandardHandlerBase
	{
		#region implemented abstract members of HandlerBase

		protected override Type TableDefType
		{
			get
			{
				return typeof(ExtDokumentDefBO);
			}
		}

		protected override Type BOType
		{
			get
			{
				return typeof(ExtDokumentBO);
			}
		}

		#endregion

	}
}
