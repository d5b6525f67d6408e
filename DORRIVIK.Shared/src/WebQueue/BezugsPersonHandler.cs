/*
 * Gives the standard base handler the BezugsPerson table definition and business object types; it
 * adds no processing of its own.
 */
using System;
using Newtonsoft.Json;
using DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared.WebQueue
{
	public class BezugsPersonHandler : StandardHandlerBase
	{
		#region implemented abstract members of HandlerBase

		protected override Type TableDefType
		{
			get
			{
				return typeof(BezugsPersonDefBO);
			}
		}

		protected override Type BOType
		{
			get
			{
				return typeof(BezugsPersonBO);
			}
		}

		#endregion



	}
}
