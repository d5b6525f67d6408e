/*
 * Binds the shared StandardHandlerBase processing and undo logic to SozBetreu data, naming
 * SozBetreuDefBO as the database row type and SozBetreuBO as the object built from each row.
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
	public class SozBetreuHandler : StandardHandlerBase
	{
		public SozBetreuHandler() : base()
		{
		}

        protected override Type TableDefType
        {
            get { return typeof(SozBetreuDefBO); }
        }

        protected override Type BOType
        {
            get { return typeof(SozBetreuBO); }
        }
    }
}
