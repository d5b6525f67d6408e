/*
 * Wraps a WundPhotoDefBO record, handed to the constructor and reached as BO, and adds properties
 * for display: the creation timestamp split into date and time parts, the creator's short code
 * looked up in the user cache, and two serialized string payloads.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Linq;
using System.Collections.Generic;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend.RR;
using SQLite;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Bilddokumentationen zur Wunddokumentation für Bewohner
    /// </summary>
	/// <remarks>
    /// Änderungsdatum: 2019.03.07
    /// </remarks>
    [DataContract]
    [DebuggerDisplay("{GetType()} {BO.BewohnerID} - {BO.WundNr} - {CreatedBy}")]
    public class WundPhotoBO : BOEnhancer<WundPhotoDefBO, int>
	{
        public WundPhotoBO(WundPhotoDefBO origBO) :
            base(origBO) {}
        protected override IDictionary<String, IList<String>> OnGetNotificationPairs()
        {
            return base.OnGetNotificationPairs();
        }
               
        public DateTimeOffset? CreatedOn
        {
            get { return BO.CreatedOn; }
            set { BO.CreatedOn = value; }
        }
        public DateTimeOffset? CreatedOnDate
        {
            get { return BO.CreatedOn.ExtractLocalDate(); }
            // Both split properties read and write the single CreatedOn value of the wrapped
            // record, combining the new part with the current value through the SetLocal helpers;
            // CreatedOnTime below works the same way.
            set { BO.CreatedOn = BO.CreatedOn.SetLocalDate(value); }
        }
        public TimeSpan? CreatedOnTime
        {
            get { return BO.CreatedOn.ExtractLocalTime(); }
            set { BO.CreatedOn = BO.CreatedOn.SetLocalTime(value); }
        }
        public String CreatedBy
        {
            get
            {
                // In design mode a fixed code is returned and the user cache is never touched.
                if (DORRIVIKApplicationSource.IsDesignMode) return "BMO";
                // Matches the record's CreatedBy against cached user IDs; when no user matches,
                // the result is an empty string rather than null.
                var cacheRecord = DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.CreatedBy);
                if (cacheRecord != null) return cacheRecord.BO.Kuerzel;
                return string.Empty;
            }
        }

        /// <summary>
        /// Content and ThumbContent carry DataMember and so travel with serialization; they are
        /// plain auto-properties that raise no change notification.
        /// </summary>
        [DataMember]
        public String Content { get; set; }
        [DataMember]
        public String ThumbContent { get; set; }
    }
}
