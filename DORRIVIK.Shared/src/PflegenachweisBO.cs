#if DOTNET_STANDARD
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
    [DataContract]
    [System.Diagnostics.DebuggerDisplay("{GetType()} {BO.ZeitVon} - {CreatedBy}")]
    public class PflegenachweisBO : BOEnhancer<PflegenachweisDefBO, int>
    {
        public PflegenachweisBO(PflegenachweisDefBO origBO, PflegeberichtDefBO pb) : base(origBO)
        {
            if (pb != null)
                Pflegebericht = new PflegeberichtBO(pb);
            else
                Pflegebericht = null;
        }

        protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
        {
            var dict = base.OnGetNotificationPairs();
            AddNotificationPair(dict, nameof(BewohnerID), new List<string> { nameof(BewohnerID)});
            AddNotificationPair(dict, nameof(PflegenachweisDefBO.ReiterTypID), new List<string> {nameof(ReiterTyp)});
            AddNotificationPair(dict, nameof(PflegenachweisDefBO.MassnahmeID), new List<string> {nameof(TaskInfo), nameof(Self), nameof(Massnahme)});
            AddNotificationPair(dict, nameof(PflegenachweisDefBO.PflegeleistungID), new List<string> { nameof(TaskInfo), nameof(Self), nameof(Pflegeleistung) });
            AddNotificationPair(dict, nameof(PflegenachweisDefBO.MedikationID), new List<string> { nameof(TaskInfo), nameof(Self), nameof(Medikation) });
            AddNotificationPair(dict, nameof(PflegenachweisDefBO.InjektionID), new List<string> { nameof(TaskInfo), nameof(Self), nameof(Injektion) });
            AddNotificationPair(dict, nameof(PflegenachweisDefBO.VerordnungID), new List<string> { nameof(TaskInfo), nameof(Self), nameof(Verordnung) });
            
            AddNotificationPair(dict, nameof(PflegenachweisDefBO.ErledigtDatum), new List<string> { nameof(ErledigtState), nameof(Self) });
            AddNotificationPair(dict, nameof(PflegenachweisDefBO.ErledigtID), new List<string> { nameof(ErledigtBy) });
            AddNotificationPair(dict, nameof(PflegenachweisDefBO.SollDauer), new List<string> { nameof(DauerSollIst) });
            AddNotificationPair(dict, nameof(PflegeDauer), new List<string> { nameof(DauerSollIst) });
            AddNotificationPair(dict, nameof(PflegenachweisDefBO.SollMenge), new List<string> { nameof(MengeSollIst) });
            AddNotificationPair(dict, nameof(PflegenachweisDefBO.Menge), new List<string> { nameof(MengeSollIst) });
            AddNotificationPair(dict, nameof(PflegenachweisDefBO.ZeitVon), new List<string> { nameof(ZeitVonDate), nameof(ZeitVonDate), nameof(ZeitVonDatum), nameof(ZeitVonTime), nameof(FromTo), nameof(SollIstVonBis), nameof(SollVonBis), nameof(IstVonBis) });
            AddNotificationPair(dict, nameof(PflegenachweisDefBO.ZeitBis), new List<string> { nameof(ZeitBisDate), nameof(ZeitBisDate), nameof(ZeitBisDatum), nameof(ZeitBisTime), nameof(FromTo), nameof(SollIstVonBis), nameof(SollVonBis), nameof(IstVonBis) });

            AddNotificationPair(dict, nameof(PflegeDauer), new List<string> { nameof(PflegeDauer) });

            AddNotificationPair(dict, nameof(PflegenachweisDefBO.Beschreibung), new List<string> { nameof(BeschreibungKommentar) });
            AddNotificationPair(dict, nameof(PflegenachweisDefBO.ErledigtBemerkung), new List<string> { nameof(BeschreibungKommentar) });

            AddNotificationPair(dict, nameof(PflegenachweisDefBO.Erledigt), new List<string> { nameof(Self) });
            return dict;
        }

        [DataMember]
        private bool _editForbidden;
        [DataMember]
        private bool _erledigtEnabled;
        [DataMember]
        private bool _erledigtVisible;
        [DataMember]
        private bool _startEnabled;
        [DataMember]
        private bool _stopEnabled;
        [DataMember]
        private bool _cancelEnabled;
        [DataMember]
        private bool _preciseIstData;

        private LeiKatBO _massnahme;

        #region Lisitings (Unterpflegeplanung)
        [DataMember]
        private PflegeleistungBO _pflegeleistung;
        [DataMember]
        private object _pflegeleistung_lock;

        [DataMember]
        private MedikationBO _medikation;
        [DataMember]
        private object _medikation_lock;

        [DataMember]
        private VerordnungBO _verordnung;
        [DataMember]
        private object _verordnung_lock;

        [DataMember]
        private InjektionBO _injektion;
        [DataMember]
        private object _injektion_lock;
        #endregion

        [DataMember]
        private PflegeberichtBO _pflegebericht;


        public int BewohnerID
        {
            get => BO.BewohnerID;
            set
            {
                BO.BewohnerID = value;                
            }
        }
        public bool EditForbidden
        {
            get => _editForbidden;
            set
            {
                if (EditForbidden == value) return;
                _editForbidden = value;
                OnPropertyChanged(nameof(EditForbidden));
                OnPropertyChanged(nameof(Self));
            }
        }
        public bool ErledigtEnabled
        {
            get => _erledigtEnabled;
            set
            {
                if (ErledigtEnabled == value) return;
                _erledigtEnabled = value;
                OnPropertyChanged(nameof(ErledigtEnabled));
                OnPropertyChanged(nameof(Self));
            }
        }
        public bool ErledigtVisible
        {
            get => _erledigtVisible;
            set
            {
                if (ErledigtVisible == value) return;
                _erledigtVisible = value;
                OnPropertyChanged(nameof(ErledigtVisible));
                OnPropertyChanged(nameof(Self));
            }
        }
        public bool StartEnabled
        {
            get => _startEnabled;
            set
            {
                if (StartEnabled == value) return;
                _startEnabled = value;
                OnPropertyChanged(nameof(StartEnabled));
                OnPropertyChanged(nameof(Self));
            }
        }
        public bool StopEnabled
        {
            get => _stopEnabled;
            set
            {
                if (StopEnabled == value) return;
                _stopEnabled = value;
                OnPropertyChanged(nameof(StopEnabled));
                OnPropertyChanged(nameof(Self));
            }
        }
        public bool CancelEnabled
        {
            get => _cancelEnabled;
            set
            {
                if (CancelEnabled == value) return;
                _cancelEnabled = value;
                OnPropertyChanged(nameof(CancelEnabled));
                OnPropertyChanged(nameof(Self));
            }
        }
        public bool PreciseIstData
        {
            get => _preciseIstData;
            set
            {
                if (PreciseIstData == value) return;
                _preciseIstData = value;
                OnPropertyChanged(nameof(PreciseIstData));
                OnPropertyChanged(nameof(Self));
            }
        }

        public override bool HasError => base.HasError || BO.VerlaufError;

        public DateTimeOffset? ZeitVonDatum
        {
            get
            {
                return BO.ZeitVon;
            }
            set
            {
                BO.ZeitVon = value;
            }
        }
        public TimeSpan? ZeitVonTime
        {
            get
            {
                return BO.ZeitVon.ExtractLocalTime();
            }
            set
            {
                BO.ZeitVon = BO.ZeitVon.SetLocalTime(value);
            }
        }
        public DateTimeOffset? ZeitVonDate
        {
            get
            {
                var date = BO.ZeitVon.ExtractLocalDate(); return date.HasValue ? new DateTimeOffset(date.Value) : new DateTimeOffset?();
            }
            set
            {
                BO.ZeitVon = BO.ZeitVon.SetLocalDate(value);
            }
        }
        public DateTimeOffset? ZeitBisDatum
        {
            get
            {
                return BO.ZeitBis;
            }
            set
            {
                BO.ZeitBis = value;
            }
        }
        public TimeSpan? ZeitBisTime
        {
            get
            {
                return BO.ZeitBis.ExtractLocalTime();
            }
            set
            {
                BO.ZeitBis = BO.ZeitBis.SetLocalTime(value);
            }
        }
        public DateTimeOffset? ZeitBisDate
        {
            get
            {
                var date = BO.ZeitBis.ExtractLocalDate(); return date.HasValue ? new DateTimeOffset(date.Value) : new DateTimeOffset?();
            }
            set
            {
                BO.ZeitBis = BO.ZeitBis.SetLocalDate(value);
            }
        }
        public int? PflegeDauer
        {
            get
            {
                return BO.PflegeDauer;
            }
            set
            {
                BO.PflegeDauer = value;
            }
        }

        public string BeschreibungKommentar
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "Beschreibung / Kommentar";
                StringBuilder sb = new StringBuilder();
                if (!string.IsNullOrEmpty(BO.Beschreibung))
                {
                    sb.Append(string.Format("{0}", BO.Beschreibung));
                }
                if (!string.IsNullOrEmpty(BO.Beschreibung) && !string.IsNullOrEmpty(BO.ErledigtBemerkung))
                {
                    sb.Append(" / ");
                }
                if (!string.IsNullOrEmpty(BO.ErledigtBemerkung))
                {
                    sb.Append(string.Format("{0}", BO.ErledigtBemerkung));
                }
                return sb.ToString();
            }
        }
        public string IstVonBis
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "13:00 - 15:30";
                StringBuilder sb = new StringBuilder();
                if (BO.ZeitVon.HasValue)
                {
                    sb.Append(string.Format("{0} - ", BO.ZeitVon.Value.LocalDateTime.ToString("HH:mm")));
                }
                else
                {
                    sb.Append(" - ");
                }
                if (BO.ZeitBis.HasValue)
                {
                    sb.Append(string.Format("{0}", BO.ZeitBis.Value.LocalDateTime.ToString("HH:mm")));
                }
                return sb.ToString();
            }
        }
        public string DauerSollIst
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "10/15";
                StringBuilder sb = new StringBuilder();
                if (BO.PflegeDauer.HasValue)
                {
                    sb.Append(string.Format("{0}/", BO.PflegeDauer));
                }
                else
                {
                    sb.Append("-/");
                }
                if (BO.SollDauer.HasValue)
                {
                    sb.Append(string.Format("{0}", BO.SollDauer));
                }
                else
                {
                    sb.Append("-");
                }
                return sb.ToString();
            }
        }
        public string MengeSollIst
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "10/12";
                StringBuilder sb = new StringBuilder();
                if (BO.Menge.HasValue)
                {
                    sb.Append(string.Format("{0:F1}/", BO.Menge));
                }
                else
                {
                    sb.Append("-/");
                }
                if (BO.SollMenge.HasValue)
                {
                    sb.Append(string.Format("{0:F1}", BO.SollMenge));
                }
                else
                {
                    sb.Append("-");
                }
                return sb.ToString();
            }
        }
        public string SollIstVonBis
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "13:00 - 15:00";
                StringBuilder sb = new StringBuilder();
                if (BO.SollVon.HasValue)
                {
                    sb.Append(string.Format("{0} - ", BO.SollVon.Value.LocalDateTime.ToString("HH:mm")));
                }
                else
                {
                    sb.Append(" - ");
                }
                if (BO.SollBis.HasValue)
                {
                    sb.Append(string.Format("{0}", BO.SollBis.Value.LocalDateTime.ToString("HH:mm")));
                }
                sb.AppendLine("");
                sb.Append(IstVonBis);
                return sb.ToString();
            }
        }
        public string SollVonBis
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "13:00 - 15:00";
                StringBuilder sb = new StringBuilder();
                if (BO.SollVon.HasValue)
                {
                    sb.Append(string.Format("{0} - ", BO.SollVon.Value.LocalDateTime.ToString("HH:mm")));
                }
                else
                {
                    sb.Append(" - ");
                }
                if (BO.SollBis.HasValue)
                {
                    sb.Append(string.Format("{0}", BO.SollBis.Value.LocalDateTime.ToString("HH:mm")));
                }
                
                return sb.ToString();
            }
        }
        public string FromTo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "13:00 - 15:00";

                StringBuilder sb = new StringBuilder();

                if (BO.SollVon.HasValue || BO.SollBis.HasValue)
                {
                    if (BO.SollVon.HasValue)
                    {
                        sb.Append($"{BO.SollVon.Value.LocalDateTime:t} - ");
                    }
                    else
                    {
                        sb.Append(" - ");
                    }
                    if (BO.SollBis.HasValue)
                    {
                        sb.Append($"{BO.SollBis.Value.LocalDateTime:t}");
                    }
                }
                else
                {
                    if (BO.ZeitVon.HasValue)
                    {
                        sb.Append($"{BO.ZeitVon.Value.LocalDateTime:t} - ");
                    }
                    else
                    {
                        sb.Append(" - ");
                    }
                    if (BO.ZeitBis.HasValue)
                    {
                        sb.Append($"{BO.ZeitBis.Value.LocalDateTime:t}");
                    }
                }
                return sb.ToString();
            }
        }
        public string TaskTypeName
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "Massnahme:";
                if (BO.MassnahmeID.HasValue)
                {
                    if (BO.PflegeleistungID.HasValue)
                        return DORRIVIKApplicationSource.Application.GetStringTranslation("PflegenachweisBO_TaskTypeMassnahme", "Massnahme:");
                }
                if (BO.MassnahmeID.HasValue)
                {
                    if (!BO.PflegeleistungID.HasValue)
                        return DORRIVIKApplicationSource.Application.GetStringTranslation("PflegenachweisBO_TaskTypeMassnahmeAdditional", "Zusatzlicher Massnahme:");
                }
                if (BO.MedikationID.HasValue)
                {
                    return DORRIVIKApplicationSource.Application.GetStringTranslation("PflegenachweisBO_TaskTypeMedikation", "Medikation:");
                }
                if (BO.VerordnungID.HasValue)
                {
                    return DORRIVIKApplicationSource.Application.GetStringTranslation("PflegenachweisBO_TaskTypeVerordnung", "Verordnung:");
                }
                if (BO.InjektionID.HasValue)
                {
                    return DORRIVIKApplicationSource.Application.GetStringTranslation("PflegenachweisBO_TaskTypeInjketion", "Injektion:");
                }

                return DORRIVIKApplicationSource.Application.GetStringTranslation("PflegenachweisBO_TaskTypeMassnahme", "Massnahme:");
            }
        }
        public string TaskInfo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "1.2.1 a Bei jeder Kontaktaufnahme sich vorstellen, erklären warum ich mit der Bew. zusammen treffe";
                if (BO.MassnahmeID.HasValue)
                {
                    return Massnahme?.BO.Bezeichnung;
                }
                if (BO.MedikationID.HasValue)
                {
                    return Medikation?.MedikamentName;
                }
                if (BO.VerordnungID.HasValue)
                {
                    return Verordnung?.VerordnungName;
                }
                if (BO.InjektionID.HasValue)
                {
                    return Injektion?.MedikamentName;
                }
                return string.Empty;
            }
        }
        public Tuple<bool, DateTimeOffset?> ErledigtState
        {
            get
            {
                return new Tuple<bool, DateTimeOffset?>(BO.Erledigt, BO.ErledigtDatum);
            }
        }
        public string CreatedBy
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "XYZ";
                if (BO.CreatedBy.HasValue)
                {
                    var user = DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.CreatedBy);
                    if (user != null)
                        return DORRIVIKApplicationSource.Application.CurrentAccountSettings.GLB_VisumKurzel2 ? user.BO.Kuerzel2 : user.BO.Kuerzel;
                    else
                        return string.Empty;
                }
                return string.Empty;
            }
        }
        public string ErledigtBy
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "XYZ";
                if (BO.ErledigtID.HasValue)
                {
                    var user = DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.ErledigtID);
                    if (user != null)
                        return DORRIVIKApplicationSource.Application.CurrentAccountSettings.GLB_VisumKurzel2 ? user.BO.Kuerzel2 : user.BO.Kuerzel;
                    else
                        return string.Empty;
                }
                return string.Empty;
            }
        }
        public string CreatedInfo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "31.12.2016 - XYZ";
                var converter = new DateTimeConverter();
                var created = converter.Convert(BO.CreatedOn, null, null);
                return $"{created} - {CreatedBy}";
            }
        }
        public string ErledigtInfo
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return "31.12.2016 - XYZ";
                if (BO.ErledigtDatum.HasValue)
                {
                    var converter = new DateTimeConverter();
                    var created = converter.Convert(BO.ErledigtDatum, typeof(string), null);
                    return $"{created} - {ErledigtBy}";
                }
                return string.Empty;
            }
        }

        public ReiterTypBO ReiterTyp
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return new ReiterTypBO(new ReiterTypDefBO { Kuerzel="TR", Color = unchecked((int)0xFFC0FFFF), Bezeichnung="Test Reiter"});
                var rt = DORRIVIKApplicationSource.Application.ReiterTypCache.FirstOrDefault(x => x.GlobalID == BO.ReiterTypID);
                if (rt != null)
                    return rt;
                else
                    return null;
            }
        }

        public LNErfassungstyp ErfassungsTyp
        {
            get {
                if (DORRIVIKApplicationSource.IsDesignMode) return LNErfassungstyp.ImLNAnzeigen;
                if(!string.IsNullOrEmpty(BO.ErfassungsTyp))
                {
                    var rv = BO.ErfassungsTyp.ToEnumFromStringValue<LNErfassungstyp>();
                    if (rv.HasValue)
                        return rv.Value;
                }
                return LNErfassungstyp.ImLNAnzeigen;
            }
            set
            {
                BO.ErfassungsTyp = value.GetStringValue();
            }
        }

        public LeiKatBO Massnahme
        {
            get
            {
                if (DORRIVIKApplicationSource.IsDesignMode) return new LeiKatBO(new LeiKatDefBO { Bezeichnung = "Massnahme", Erlaeuterung = "Erlaeuterung" });
                if (BO.MassnahmeID.HasValue)
                {
                    if (_massnahme == null || _massnahme.ID != BO.MassnahmeID.Value)
                    {
                        DORRIVIKApplicationSource.Application.LeiKatCache.TryGetData(BO.MassnahmeID.Value, out _massnahme);
                    }
                }
 
                return _massnahme;
            }
        }

        #region Lisitings (Unterpflegeplanung)
        private static object _lockForLocks = new object();
        public PflegeleistungBO Pflegeleistung
        {
            get
            {
                lock (LockHelper.GetOrCreateLock(ref _pflegeleistung_lock, _lockForLocks))
                {
                    if (BO.PflegeleistungID.HasValue)
                    {
                        if (_pflegeleistung == null || _pflegeleistung.ID != BO.PflegeleistungID.Value)
                        {
                            var response = BelmerelTask.Sync(() => DORRIVIKApplicationSource.Application.CoreBackend.GetPflegeleistung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, BO.PflegeleistungID.Value));
                            if (!response.HasError)
                                _pflegeleistung = response.Payload;
                            else
                                return null;  
                        }
                    }
                    return _pflegeleistung;
                }
            }
        }

        public MedikationBO Medikation
        {
            get
            {
                lock (LockHelper.GetOrCreateLock(ref _medikation_lock, _lockForLocks))
                {
                    if (BO.MedikationID.HasValue)
                    {
                        if (_medikation == null || _medikation.ID != BO.MedikationID.Value)
                        {
                            var response = BelmerelTask.Sync(() => DORRIVIKApplicationSource.Application.CoreBackend.GetMedikation(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, BO.MedikationID.Value));
                            if (!response.HasError)
                                _medikation = response.Payload;
                            else
                                return null;
                        }
                    }
                }
                return _medikation;
            }
        }

        public VerordnungBO Verordnung
        {
            get
            {
                lock (LockHelper.GetOrCreateLock(ref _verordnung_lock, _lockForLocks))
                {
                    if (BO.VerordnungID.HasValue)
                    {
                        if (_verordnung == null || _verordnung.ID != BO.VerordnungID.Value)
                        {
                            var response = BelmerelTask.Sync(() => DORRIVIKApplicationSource.Application.CoreBackend.GetVerordnung(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, BO.VerordnungID.Value));
                            if (!response.HasError)
                                _verordnung = response.Payload;
                            else
                                return null;
                        }
                    }
                }
                return _verordnung;
            }
        }

        public InjektionBO Injektion
        {
            get
            {
                lock (LockHelper.GetOrCreateLock(ref _injektion_lock, _lockForLocks))
                {
                    if (BO.InjektionID.HasValue)
                        {
                        if (_injektion == null || _injektion.ID != BO.InjektionID.Value)
                        {
                            var response = BelmerelTask.Sync(() => DORRIVIKApplicationSource.Application.CoreBackend.GetInjektion(DORRIVIKApplicationSource.Application.CurrentAccount, DORRIVIKApplicationSource.Application.CurrentMandant, BO.InjektionID.Value));
                            if (!response.HasError)
                                _injektion = response.Payload;
                            else
                                return null;
                        }
                    }
                }
                return _injektion;
            }
        }
        #endregion

        public PflegeberichtBO Pflegebericht
        {
            get
            {
                return _pflegebericht;
            }
            set
            {
                if (_pflegebericht == value) return;
                _pflegebericht = value;
                OnPropertyChanged(nameof(Pflegebericht));
            }
        }

        public PflegenachweisBO Clone()
        {
            return new PflegenachweisBO(BO.Clone(), Pflegebericht?.BO.Clone());
        }

        public void Merge(PflegenachweisBO other)
        {
            BO.Merge(other.BO);
            if(Pflegebericht != null)
            {
                if (other.Pflegebericht != null)
                {
                    Pflegebericht.BO.Merge(other.Pflegebericht.BO);
                }
                else
                {
                    Pflegebericht = other.Pflegebericht;
                }
            }
            else
            {
                if(other.Pflegebericht != null)
                {
                    Pflegebericht = other.Pflegebericht;
                }
            }
        }
    }
}
#endif
