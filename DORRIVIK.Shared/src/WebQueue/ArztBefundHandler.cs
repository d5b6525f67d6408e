/*
 * Gives the standard base handler the ArztBefund table definition and business object types, so
 * the base does all of the processing.
 */
using System;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using Newtonsoft.Json;
using SQLite;

namespace DORRIVIK.Shared.WebQueue
{
	public class ArztBefundHandler : StandardHandlerBase
	{
		#region implemented abstract members of HandlerBase

		protected override Type TableDefType
		{
			get
			{
				return typeof(ArztBefundDefBO);
			}
		}

		protected override Type BOType
		{
			get
			{
				return typeof(ArztBefundBO);
			}
		}

		#endregion

	}
}
