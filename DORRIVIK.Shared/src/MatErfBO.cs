/*
 * Wraps a MatErfDefBO record for display and editing. Simple properties pass straight through to
 * the wrapped record, and the one MatErfDatum timestamp is also exposed as separate local date and
 * time parts. The material and tab type are looked up from application caches by the IDs the
 * record stores. OnGetNotificationPairs links each wrapped field name to the properties here that
 * derive from it. The care report wrapper is created in the constructor from the passed record and
 * can be replaced through its setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    [DataContract, System.Diagnostics.DebuggerDisplay("{GetType()} {BO.MatErfDatum} - {CreatedBy}")]
    public class MatErfBO : BOEnhancer<MatErfDefBO, int>
    {
        [DataMember]
        private LeiKatBO _material = null;

        [DataMember]
        private PflegeberichtBO _pflegebericht = null;

        /// <summary>
        /// A null pb leaves Pflegebericht null: the setter sees no change from the field's initial
        /// null and raises no notification.
        /// </summary>
        public MatErfBO(MatErfDefBO origBO, PflegeberichtDefBO pb) : base(origBO)
        {
            if (pb != null)
                Pflegebericht = new PflegeberichtBO(pb);
            else
                Pflegebericht = null;
        }

        protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            var pairs = base.OnGetNotificationPairs();
            AddNotificationPair(pairs, "BewohnerID", new List<string> { "BewohnerID" });
            AddNotificationPair(pairs, "ReiterTypID", new List<string> { "ReiterTyp" });
            // MatErfDatum backs both MatErfDate and MatErfTime, so this one field name is linked
            // to both derived names.
            AddNotificationPair(pairs, "MatErfDatum", new List<string> { "MatErfDate", "MatErfTime" });
            AddNotificationPair(pairs, "MaterialID", new List<string> { "Material" });
            return pairs;
        }

        public int BewohnerID { get { return BO.BewohnerID; } set { BO.BewohnerID = value; } }

        public DateTimeOffset MatErfDatum { get { return BO.MatErfDatum; } set { BO.MatErfDatum = value; } }

        /// <summary>
        /// Both parts read from and write back into the one MatErfDatum value, so setting either
        /// one replaces MatErfDatum on the wrapped record.
        /// </summary>
        public TimeSpan MatErfTime { get { return BO.MatErfDatum.ExtractLocalTime(); } set { BO.MatErfDatum = BO.MatErfDatum.SetLocalTime(value); } }
        public DateTimeOffset MatErfDate { get { return (DateTimeOffset)BO.MatErfDatum.ExtractLocalDate(); } set { BO.MatErfDatum = BO.MatErfDatum.SetLocalDate(value); } }

        public LeiKatBO Material
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    return null;
                }

                // The cached LeiKatBO is reused while its ID still matches MaterialID and is
                // fetched again from LeiKatCache once they differ. A null MaterialID clears the
                // cache field and returns null.
                if (BO.MaterialID != null)
                {
                    if ((_material == null) || (_material.ID != BO.MaterialID.Value))
                    {
                        if (BO.MaterialID != null)
                        {
                            EDKMApplicationSource.Application.LeiKatCache.TryGetData(BO.MaterialID.Value, out _material);
                        }
                        else
                        {
                            _material = null;
                        }
                    }
                }
                else
                {
                    _material = null;
                }
                return _material;
            }
        }


        public ReiterTypBO ReiterTyp
        {
            get
            {
                if (EDKMApplicationSource.IsDesignMode)
                {
                    // Design mode gets a fixed sample tab type instead of a cache lookup.
                    return new ReiterTypBO(new ReiterTypDefBO() { Kuerzel = "TR", Color = -4128769, Bezeichnung = "Test Reiter" });
                }

                // Scans the cache for the entry whose GlobalID equals ReiterTypID; with no match
                // the property returns null.
                var result = EDKMApplicationSource.Application.ReiterTypCache.FirstOrDefault(x => x.GlobalID == BO.ReiterTypID);
                if (result != null)
                {
                    return result;
                }
                return null;
            }
        }

        public PflegeberichtBO Pflegebericht
        {
            get
            {
                return _pflegebericht;
            }
            set
            {
                // Setting the same value again raises no notification.
                if (_pflegebericht == value)
                    return;

                _pflegebericht = value;

                OnPropertyChanged("Pflegebericht");
            }
        }
    }
}
