/*
 * Handles resident representations. The base stores the object first, and for the full BewohnerRR
 * form the nested Beobachtungs list is then passed to a new BewohnerBeobachtungHandler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using Newtonsoft.Json;
using SQLite;

namespace DORRIVIK.Shared.WebQueue
{
	public class BewohnerHandler : HandlerBase
	{
		protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
		{
			// The base step runs before the type check, so even a rejected type has already been
			// through it.
			var result = base.OnProcessObject(rr, login, password);

			// BewohnerMiniRR passes this check but has no nested list, so it gets only the base
			// step.
			if(!(rr is BewohnerRR) && !(rr is BewohnerMiniRR))
			{
				if (Debugger.IsAttached)
					Debugger.Break();
				return result;
			}
    
			var brr =
				rr as BewohnerRR;

			if (brr != null)
			{
				var handler =
					new BewohnerBeobachtungHandler();
				
				// Nested observations are processed with the same credentials after the resident
				// itself.
				handler.ProcessList(brr.Beobachtungs, login, password);
				
			}

			return result;
		}

		protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password)
		{
			base.OnProcessList(list, login, password);
		}


		protected override Type TableDefType
		{
			get
			{
				return typeof(BewohnerDefBO);
			}
		}

		protected override Type BOType
		{
			get
			{
				return typeof(BewohnerBO);
			}
		}
	}
}
