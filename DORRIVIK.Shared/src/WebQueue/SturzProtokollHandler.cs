/*
 * Binds the shared StandardHandlerBase processing and undo logic to fall protocols, naming
 * SturzProtokollDefBO as the database row type and SturzProtokollBO as the object built from each
 * row.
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
    public class SturzProtokollHandler : StandardHandlerBase
    {

        public SturzProtokollHandler() : base()
		{
		}

        protected override Type TableDefType
        {
            get { return typeof(SturzProtokollDefBO); }
        }

        protected override Type BOType
        {
            get { return typeof(SturzProtokollBO); }
        }
    }
}
