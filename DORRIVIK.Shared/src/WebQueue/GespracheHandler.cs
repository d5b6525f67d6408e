/*
 * Binds GespracheDefBO as the table type and GespracheBO as the business object type, leaving all
 * processing to StandardHandlerBase.
 */
using SQLite;
using System;
using Zendanix.Belmerel.Shared.REST;
using Newtonsoft.Json;
using DORRIVIK.Shared.Backend.RR;


namespace DORRIVIK.Shared.WebQueue
{
    public class GespracheHandler : StandardHandlerBase
    {
        public GespracheHandler() : base()
        {
        }

        protected override Type TableDefType
        {
            get { return typeof(GespracheDefBO); }
        }

        protected override Type BOType
        {
            get { return typeof(GespracheBO); }
        }
    }
}
