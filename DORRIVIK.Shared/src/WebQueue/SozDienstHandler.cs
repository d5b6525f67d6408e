/*
 * Binds the shared StandardHandlerBase processing and undo logic to SozDienst data, naming
 * SozDienstDefBO as the database row type and SozDienstBO as the object built from each row.
 */
using System;
using SQLite;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.WebQueue;
using Zendanix.Belmerel.Shared.REST;
using Zendanix.Belmerel.Shared.Extensions;
namespace DORRIVIK.Shared.WebQueue
{
	public class SozDienstHandler : StandardHandlerBase
	{
		public SozDienstHandler() : base()
		{
		}

        protected override Type TableDefType
        {
            get { return typeof(SozDienstDefBO); }
        }

        protected override Type BOType
        {
            get { return typeof(SozDienstBO); }
        }
    }
}
