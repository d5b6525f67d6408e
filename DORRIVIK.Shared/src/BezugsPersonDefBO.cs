/*
 * Holds one contact-person record as change-notifying properties that serialize through
 * DataContract and can be filled from a server resource record. A record passed to the constructor
 * or to Merge goes through the base merge and a type check, then through the field-by-field typed
 * merge. Each field is assigned through its own setter, so notifications fire per changed property
 * in merge order. Copy and Clone reuse the base implementations and only cast the result to this
 * type.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;

namespace DORRIVIK.Shared
{
	/// <summary>
	/// Plain stored record of a resident's contact person as it is kept locally and exchanged with
	/// the server; display texts live in BezugsPersonBO.
	/// </summary>
	[DataContract]
	[DebuggerDisplay("{GetType()} {BezugsPersonDatum}")]
	public class BezugsPersonDefBO : EDKMBOBase<Int32>
	    
	{
		/// <summary>
		/// BewohnerID is required, while salutation, role and relation lookups are nullable and may
		/// stay unset.
		/// </summary>
		private Int32  _bewohnerID;
		private int?  _bezugID;
		private int?  _angehorigeRolleID;
		private int?  _anredeID;
		private String _name;
		private String _vorname;
		private String _telefonPrivat;
		private String _telefonDienstlich;
		private String _fax;
		private String _mobiltelefon;
		private String _email;
		private Boolean _primaryPerson;
		private String _strasse;
		private String _plz;
		private String _ort;
		private String _bemerkung;
        /// <summary>
        /// Five independent free-text slots; nothing orders them or requires that lower numbers are
        /// filled first, and each is stored and merged on its own.
        /// </summary>
        private String _funktion1;
        private String _funktion2;
        private String _funktion3;
        private String _funktion4;
        private String _funktion5;
        /// <summary>
        /// Four independent flags, false on a fresh instance; no code here checks them against each
        /// other or against the absence dates.
        /// </summary>
        private Boolean _notif_Verschlechterung_Tag;
        private Boolean _notif_Verschlechterung_Nacht;
        private Boolean _notif_Sterben_Tag;
        private Boolean _notif_Sterben_Nacht;
        /// <summary>
        /// Both ends are nullable on their own; nothing here checks that AbwVon lies before AbwBis
        /// or that both are set together.
        /// </summary>
        private DateTimeOffset? _abwVon;
        private DateTimeOffset? _abwBis;
        private String _abwBemerkung;


        #region c & f

        /// <summary>
        /// Leaves every field at its default (BewohnerID 0, lookup IDs and texts null, flags
        /// false), for records that are filled afterwards through setters or Merge.
        /// </summary>
        public BezugsPersonDefBO()
		{
		}

        public BezugsPersonDefBO(ResourceRepresentationBase rr)
        {
            // The static type picks the Merge(ResourceRepresentationBase) override, so a record
            // that is not a BezugsPersonRR makes the constructor throw NotSupportedException.
            Merge(rr);
        }
        #endregion

        /// <summary>
        /// Indexed in SQLite because contact persons are looked up by resident.
        /// </summary>
        [SQLite.Indexed]
        [DataMember]
		public Int32  BewohnerID
		{
			get { return _bewohnerID;}
			set
			{
				// Every setter returns early on an equal value, so change notifications fire only
				// on real changes and repeated merges of the same data stay quiet.
				if (BewohnerID == value)
					return;

				_bewohnerID = value;
				// The string must match the property name exactly; renaming the property without
				// this literal leaves listeners bound to a name that never fires.
				OnPropertyChanged("BewohnerID");
			}
		}

		
        [DataMember]
		[ReferenceField(LookUpTypeEnum.BewohnerBezug)]
		public int?  BezugID
		{
			get { return _bezugID;}
			set
			{
				// Lifted int? equality treats two nulls as equal and null versus a value as
				// different. For example, null to null returns early, while null to 5 or 5 to null
				// stores the value and notifies.
				if (BezugID == value)
					return;

				_bezugID = value;
				OnPropertyChanged("BezugID");
			}
		}

		
        [DataMember]
		[ReferenceField(LookUpTypeEnum.AngehorigeRolle)]
		public int?  AngehorigeRolleID
		{
			get { return _angehorigeRolleID;}
			set
			{
				if (AngehorigeRolleID == value)
					return;

				_angehorigeRolleID = value;
				OnPropertyChanged("AngehorigeRolleID");
			}
		}

		
        [DataMember]
		[ReferenceField(LookUpTypeEnum.Anrede)]
		public int?  AnredeID
		{
			get { return _anredeID;}
			set
			{
				if (AnredeID == value)
					return;

				_anredeID = value;
				OnPropertyChanged("AnredeID");
			}
		}

		
        [DataMember]
		public String Name
		{
			get { return _name;}
			set
			{
				// String == compares contents, so assigning equal text held in another string
				// instance is a no-op. Null and empty string count as different and do notify.
				if (Name == value)
					return;

				_name = value;
				OnPropertyChanged("Name");
			}
		}

		
        [DataMember]
		public String Vorname
		{
			get { return _vorname;}
			set
			{
				if (Vorname == value)
					return;

				_vorname = value;
				OnPropertyChanged("Vorname");
			}
		}

		
        [DataMember]
		public String TelefonPrivat
		{
			get { return _telefonPrivat;}
			set
			{
				if (TelefonPrivat == value)
					return;

				_telefonPrivat = value;
				OnPropertyChanged("TelefonPrivat");
			}
		}

		
        [DataMember]
		public String TelefonDienstlich
		{
			get { return _telefonDienstlich;}
			set
			{
				if (TelefonDienstlich == value)
					return;

				_telefonDienstlich = value;
				OnPropertyChanged("TelefonDienstlich");
			}
		}

		
        [DataMember]
		public String Fax
		{
			get { return _fax;}
			set
			{
				if (Fax == value)
					return;

				_fax = value;
				OnPropertyChanged("Fax");
			}
		}

		
        [DataMember]
		public String Mobiltelefon
		{
			get { return _mobiltelefon;}
			set
			{
				if (Mobiltelefon == value)
					return;

				_mobiltelefon = value;
				OnPropertyChanged("Mobiltelefon");
			}
		}

		
        [DataMember]
		public String Email
		{
			get { return _email;}
			set
			{
				if (Email == value)
					return;

				_email = value;
				OnPropertyChanged("Email");
			}
		}

		
        [DataMember]
		public Boolean PrimaryPerson
		{
			get { return _primaryPerson;}
			set
			{
				// Only a real flip between true and false is stored and notified.
				if (PrimaryPerson == value)
					return;

				_primaryPerson = value;
				OnPropertyChanged("PrimaryPerson");
			}
		}

		
        [DataMember]
		public String Strasse
		{
			get { return _strasse;}
			set
			{
				if (Strasse == value)
					return;

				_strasse = value;
				OnPropertyChanged("Strasse");
			}
		}

		
        [DataMember]
		public String PLZ
		{
			get { return _plz;}
			set
			{
				if (PLZ == value)
					return;

				_plz = value;
				OnPropertyChanged("PLZ");
			}
		}

		
        [DataMember]
		public String Ort
		{
			get { return _ort;}
			set
			{
				if (Ort == value)
					return;

				_ort = value;
				OnPropertyChanged("Ort");
			}
		}

		
        [DataMember]
		public String Bemerkung
		{
			get { return _bemerkung;}
			set
			{
				if (Bemerkung == value)
					return;

				_bemerkung = value;
				OnPropertyChanged("Bemerkung");
			}
		}

		


        [DataMember]
        public String Funktion1
        {
            get { return _funktion1; }
            set
            {
                if (Funktion1 == value)
                    return;

                _funktion1 = value;
                OnPropertyChanged("Funktion1");
            }
        }


        [DataMember]
        public String Funktion2
        {
            get { return _funktion2; }
            set
            {
                if (Funktion2 == value)
                    return;

                _funktion2 = value;
                OnPropertyChanged("Funktion2");
            }
        }


        [DataMember]
        public String Funktion3
        {
            get { return _funktion3; }
            set
            {
                if (Funktion3 == value)
                    return;

                _funktion3 = value;
                OnPropertyChanged("Funktion3");
            }
        }

        [DataMember]
        public String Funktion4
        {
            get { return _funktion4; }
            set
            {
                if (Funktion4 == value)
                    return;

                _funktion4 = value;
                OnPropertyChanged("Funktion4");
            }
        }

        [DataMember]
        public String Funktion5
        {
            get { return _funktion5; }
            set
            {
                if (Funktion5 == value)
                    return;

                _funktion5 = value;
                OnPropertyChanged("Funktion5");
            }
        }



        [DataMember]
        public Boolean Notif_Verschlechterung_Tag
        {
            get { return _notif_Verschlechterung_Tag; }
            set
            {
                if (Notif_Verschlechterung_Tag == value)
                    return;

                _notif_Verschlechterung_Tag = value;
                OnPropertyChanged("Notif_Verschlechterung_Tag");
            }
        }



        [DataMember]
        public Boolean Notif_Verschlechterung_Nacht
        {
            get { return _notif_Verschlechterung_Nacht; }
            set
            {
                if (Notif_Verschlechterung_Nacht == value)
                    return;

                _notif_Verschlechterung_Nacht = value;
                OnPropertyChanged("Notif_Verschlechterung_Nacht");
            }
        }



        [DataMember]
        public Boolean Notif_Sterben_Tag
        {
            get { return _notif_Sterben_Tag; }
            set
            {
                if (Notif_Sterben_Tag == value)
                    return;

                _notif_Sterben_Tag = value;
                OnPropertyChanged("Notif_Sterben_Tag");
            }
        }

        [DataMember]
        public Boolean Notif_Sterben_Nacht
        {
            get { return _notif_Sterben_Nacht; }
            set
            {
                if (Notif_Sterben_Nacht == value)
                    return;

                _notif_Sterben_Nacht = value;
                OnPropertyChanged("Notif_Sterben_Nacht");
            }
        }



        [DataMember]
        public DateTimeOffset? AbwVon
        {
            get { return _abwVon; }
            set
            {
                // DateTimeOffset equality compares the instant, not the offset. Setting
                // 10:00+02:00 over a stored 08:00+00:00 returns here, so the stored offset stays
                // +00:00.
                if (AbwVon == value)
                    return;

                _abwVon = value;
                OnPropertyChanged("AbwVon");
            }
        }


        [DataMember]
        public DateTimeOffset? AbwBis
        {
            get { return _abwBis; }
            set
            {
                // Same instant-based comparison as AbwVon: a value that differs only in its offset
                // is neither stored nor notified.
                if (AbwBis == value)
                    return;

                _abwBis = value;
                OnPropertyChanged("AbwBis");
            }
        }


        [DataMember]
        public String AbwBemerkung
        {
            get { return _abwBemerkung; }
            set
            {
                if (AbwBemerkung == value)
                    return;

                _abwBemerkung = value;
                OnPropertyChanged("AbwBemerkung");
            }
        }

        #region BOBase Methods
        /// <summary>
        /// Hides the base Copy with new instead of overriding it. Only callers holding this type
        /// get the typed result. The cast throws InvalidCastException if the base returns an object
        /// of another type.
        /// </summary>
        public new BezugsPersonDefBO Copy()
		{
			return (BezugsPersonDefBO)base.Copy();
		}

		/// <summary>
		/// Same hiding and cast as Copy; a reference of the base type calls the base Clone and
		/// receives the untyped result.
		/// </summary>
		public new BezugsPersonDefBO Clone()
		{
			return (BezugsPersonDefBO)base.Clone();
		}

		public override void Merge(Object other)
		{
		    // Server records are sent to the typed merge; everything else goes to the base merge.
		    if (other is ResourceRepresentationBase)
		    {
		        // The as-cast cannot yield null here because the is-check just passed; the
		        // argument's static type then selects the record overload rather than recursing
		        // into this method.
		        Merge(other as ResourceRepresentationBase);
		        return;
		    }
		    
			// A BezugsPersonDefBO passed as Object lands here too, so it takes the same base path
			// as the typed overload below.
			base.Merge(other);
		}

		public void Merge(BezugsPersonDefBO other)
		{
			// Forwards to the base merge only; the field-by-field copy below applies to server
			// records, not to another local instance.
			base.Merge(other);
		}

	    public override void Merge(ResourceRepresentationBase rr)
	    {
	        // The base merge runs first, then the type check; a record of any other type throws
	        // after the base merge has already run.
	        base.Merge(rr);
	        // The is-check also accepts subclasses of BezugsPersonRR. The cast then binds to the
	        // typed Merge overload at compile time.
	        if (rr is DORRIVIK.Shared.Backend.RR.V1_Level1.BezugsPersonRR)
	        {
	            Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level1.BezugsPersonRR);
	            return;
	        }

	        throw new NotSupportedException("Can merge only BezugsPersonRR");
	    }

        /// <summary>
        /// Copies every field from a V1_Level1 record, overwriting local values including nulls;
        /// only fields that really differ raise change notifications.
        /// </summary>
        public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level1.BezugsPersonRR rr)
        {
            // Identity values go first, so listeners reacting to later field notifications already
            // see the record's GlobalID and ID.
            this.GlobalID = rr.GlobalID;
            this.ID = rr.ID;
            this.BewohnerID = rr.BewohnerID;
            this.AnredeID = rr.AnredeID;
            this.AngehorigeRolleID = rr.AngehorigeRolleID;
            this.BezugID = rr.BezugID;
            // Strings are taken as they arrive: a null Name or other null text from the record
            // replaces local text, and whitespace is not trimmed or normalised.
            this.Name = rr.Name;
            this.Vorname = rr.Vorname;
            this.TelefonPrivat = rr.TelefonPrivat;
            this.TelefonDienstlich = rr.TelefonDienstlich;
            this.Fax = rr.Fax;
            this.Mobiltelefon = rr.Mobiltelefon;
            this.Email = rr.Email;
            // A single record is merged on its own, so nothing here clears PrimaryPerson on other
            // contact persons of the same resident.
            this.PrimaryPerson = rr.PrimaryPerson;
            this.Strasse = rr.Strasse;
            this.PLZ = rr.PLZ;
            this.Ort = rr.Ort;
            this.Bemerkung = rr.Bemerkung;
            this.Funktion1 = rr.Funktion1;
            this.Funktion2 = rr.Funktion2;
            this.Funktion3 = rr.Funktion3;
            this.Funktion4 = rr.Funktion4;
            this.Funktion5 = rr.Funktion5;
            // The four flags are copied one by one, so a listener may see a mix of old and new
            // flag values while this block runs.
            this.Notif_Verschlechterung_Tag = rr.Notif_Verschlechterung_Tag;
            this.Notif_Verschlechterung_Nacht = rr.Notif_Verschlechterung_Nacht;
            this.Notif_Sterben_Tag = rr.Notif_Sterben_Tag;
            this.Notif_Sterben_Nacht = rr.Notif_Sterben_Nacht;
            // Because of the instant-based equality in these setters, an incoming offset that
            // names the same instant as the stored one is not taken over.
            this.AbwVon = rr.AbwVon;
            this.AbwBis = rr.AbwBis;
            this.AbwBemerkung = rr.AbwBemerkung;
            // IsActive and LoschBemerkung are assigned last, after all contact fields. Listeners
            // watching for deactivation therefore see a record whose other fields already hold the
            // merged values.
            this.IsActive = rr.IsActive;
            this.LoschBemerkung = rr.LoschBemerkung;
        }
        #endregion

	}
}
