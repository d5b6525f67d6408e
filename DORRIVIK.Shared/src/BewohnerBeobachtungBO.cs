/*
 * Wraps a BewohnerBeobachtungDefBO and exposes its fields again, adding separate date and time
 * views of VonDatum and BisDatum. Every getter and setter reads or writes the wrapped BO, so the
 * wrapper keeps no field values of its own. OnGetNotificationPairs tells the base class which
 * derived property names belong to each wrapped property.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    [DataContract]
    [DebuggerDisplay("{GetType()} {BewohnerID} {VonDatum} - {BisDatum} {BeobachtungTypID}")]

    public class BewohnerBeobachtungBO : BOEnhancer<BewohnerBeobachtungDefBO, int>
    {
        public BewohnerBeobachtungBO(BewohnerBeobachtungDefBO origBO) : base(origBO)
        {
        }

        /// <summary>
        /// VonDatum is paired with VonDate and VonTime, and BisDatum with BisDate and BisTime,
        /// because those four properties are computed from the two stored timestamps rather than
        /// stored themselves.
        /// </summary>
        protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            var dict = base.OnGetNotificationPairs();

            AddNotificationPair(dict, nameof(BewohnerID),
                new List<string> { nameof(BewohnerID) });
            AddNotificationPair(dict, nameof(VonDatum),
                new List<string>() { nameof(VonDate), nameof(VonTime) });
            AddNotificationPair(dict, nameof(BisDatum),
                 new List<string>() { nameof(BisDate), nameof(BisTime) });
            
            return dict;
        }

        public int BewohnerID
        {
            get { return BO.BewohnerID; }
            set { BO.BewohnerID = value; }
        }

        public DateTimeOffset VonDatum
        {
            get { return BO.VonDatum; }
            set { BO.VonDatum = value; }
        }

        public TimeSpan VonTime
        {
            get { return BO.VonDatum.ExtractLocalTime(); }
            // Each part setter rebuilds the whole timestamp from the current BO value, so setting
            // VonTime keeps the existing date and setting VonDate keeps the existing time.
            set { BO.VonDatum = BO.VonDatum.SetLocalTime(value); }
        }

        public DateTimeOffset VonDate
        {
            get { return (DateTimeOffset) BO.VonDatum.ExtractLocalDate(); }
            set { BO.VonDatum = BO.VonDatum.SetLocalDate(value); }
        }

        public DateTimeOffset BisDatum
        {
            get { return BO.BisDatum; }
            set { BO.BisDatum = value; }
        }

        public TimeSpan BisTime
        {
            get { return BO.BisDatum.ExtractLocalTime(); }
            set { BO.BisDatum = BO.BisDatum.SetLocalTime(value); }
        }

        public DateTimeOffset BisDate
        {
            get { return (DateTimeOffset)BO.BisDatum.ExtractLocalDate(); }
            set { BO.BisDatum = BO.BisDatum.SetLocalDate(value); }
        }
    }
}
