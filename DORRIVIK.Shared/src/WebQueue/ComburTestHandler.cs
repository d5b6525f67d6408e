/*
 * Gives the standard base handler the ComburTest table definition and business object types; it
 * adds no processing of its own.
 */
using System;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using SQLite;

namespace DORRIVIK.Shared.WebQueue
{
	public class ComburTestHandler : StandardHandlerBase
	{
		#region implemented abstract members of HandlerBase

		protected override Type TableDefType
		{
			get
			{
				return typeof(ComburTestDefBO);
			}
		}

		protected override Type BOType
		{
			get
			{
				return typeof(ComburTestBO);
			}
		}

		#endregion

	}
}
