/*
 * Wraps a BwFachpersonDefBO record, keyed by int, and adds read-only display names for binding.
 * The bezug name comes from the FachpBezug lookup cache and the person name from the application's
 * FachPersonCache, both found by IDs stored on the wrapped record. Notification pairs link each
 * stored ID to the name derived from it. In design mode, fixed placeholder texts are returned
 * instead of cache lookups.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Text;using BO = DORRIVIK.Shared.BwFachpersonDefBO;using DORRIVIK.Shared;using System.Diagnostics;using System.Runtime.Serialization;using Newtonsoft.Json;
namespace DORRIVIK.Shared
{
	[DataContract]
	[DebuggerDisplay("{GetType()} {BO.BwFachpersonDatum} - {CreatedBy}")]
	public class BwFachpersonBO : BOEnhancer<BO, int>
	{
        public BwFachpersonBO(BO origBO) : base(origBO)
		{
		}
        protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            // Extends the base pairs: MandID and BewohnerID map to themselves, while FachpBezugID
            // and FachPersonID map to the names computed from them.
            var dict = base.OnGetNotificationPairs();
            AddNotificationPair(dict, "MandID", new List<string> { "MandID" });
            AddNotificationPair(dict, "BewohnerID", new List<string> { "BewohnerID" });
            AddNotificationPair(dict, "FachpBezugID", new List<string> { "FachpBezugName"});
            AddNotificationPair(dict, "FachPersonID", new List<string> { "FachPersonName" });
			return dict;
        }

        /// <summary>
        /// Setter Property ist für direktes Binding notwendig!
        /// </summary>
        public int BewohnerID { get { return BO.BewohnerID; } set { BO.BewohnerID = value; } }
        public string FachpBezugName
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "FachpBezugName";
                }
                // Takes the first lookup item whose ID matches; when none matches, the getter
                // returns an empty string below.
                var luBez = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.FachpBezug).FirstOrDefault(x => x.ID == BO.FachpBezugID);
                if (luBez != null)
                {
                    return luBez.BO.Bezeichnung;
                }
                return string.Empty;
            }
        }
        public string FachPersonName {
            get 
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return "Dr. Muster";
                }
                FachPersonBO fpBo;
                // The boolean result is not checked; only whether fpBo is null decides the result.
                EDKMApplicationSource.Application.FachPersonCache.TryGetData(BO.FachPersonID, out fpBo);
                if(fpBo != null)
                {
                    // Null name parts become empty, so Name "Muster" and Vorname "Hans" give
                    // "Muster Hans ", with the surname first and a trailing space.
                    return $"{fpBo.BO.Name ?? string.Empty} {fpBo.BO.Vorname ?? string.Empty} ";
                }
                return string.Empty;
            }

        }
    }
}
