/*
 * Holds one care-service definition record as a serializable object that reports its own changes,
 * keyed by an int through EDKMBOBase, and fills it from three versions of a resource
 * representation. Every property setter compares the new value with the current one, stores it
 * only when they differ, and then raises OnPropertyChanged with the property's name. As a result,
 * a bulk merge notifies listeners only for fields that actually change. The public
 * Merge(ResourceRepresentationBase) runs the base merge first and then picks one of three
 * version-specific Merge overloads by runtime type. Each overload copies fields one by one, then
 * copies only the planning group that matches the incoming planning type. The Level1 overload
 * resolves PlanungTyp by querying a lookup table in the application database, while Level3 and
 * Level11 receive PlanungTyp as text.
 */
using System;
using System.Runtime.Serialization;
using DORRIVIK.Shared.Backend;
using Newtonsoft.Json;
using System.Diagnostics;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR;
using V1_Level1 = DORRIVIK.Shared.Backend.RR.V1_Level1;
using V1_Level3 = DORRIVIK.Shared.Backend.RR.V1_Level3;
using V1_Level11 = DORRIVIK.Shared.Backend.RR.V1_Level11;

namespace DORRIVIK.Shared
{
	/// <summary>
	/// DataContract serialization is opt-in, so only members marked DataMember are written; every
	/// public property below carries that attribute and no backing field does. The debugger view
	/// shows the runtime type followed by Zeitpunkt.
	/// </summary>
	[DataContract]
	[DebuggerDisplay("{GetType()} {Zeitpunkt}")]
	public class PflegeleistungDefBO : EDKMBOBase<int> 
    {
		/// <summary>
		/// Backing fields are read and written only by their own property, except in the
		/// constructors, which do not touch them directly.
		/// </summary>
		private Guid?    _reiterTypID;
		/// <summary>
		/// Nullable Guid marked by ReferenceField as a reference of kind Reiter; unlike the other
		/// references, which are int IDs, this one is a Guid.
		/// </summary>
		[DataMember]
		[ReferenceField(ReferenceFieldType.Reiter)]
		public Guid? ReiterTypID 
		{
			get { return _reiterTypID; }
			// Every setter in this class follows this pattern. The guard reads through the getter
			// and uses lifted equality, so null against null counts as equal. Setting the same
			// Guid twice stores it once and raises a single notification.
			set 
			{ 
				if (ReiterTypID == value) return;
                _reiterTypID = value;
				// The name is a plain string literal, so renaming the property without updating it
				// leaves listeners receiving a name that no longer exists.
				OnPropertyChanged("ReiterTypID");
			}
		}
		private int    _bewohnerID;
		/// <summary>
		/// SQLite.Indexed tells the sqlite-net mapping to create an index on this column. As a
		/// non-nullable int, it stays 0 until a merge or caller assigns it.
		/// </summary>
		[DataMember]
        [SQLite.Indexed]
		public int BewohnerID 
		{
			get { return _bewohnerID; }
			set 
			{ 
				if (BewohnerID == value) return;
                _bewohnerID = value;
				OnPropertyChanged("BewohnerID");
			}
		}
		private DateTimeOffset    _zeitpunkt;
		[DataMember]
		public DateTimeOffset Zeitpunkt 
		{
			get { return _zeitpunkt; }
			set 
			{ 
				// DateTimeOffset equality compares the instant, not the offset. A new value naming
				// the same moment with a different offset therefore returns early, and the stored
				// offset is kept.
				if (Zeitpunkt == value) return;
                _zeitpunkt = value;
				OnPropertyChanged("Zeitpunkt");
			}
		}
		private int?    _massnahmeID;
		/// <summary>
		/// Marked by ReferenceField as a reference of kind LeiKat; null is allowed.
		/// </summary>
		[DataMember]
		[ReferenceField(ReferenceFieldType.LeiKat)]
		public int? MassnahmeID 
		{
			get { return _massnahmeID; }
			set 
			{ 
				if (MassnahmeID == value) return;
                _massnahmeID = value;
				OnPropertyChanged("MassnahmeID");
			}
		}
		private int?    _assessKritProblZielID;
		[DataMember]
		public int? AssessKritProblZielID 
		{
			get { return _assessKritProblZielID; }
			set 
			{ 
				if (AssessKritProblZielID == value) return;
                _assessKritProblZielID = value;
				OnPropertyChanged("AssessKritProblZielID");
			}
		}
		private int?    _dauer;
		[DataMember]
		public int? Dauer 
		{
			get { return _dauer; }
			set 
			{ 
				if (Dauer == value) return;
                _dauer = value;
				OnPropertyChanged("Dauer");
			}
		}
		private string    _beschreibung;
		[DataMember]
		public string Beschreibung 
		{
			get { return _beschreibung; }
			set 
			{ 
				// String equality here is ordinal and treats null and empty text as different.
				// Changing between them therefore stores the value and raises a notification.
				if (Beschreibung == value) return;
                _beschreibung = value;
				OnPropertyChanged("Beschreibung");
			}
		}
		private string    _begrundung;
		[DataMember]
		public string Begrundung 
		{
			get { return _begrundung; }
			set 
			{ 
				if (Begrundung == value) return;
                _begrundung = value;
				OnPropertyChanged("Begrundung");
			}
		}
		/// <summary>
		/// Non-nullable, so it holds default(DateTimeOffset) until assigned, whereas Bis below can
		/// be null.
		/// </summary>
		private DateTimeOffset    _von;
		[DataMember]
		public DateTimeOffset Von 
		{
			get { return _von; }
			set 
			{ 
				if (Von == value) return;
                _von = value;
				OnPropertyChanged("Von");
			}
		}
		private DateTimeOffset?    _bis;
		[DataMember]
		public DateTimeOffset? Bis 
		{
			get { return _bis; }
			set 
			{ 
				if (Bis == value) return;
                _bis = value;
				OnPropertyChanged("Bis");
			}
		}
		private bool    _aufDauer;
		[DataMember]
		public bool AufDauer 
		{
			get { return _aufDauer; }
			set 
			{ 
				if (AufDauer == value) return;
                _aufDauer = value;
				OnPropertyChanged("AufDauer");
			}
		}
		private int?    _kriterienID;
		/// <summary>
		/// KriterienID and UnterkriterienID both point into the same lookup type, Pflegekriterium.
		/// </summary>
		[DataMember]
		[ReferenceField(LookUpTypeEnum.Pflegekriterium)]
		public int? KriterienID 
		{
			get { return _kriterienID; }
			set 
			{ 
				if (KriterienID == value) return;
                _kriterienID = value;
				OnPropertyChanged("KriterienID");
			}
		}
		private int?    _unterkriterienID;
		[DataMember]
		[ReferenceField(LookUpTypeEnum.Pflegekriterium)]
		public int? UnterkriterienID 
		{
			get { return _unterkriterienID; }
			set 
			{ 
				if (UnterkriterienID == value) return;
                _unterkriterienID = value;
				OnPropertyChanged("UnterkriterienID");
			}
		}
		private string    _problem;
		[DataMember]
		public string Problem 
		{
			get { return _problem; }
			set 
			{ 
				if (Problem == value) return;
                _problem = value;
				OnPropertyChanged("Problem");
			}
		}
		private string    _ressourcen;
		[DataMember]
		public string Ressourcen 
		{
			get { return _ressourcen; }
			set 
			{ 
				if (Ressourcen == value) return;
                _ressourcen = value;
				OnPropertyChanged("Ressourcen");
			}
		}
		private string    _ziel;
		[DataMember]
		public string Ziel 
		{
			get { return _ziel; }
			set 
			{ 
				if (Ziel == value) return;
                _ziel = value;
				OnPropertyChanged("Ziel");
			}
		}
		private string    _externalZielID;
		[DataMember]
		public string ExternalZielID 
		{
			get { return _externalZielID; }
			set 
			{ 
				if (ExternalZielID == value) return;
                _externalZielID = value;
				OnPropertyChanged("ExternalZielID");
			}
		}
		private string    _externalZiel;
		[DataMember]
		public string ExternalZiel 
		{
			get { return _externalZiel; }
			set 
			{ 
				if (ExternalZiel == value) return;
                _externalZiel = value;
				OnPropertyChanged("ExternalZiel");
			}
		}
		private DateTimeOffset?    _zielUberprufungDatum;
		[DataMember]
		public DateTimeOffset? ZielUberprufungDatum 
		{
			get { return _zielUberprufungDatum; }
			set 
			{ 
				if (ZielUberprufungDatum == value) return;
                _zielUberprufungDatum = value;
				OnPropertyChanged("ZielUberprufungDatum");
			}
		}
		private DateTimeOffset?    _abgesetztDatum;
		[DataMember]
		public DateTimeOffset? AbgesetztDatum 
		{
			get { return _abgesetztDatum; }
			set 
			{ 
				if (AbgesetztDatum == value) return;
                _abgesetztDatum = value;
				OnPropertyChanged("AbgesetztDatum");
			}
		}
		private int?    _abgesetztID;
		/// <summary>
		/// AbgesetztID and VorzeitigID below are both marked as Mitarbeiter references and sit
		/// beside their own date and remark fields.
		/// </summary>
		[DataMember]
		[ReferenceField(ReferenceFieldType.Mitarbeiter)]
		public int? AbgesetztID 
		{
			get { return _abgesetztID; }
			set 
			{ 
				if (AbgesetztID == value) return;
                _abgesetztID = value;
				OnPropertyChanged("AbgesetztID");
			}
		}
		private string    _abgesetztBemerkung;
		[DataMember]
		public string AbgesetztBemerkung 
		{
			get { return _abgesetztBemerkung; }
			set 
			{ 
				if (AbgesetztBemerkung == value) return;
                _abgesetztBemerkung = value;
				OnPropertyChanged("AbgesetztBemerkung");
			}
		}
		private DateTimeOffset?    _vorzeitigDatum;
		[DataMember]
		public DateTimeOffset? VorzeitigDatum 
		{
			get { return _vorzeitigDatum; }
			set 
			{ 
				if (VorzeitigDatum == value) return;
                _vorzeitigDatum = value;
				OnPropertyChanged("VorzeitigDatum");
			}
		}
		private int?    _vorzeitigID;
		[DataMember]
		[ReferenceField(ReferenceFieldType.Mitarbeiter)]
		public int? VorzeitigID 
		{
			get { return _vorzeitigID; }
			set 
			{ 
				if (VorzeitigID == value) return;
                _vorzeitigID = value;
				OnPropertyChanged("VorzeitigID");
			}
		}
		private string    _vorzeitigBemerkung;
		[DataMember]
		public string VorzeitigBemerkung 
		{
			get { return _vorzeitigBemerkung; }
			set 
			{ 
				if (VorzeitigBemerkung == value) return;
                _vorzeitigBemerkung = value;
				OnPropertyChanged("VorzeitigBemerkung");
			}
		}
		/// <summary>
		/// Plain bool, copied unchanged by all three merge overloads.
		/// </summary>
		private bool    _gultig;
		[DataMember]
		public bool Gultig 
		{
			get { return _gultig; }
			set 
			{ 
				if (Gultig == value) return;
                _gultig = value;
				OnPropertyChanged("Gultig");
			}
		}
		private int    _verlaufIntervall;
		[DataMember]
		public int VerlaufIntervall 
		{
			get { return _verlaufIntervall; }
			set 
			{ 
				if (VerlaufIntervall == value) return;
                _verlaufIntervall = value;
				OnPropertyChanged("VerlaufIntervall");
			}
		}
		/// <summary>
		/// Holds the lookup's text value rather than an ID. Level1 obtains it by a database lookup,
		/// while Level3 and Level11 copy it with trailing whitespace removed.
		/// </summary>
		private string    _planungTyp;
		[DataMember]
		[ReferenceField(LookUpTypeEnum.PlanungTyp)]
		public string PlanungTyp 
		{
			get { return _planungTyp; }
			set 
			{ 
				if (PlanungTyp == value) return;
                _planungTyp = value;
				OnPropertyChanged("PlanungTyp");
			}
		}
		private int?    _mitarbQualifID;
		[DataMember]
		[ReferenceField(LookUpTypeEnum.MitarbeiterQualifikation)]
		public int? MitarbQualifID 
		{
			get { return _mitarbQualifID; }
			set 
			{ 
				if (MitarbQualifID == value) return;
                _mitarbQualifID = value;
				OnPropertyChanged("MitarbQualifID");
			}
		}
		private int?    _leistungGruppeID;
		[DataMember]
		[ReferenceField(LookUpTypeEnum.LeiKatGroup)]
		public int? LeistungGruppeID 
		{
			get { return _leistungGruppeID; }
			set 
			{ 
				if (LeistungGruppeID == value) return;
                _leistungGruppeID = value;
				OnPropertyChanged("LeistungGruppeID");
			}
		}
		private int?    _massnahmentypID;
		[DataMember]
		[ReferenceField(LookUpTypeEnum.MassnahmenTyp)]
		public int? MassnahmentypID 
		{
			get { return _massnahmentypID; }
			set 
			{ 
				if (MassnahmentypID == value) return;
                _massnahmentypID = value;
				OnPropertyChanged("MassnahmentypID");
			}
		}
		private int?    _abrechenbarID;
		[DataMember]
		[ReferenceField(LookUpTypeEnum.AbrechenBar)]
		public int? AbrechenbarID 
		{
			get { return _abrechenbarID; }
			set 
			{ 
				if (AbrechenbarID == value) return;
                _abrechenbarID = value;
				OnPropertyChanged("AbrechenbarID");
			}
		}
		private int?    _mitwirkungBewohnerID;
		[DataMember]
		[ReferenceField(LookUpTypeEnum.Mitwirkungbewohner)]
		public int? MitwirkungBewohnerID 
		{
			get { return _mitwirkungBewohnerID; }
			set 
			{ 
				if (MitwirkungBewohnerID == value) return;
                _mitwirkungBewohnerID = value;
				OnPropertyChanged("MitwirkungBewohnerID");
			}
		}
		private int?    _anwesenheitID;
		[DataMember]
		[ReferenceField(LookUpTypeEnum.AnwesenheitPflege)]
		public int? AnwesenheitID 
		{
			get { return _anwesenheitID; }
			set 
			{ 
				if (AnwesenheitID == value) return;
                _anwesenheitID = value;
				OnPropertyChanged("AnwesenheitID");
			}
		}
		private int?    _beobachtungstypID;
		[DataMember]
		[ReferenceField(LookUpTypeEnum.Beobachtungstyp)]
		public int? BeobachtungstypID 
		{
			get { return _beobachtungstypID; }
			set 
			{ 
				if (BeobachtungstypID == value) return;
                _beobachtungstypID = value;
				OnPropertyChanged("BeobachtungstypID");
			}
		}
		private int?    _beobachtungVerhaltenID;
		[DataMember]
		[ReferenceField(LookUpTypeEnum.BeobachtungVerhalten)]
		public int? BeobachtungVerhaltenID 
		{
			get { return _beobachtungVerhaltenID; }
			set 
			{ 
				if (BeobachtungVerhaltenID == value) return;
                _beobachtungVerhaltenID = value;
				OnPropertyChanged("BeobachtungVerhaltenID");
			}
		}
		private int?    _beobachtungVerlauf;
		[DataMember]
		public int? BeobachtungVerlauf 
		{
			get { return _beobachtungVerlauf; }
			set 
			{ 
				if (BeobachtungVerlauf == value) return;
                _beobachtungVerlauf = value;
				OnPropertyChanged("BeobachtungVerlauf");
			}
		}
		private string    _punktVerlaufBeschreibung;
		[DataMember]
		public string PunktVerlaufBeschreibung 
		{
			get { return _punktVerlaufBeschreibung; }
			set 
			{ 
				if (PunktVerlaufBeschreibung == value) return;
                _punktVerlaufBeschreibung = value;
				OnPropertyChanged("PunktVerlaufBeschreibung");
			}
		}
		private string    _zeitfensterBeschreibung;
		[DataMember]
		public string ZeitfensterBeschreibung 
		{
			get { return _zeitfensterBeschreibung; }
			set 
			{ 
				if (ZeitfensterBeschreibung == value) return;
                _zeitfensterBeschreibung = value;
				OnPropertyChanged("ZeitfensterBeschreibung");
			}
		}
		/// <summary>
		/// Integer form of the incoming version's planning-type enum. It tells readers which of the
		/// Bedarf, Intervall or Tabelle field groups was last filled by a merge.
		/// </summary>
		private int    _planingType;
		[DataMember]
		public int PlaningType 
		{
			get { return _planingType; }
			set 
			{ 
				if (PlaningType == value) return;
                _planingType = value;
				OnPropertyChanged("PlaningType");
			}
		}
		/// <summary>
		/// The backing field's name differs from the property, but the notification uses the
		/// property name LNErfassungsTyp. Only the Level11 merge assigns it.
		/// </summary>
		private string    _erfassungsTyp;
		[DataMember]
		public string LNErfassungsTyp 
		{
			get { return _erfassungsTyp; }
			set 
			{ 
				if (LNErfassungsTyp == value) return;
                _erfassungsTyp = value;
				OnPropertyChanged("LNErfassungsTyp");
			}
		}
		/// <summary>
		/// First of the Bedarf group, which a merge fills only when the incoming planning type is
		/// Bedarf.
		/// </summary>
		private decimal?    _bedarfMenge;
		[DataMember]
		public decimal? BedarfMenge 
		{
			get { return _bedarfMenge; }
			set 
			{ 
				if (BedarfMenge == value) return;
                _bedarfMenge = value;
				OnPropertyChanged("BedarfMenge");
			}
		}
		private decimal?    _bedarfMaxMenge;
		[DataMember]
		public decimal? BedarfMaxMenge 
		{
			get { return _bedarfMaxMenge; }
			set 
			{ 
				if (BedarfMaxMenge == value) return;
                _bedarfMaxMenge = value;
				OnPropertyChanged("BedarfMaxMenge");
			}
		}
		private string    _bedarfBemerkung;
		[DataMember]
		public string BedarfBemerkung 
		{
			get { return _bedarfBemerkung; }
			set 
			{ 
				if (BedarfBemerkung == value) return;
                _bedarfBemerkung = value;
				OnPropertyChanged("BedarfBemerkung");
			}
		}
		/// <summary>
		/// Backs IntervallSchichtID; merges fill it from the planning description's SchichtID, and
		/// only for the Intervall planning type.
		/// </summary>
		private int?    _intervalSchichtID;
		[DataMember]
		public int? IntervallSchichtID 
		{
			get { return _intervalSchichtID; }
			set 
			{ 
				if (IntervallSchichtID == value) return;
                _intervalSchichtID = value;
				OnPropertyChanged("IntervallSchichtID");
			}
		}
		private int?    _intervallEinheitID;
		[DataMember]
		public int? IntervallEinheitID 
		{
			get { return _intervallEinheitID; }
			set 
			{ 
				if (IntervallEinheitID == value) return;
                _intervallEinheitID = value;
				OnPropertyChanged("IntervallEinheitID");
			}
		}
		private int?    _intervall;
		[DataMember]
		public int? Intervall 
		{
			get { return _intervall; }
			set 
			{ 
				if (Intervall == value) return;
                _intervall = value;
				OnPropertyChanged("Intervall");
			}
		}
		/// <summary>
		/// IntervallVon and IntervallBis are nullable TimeSpans taken from the planning
		/// description, and only for the Intervall planning type.
		/// </summary>
		private TimeSpan?    _intervallVon;
		[DataMember]
		public TimeSpan? IntervallVon 
		{
			get { return _intervallVon; }
			set 
			{ 
				if (IntervallVon == value) return;
                _intervallVon = value;
				OnPropertyChanged("IntervallVon");
			}
		}
		private TimeSpan?    _intervallBis;
		[DataMember]
		public TimeSpan? IntervallBis 
		{
			get { return _intervallBis; }
			set 
			{ 
				if (IntervallBis == value) return;
                _intervallBis = value;
				OnPropertyChanged("IntervallBis");
			}
		}
		private decimal?    _intervallMenge;
		[DataMember]
		public decimal? IntervallMenge 
		{
			get { return _intervallMenge; }
			set 
			{ 
				if (IntervallMenge == value) return;
                _intervallMenge = value;
				OnPropertyChanged("IntervallMenge");
			}
		}
		/// <summary>
		/// Filled from the planning description's ZeitPunkt value in the Intervall case.
		/// </summary>
		private bool?    _intervallZeitPunkt;
		[DataMember]
		public bool? IntervallZeitPunkt 
		{
			get { return _intervallZeitPunkt; }
			set 
			{ 
				if (IntervallZeitPunkt == value) return;
                _intervallZeitPunkt = value;
				OnPropertyChanged("IntervallZeitPunkt");
			}
		}
		/// <summary>
		/// First of the seven Tabelle flags, which a merge fills only when the incoming planning
		/// type is Tabelle. Each flag is a nullable bool, so null is distinct from false.
		/// </summary>
		private bool?    _tabelleMo;
		[DataMember]
		public bool? TabelleMo 
		{
			get { return _tabelleMo; }
			set 
			{ 
				if (TabelleMo == value) return;
                _tabelleMo = value;
				OnPropertyChanged("TabelleMo");
			}
		}
		private bool?    _tabelleDi;
		[DataMember]
		public bool? TabelleDi 
		{
			get { return _tabelleDi; }
			set 
			{ 
				if (TabelleDi == value) return;
                _tabelleDi = value;
				OnPropertyChanged("TabelleDi");
			}
		}
		private bool?    _tabelleMi;
		[DataMember]
		public bool? TabelleMi 
		{
			get { return _tabelleMi; }
			set 
			{ 
				if (TabelleMi == value) return;
                _tabelleMi = value;
				OnPropertyChanged("TabelleMi");
			}
		}
		private bool?    _tabelleDo;
		[DataMember]
		public bool? TabelleDo 
		{
			get { return _tabelleDo; }
			set 
			{ 
				if (TabelleDo == value) return;
                _tabelleDo = value;
				OnPropertyChanged("TabelleDo");
			}
		}
		private bool?    _tabelleFr;
		[DataMember]
		public bool? TabelleFr 
		{
			get { return _tabelleFr; }
			set 
			{ 
				if (TabelleFr == value) return;
                _tabelleFr = value;
				OnPropertyChanged("TabelleFr");
			}
		}
		private bool?    _tabelleSa;
		[DataMember]
		public bool? TabelleSa 
		{
			get { return _tabelleSa; }
			set 
			{ 
				if (TabelleSa == value) return;
                _tabelleSa = value;
				OnPropertyChanged("TabelleSa");
			}
		}
		private bool?    _tabelleSo;
		[DataMember]
		public bool? TabelleSo 
		{
			get { return _tabelleSo; }
			set 
			{ 
				if (TabelleSo == value) return;
                _tabelleSo = value;
				OnPropertyChanged("TabelleSo");
			}
		}

        /// <summary>
        /// Leaves every property at its default and raises no notifications, since no setter runs.
        /// </summary>
        public PflegeleistungDefBO()
        {
        }

        /// <summary>
        /// Goes through the overriding Merge, so an unsupported representation makes construction
        /// throw NotSupportedException.
        /// </summary>
        public PflegeleistungDefBO(ResourceRepresentationBase rr)
        {
            Merge(rr);
        }
        
        /// <summary>
        /// Hides the base Copy to return the concrete type. The cast throws InvalidCastException if
        /// the base returns an object of another type.
        /// </summary>
        public new PflegeleistungDefBO Copy()
        {
	        return (PflegeleistungDefBO)base.Copy();
        }

		/// <summary>
		/// Same typed wrapper for Clone, with the same cast rule as Copy.
		/// </summary>
		public new PflegeleistungDefBO Clone()
		{
			return (PflegeleistungDefBO)base.Clone();
		}
        /// <summary>
        /// Only forwards to the base class's Merge; no field declared in this class is assigned
        /// here.
        /// </summary>
        public void Merge(VerordnungDefBO other)
        {
            base.Merge(other);
        }
        /// <summary>
        /// Dispatches on the runtime type of rr, trying Level1, then Level3, then Level11; the
        /// first successful cast handles rr and returns.
        /// </summary>
        public override void Merge(ResourceRepresentationBase rr)
        {
            // The base merge runs before any type check. It therefore has already been applied
            // when rr turns out to be unsupported and the method throws.
            base.Merge(rr);
            // An as-cast yields null instead of throwing, so a failed match simply moves on to the
            // next version.
            var castedRR_1 = rr as V1_Level1.PflegeleistungRR;
            if (null != castedRR_1) 
            {
                Merge(castedRR_1);
                return;
            }
            var castedRR_3 = rr as V1_Level3.PflegeleistungRR;
            if (null != castedRR_3)
            {
                Merge(castedRR_3);
                return;
            }
            var castedRR_11 = rr as V1_Level11.PflegeleistungRR;
            if (null != castedRR_11)
            {
                Merge(castedRR_11);
                return;
            }
            // Reached for null and for any type other than the three PflegeleistungRR versions.
            throw new NotSupportedException("Can merge only PflegeleistungRR");
        }
        
        /// <summary>
        /// Copies the Level1 representation. Unlike the other overloads it leaves IsActive,
        /// LoschBemerkung and LNErfassungsTyp at their previous values, and it resolves PlanungTyp
        /// through the database instead of reading text.
        /// </summary>
        public void Merge(V1_Level1.PflegeleistungRR rr)
        {
	        // ID and GlobalID are inherited members and are overwritten along with the record's
	        // own fields.
	        ID                       = rr.ID                       ;
	        GlobalID                 = rr.GlobalID                 ;
	        BewohnerID               = rr.BewohnerID               ;
	        ReiterTypID              = rr.ReiterTypID                 ;
	        Zeitpunkt                = rr.Zeitpunkt                ;
	        MassnahmeID              = rr.MassnahmeID              ;
	        AssessKritProblZielID    = rr.AssessKritProblZielID    ;
	        Dauer                    = rr.Dauer                    ;
	        Beschreibung             = rr.Beschreibung             ;
	        Begrundung               = rr.Begrundung               ;
	        Von                      = rr.Von                      ;
	        Bis                      = rr.Bis                      ;
	        AufDauer                 = rr.AufDauer                 ;
	        KriterienID              = rr.KriterienID              ;
	        UnterkriterienID         = rr.UnterkriterienID         ;
	        Problem                  = rr.Problem                  ;
	        Ressourcen               = rr.Ressourcen               ;
	        Ziel                     = rr.Ziel                     ;
	        ExternalZielID           = rr.ExternalZielID           ;
	        ExternalZiel             = rr.ExternalZiel             ;
	        ZielUberprufungDatum     = rr.ZielUberprufungDatum     ;
	        AbgesetztDatum           = rr.AbgesetztDatum           ;
	        AbgesetztID              = rr.AbgesetztID              ;
	        AbgesetztBemerkung       = rr.AbgesetztBemerkung       ;
	        VorzeitigDatum           = rr.VorzeitigDatum           ;
	        VorzeitigID              = rr.VorzeitigID              ;
	        VorzeitigBemerkung       = rr.VorzeitigBemerkung       ;
	        Gultig                   = rr.Gultig                   ;
	        VerlaufIntervall         = rr.VerlaufIntervall         ;

            // The lookup is matched by the string value of the PlanungTyp lookup type together
            // with the numeric PlanungTypID from rr.
            var itemname = LookUpTypeEnum.PlanungTyp.GetStringValue();
            // This runs a database query on each Level1 merge and needs
            // EDKMApplicationSource.Application.DB to be available. FirstOrDefault keeps the first
            // row if several match and yields null if none match.
            var lookUP = EDKMApplicationSource.Application.DB.Table<LookUpItemDefBO>().Where(x => x.LookUpName == itemname && x.ID == rr.PlanungTypID).FirstOrDefault();
            // When no lookup row matches, PlanungTyp keeps whatever value it had before this
            // merge.
            if (lookUP != null)
            {
                // Trailing whitespace is stripped, for example "AB  " becomes "AB". A null
                // ValueName stays null through the null-conditional call.
                PlanungTyp = lookUP.ValueName?.TrimEnd();
            }

	        MitarbQualifID           = rr.MitarbQualifID           ;
	        LeistungGruppeID         = rr.LeistungGruppeID         ;
	        MassnahmentypID          = rr.MassnahmentypID          ;
	        AbrechenbarID            = rr.AbrechenbarID            ;
	        MitwirkungBewohnerID     = rr.MitwirkungBewohnerID     ;
	        AnwesenheitID            = rr.AnwesenheitID            ;
	        BeobachtungstypID        = rr.BeobachtungstypID        ;
            BeobachtungVerhaltenID   = rr.BeobachtungVerhaltenID   ;
            BeobachtungVerlauf       = rr.BeobachtungVerlauf       ;
            PunktVerlaufBeschreibung = rr.PunktVerlaufBeschreibung ;
            ZeitfensterBeschreibung  = rr.ZeitfensterBeschreibung  ;
            // rr.PlaningDescription is dereferenced here and in the switch, so it must not be
            // null. The enum is stored as its underlying integer.
            PlaningType = (int)rr.PlaningDescription.PlaningType;
            // Only the group matching the planning type is copied. For example, a record earlier
            // merged as Intervall and now merged as Bedarf still holds its old Intervall and
            // Tabelle values beside the new Bedarf ones.
            switch (rr.PlaningDescription.PlaningType)
            {
                case V1_Level1.PlaningTypeEnum.Bedarf:
                    BedarfMenge = rr.PlaningDescription.BedarfMenge;
                    BedarfMaxMenge = rr.PlaningDescription.BedarfMaxMenge;
                    BedarfBemerkung = rr.PlaningDescription.BedarfBemerkung;
                    break;
                case V1_Level1.PlaningTypeEnum.Intervall:
                    Intervall = rr.PlaningDescription.Intervall;
                    // The source names differ from the target names: IntervalEinheitID, SchichtID
                    // and ZeitPunkt feed the Intervall properties.
                    IntervallEinheitID = rr.PlaningDescription.IntervalEinheitID;
                    IntervallSchichtID = rr.PlaningDescription.SchichtID;
                    IntervallVon = rr.PlaningDescription.IntervallVon;
                    IntervallBis = rr.PlaningDescription.IntervallBis;
                    IntervallMenge = rr.PlaningDescription.IntervallMenge;
                    IntervallZeitPunkt = rr.PlaningDescription.ZeitPunkt;
                    break;
                case V1_Level1.PlaningTypeEnum.Tabelle:
                    TabelleMo = rr.PlaningDescription.TabelleMo;
                    TabelleDi = rr.PlaningDescription.TabelleDi;
                    TabelleMi = rr.PlaningDescription.TabelleMi;
                    TabelleDo = rr.PlaningDescription.TabelleDo;
                    TabelleFr = rr.PlaningDescription.TabelleFr;
                    TabelleSa = rr.PlaningDescription.TabelleSa;
                    TabelleSo = rr.PlaningDescription.TabelleSo;
                    break;
                // Custom copies no planning fields. An enum value outside the listed cases also
                // falls out of the switch without copying anything.
                case V1_Level1.PlaningTypeEnum.Custom:
                    break;
            }
            
          }

        /// <summary>
        /// Copies the Level3 representation. Compared with Level1, it takes PlanungTyp as text and
        /// also sets IsActive and LoschBemerkung, but it still leaves LNErfassungsTyp untouched.
        /// </summary>
        public void Merge(V1_Level3.PflegeleistungRR rr)
        {
            ID = rr.ID;
            GlobalID = rr.GlobalID;
            BewohnerID = rr.BewohnerID;
            ReiterTypID = rr.ReiterTypID;
            Zeitpunkt = rr.Zeitpunkt;
            MassnahmeID = rr.MassnahmeID;
            AssessKritProblZielID = rr.AssessKritProblZielID;
            Dauer = rr.Dauer;
            Beschreibung = rr.Beschreibung;
            Begrundung = rr.Begrundung;
            Von = rr.Von;
            Bis = rr.Bis;
            AufDauer = rr.AufDauer;
            KriterienID = rr.KriterienID;
            UnterkriterienID = rr.UnterkriterienID;
            Problem = rr.Problem;
            Ressourcen = rr.Ressourcen;
            Ziel = rr.Ziel;
            ExternalZielID = rr.ExternalZielID;
            ExternalZiel = rr.ExternalZiel;
            ZielUberprufungDatum = rr.ZielUberprufungDatum;
            AbgesetztDatum = rr.AbgesetztDatum;
            AbgesetztID = rr.AbgesetztID;
            AbgesetztBemerkung = rr.AbgesetztBemerkung;
            VorzeitigDatum = rr.VorzeitigDatum;
            VorzeitigID = rr.VorzeitigID;
            VorzeitigBemerkung = rr.VorzeitigBemerkung;
            Gultig = rr.Gultig;
            VerlaufIntervall = rr.VerlaufIntervall;
            // Same trimming as the Level1 lookup result, and null-safe in the same way; no
            // database access is involved.
            PlanungTyp = rr.PlanungTyp?.TrimEnd();
            MitarbQualifID = rr.MitarbQualifID;
            LeistungGruppeID = rr.LeistungGruppeID;
            MassnahmentypID = rr.MassnahmentypID;
            AbrechenbarID = rr.AbrechenbarID;
            MitwirkungBewohnerID = rr.MitwirkungBewohnerID;
            AnwesenheitID = rr.AnwesenheitID;
            BeobachtungstypID = rr.BeobachtungstypID;
            BeobachtungVerhaltenID = rr.BeobachtungVerhaltenID;
            BeobachtungVerlauf = rr.BeobachtungVerlauf;
            PunktVerlaufBeschreibung = rr.PunktVerlaufBeschreibung;
            ZeitfensterBeschreibung = rr.ZeitfensterBeschreibung;
            // Same precondition as Level1: PlaningDescription must be present, because it is read
            // here and in the switch.
            PlaningType = (int)rr.PlaningDescription.PlaningType;
            // IsActive and LoschBemerkung are inherited members that the Level3 and Level11
            // overloads assign and Level1 does not.
            IsActive = rr.IsActive;
            LoschBemerkung = rr.LoschBemerkung;
            // Same group selection as Level1, using the Level3 enum. Groups that do not match keep
            // their earlier values.
            switch (rr.PlaningDescription.PlaningType)
            {
                case V1_Level3.PlaningTypeEnum.Bedarf:
                    BedarfMenge = rr.PlaningDescription.BedarfMenge;
                    BedarfMaxMenge = rr.PlaningDescription.BedarfMaxMenge;
                    BedarfBemerkung = rr.PlaningDescription.BedarfBemerkung;
                    break;
                case V1_Level3.PlaningTypeEnum.Intervall:
                    Intervall = rr.PlaningDescription.Intervall;
                    IntervallEinheitID = rr.PlaningDescription.IntervalEinheitID;
                    IntervallSchichtID = rr.PlaningDescription.SchichtID;
                    IntervallVon = rr.PlaningDescription.IntervallVon;
                    IntervallBis = rr.PlaningDescription.IntervallBis;
                    IntervallMenge = rr.PlaningDescription.IntervallMenge;
                    IntervallZeitPunkt = rr.PlaningDescription.ZeitPunkt;
                    break;
                case V1_Level3.PlaningTypeEnum.Tabelle:
                    TabelleMo = rr.PlaningDescription.TabelleMo;
                    TabelleDi = rr.PlaningDescription.TabelleDi;
                    TabelleMi = rr.PlaningDescription.TabelleMi;
                    TabelleDo = rr.PlaningDescription.TabelleDo;
                    TabelleFr = rr.PlaningDescription.TabelleFr;
                    TabelleSa = rr.PlaningDescription.TabelleSa;
                    TabelleSo = rr.PlaningDescription.TabelleSo;
                    break;
                case V1_Level3.PlaningTypeEnum.Custom:
                    break;
            }
        }
        
        /// <summary>
        /// Copies the Level11 representation. It matches the Level3 overload and additionally
        /// assigns LNErfassungsTyp.
        /// </summary>
        public void Merge(V1_Level11.PflegeleistungRR rr)
        {
            ID = rr.ID;
            GlobalID = rr.GlobalID;
            BewohnerID = rr.BewohnerID;
            ReiterTypID = rr.ReiterTypID;
            Zeitpunkt = rr.Zeitpunkt;
            MassnahmeID = rr.MassnahmeID;
            AssessKritProblZielID = rr.AssessKritProblZielID;
            Dauer = rr.Dauer;
            Beschreibung = rr.Beschreibung;
            Begrundung = rr.Begrundung;
            Von = rr.Von;
            Bis = rr.Bis;
            AufDauer = rr.AufDauer;
            KriterienID = rr.KriterienID;
            UnterkriterienID = rr.UnterkriterienID;
            Problem = rr.Problem;
            Ressourcen = rr.Ressourcen;
            Ziel = rr.Ziel;
            ExternalZielID = rr.ExternalZielID;
            ExternalZiel = rr.ExternalZiel;
            ZielUberprufungDatum = rr.ZielUberprufungDatum;
            AbgesetztDatum = rr.AbgesetztDatum;
            AbgesetztID = rr.AbgesetztID;
            AbgesetztBemerkung = rr.AbgesetztBemerkung;
            VorzeitigDatum = rr.VorzeitigDatum;
            VorzeitigID = rr.VorzeitigID;
            VorzeitigBemerkung = rr.VorzeitigBemerkung;
            Gultig = rr.Gultig;
            VerlaufIntervall = rr.VerlaufIntervall;
            // PlanungTyp arrives as text, and only trailing whitespace is removed.
            PlanungTyp = rr.PlanungTyp?.TrimEnd();
            MitarbQualifID = rr.MitarbQualifID;
            LeistungGruppeID = rr.LeistungGruppeID;
            MassnahmentypID = rr.MassnahmentypID;
            AbrechenbarID = rr.AbrechenbarID;
            MitwirkungBewohnerID = rr.MitwirkungBewohnerID;
            AnwesenheitID = rr.AnwesenheitID;
            BeobachtungstypID = rr.BeobachtungstypID;
            BeobachtungVerhaltenID = rr.BeobachtungVerhaltenID;
            BeobachtungVerlauf = rr.BeobachtungVerlauf;
            PunktVerlaufBeschreibung = rr.PunktVerlaufBeschreibung;
            ZeitfensterBeschreibung = rr.ZeitfensterBeschreibung;
            // The only place in this class where LNErfassungsTyp is read from an incoming
            // representation.
            LNErfassungsTyp = rr.LNErfassungsTyp;
            PlaningType = (int)rr.PlaningDescription.PlaningType;
            IsActive = rr.IsActive;
            LoschBemerkung = rr.LoschBemerkung;
            // Same group selection as the other overloads, using the Level11 enum. Custom and
            // unlisted values leave all planning groups unchanged.
            switch (rr.PlaningDescription.PlaningType)
            {
                case V1_Level11.PlaningTypeEnum.Bedarf:
                    BedarfMenge = rr.PlaningDescription.BedarfMenge;
                    BedarfMaxMenge = rr.PlaningDescription.BedarfMaxMenge;
                    BedarfBemerkung = rr.PlaningDescription.BedarfBemerkung;
                    break;
                case V1_Level11.PlaningTypeEnum.Intervall:
                    Intervall = rr.PlaningDescription.Intervall;
                    IntervallEinheitID = rr.PlaningDescription.IntervalEinheitID;
                    IntervallSchichtID = rr.PlaningDescription.SchichtID;
                    IntervallVon = rr.PlaningDescription.IntervallVon;
                    IntervallBis = rr.PlaningDescription.IntervallBis;
                    IntervallMenge = rr.PlaningDescription.IntervallMenge;
                    IntervallZeitPunkt = rr.PlaningDescription.ZeitPunkt;
                    break;
                case V1_Level11.PlaningTypeEnum.Tabelle:
                    TabelleMo = rr.PlaningDescription.TabelleMo;
                    TabelleDi = rr.PlaningDescription.TabelleDi;
                    TabelleMi = rr.PlaningDescription.TabelleMi;
                    TabelleDo = rr.PlaningDescription.TabelleDo;
                    TabelleFr = rr.PlaningDescription.TabelleFr;
                    TabelleSa = rr.PlaningDescription.TabelleSa;
                    TabelleSo = rr.PlaningDescription.TabelleSo;
                    break;
                case V1_Level11.PlaningTypeEnum.Custom:
                    break;
            }
        }

    }
}
