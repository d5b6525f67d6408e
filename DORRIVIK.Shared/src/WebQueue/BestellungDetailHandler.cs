/*
 * Turns BestellungDetail items into no-ops by overriding both processing steps without calling the
 * base.
 */
using System;
using System.Collections.Generic;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using Newtonsoft.Json;

namespace DORRIVIK.Shared.WebQueue
{
	public class BestellungDetailHandler : StandardHandlerBase
	{
		#region implemented abstract members of HandlerBase

		/// <summary>
		/// Returns an empty list, so nothing is stored and no change is reported for these items.
		/// </summary>
		protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
		{
			return new List<ActionDoneResult>();
		}

		/// <summary>
		/// Undo always reports success without looking at its content.
		/// </summary>
		protected override bool OnProcessUndo(string writtenContent, string undoContent, Type rrtype, string login, string password)
		{
			return true;
		}

		#endregion

	}
}
