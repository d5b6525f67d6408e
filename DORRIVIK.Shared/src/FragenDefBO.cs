/*
 * Holds the data of one question entry about a resident: references to the tab type, specialist,
 * contact person and staff, the contact and question texts with their times, and the answer with
 * when and by whom it was completed. Each setter compares the new value with the current one and
 * raises PropertyChanged under the property name only when the two differ. Data is filled in
 * through Merge: representations go to Merge(ResourceRepresentationBase), which runs the base
 * merge and then copies every field of a FragenRR, while any other representation type is rejected
 * with NotSupportedException.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.Serialization;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Automatisch generierte Definition eines Business Objects
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{GetType()} {KontaktDatum} - {Fragen} - {Antwort}")]
    public class FragenDefBO : EDKMBOBase<Int32>
    {
        /// <summary>
        /// Backing fields for the properties below. Within this class they are written only through
        /// those setters, so every change of value is paired with a notification.
        /// </summary>
        private Guid? _reiterTypID;

        private Int32 _bewohnerID;

        private Int32? _fachpersonID;

        private Int32? _bezugpersonID;

        private Int32? _mitarbeiterID;

        private Int32? _kontaktID;

        /// <summary>
        /// Unlike the other date fields this one is not nullable, so KontaktDatum always holds a
        /// value: the DateTimeOffset default until it is set or merged.
        /// </summary>
        private DateTimeOffset _kontaktDatum;

        private String _kontaktBemerkung;

        private String _thema;

        private String _masshnahmen;

        private String _fragen;

        public DateTimeOffset? _fragenDatum;

        private Int32? _fragenMitarbeiterID;

        private DateTimeOffset? _erledigtDatum;

        private Int32? _erledigtMitarbeiterID;

        private String _antwort;



        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public FragenDefBO ()
        {
        }

        /// <summary>
        /// Konstruktor, der ein ResourceRepresenationn aufnimmt.
        /// </summary>
        /// <param name="rr"></param>
        public FragenDefBO (ResourceRepresentationBase rr)
        {
            // rr has the static type ResourceRepresentationBase, so this call selects the
            // Merge(ResourceRepresentationBase) override. Constructing from anything other than a
            // FragenRR therefore throws NotSupportedException.
            this.Merge (rr);
        }

        /// <summary>
        /// Reiter
        /// </summary>
        [DataMember]
        [ReferenceField (ReferenceFieldType.Reiter)]
        public Guid? ReiterTypID
        {
            get { return _reiterTypID; }
            set
            {
                // Nullable equality treats null and null as equal, so clearing an already empty
                // reference raises nothing.
                if (ReiterTypID == value)
                    return;

                _reiterTypID = value;
                OnPropertyChanged ("ReiterTypID");
            }
        }
        /// <summary>
        /// Bewohner
        /// </summary>
        [DataMember]
        public Int32 BewohnerID
        {
            get { return _bewohnerID; }
            set
            {
                // Setting 5 while BewohnerID is already 5 returns here before any notification.
                if (BewohnerID == value)
                    return;

                _bewohnerID = value;
                OnPropertyChanged ("BewohnerID");
            }
        }
        /// <summary>
        /// Fachperson
        /// </summary>
        [DataMember]
        [ReferenceField (ReferenceFieldType.FachPerson)]
        public Int32? FachpersonID
        {
            get { return _fachpersonID; }
            set
            {
                if (FachpersonID == value)
                    return;

                _fachpersonID = value;
                OnPropertyChanged ("FachpersonID");
            }
        }
        /// <summary>
        /// Bezugsperson
        /// </summary>
        [DataMember]
        [ReferenceField (ReferenceFieldType.BezugsPerson)]
        public Int32? BezugpersonID
        {
            get { return _bezugpersonID; }
            set
            {
                if (BezugpersonID == value)
                    return;

                _bezugpersonID = value;
                OnPropertyChanged ("BezugpersonID");
            }
        }
        /// <summary>
        /// Mitarbeiter
        /// </summary>
        [DataMember]
        [ReferenceField (ReferenceFieldType.Mitarbeiter)]
        public Int32? MitarbeiterID
        {
            get { return _mitarbeiterID; }
            set
            {
                if (MitarbeiterID == value)
                    return;

                _mitarbeiterID = value;
                OnPropertyChanged ("MitarbeiterID");
            }
        }
        /// <summary>
        /// Kontakt
        /// </summary>
        [DataMember]
        [ReferenceField (ReferenceFieldType.BezugsPerson)]
        public Int32? KontaktID
        {
            get { return _kontaktID; }
            set
            {
                if (KontaktID == value)
                    return;

                _kontaktID = value;
                OnPropertyChanged ("KontaktID");
            }
        }
        /// <summary>
        /// KontaktDatum
        /// </summary>
        [DataMember]
        public DateTimeOffset KontaktDatum
        {
            get { return _kontaktDatum; }
            set
            {
                // DateTimeOffset == compares instants, not offsets. Assigning 11:00+01:00 over a
                // stored 10:00+00:00 returns here, keeps the old offset and raises no
                // notification.
                if (KontaktDatum == value)
                    return;

                _kontaktDatum = value;
                OnPropertyChanged ("KontaktDatum");
            }
        }
        /// <summary>
        /// KontaktBemerkung
        /// </summary>
        [DataMember]
        public String KontaktBemerkung
        {
            get { return _kontaktBemerkung; }
            set
            {
                // String == compares content, so equal text in a different string instance is
                // ignored. Null and the empty string count as different values, so switching
                // between them notifies.
                if (KontaktBemerkung == value)
                    return;

                _kontaktBemerkung = value;
                OnPropertyChanged ("KontaktBemerkung");
            }
        }
        /// <summary>
        /// Thema
        /// </summary>
        [DataMember]
        public String Thema
        {
            get { return _thema; }
            set
            {
                if (Thema == value)
                    return;

                _thema = value;
                OnPropertyChanged ("Thema");
            }
        }
        /// <summary>
        /// Massnahmen
        /// </summary>
        [DataMember]
        public String Masshnahmen
        {
            get { return _masshnahmen; }
            set
            {
                if (Masshnahmen == value)
                    return;

                _masshnahmen = value;
                OnPropertyChanged ("Masshnahmen");
            }
        }
        /// <summary>
        /// Fragen
        /// </summary>
        [DataMember]
        public String Fragen
        {
            get { return _fragen; }
            set
            {
                if (Fragen == value)
                    return;

                _fragen = value;
                OnPropertyChanged ("Fragen");
            }
        }
        /// <summary>
        /// FragenDatum
        /// </summary>
        [DataMember]
        public DateTimeOffset? FragenDatum
        {
            get { return _fragenDatum; }
            set
            {
                // The lifted comparison treats null as equal only to null and compares two values
                // as instants, as KontaktDatum does.
                if (FragenDatum == value)
                    return;

                _fragenDatum = value;
                OnPropertyChanged ("FragenDatum");
            }
        }
        /// <summary>
        /// FragenMitarbeiter
        /// </summary>
        [DataMember]
        [ReferenceField (ReferenceFieldType.Mitarbeiter)]
        public Int32? FragenMitarbeiterID
        {
            get { return _fragenMitarbeiterID; }
            set
            {
                if (FragenMitarbeiterID == value)
                    return;

                _fragenMitarbeiterID = value;
                OnPropertyChanged ("FragenMitarbeiterID");
            }
        }
        /// <summary>
        /// ErledigtDatum
        /// </summary>
        [DataMember]
        public DateTimeOffset? ErledigtDatum
        {
            get { return _erledigtDatum; }
            set
            {
                // Setting this from null to a value is what makes FragenBO.IsAnswered true.
                if (ErledigtDatum == value)
                    return;

                _erledigtDatum = value;
                OnPropertyChanged ("ErledigtDatum");
            }
        }
        /// <summary>
        /// ErledigtMitarbeiter
        /// </summary>
        [DataMember]
        [ReferenceField (ReferenceFieldType.Mitarbeiter)]
        public Int32? ErledigtMitarbeiterID
        {
            get { return _erledigtMitarbeiterID; }
            set
            {
                if (ErledigtMitarbeiterID == value)
                    return;

                _erledigtMitarbeiterID = value;
                OnPropertyChanged ("ErledigtMitarbeiterID");
            }
        }
        /// <summary>
        /// Antwort
        /// </summary>
        [DataMember]
        public String Antwort
        {
            get { return _antwort; }
            set
            {
                if (Antwort == value)
                    return;

                _antwort = value;
                OnPropertyChanged ("Antwort");
            }
        }


        /// <summary>
        /// Erstellt eine tiefe Kopie, ohne IsDirty zu berühren
        /// </summary>
        /// <returns></returns>
        public FragenDefBO Copy ()
        {
            // The cast succeeds only if base.Copy returns a FragenDefBO instance; otherwise it
            // throws InvalidCastException.
            return (FragenDefBO) base.Copy ();
        }

        /// <summary>
        /// Erstellt eine Kopie mit dem Zustand IsNew, ohne die referenz wirklich auflösen zu wollen. Das wäre nutzlos.
        /// </summary>
        /// <returns></returns>
        public FragenDefBO Clone ()
        {
            // The same cast rule holds for the result of base.Clone.
            return (FragenDefBO) base.Clone ();
        }

        /// <summary>
        /// Einmischen
        /// </summary>
        /// <param name="other">Die fremde Definition.</param>
        public override void Merge (Object other)
        {
            // Sends representations to the typed overload and everything else to the base
            // Merge(Object).
            ResourceRepresentationBase rr = other as ResourceRepresentationBase;
            if (rr != null)
            {
                // Because rr has the static type ResourceRepresentationBase, this call reaches the
                // override below rather than the object overload again.
                this.Merge (rr);
                return;
            }

            base.Merge (other);
        }

        /// <summary>
        /// Einmischen
        /// </summary>
        /// <param name="other">Die fremde Definition.</param>
        public void Merge (FragenDefBO other)
        {
            // The cast to Object pins the call to the base class's Merge(Object) overload.
            base.Merge ((Object) other);
        }

        /// <summary>
        /// interface
        /// </summary>
        /// <param name="rr">Die fremde ResourceRepresentation.</param>
        public override void Merge (ResourceRepresentationBase rr)
        {
            // The base part is merged first, so fields the base also sets are then overwritten by
            // the FragenRR values. An unsupported type is rejected only after this base merge has
            // already run.
            base.Merge (rr);
            if (rr is FragenRR)
            {
                // The static type FragenRR selects Merge(FragenRR), so the call does not recurse
                // into this method.
                this.Merge (rr as FragenRR);
            }
            else
            {
                throw new NotSupportedException ("Can merge only FragenRR");
            }
        }

        /// <summary>
        /// Explizite Einmischung der expliziten ResourceRepresentation
        /// </summary>
        /// <param name="other">Die fremde ResourceRepresenation</param>
        public void Merge (FragenRR rr)
        {
            // Every field is copied, including nulls, so a null in the representation clears the
            // stored value. Each setter notifies only for values that actually change.
            GlobalID = rr.GlobalID;
            ID = rr.ID;
            BewohnerID = rr.BewohnerID;
            ReiterTypID = rr.ReiterTypID;
            FachpersonID = rr.FachpersonID;
            BezugpersonID = rr.BezugpersonID;
            MitarbeiterID = rr.MitarbeiterID;
            KontaktID = rr.KontaktID;
            // LocalDateTime is a local DateTime, and its implicit conversion to DateTimeOffset
            // attaches the machine's local offset. For example, 10:00+00:00 on a machine at +01:00
            // is stored as 11:00+01:00, the same instant.
            KontaktDatum = rr.KontaktDatum.LocalDateTime;
            KontaktBemerkung = rr.KontaktBemerkung;
            Thema = rr.Thema;
            Masshnahmen = rr.Masshnahmen;
            Fragen = rr.Fragen;
            FragenMitarbeiterID = rr.FragenMitarbeiterID;
            // FragenDatum and ErledigtDatum are assigned without conversion and keep the offset
            // carried in rr.
            FragenDatum = rr.FragenDatum;
            ErledigtDatum = rr.ErledigtDatum;
            ErledigtMitarbeiterID = rr.ErledigtMitarbeiterID;
            Antwort = rr.Antwort;
            // IsActive and LoschBemerkung, like GlobalID and ID, are base class members that are
            // also taken from rr.
            IsActive = rr.IsActive;
            LoschBemerkung = rr.LoschBemerkung;
        }
    }
}
