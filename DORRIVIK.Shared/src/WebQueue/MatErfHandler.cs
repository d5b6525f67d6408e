/*
 * Configures StandardHandlerBase for MatErf data by supplying MatErfDefBO as the table type and
 * MatErfBO as the business type, with no processing of its own.
 */
using System;
using System.Linq.Expressions;

using DORRIVIK.Shared;
using SQLite;
using Newtonsoft.Json;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend.RR.V1_Level2;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;

namespace DORRIVIK.Shared.WebQueue
{
    public class MatErfHandler : StandardHandlerBase

    {
        public MatErfHandler() { }
        protected override Type TableDefType
        {
            get { return typeof(MatErfDefBO); }
        }
        protected override Type BOType
        {
            get { return typeof(MatErfBO); }
        }
    }
}
