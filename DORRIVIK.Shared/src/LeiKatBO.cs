/*
 * Extends the LeiKatDefBO wrapper with two read-only view values: a unit name looked up in a
 * cached look-up list, and an LNErfassungstyp converted from a string. Both return null in design
 * mode.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Linq;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.Bezeichnung}")]
    public class LeiKatBO : BOEnhancer<LeiKatDefBO, int>
    {
        /// <summary>
        /// Initial constructor
        /// </summary>
        public LeiKatBO(LeiKatDefBO origBO)
            : base(origBO)
        {
        }
        /// <summary>
        /// Liefert die Notification Properties (alle property names, die onpropertychanged anschlagen würden)
        /// </summary>
        /// <returns></returns>
        protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            // Starts from the base map and adds LeistungsEinheit as a name to notify under
            // LeistungsKategorieID, since LeistungsEinheit has no setter that could raise it.
            var retVal = base.OnGetNotificationPairs();
            AddNotificationPair(retVal, "LeistungsKategorieID", new List<string>(new[] { "LeistungsEinheit" }));
            return retVal;
        }

        public string LeistungsEinheit
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return null;
                // Returns null when Einheit is empty or no cached item matches. For example,
                // Einheit 3 yields the Bezeichnung of the cache item with ID 3.
                return this.BO.Einheit.HasValue ? EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.LeistungsEinheit).FirstOrDefault(x => x.ID == this.BO.Einheit.Value)?.BO.Bezeichnung : null;
            }
        }

        public LNErfassungstyp? LNErfassungsTyp
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                    return null;
                // A null or empty string yields null without calling the conversion.
                return !string.IsNullOrEmpty(BO.LNErfassungsTyp) ? BO.LNErfassungsTyp.ToEnumFromStringValue<LNErfassungstyp>() : default(LNErfassungstyp?);
            }
        }
        
    }
}
