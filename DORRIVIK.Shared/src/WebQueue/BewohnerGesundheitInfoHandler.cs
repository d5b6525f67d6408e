/*
 * Applies incoming health info to a resident row that is already stored. It copies the medication
 * allergy, blood group and rhesus factor onto the BewohnerDefBO with the matching ID, saves it,
 * and reports an updated BewohnerBO. Any other representation type, or a resident that is not
 * found locally, yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using Newtonsoft.Json;
using SQLite;

namespace DORRIVIK.Shared.WebQueue
{
	public class BewohnerGesundheitInfoHandler : HandlerBase
	{
		protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
		{
			var result = new List<ActionDoneResult>();

			var bgirr =
				rr as BewohnerGesundheitInfoRR;
    
			if (bgirr == null)
			{
				if (Debugger.IsAttached)
					Debugger.Break();
				return result;
			}
			
			var db = EDKMApplicationSource.Application.DB;

			// A missing resident is not created here; the item is dropped and reports no change.
			BewohnerDefBO bdef = db.Table<BewohnerDefBO>().Where(x => x.ID == bgirr.BewohnerID).FirstOrDefault();
			if (bdef != null)
			{
				bdef.MedikamentenAllergie = bgirr.MedikamentAllerie;
				bdef.BlutGruppeID = bgirr.BlutGruppeID;
				bdef.RHesusFaktorID = bgirr.RHesusFaktorID;

				db.Update(bdef);

				// Lookups are checked only after the row has been saved with the new IDs.
				CheckMissingLookUps(bdef, login, password);

				var bo = new BewohnerBO(bdef);
    
				result.Add(new ActionDoneResult()
				           	{
				           		globalID = bo.GlobalID,
				           		BO = bo,
				           		actiontype = ObjectProcessedEnum.UpdatedDataObject,
				           	});
			}
			return result;
		}

		/// <summary>
		/// Only passes the list on to the base.
		/// </summary>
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
