/*
 * Holds one record keyed by int as a change-notifying business object and fills it from versioned
 * backend resource representations. Each property setter ignores an equal value and otherwise
 * stores it and raises OnPropertyChanged, so a merge raises events only for fields that actually
 * change. The constructor and Merge(object) route a representation into
 * Merge(ResourceRepresentationBase), which lets the base class merge first and then picks one of
 * three level-specific overloads by runtime type. Those overloads copy the same field set but
 * differ in how PlanungTyp is obtained and trimmed, and only the V1_Level11 one copies
 * ErfassungsTyp.
 */
using System;
using Zendanix.Belmerel.Shared;
using SQLite;
using DORRIVIK.Shared.Backend.RR;
using Newtonsoft.Json;
using System.Linq;
using System.Diagnostics;
using System.Runtime.Serialization;
using V1_Level1 = DORRIVIK.Shared.Backend.RR.V1_Level1;
using V1_Level3 = DORRIVIK.Shared.Backend.RR.V1_Level3;
using V1_Level11 = DORRIVIK.Shared.Backend.RR.V1_Level11;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// The DebuggerDisplay below shows the SollVon date, SollVon and SollBis as minutes since
    /// midnight, the Erledigt flag and BewohnerID, so a debugger view of a list shows each entry's
    /// planned time window at a glance.
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{GetType()} {SollVon.Value.Date} - {(int)SollVon.Value.TimeOfDay.TotalMinutes} - {(int)SollBis.Value.TimeOfDay.TotalMinutes} - Erledigt: {Erledigt} - Bewohner: {BewohnerID}")]
    public class PflegenachweisDefBO : EDKMBOBase<int> 
{
        #region Variables
        /// <summary>
        /// Backing fields for the properties below, one per property; each is written only through
        /// its property setter so that change notification is not bypassed.
        /// </summary>
        private  System.Guid? _reiterTypID;
        private  int _bewohnerID;
        private  DateTimeOffset? _zeitVon;
        private  DateTimeOffset? _zeitBis;
        private  bool _zeitPt;
        private  int? _massnahmeID;
        private  int? _pflegekriteriumID;
        private  int? _pflegeDauer;
        private  string _beschreibung;
        private  bool _erledigt;
        private  DateTimeOffset? _erledigtDatum;
        private  string _erledigtBemerkung;
        private  int? _pflegeleistungID;
        private  int? _PL_ZeitID;
        private  DateTimeOffset? _sollVon;
        private  DateTimeOffset? _sollBis;
        private  int? _sollDauer;
        private  string _verlaufBemerkung;
        private  int? _medikationID;
        private  int? _MED_ZeitID;
        private  int? _verordnungID;
        private  int? _VERORD_ZeitID;
        private  int? _injektionID;
        private  int? _INJ_ZeitID;
        private  decimal? _menge;
        private  decimal? _sollMenge;
        private  int? _pflegeberichtID;
        /// <summary>
        /// Backs the obsolete PlanungTypID property; none of the Merge overloads in this class
        /// write it, they fill the string PlanungTyp instead.
        /// </summary>
        private int?  _planungTypID;
        private string _planungTyp;
        private  int? _erledigtID;
        private  int? _abrechenbarID;
        private  int? _mitarbQualifID;
        private  int? _leistungGruppeID;
        public int?  _massnahmentypID;
        private  string _begrundung;
        private  int? _mitwirkungBewohnerID;
        /// <summary>
        /// Backs MitwirkungBewohnerErlauterung, whose property name differs from this field name.
        /// </summary>
        private  string _erlauterung;
        private  int? _anwesenheitID;
        private  int? _materialID;
        /// <summary>
        /// Backs VerlaufError, which none of the Merge overloads set, so it keeps whatever value it
        /// had before a merge.
        /// </summary>
        private  bool _verlaufError;
        /// <summary>
        /// Backs ErfassungsTyp, which only the V1_Level11 merge sets; the other two merges leave it
        /// unchanged.
        /// </summary>
        private  string _erfassungsTyp;
		#endregion

#region PublicProperties

		/// <summary>
		/// ReiterTypID
		/// </summary>
        [DataMember]
        [ReferenceField(ReferenceFieldType.Reiter)]
		public System.Guid? ReiterTypID
		{
 			get{ return _reiterTypID; }
			set
			{
				// Returning on an equal value keeps repeated merges of unchanged data from raising
				// OnPropertyChanged; the same guard appears in every setter of this class.
				if (_reiterTypID == value) return;
				_reiterTypID = value;
				OnPropertyChanged(nameof(ReiterTypID));
			}
		}

		/// <summary>
		/// BewohnerID
		/// </summary>
		[DataMember, Indexed]
		public int BewohnerID
		{
 			get{ return _bewohnerID; }
			set
			{
				// The Indexed attribute makes SQLite-net create an index on this column, which
				// lets queries that filter by BewohnerID use the index.
				if (_bewohnerID == value) return;
				_bewohnerID = value;
				OnPropertyChanged(nameof(BewohnerID));
			}
		}

		/// <summary>
		/// ZeitVon
		/// </summary>
		[DataMember]
		public DateTimeOffset? ZeitVon
		{
 			get{ return _zeitVon; }
			set
			{
				// DateTimeOffset equality compares the UTC instant, so a value with the same
				// instant but a different offset counts as equal here and is neither stored nor
				// announced; two nulls are also equal.
				if (_zeitVon == value) return;
				_zeitVon = value;
				OnPropertyChanged(nameof(ZeitVon));
			}
		}

		/// <summary>
		/// ZeitBis
		/// </summary>
		[DataMember]
		public DateTimeOffset? ZeitBis
		{
 			get{ return _zeitBis; }
			set
			{
				if (_zeitBis == value) return;
				_zeitBis = value;
				OnPropertyChanged(nameof(ZeitBis));
			}
		}

		/// <summary>
		/// ZeitPt
		/// </summary>
		[DataMember]
		public bool ZeitPt
		{
 			get{ return _zeitPt; }
			set
			{
				if (_zeitPt == value) return;
				_zeitPt = value;
				OnPropertyChanged(nameof(ZeitPt));
			}
		}

		/// <summary>
		/// MassnahmeID
		/// </summary>
        [DataMember]
        [ReferenceField(ReferenceFieldType.LeiKat)]
		public int? MassnahmeID
		{
 			get{ return _massnahmeID; }
			set
			{
				if (_massnahmeID == value) return;
				_massnahmeID = value;
				OnPropertyChanged(nameof(MassnahmeID));
			}
		}

		/// <summary>
		/// PflegekriteriumID
		/// </summary>
        [DataMember]
        [ReferenceField(LookUpTypeEnum.Pflegekriterium)]
		public int? PflegekriteriumID
		{
 			get{ return _pflegekriteriumID; }
			set
			{
				if (_pflegekriteriumID == value) return;
				_pflegekriteriumID = value;
				OnPropertyChanged(nameof(PflegekriteriumID));
			}
		}

		/// <summary>
		/// PflegeDauer
		/// </summary>
		[DataMember]
		public int? PflegeDauer
		{
 			get{ return _pflegeDauer; }
			set
			{
				if (_pflegeDauer == value) return;
				_pflegeDauer = value;
				OnPropertyChanged(nameof(PflegeDauer));
			}
		}

		/// <summary>
		/// Beschreibung
		/// </summary>
		[DataMember]
		public string Beschreibung
		{
 			get{ return _beschreibung; }
			set
			{
				// String equality compares by value, so assigning an equal but separate string
				// instance does not raise a change event.
				if (_beschreibung == value) return;
				_beschreibung = value;
				OnPropertyChanged(nameof(Beschreibung));
			}
		}

		/// <summary>
		/// Erledigt
		/// </summary>
		[DataMember]
		public bool Erledigt
		{
 			get{ return _erledigt; }
			set
			{
				if (_erledigt == value) return;
				_erledigt = value;
				OnPropertyChanged(nameof(Erledigt));
			}
		}

		/// <summary>
		/// ErledigtDatum
		/// </summary>
		[DataMember]
		public DateTimeOffset? ErledigtDatum
		{
 			get{ return _erledigtDatum; }
			set
			{
				if (_erledigtDatum == value) return;
				_erledigtDatum = value;
				OnPropertyChanged(nameof(ErledigtDatum));
			}
		}

		/// <summary>
		/// ErledigtBemerkung
		/// </summary>
		[DataMember]
		public string ErledigtBemerkung
		{
 			get{ return _erledigtBemerkung; }
			set
			{
				if (_erledigtBemerkung == value) return;
				_erledigtBemerkung = value;
				OnPropertyChanged(nameof(ErledigtBemerkung));
			}
		}

		/// <summary>
		/// PflegeleistungID
		/// </summary>
		[DataMember]
		public int? PflegeleistungID
		{
 			get{ return _pflegeleistungID; }
			set
			{
				if (_pflegeleistungID == value) return;
				_pflegeleistungID = value;
				OnPropertyChanged(nameof(PflegeleistungID));
			}
		}

		/// <summary>
		/// PL_ZeitID
		/// </summary>
		[DataMember]
		public int? PL_ZeitID
		{
 			get{ return _PL_ZeitID; }
			set
			{
				if (_PL_ZeitID == value) return;
				_PL_ZeitID = value;
				OnPropertyChanged(nameof(PL_ZeitID));
			}
		}

		/// <summary>
		/// SollVon
		/// </summary>
		[DataMember]
		public DateTimeOffset? SollVon
		{
 			get{ return _sollVon; }
			set
			{
				if (_sollVon == value) return;
				_sollVon = value;
				OnPropertyChanged(nameof(SollVon));
			}
		}

		/// <summary>
		/// SollBis
		/// </summary>
		[DataMember]
		public DateTimeOffset? SollBis
		{
 			get{ return _sollBis; }
			set
			{
				if (_sollBis == value) return;
				_sollBis = value;
				OnPropertyChanged(nameof(SollBis));
			}
		}

		/// <summary>
		/// SollDauer
		/// </summary>
		[DataMember]
		public int? SollDauer
		{
 			get{ return _sollDauer; }
			set
			{
				if (_sollDauer == value) return;
				_sollDauer = value;
				OnPropertyChanged(nameof(SollDauer));
			}
		}

		/// <summary>
		/// VerlaufBemerkung
		/// </summary>
		[DataMember]
		public string VerlaufBemerkung
		{
 			get{ return _verlaufBemerkung; }
			set
			{
				if (_verlaufBemerkung == value) return;
				_verlaufBemerkung = value;
				OnPropertyChanged(nameof(VerlaufBemerkung));
			}
		}

		/// <summary>
		/// MedikationID
		/// </summary>
		[DataMember]
		public int? MedikationID
		{
 			get{ return _medikationID; }
			set
			{
				if (_medikationID == value) return;
				_medikationID = value;
				OnPropertyChanged(nameof(MedikationID));
			}
		}

		/// <summary>
		/// MED_ZeitID
		/// </summary>
		[DataMember]
		public int? MED_ZeitID
		{
 			get{ return _MED_ZeitID; }
			set
			{
				if (_MED_ZeitID == value) return;
				_MED_ZeitID = value;
				OnPropertyChanged(nameof(MED_ZeitID));
			}
		}

		/// <summary>
		/// VerordnungID
		/// </summary>
		[DataMember]
		public int? VerordnungID
		{
 			get{ return _verordnungID; }
			set
			{
				if (_verordnungID == value) return;
				_verordnungID = value;
				OnPropertyChanged(nameof(VerordnungID));
			}
		}

		/// <summary>
		/// VERORD_ZeitID
		/// </summary>
		[DataMember]
		public int? VERORD_ZeitID
		{
 			get{ return _VERORD_ZeitID; }
			set
			{
				if (_VERORD_ZeitID == value) return;
				_VERORD_ZeitID = value;
				OnPropertyChanged(nameof(VERORD_ZeitID));
			}
		}

		/// <summary>
		/// InjektionID
		/// </summary>
		[DataMember]
		public int? InjektionID
		{
 			get{ return _injektionID; }
			set
			{
				if (_injektionID == value) return;
				_injektionID = value;
				OnPropertyChanged(nameof(InjektionID));
			}
		}

		/// <summary>
		/// INJ_ZeitID
		/// </summary>
		[DataMember]
		public int? INJ_ZeitID
		{
 			get{ return _INJ_ZeitID; }
			set
			{
				if (_INJ_ZeitID == value) return;
				_INJ_ZeitID = value;
				OnPropertyChanged(nameof(INJ_ZeitID));
			}
		}

		/// <summary>
		/// Menge
		/// </summary>
		[DataMember]
		public decimal? Menge
		{
 			get{ return _menge; }
			set
			{
				// Decimal equality ignores scale, so assigning 1.00 when 1.0 is stored returns
				// early and the stored scale stays 1.0.
				if (_menge == value) return;
				_menge = value;
				OnPropertyChanged(nameof(Menge));
			}
		}

		/// <summary>
		/// SollMenge
		/// </summary>
		[DataMember]
		public decimal? SollMenge
		{
 			get{ return _sollMenge; }
			set
			{
				if (_sollMenge == value) return;
				_sollMenge = value;
				OnPropertyChanged(nameof(SollMenge));
			}
		}

		/// <summary>
		/// PflegeberichtID
		/// </summary>
		[DataMember]
		public int? PflegeberichtID
		{
 			get{ return _pflegeberichtID; }
			set
			{
				if (_pflegeberichtID == value) return;
				_pflegeberichtID = value;
				OnPropertyChanged(nameof(PflegeberichtID));
			}
		}

		/// <summary>
		/// PlanungTypID
		/// </summary>
        [Obsolete("Do not use... use ")]
		[DataMember]
		public int?  PlanungTypID
		{
 			// Marked obsolete; the Merge overloads never assign it, so it only changes through
 			// direct assignment or the base merge.
 			get{ return _planungTypID; }
			set
			{
				if (_planungTypID == value) return;
				_planungTypID = value;
				OnPropertyChanged(nameof(PlanungTypID));
			}
		}

		/// <summary>
		/// PlanungTyp
		/// </summary>
        [DataMember]
        [ReferenceField(LookUpTypeEnum.PlanungTyp)]
		public string PlanungTyp
		{
 			get{ return _planungTyp; }
			set
			{
				if (_planungTyp == value) return;
				_planungTyp = value;
				OnPropertyChanged(nameof(PlanungTyp));
			}
		}

		/// <summary>
		/// ErledigtID
		/// </summary>
		[DataMember]
		public int? ErledigtID
		{
 			get{ return _erledigtID; }
			set
			{
				if (_erledigtID == value) return;
				_erledigtID = value;
				OnPropertyChanged(nameof(ErledigtID));
			}
		}

		/// <summary>
		/// AbrechenbarID
		/// </summary>
		[DataMember]
        [ReferenceField(LookUpTypeEnum.AbrechenBar)]
		public int?  AbrechenbarID
		{
 			get{ return _abrechenbarID; }
			set
			{
				if (_abrechenbarID == value) return;
				_abrechenbarID = value;
				OnPropertyChanged(nameof(AbrechenbarID));
			}
		}

		/// <summary>
		/// MitarbQualifID
		/// </summary>
		[DataMember]
        [ReferenceField(LookUpTypeEnum.MitarbeiterQualifikation)]
		public int?  MitarbQualifID
		{
 			get{ return _mitarbQualifID; }
			set
			{
				if (_mitarbQualifID == value) return;
				_mitarbQualifID = value;
				OnPropertyChanged(nameof(MitarbQualifID));
			}
		}

		/// <summary>
		/// LeistungGruppeID
		/// </summary>
		[DataMember]
        [ReferenceField(LookUpTypeEnum.LeiKatGroup)]
		public int? LeistungGruppeID
		{
 			get{ return _leistungGruppeID; }
			set
			{
				if (_leistungGruppeID == value) return;
				_leistungGruppeID = value;
				OnPropertyChanged(nameof(LeistungGruppeID));
			}
		}

		/// <summary>
		/// MassnahmentypID
		/// </summary>
		[DataMember]
        [ReferenceField(LookUpTypeEnum.MassnahmenTyp)]
		public int?  MassnahmentypID
		{
 			get{ return _massnahmentypID; }
			set
			{
				if (_massnahmentypID == value) return;
				_massnahmentypID = value;
				OnPropertyChanged(nameof(MassnahmentypID));
			}
		}

		/// <summary>
		/// Begrundung
		/// </summary>
		[DataMember]
		public string Begrundung
		{
 			get{ return _begrundung; }
			set
			{
				if (_begrundung == value) return;
				_begrundung = value;
				OnPropertyChanged(nameof(Begrundung));
			}
		}

		/// <summary>
		/// MitwirkungBewohnerID
		/// </summary>
		[DataMember]
        [ReferenceField(LookUpTypeEnum.Mitwirkungbewohner)]
		public int? MitwirkungBewohnerID
		{
 			get{ return _mitwirkungBewohnerID; }
			set
			{
				if (_mitwirkungBewohnerID == value) return;
				_mitwirkungBewohnerID = value;
				OnPropertyChanged(nameof(MitwirkungBewohnerID));
			}
		}

		/// <summary>
		/// MitwirkungBewohnerErlauterung
		/// </summary>
		[DataMember]
		public string MitwirkungBewohnerErlauterung
		{
 			// Reads and writes _erlauterung; raised change notifications carry the property name,
 			// not the field name.
 			get{ return _erlauterung; }
			set
			{
				if (_erlauterung == value) return;
				_erlauterung = value;
				OnPropertyChanged(nameof(MitwirkungBewohnerErlauterung));
			}
		}

		/// <summary>
		/// AnwesenheitID
		/// </summary>
		[DataMember]
        [ReferenceField(LookUpTypeEnum.AnwesenheitPflege)]
		public int? AnwesenheitID
		{
 			get{ return _anwesenheitID; }
			set
			{
				if (_anwesenheitID == value) return;
				_anwesenheitID = value;
				OnPropertyChanged(nameof(AnwesenheitID));
			}
		}

		/// <summary>
		/// MaterialID
		/// </summary>
        [DataMember]
        [ReferenceField(ReferenceFieldType.LeiKat)]
		public int? MaterialID
		{
 			get{ return _materialID; }
			set
			{
				if (_materialID == value) return;
				_materialID = value;
				OnPropertyChanged(nameof(MaterialID));
			}
		}

		/// <summary>
		/// VerlaufError
		/// </summary>
		[DataMember]
		public bool VerlaufError
		{
 			// No Merge overload here assigns this, so it is only changed by direct assignment.
 			get{ return _verlaufError; }
			set
			{
				if (_verlaufError == value) return;
				_verlaufError = value;
				OnPropertyChanged(nameof(VerlaufError));
			}
		}

		/// <summary>
		/// ErfassungsTyp
		/// </summary>
		[DataMember]
		public string ErfassungsTyp
		{
 			// Only Merge(V1_Level11.PflegenachweisRR) assigns this; merging a Level1 or Level3
 			// representation keeps the previous value.
 			get{ return _erfassungsTyp; }
			set
			{
				if (_erfassungsTyp == value) return;
				_erfassungsTyp = value;
				OnPropertyChanged(nameof(ErfassungsTyp));
			}
		}
		#endregion
        /// <summary>
        /// Leaves every field at its default and raises no change notifications.
        /// </summary>
        public PflegenachweisDefBO()
        {
        }

        /// <summary>
        /// Merge is called with the static type ResourceRepresentationBase, so the overridden
        /// Merge(ResourceRepresentationBase) runs and throws NotSupportedException if rr is not one
        /// of the three supported PflegenachweisRR types.
        /// </summary>
        public PflegenachweisDefBO(ResourceRepresentationBase rr)
        {
            Merge(rr);
        }

        /// <summary>
        /// Hides the base Copy and only casts its result, so it works only if the base returns an
        /// instance of this runtime type; otherwise the cast throws InvalidCastException.
        /// </summary>
        public new PflegenachweisDefBO Copy()
        {
            return (PflegenachweisDefBO)base.Copy();
        }

        /// <summary>
        /// Same cast as Copy, applied to the base Clone result.
        /// </summary>
        public new PflegenachweisDefBO Clone()
        {
            return (PflegenachweisDefBO)base.Clone();
        }
        
        /// <summary>
        /// Representations are diverted to the typed overload so their level-specific mapping runs;
        /// anything else, including another PflegenachweisDefBO, goes to the base object merge.
        /// </summary>
        public override void Merge(object other)
		{
			if (other is ResourceRepresentationBase)
			{
				this.Merge(other as ResourceRepresentationBase);
				// Returning here keeps base.Merge(object) from also processing a representation
				// that was already merged.
				return;
			}
			base.Merge(other);
		}

        /// <summary>
        /// Typed entry point for merging from another instance of this class.
        /// </summary>
        public void Merge(PflegenachweisDefBO other) 
        { 
            // The cast to object selects the base class's object overload, so this class's
            // representation routing is not involved.
            base.Merge((object)other);
        }

        public override void Merge(ResourceRepresentationBase rr)
        {
            // The base merge runs before the type checks, so for an unsupported representation
            // type it has already been applied when the NotSupportedException below is thrown.
            base.Merge(rr);
            // Each check returns after its merge, so exactly one level-specific overload runs per
            // call; the order only matters if one type derives from another.
            if (rr is V1_Level1.PflegenachweisRR)
            {
                this.Merge(rr as V1_Level1.PflegenachweisRR);
                return;
            }
            if (rr is V1_Level3.PflegenachweisRR)
            {
                this.Merge(rr as V1_Level3.PflegenachweisRR);
                return;
            }
            if (rr is V1_Level11.PflegenachweisRR)
            {
				this.Merge(rr as V1_Level11.PflegenachweisRR);
				return;
            }
            // Reached for any representation that is not one of the three PflegenachweisRR levels,
            // including null, since is-checks are false for null.
            throw new NotSupportedException("Can merge only PflegenachweisRR");
        }

        /// <summary>
        /// Copies all listed fields from a Level1 representation through the property setters, so
        /// each changed field raises its own notification; PlanungTyp is resolved from a lookup
        /// table instead of being copied.
        /// </summary>
        public void Merge(V1_Level1.PflegenachweisRR rr) 
        {						
			
			// GlobalID and ID are assigned first, so handlers reacting to later property changes
			// already see the new identity.
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;
			this.BewohnerID = rr.BewohnerID;
			this.ReiterTypID = rr.ReiterTypID;
			this.ZeitVon = rr.ZeitVon;
			this.ZeitBis = rr.ZeitBis;
			this.ZeitPt = rr.ZeitPt;
			this.MassnahmeID = rr.MassnahmeID;
			this.PflegekriteriumID = rr.PflegekriteriumID;
			this.PflegeDauer = rr.PflegeDauer;
			this.Beschreibung = rr.Beschreibung;
			this.Erledigt = rr.Erledigt;
			this.ErledigtDatum = rr.ErledigtDatum;
			this.ErledigtBemerkung = rr.ErledigtBemerkung;
			this.PflegeleistungID = rr.PflegeleistungID;
			this.PL_ZeitID = rr.PL_ZeitID;
			this.SollVon = rr.SollVon;
			this.SollBis = rr.SollBis;
			this.SollDauer = rr.SollDauer;
			this.VerlaufBemerkung = rr.VerlaufBemerkung;
			this.MedikationID = rr.MedikationID;
			this.MED_ZeitID = rr.MED_ZeitID;
			this.VerordnungID = rr.VerordnungID;
			this.VERORD_ZeitID = rr.VERORD_ZeitID;
			this.InjektionID = rr.InjektionID;
			this.INJ_ZeitID = rr.INJ_ZeitID;
			this.Menge = rr.Menge;
			this.SollMenge = rr.SollMenge;
			this.PflegeberichtID = rr.PflegeberichtID;
            // The lookup name is computed before the query so the predicate compares against a
            // plain captured string value.
            var lookupname = LookUpTypeEnum.PlanungTyp.GetStringValue();
            // Looks up the first LookUpItemDefBO whose LookUpName is the PlanungTyp lookup name
            // and whose ID equals rr.PlanungTypID; this needs EDKMApplicationSource.Application.DB
            // to be open when the merge runs.
            var lookup= EDKMApplicationSource.Application.DB.Table<LookUpItemDefBO>().Where(x => x.LookUpName == lookupname && x.ID == rr.PlanungTypID).FirstOrDefault();
            // With no matching row PlanungTyp keeps its previous value rather than being cleared;
            // an empty char array makes TrimEnd strip trailing white space, so a ValueName of "ABC
            // " is stored as "ABC".
            if (lookup != null) this.PlanungTyp = lookup.ValueName?.TrimEnd(new char[] { });
			this.ErledigtID = rr.ErledigtID;
			this.AbrechenbarID = rr.AbrechenbarID;
			this.MitarbQualifID = rr.MitarbQualifID;
			this.LeistungGruppeID = rr.LeistungGruppeID;
			this.MassnahmentypID = rr.MassnahmentypID;
			this.Begrundung = rr.Begrundung;
			this.MitwirkungBewohnerID = rr.MitwirkungBewohnerID;
			this.MitwirkungBewohnerErlauterung = rr.MitwirkungBewohnerErlauterung;
			this.AnwesenheitID = rr.AnwesenheitID;
			this.MaterialID = rr.MaterialID;
            // IsActive and LoschBemerkung are base-class members, set last in each level overload.
            this.IsActive = rr.IsActive;
			this.LoschBemerkung = rr.LoschBemerkung;
		}

		/// <summary>
		/// Same field mapping as the Level1 merge, except that PlanungTyp comes directly from the
		/// representation with no database lookup.
		/// </summary>
		public void Merge(V1_Level3.PflegenachweisRR rr) 
        {						
			
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;
			this.BewohnerID = rr.BewohnerID;
			this.ReiterTypID = rr.ReiterTypID;
			this.ZeitVon = rr.ZeitVon;
			this.ZeitBis = rr.ZeitBis;
			this.ZeitPt = rr.ZeitPt;
			this.MassnahmeID = rr.MassnahmeID;
			this.PflegekriteriumID = rr.PflegekriteriumID;
			this.PflegeDauer = rr.PflegeDauer;
			this.Beschreibung = rr.Beschreibung;
			this.Erledigt = rr.Erledigt;
			this.ErledigtDatum = rr.ErledigtDatum;
			this.ErledigtBemerkung = rr.ErledigtBemerkung;
			this.PflegeleistungID = rr.PflegeleistungID;
			this.PL_ZeitID = rr.PL_ZeitID;
			this.SollVon = rr.SollVon;
			this.SollBis = rr.SollBis;
			this.SollDauer = rr.SollDauer;
			this.VerlaufBemerkung = rr.VerlaufBemerkung;
			this.MedikationID = rr.MedikationID;
			this.MED_ZeitID = rr.MED_ZeitID;
			this.VerordnungID = rr.VerordnungID;
			this.VERORD_ZeitID = rr.VERORD_ZeitID;
			this.InjektionID = rr.InjektionID;
			this.INJ_ZeitID = rr.INJ_ZeitID;
			this.Menge = rr.Menge;
			this.SollMenge = rr.SollMenge;
			this.PflegeberichtID = rr.PflegeberichtID;
			// Trailing white space only is removed, so " ABC " becomes " ABC"; a null PlanungTyp
			// stays null and overwrites any previous value.
			this.PlanungTyp = rr.PlanungTyp?.TrimEnd(new char[] { });
			this.ErledigtID = rr.ErledigtID;
			this.AbrechenbarID = rr.AbrechenbarID;
			this.MitarbQualifID = rr.MitarbQualifID;
			this.LeistungGruppeID = rr.LeistungGruppeID;
			this.MassnahmentypID = rr.MassnahmentypID;
			this.Begrundung = rr.Begrundung;
			this.MitwirkungBewohnerID = rr.MitwirkungBewohnerID;
			this.MitwirkungBewohnerErlauterung = rr.MitwirkungBewohnerErlauterung;
			this.AnwesenheitID = rr.AnwesenheitID;
			this.MaterialID = rr.MaterialID;
            this.IsActive = rr.IsActive;
            this.LoschBemerkung = rr.LoschBemerkung;
		}
		
		/// <summary>
		/// Same mapping as the Level3 merge, plus ErfassungsTyp, and PlanungTyp trimmed at both
		/// ends.
		/// </summary>
		public void Merge(V1_Level11.PflegenachweisRR rr) 
        {						
			
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;
			this.BewohnerID = rr.BewohnerID;
			this.ReiterTypID = rr.ReiterTypID;
			this.ZeitVon = rr.ZeitVon;
			this.ZeitBis = rr.ZeitBis;
			this.ZeitPt = rr.ZeitPt;
			this.MassnahmeID = rr.MassnahmeID;
			this.PflegekriteriumID = rr.PflegekriteriumID;
			this.PflegeDauer = rr.PflegeDauer;
			this.Beschreibung = rr.Beschreibung;
			this.Erledigt = rr.Erledigt;
			this.ErledigtDatum = rr.ErledigtDatum;
			this.ErledigtBemerkung = rr.ErledigtBemerkung;
			this.PflegeleistungID = rr.PflegeleistungID;
			this.PL_ZeitID = rr.PL_ZeitID;
			this.SollVon = rr.SollVon;
			this.SollBis = rr.SollBis;
			this.SollDauer = rr.SollDauer;
			this.VerlaufBemerkung = rr.VerlaufBemerkung;
			this.MedikationID = rr.MedikationID;
			this.MED_ZeitID = rr.MED_ZeitID;
			this.VerordnungID = rr.VerordnungID;
			this.VERORD_ZeitID = rr.VERORD_ZeitID;
			this.InjektionID = rr.InjektionID;
			this.INJ_ZeitID = rr.INJ_ZeitID;
			this.Menge = rr.Menge;
			this.SollMenge = rr.SollMenge;
			this.PflegeberichtID = rr.PflegeberichtID;
			// Trim removes white space on both sides, so " ABC " becomes "ABC", unlike the Level3
			// merge, which keeps the leading space.
			this.PlanungTyp = rr.PlanungTyp?.Trim();
			this.ErledigtID = rr.ErledigtID;
			this.AbrechenbarID = rr.AbrechenbarID;
			this.MitarbQualifID = rr.MitarbQualifID;
			this.LeistungGruppeID = rr.LeistungGruppeID;
			this.MassnahmentypID = rr.MassnahmentypID;
			this.Begrundung = rr.Begrundung;
			this.MitwirkungBewohnerID = rr.MitwirkungBewohnerID;
			this.MitwirkungBewohnerErlauterung = rr.MitwirkungBewohnerErlauterung;
			this.AnwesenheitID = rr.AnwesenheitID;
			this.MaterialID = rr.MaterialID;
			// Only this level's representation provides ErfassungsTyp; a null value here clears
			// the previous one.
			this.ErfassungsTyp = rr.ErfassungsTyp;
            this.IsActive = rr.IsActive;
            this.LoschBemerkung = rr.LoschBemerkung;
		}
    }
}
