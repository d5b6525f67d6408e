/*
 * Gives the standard base handler the BewohnerBeobachtung table definition and business object
 * types; BewohnerHandler also uses this handler for nested observation lists.
 */
using System;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using Newtonsoft.Json;
using SQLite;

namespace DORRIVIK.Shared.WebQueue
{
	public class BewohnerBeobachtungHandler : StandardHandlerBase
	{
		#region implemented abstract members of HandlerBase

		protected override Type TableDefType
		{
			get
			{
				return typeof(BewohnerBeobachtungDefBO);
			}
		}

		protected override Type BOType
		{
			get
			{
				return typeof(BewohnerBeobachtungBO);
			}
		}

		#endregion

	}
}
