/*
 * Holds one record of resident-linked event, action, measure and medication data, plus audit
 * fields inherited from the base class, and fills it from several versioned resource
 * representation classes. Each property setter compares the new value with the current one and
 * raises OnPropertyChanged only when they differ, so re-assigning an equal value stays silent.
 * Merge(ResourceRepresentationBase) calls base.Merge first, then checks the runtime type against
 * six PflegeberichtRR versions and hands off to the matching overload, which copies the fields one
 * by one through those setters. Any other representation type ends in a NotSupportedException.
 */
using System;
using DORRIVIK.Shared;
using SQLite;
using Zendanix.Belmerel.Shared;
using System.Runtime.Serialization;
using System.Diagnostics;
using DORRIVIK.Shared.Backend.RR.V1_Level1;

namespace DORRIVIK.Shared
{
	/// <summary>
	/// DataContract limits serialization to the members marked DataMember, and the debugger view
	/// shows the runtime type, EreignisDatum and EreignisBemerkung.
	/// </summary>
	[DataContract()]
	[DebuggerDisplay("{GetType()} {EreignisDatum} - {EreignisBemerkung}")]
	public class PflegeberichtDefBO : EDKMBOBase<int> {	
		#region Properties
		private int _bewohnerID;
		/// <summary>
		/// Indexed asks SQLite-net for a column index, which speeds up lookups of all records by
		/// this value.
		/// </summary>
		[DataMember]
		[Indexed]
		public int BewohnerID {
			get {return _bewohnerID;}		
			// The early return keeps OnPropertyChanged for real changes only; every other setter
			// in this class follows the same pattern.
			set {
				if (BewohnerID == value) {
					return;
				}
				_bewohnerID = value;
				OnPropertyChanged("BewohnerID");
			}
		}
		
		private DateTimeOffset _ereignisDatum;
		/// <summary>
		/// DateTimeOffset equality compares the UTC instant, so assigning 09:00+00:00 over a stored
		/// 10:00+01:00 counts as equal and returns early, and the old offset is kept.
		/// </summary>
		[DataMember]
		public DateTimeOffset EreignisDatum {
			get {return _ereignisDatum;}		
			set {
				if (EreignisDatum == value) {
					return;
				}
				_ereignisDatum = value;
				OnPropertyChanged("EreignisDatum");
			}
		}
		
		private int? _ereignisCode;
		[DataMember]
		public int? EreignisCode {
			get {return _ereignisCode;}		
			set {
				// For a nullable int, null == null is true, so clearing an already empty code
				// raises no notification.
				if (EreignisCode == value) {
					return;
				}
				_ereignisCode = value;
				OnPropertyChanged("EreignisCode");
			}
		}
		
		private string _ereignisBemerkung;
		/// <summary>
		/// MaxLength(250) only sizes the SQLite column; this setter does not check or cut the
		/// length.
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		public string EreignisBemerkung {
			get {return _ereignisBemerkung;}		
			set {
				// String == compares characters ordinally, so a change in letter case alone still
				// counts as a change and is stored.
				if (EreignisBemerkung == value) {
					return;
				}
				_ereignisBemerkung = value;
				OnPropertyChanged("EreignisBemerkung");
			}
		}
		
		private int? _aktionCode;
		[DataMember]
		[ReferenceField(LookUpTypeEnum.Aktion)]
		public int? AktionCode {
			get {return _aktionCode;}		
			set {
				if (AktionCode == value) {
					return;
				}
				_aktionCode = value;
				OnPropertyChanged("AktionCode");
			}
		}
		
		private string _aktionBemerkung;
		[DataMember]
		[MaxLength(250)]
		public string AktionBemerkung {
			get {return _aktionBemerkung;}		
			set {
				if (AktionBemerkung == value) {
					return;
				}
				_aktionBemerkung = value;
				OnPropertyChanged("AktionBemerkung");
			}
		}
		
		private int? _besondCode;
		[DataMember]
		public int? BesondCode {
			get {return _besondCode;}		
			set {
				if (BesondCode == value) {
					return;
				}
				_besondCode = value;
				OnPropertyChanged("BesondCode");
			}
		}
		
		private string _besondBemerkung;
		[DataMember]
		[MaxLength(250)]
		public string BesondBemerkung {
			get {return _besondBemerkung;}		
			set {
				if (BesondBemerkung == value) {
					return;
				}
				_besondBemerkung = value;
				OnPropertyChanged("BesondBemerkung");
			}
		}
		
		private int? _anordnungID;
		[DataMember]
		public int? AnordnungID {
			get {return _anordnungID;}		
			set {
				if (AnordnungID == value) {
					return;
				}
				_anordnungID = value;
				OnPropertyChanged("AnordnungID");
			}
		}
		
		private int? _massnahmenID;
		[DataMember]
		[ReferenceField(ReferenceFieldType.LeiKat)]
		public int? MassnahmenID {
			get {return _massnahmenID;}		
			set {
				if (MassnahmenID == value) {
					return;
				}
				_massnahmenID = value;
				OnPropertyChanged("MassnahmenID");
			}
		}
		
		private string _massnahmenBemerkung;
		[DataMember]
		[MaxLength(250)]
		public string MassnahmenBemerkung {
			get {return _massnahmenBemerkung;}		
			set {
				if (MassnahmenBemerkung == value) {
					return;
				}
				_massnahmenBemerkung = value;
				OnPropertyChanged("MassnahmenBemerkung");
			}
		}
		
		private decimal? _massnahmenDauer;
		[DataMember]
		public decimal? MassnahmenDauer {
			get {return _massnahmenDauer;}		
			set {
				// Decimal equality ignores scale, so setting 1.00m over a stored 1.0m returns
				// early and the stored value keeps its one decimal place.
				if (MassnahmenDauer == value) {
					return;
				}
				_massnahmenDauer = value;
				OnPropertyChanged("MassnahmenDauer");
			}
		}
		
		private int? _massnahmenErledigt;
		[DataMember]
		public int? MassnahmenErledigt {
			get {return _massnahmenErledigt;}		
			set {
				if (MassnahmenErledigt == value) {
					return;
				}
				_massnahmenErledigt = value;
				OnPropertyChanged("MassnahmenErledigt");
			}
		}
		
		private int? _iQPMassnahmeCode;
		[DataMember]
		public int? IQPMassnahmeCode {
			get {return _iQPMassnahmeCode;}		
			set {
				if (IQPMassnahmeCode == value) {
					return;
				}
				_iQPMassnahmeCode = value;
				OnPropertyChanged("IQPMassnahmeCode");
			}
		}
		
		private string _iQPMassnahmeBeschreibung;
		[DataMember]
		[MaxLength(250)]
		public string IQPMassnahmeBeschreibung {
			get {return _iQPMassnahmeBeschreibung;}		
			set {
				if (IQPMassnahmeBeschreibung == value) {
					return;
				}
				_iQPMassnahmeBeschreibung = value;
				OnPropertyChanged("IQPMassnahmeBeschreibung");
			}
		}
		
		private int? _medikamentID;
		[DataMember]
		[ReferenceField(ReferenceFieldType.LeiKat)]
		public int? MedikamentID {
			get {return _medikamentID;}		
			set {
				if (MedikamentID == value) {
					return;
				}
				_medikamentID = value;
				OnPropertyChanged("MedikamentID");
			}
		}
		
		private string _medikamentBemerkung;
		[DataMember]
		[MaxLength(250)]
		public string MedikamentBemerkung {
			get {return _medikamentBemerkung;}		
			set {
				if (MedikamentBemerkung == value) {
					return;
				}
				_medikamentBemerkung = value;
				OnPropertyChanged("MedikamentBemerkung");
			}
		}
		
		private decimal? _medikamentDauer;
		[DataMember]
		public decimal? MedikamentDauer {
			get {return _medikamentDauer;}		
			set {
				if (MedikamentDauer == value) {
					return;
				}
				_medikamentDauer = value;
				OnPropertyChanged("MedikamentDauer");
			}
		}
		
		private Guid? _reiterTypID;
		/// <summary>
		/// Unlike the other reference fields, this one holds a Guid and is tagged with
		/// ReferenceFieldType.Reiter.
		/// </summary>
		[DataMember]
		[ReferenceField(ReferenceFieldType.Reiter)]
		public Guid? ReiterTypID {
			get {return _reiterTypID;}		
			set {
				if (ReiterTypID == value) {
					return;
				}
				_reiterTypID = value;
				OnPropertyChanged("ReiterTypID");
			}
		}
		
		private DateTimeOffset? _ereignisDatum2;
		/// <summary>
		/// Nullable, unlike EreignisDatum, so it can be left unset; equality again compares UTC
		/// instants.
		/// </summary>
		[DataMember]
		public DateTimeOffset? EreignisDatum2 {
			get {return _ereignisDatum2;}		
			set {
				if (EreignisDatum2 == value) {
					return;
				}
				_ereignisDatum2 = value;
				OnPropertyChanged("EreignisDatum2");
			}
		}
		
		private string _referenceFrom;
		[DataMember]
		public string ReferenceFrom {
			get {return _referenceFrom;}		
			set {
				if (ReferenceFrom == value) {
					return;
				}
				_referenceFrom = value;
				OnPropertyChanged("ReferenceFrom");
			}
		}
		
		private Guid? _referenceGuid;
		[DataMember]
		public Guid? ReferenceGuid {
			get {return _referenceGuid;}		
			set {
				if (ReferenceGuid == value) {
					return;
				}
				_referenceGuid = value;
				OnPropertyChanged("ReferenceGuid");
			}
		}
		#endregion

		/// <summary>
		/// A parameterless constructor is needed by SQLite-net's generic query methods, which
		/// create objects with new().
		/// </summary>
		public PflegeberichtDefBO() {}		
		
		#region constructor		
		/// <summary>
		/// Builds the object straight from a representation through the Merge dispatch, so the same
		/// six-type rule applies and any other type throws NotSupportedException during
		/// construction.
		/// </summary>
		public PflegeberichtDefBO(DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase rr) {
			this.Merge(rr);
		}
		#endregion
		
		#region ICloneable
		/// <summary>
		/// Hides the base Copy with a typed result; the cast throws InvalidCastException if the
		/// base returns an object of another type.
		/// </summary>
		public new PflegeberichtDefBO Copy() {
			return (PflegeberichtDefBO)base.Copy();
		}

		/// <summary>
		/// Same typed wrapper for Clone; the distinction between Copy and Clone belongs to the base
		/// class.
		/// </summary>
		public new PflegeberichtDefBO Clone() {
			return (PflegeberichtDefBO)base.Clone();
		}
		#endregion
		
		#region Merge
        /// <summary>
        /// The cast with as makes the compiler pick the ResourceRepresentationBase overload, so
        /// representations get the typed dispatch below. A PflegeberichtDefBO passed as object goes
        /// to base.Merge, not to Merge(PflegeberichtDefBO).
        /// </summary>
        public override void Merge(object other) {
            if(other is DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase) {
                this.Merge(other as DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase);
                return;
            }
            base.Merge(other);
        }
        /// <summary>
        /// Adds no copying of its own; all field transfer between two business objects is done by
        /// the base class.
        /// </summary>
        public void Merge(PflegeberichtDefBO other) {
            base.Merge(other);
        }
		public override void Merge(DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase rr) {
			// The base runs first, so the typed overload below overwrites any field that both
			// assign. If the base returns for a null rr, every is check below fails and
			// NotSupportedException is thrown.
			base.Merge(rr);
			// Checks run in this order and the first match wins, followed by return; adding a
			// version means adding a branch here as well as an overload.
			if(rr is DORRIVIK.Shared.Backend.RR.V1_Level1.PflegeberichtRR) {
				this.Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level1.PflegeberichtRR);
				return;
			}
			if(rr is DORRIVIK.Shared.Backend.RR.V1_Level3.PflegeberichtRR) {
				this.Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level3.PflegeberichtRR);
				return;
			}
			if(rr is DORRIVIK.Shared.Backend.RR.V1_Level5.PflegeberichtRR) {
				this.Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level5.PflegeberichtRR);
				return;
			}
			if(rr is DORRIVIK.Shared.Backend.RR.V1_Level6.PflegeberichtRR) {
				this.Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level6.PflegeberichtRR);
				return;
			}
			if(rr is DORRIVIK.Shared.Backend.RR.V1_Level11.PflegeberichtRR) {
				this.Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level11.PflegeberichtRR);
				return;
			}
			if(rr is DORRIVIK.Shared.Backend.RR.V1_Level12.PflegeberichtRR) {
				this.Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level12.PflegeberichtRR);
				return;
			}
			// Reached for any representation that is not one of the six PflegeberichtRR versions.
			throw new NotSupportedException("Can merge only PflegeberichtRR");
		}
		
		/// <summary>
		/// Copies the identity (GlobalID, ID), all content fields and the audit fields. Each
		/// assignment goes through a setter, so one notification fires per value that actually
		/// changed.
		/// </summary>
		public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level1.PflegeberichtRR rr) {
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;
			this.BewohnerID = rr.BewohnerID;
			this.EreignisDatum = rr.EreignisDatum;
			this.EreignisCode = rr.EreignisCode;
			this.EreignisBemerkung = rr.EreignisBemerkung;
			this.AktionCode = rr.AktionCode;
			this.AktionBemerkung = rr.AktionBemerkung;
			this.BesondCode = rr.BesondCode;
			this.BesondBemerkung = rr.BesondBemerkung;
			this.AnordnungID = rr.AnordnungID;
			this.MassnahmenID = rr.MassnahmenID;
			this.MassnahmenBemerkung = rr.MassnahmenBemerkung;
			this.MassnahmenDauer = rr.MassnahmenDauer;
			this.MassnahmenErledigt = rr.MassnahmenErledigt;
			this.IQPMassnahmeCode = rr.IQPMassnahmeCode;
			this.IQPMassnahmeBeschreibung = rr.IQPMassnahmeBeschreibung;
			// Falls back to BedarfMedikamentID when MedikamentID is null: MedikamentID null and
			// BedarfMedikamentID 42 gives 42, both set keeps MedikamentID, both null gives null.
			this.MedikamentID = rr.MedikamentID ?? rr.BedarfMedikamentID;
			this.MedikamentBemerkung = rr.MedikamentBemerkung;
			this.MedikamentDauer = rr.MedikamentDauer;
			this.ReiterTypID = rr.ReiterTypID;
			this.CreatedOn = rr.CreatedOn;
			this.CreatedBy = rr.CreatedBy;
			this.ModifiedOn = rr.ModifiedOn;
			this.ModifiedBy = rr.ModifiedBy;
			// Written without this but assigned the same way, through the setters.
			EreignisDatum2 = rr.EreignisDatum2;
			ReferenceFrom = rr.ReferenceFrom;
			ReferenceGuid = rr.ReferenceGuid;
			// LoschBemerkung is not copied by this overload, so it keeps whatever value it had
			// before the merge.
			this.IsActive = rr.IsActive;
		}
		
		/// <summary>
		/// Same mapping as the V1_Level1 overload, including the BedarfMedikamentID fallback and
		/// leaving LoschBemerkung untouched.
		/// </summary>
		public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level3.PflegeberichtRR rr) {
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;
			this.BewohnerID = rr.BewohnerID;
			this.EreignisDatum = rr.EreignisDatum;
			this.EreignisCode = rr.EreignisCode;
			this.EreignisBemerkung = rr.EreignisBemerkung;
			this.AktionCode = rr.AktionCode;
			this.AktionBemerkung = rr.AktionBemerkung;
			this.BesondCode = rr.BesondCode;
			this.BesondBemerkung = rr.BesondBemerkung;
			this.AnordnungID = rr.AnordnungID;
			this.MassnahmenID = rr.MassnahmenID;
			this.MassnahmenBemerkung = rr.MassnahmenBemerkung;
			this.MassnahmenDauer = rr.MassnahmenDauer;
			this.MassnahmenErledigt = rr.MassnahmenErledigt;
			this.IQPMassnahmeCode = rr.IQPMassnahmeCode;
			this.IQPMassnahmeBeschreibung = rr.IQPMassnahmeBeschreibung;
			// Same null fallback as the V1_Level1 overload: BedarfMedikamentID is used only when
			// MedikamentID is null.
			this.MedikamentID = rr.MedikamentID ?? rr.BedarfMedikamentID;
			this.MedikamentBemerkung = rr.MedikamentBemerkung;
			this.MedikamentDauer = rr.MedikamentDauer;
			this.ReiterTypID = rr.ReiterTypID;
			this.CreatedOn = rr.CreatedOn;
			this.CreatedBy = rr.CreatedBy;
			this.ModifiedOn = rr.ModifiedOn;
			this.ModifiedBy = rr.ModifiedBy;
			EreignisDatum2 = rr.EreignisDatum2;
			ReferenceFrom = rr.ReferenceFrom;
			ReferenceGuid = rr.ReferenceGuid;
			this.IsActive = rr.IsActive;
		}

		/// <summary>
		/// Same mapping as the V1_Level1 and V1_Level3 overloads, with the fallback and without
		/// LoschBemerkung.
		/// </summary>
		public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level5.PflegeberichtRR rr) {
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;
			this.BewohnerID = rr.BewohnerID;
			this.EreignisDatum = rr.EreignisDatum;
			this.EreignisCode = rr.EreignisCode;
			this.EreignisBemerkung = rr.EreignisBemerkung;
			this.AktionCode = rr.AktionCode;
			this.AktionBemerkung = rr.AktionBemerkung;
			this.BesondCode = rr.BesondCode;
			this.BesondBemerkung = rr.BesondBemerkung;
			this.AnordnungID = rr.AnordnungID;
			this.MassnahmenID = rr.MassnahmenID;
			this.MassnahmenBemerkung = rr.MassnahmenBemerkung;
			this.MassnahmenDauer = rr.MassnahmenDauer;
			this.MassnahmenErledigt = rr.MassnahmenErledigt;
			this.IQPMassnahmeCode = rr.IQPMassnahmeCode;
			this.IQPMassnahmeBeschreibung = rr.IQPMassnahmeBeschreibung;
			this.MedikamentID = rr.MedikamentID ?? rr.BedarfMedikamentID;
			this.MedikamentBemerkung = rr.MedikamentBemerkung;
			this.MedikamentDauer = rr.MedikamentDauer;
			this.ReiterTypID = rr.ReiterTypID;
			this.CreatedOn = rr.CreatedOn;
			this.CreatedBy = rr.CreatedBy;
			this.ModifiedOn = rr.ModifiedOn;
			this.ModifiedBy = rr.ModifiedBy;
			EreignisDatum2 = rr.EreignisDatum2;
			ReferenceFrom = rr.ReferenceFrom;
			ReferenceGuid = rr.ReferenceGuid;
			this.IsActive = rr.IsActive;
		}

		/// <summary>
		/// Differs from the lower versions in two places: MedikamentID is copied as is, and
		/// LoschBemerkung is copied as well.
		/// </summary>
		public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level6.PflegeberichtRR rr) {
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;
			this.BewohnerID = rr.BewohnerID;
			this.EreignisDatum = rr.EreignisDatum;
			this.EreignisCode = rr.EreignisCode;
			this.EreignisBemerkung = rr.EreignisBemerkung;
			this.AktionCode = rr.AktionCode;
			this.AktionBemerkung = rr.AktionBemerkung;
			this.BesondCode = rr.BesondCode;
			this.BesondBemerkung = rr.BesondBemerkung;
			this.AnordnungID = rr.AnordnungID;
			this.MassnahmenID = rr.MassnahmenID;
			this.MassnahmenBemerkung = rr.MassnahmenBemerkung;
			this.MassnahmenDauer = rr.MassnahmenDauer;
			this.MassnahmenErledigt = rr.MassnahmenErledigt;
			this.IQPMassnahmeCode = rr.IQPMassnahmeCode;
			this.IQPMassnahmeBeschreibung = rr.IQPMassnahmeBeschreibung;
			// No fallback here, so a null MedikamentID from this version leaves the property null.
			this.MedikamentID = rr.MedikamentID;
			this.MedikamentBemerkung = rr.MedikamentBemerkung;
			this.MedikamentDauer = rr.MedikamentDauer;
			this.ReiterTypID = rr.ReiterTypID;
			this.CreatedOn = rr.CreatedOn;
			this.CreatedBy = rr.CreatedBy;
			this.ModifiedOn = rr.ModifiedOn;
			this.ModifiedBy = rr.ModifiedBy;
			EreignisDatum2 = rr.EreignisDatum2;
			ReferenceFrom = rr.ReferenceFrom;
			ReferenceGuid = rr.ReferenceGuid;
			this.IsActive = rr.IsActive;
			// LoschBemerkung is assigned in the Level6, Level11 and Level12 overloads only, each
			// time as the last step.
			this.LoschBemerkung = rr.LoschBemerkung;
		}
		/// <summary>
		/// Same mapping as the V1_Level6 overload: MedikamentID without fallback, plus
		/// LoschBemerkung.
		/// </summary>
		public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level11.PflegeberichtRR rr) {
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;
			this.BewohnerID = rr.BewohnerID;
			this.EreignisDatum = rr.EreignisDatum;
			this.EreignisCode = rr.EreignisCode;
			this.EreignisBemerkung = rr.EreignisBemerkung;
			this.AktionCode = rr.AktionCode;
			this.AktionBemerkung = rr.AktionBemerkung;
			this.BesondCode = rr.BesondCode;
			this.BesondBemerkung = rr.BesondBemerkung;
			this.AnordnungID = rr.AnordnungID;
			this.MassnahmenID = rr.MassnahmenID;
			this.MassnahmenBemerkung = rr.MassnahmenBemerkung;
			this.MassnahmenDauer = rr.MassnahmenDauer;
			this.MassnahmenErledigt = rr.MassnahmenErledigt;
			this.IQPMassnahmeCode = rr.IQPMassnahmeCode;
			this.IQPMassnahmeBeschreibung = rr.IQPMassnahmeBeschreibung;
			// Taken directly, as in V1_Level6; a null stays null.
			this.MedikamentID = rr.MedikamentID;
			this.MedikamentBemerkung = rr.MedikamentBemerkung;
			this.MedikamentDauer = rr.MedikamentDauer;
			this.ReiterTypID = rr.ReiterTypID;
			this.CreatedOn = rr.CreatedOn;
			this.CreatedBy = rr.CreatedBy;
			this.ModifiedOn = rr.ModifiedOn;
			this.ModifiedBy = rr.ModifiedBy;
			EreignisDatum2 = rr.EreignisDatum2;
			ReferenceFrom = rr.ReferenceFrom;
			ReferenceGuid = rr.ReferenceGuid;
			this.IsActive = rr.IsActive;
			this.LoschBemerkung = rr.LoschBemerkung;
		}
		/// <summary>
		/// Same mapping as the V1_Level6 and V1_Level11 overloads, including LoschBemerkung and
		/// MedikamentID without fallback.
		/// </summary>
		public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level12.PflegeberichtRR rr) {
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;
			this.BewohnerID = rr.BewohnerID;
			this.EreignisDatum = rr.EreignisDatum;
			this.EreignisCode = rr.EreignisCode;
			this.EreignisBemerkung = rr.EreignisBemerkung;
			this.AktionCode = rr.AktionCode;
			this.AktionBemerkung = rr.AktionBemerkung;
			this.BesondCode = rr.BesondCode;
			this.BesondBemerkung = rr.BesondBemerkung;
			this.AnordnungID = rr.AnordnungID;
			this.MassnahmenID = rr.MassnahmenID;
			this.MassnahmenBemerkung = rr.MassnahmenBemerkung;
			this.MassnahmenDauer = rr.MassnahmenDauer;
			this.MassnahmenErledigt = rr.MassnahmenErledigt;
			this.IQPMassnahmeCode = rr.IQPMassnahmeCode;
			this.IQPMassnahmeBeschreibung = rr.IQPMassnahmeBeschreibung;
			this.MedikamentID = rr.MedikamentID;
			this.MedikamentBemerkung = rr.MedikamentBemerkung;
			this.MedikamentDauer = rr.MedikamentDauer;
			this.ReiterTypID = rr.ReiterTypID;
			this.CreatedOn = rr.CreatedOn;
			this.CreatedBy = rr.CreatedBy;
			this.ModifiedOn = rr.ModifiedOn;
			this.ModifiedBy = rr.ModifiedBy;
			EreignisDatum2 = rr.EreignisDatum2;
			ReferenceFrom = rr.ReferenceFrom;
			ReferenceGuid = rr.ReferenceGuid;
			// IsActive is copied from the representation in all six overloads, so a merge can
			// switch the record between active and inactive.
			this.IsActive = rr.IsActive;
			this.LoschBemerkung = rr.LoschBemerkung;
		}
		#endregion
	}
}
