/*
 * Holds one resident's minimum and maximum limits for vital signs (pulse, temperature, blood
 * pressure, blood sugar, weight, BMI, height, breathing rate, O2, knee height, Quick value) as a
 * business object that raises change notifications and can be serialized and stored in SQLite.
 * Each public property wraps a private field, and its setter raises OnPropertyChanged only when
 * the value really changes. Instances are filled from a server resource representation through the
 * Merge overloads. Those overloads route by runtime type, and only a VitalwerteOptionsRR is copied
 * field by field. Every other representation type is rejected.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;
using SQLite;

namespace DORRIVIK.Shared
{
    /// <summary>
    /// With DataContract, only members marked DataMember take part in data-contract serialization;
    /// the DebuggerDisplay shows the runtime type and BewohnerID in the debugger.
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{GetType()} {BewohnerID}")]
    public class VitalwerteOptionsDefBO: EDKMBOBase<int>
	{
#region fields
		private string _mandID;
		
		/// <summary>
		/// Key of the resident these limits belong to; it is indexed for lookups (see BewohnerID).
		/// </summary>
		private int _bewohnerID;
		
		/// <summary>
		/// Limits are nullable, and Merge copies null from the representation as it is, so a null
		/// here stays distinct from 0.
		/// </summary>
		private System.Nullable<int> _pulsMin;
		
		private System.Nullable<int> _pulsMax;
		
		private System.Nullable<decimal> _temperaturMin;
		
		private System.Nullable<decimal> _temperaturMax;
		
		private System.Nullable<int> _blutdruckSysMin;
		
		private System.Nullable<int> _blutdruckSysMax;
		
		private System.Nullable<int> _blutdruckDiaMin;
		
		private System.Nullable<int> _blutdruckDiaMax;
		
		private System.Nullable<decimal> _blutzuckerMin;
		
		private System.Nullable<decimal> _blutzuckerMax;
		
		private System.Nullable<decimal> _gewichtMin;
		
		private System.Nullable<decimal> _gewichtMax;
		
		/// <summary>
		/// Three-state flag: true, false or null, all copied unchanged by Merge.
		/// </summary>
		private System.Nullable<bool> _gewichtWoche;
		
		private System.Nullable<decimal> _gewichtWocheIntervall;
		
		private System.Nullable<decimal> _gewichtChangeIn;
		
		private System.Nullable<decimal> _BMIMin;
		
		[DataMember]
		private System.Nullable<decimal> _BMIMax;
		
		private System.Nullable<decimal> _grosseMin;
		
		private System.Nullable<decimal> _grosseMax;
		
		private System.Nullable<int> _atemFreqMin;
		
		private System.Nullable<int> _atemFreqMax;
		
		private System.Nullable<decimal> _O2Min;
		
		private System.Nullable<decimal> _O2Max;
		
		private System.Nullable<decimal> _kniehoheMin;
		
		private System.Nullable<decimal> _kniehoheMax;
		
		private System.Nullable<decimal> _quickwertMin;
		
		private System.Nullable<decimal> _quickwertMax;

#endregion fields		

#region constructors

        public VitalwerteOptionsDefBO()
        {
        }

        /// <summary>
        /// The argument has the static type ResourceRepresentationBase, so this reaches the
        /// override of Merge for that type. Anything other than a VitalwerteOptionsRR makes
        /// construction throw NotSupportedException.
        /// </summary>
        public VitalwerteOptionsDefBO(DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase rr)
        {
            Merge(rr);
        }

#endregion constructors		

#region public properties
		/// <summary>
		/// MaxLength(250) and Indexed are SQLite-net column attributes; DataMember marks the
		/// property for serialization.
		/// </summary>
		[DataMember]
		[MaxLength(250)]
		public string MandID
		{
			get
			{
				return _mandID;
			}
			set
			{
				// String equality here compares contents, so assigning an equal string raises no
				// PropertyChanged.
				if (MandID == value) return;
				_mandID = value;
				OnPropertyChanged("MandID");
			}
		}
		
		/// <summary>
		/// Indexed makes SQLite keep an index on this column.
		/// </summary>
		[DataMember]
		[Indexed]
		public int BewohnerID
		{
			get
			{
				return _bewohnerID;
			}
			set
			{
				if (BewohnerID == value) return;
				_bewohnerID = value;
				OnPropertyChanged("BewohnerID");
			}
		}
		
		[DataMember]
		public System.Nullable<int> PulsMin
		{
			get
			{
				return _pulsMin;
			}
			set
			{
				// Nullable equality: null == null is true, so setting null twice raises one event
				// at most; null versus 0 is unequal, so switching between them does notify.
				if (PulsMin == value) return;
				_pulsMin = value;
				OnPropertyChanged("PulsMin");
			}
		}
		
		[DataMember]
		public System.Nullable<int> PulsMax
		{
			get
			{
				return _pulsMax;
			}
			set
			{
				if (PulsMax == value) return;
				_pulsMax = value;
				OnPropertyChanged("PulsMax");
			}
		}
		
		[DataMember]
		public System.Nullable<decimal> TemperaturMin
		{
			get
			{
				return _temperaturMin;
			}
			set
			{
				// Decimal equality ignores scale: 37.0m == 37.00m, so changing only the number of
				// decimals stores nothing new and raises no event.
				if (TemperaturMin == value) return;
				_temperaturMin = value;
				OnPropertyChanged("TemperaturMin");
			}
		}
		
		[DataMember]
		public System.Nullable<decimal> TemperaturMax
		{
			get
			{
				return _temperaturMax;
			}
			set
			{
				if (TemperaturMax == value) return;
				_temperaturMax = value;
				OnPropertyChanged("TemperaturMax");
			}
		}
		
		[DataMember]
		public System.Nullable<int> BlutdruckSysMin
		{
			get
			{
				return _blutdruckSysMin;
			}
			set
			{
				if (BlutdruckSysMin == value) return;
				_blutdruckSysMin = value;
				OnPropertyChanged("BlutdruckSysMin");
			}
		}
		
		[DataMember]
		public System.Nullable<int> BlutdruckSysMax
		{
			get
			{
				return _blutdruckSysMax;
			}
			set
			{
				if (BlutdruckSysMax == value) return;
				_blutdruckSysMax = value;
				OnPropertyChanged("BlutdruckSysMax");
			}
		}
		
		[DataMember]
		public System.Nullable<int> BlutdruckDiaMin
		{
			get
			{
				return _blutdruckDiaMin;
			}
			set
			{
				if (BlutdruckDiaMin == value) return;
				_blutdruckDiaMin = value;
				OnPropertyChanged("BlutdruckDiaMin");
			}
		}
		
		[DataMember]
		public System.Nullable<int> BlutdruckDiaMax
		{
			get
			{
				return _blutdruckDiaMax;
			}
			set
			{
				if (BlutdruckDiaMax == value) return;
				_blutdruckDiaMax = value;
				OnPropertyChanged("BlutdruckDiaMax");
			}
		}
		
		[DataMember]
		public System.Nullable<decimal> BlutzuckerMin
		{
			get
			{
				return _blutzuckerMin;
			}
			set
			{
				if (BlutzuckerMin == value) return;
				_blutzuckerMin = value;
				OnPropertyChanged("BlutzuckerMin");
			}
		}
		
		[DataMember]
		public System.Nullable<decimal> BlutzuckerMax
		{
			get
			{
				return _blutzuckerMax;
			}
			set
			{
				if (BlutzuckerMax == value) return;
				_blutzuckerMax = value;
				OnPropertyChanged("BlutzuckerMax");
			}
		}
		
		[DataMember]
		public System.Nullable<decimal> GewichtMin
		{
			get
			{
				return _gewichtMin;
			}
			set
			{
				if (GewichtMin == value) return;
				_gewichtMin = value;
				OnPropertyChanged("GewichtMin");
			}
		}
		
		[DataMember]
		public System.Nullable<decimal> GewichtMax
		{
			get
			{
				return _gewichtMax;
			}
			set
			{
				if (GewichtMax == value) return;
				_gewichtMax = value;
				OnPropertyChanged("GewichtMax");
			}
		}
		
		[DataMember]
		public System.Nullable<bool> GewichtWoche
		{
			get
			{
				return _gewichtWoche;
			}
			set
			{
				if (GewichtWoche == value) return;
				_gewichtWoche = value;
				OnPropertyChanged("GewichtWoche");
			}
		}
		
		[DataMember]
		public System.Nullable<decimal> GewichtWocheIntervall
		{
			get
			{
				return _gewichtWocheIntervall;
			}
			set
			{
				if (GewichtWocheIntervall == value) return;
				_gewichtWocheIntervall = value;
				OnPropertyChanged("GewichtWocheIntervall");
			}
		}
		
		[DataMember]
		public System.Nullable<decimal> GewichtChangeIn
		{
			get
			{
				return _gewichtChangeIn;
			}
			set
			{
				if (GewichtChangeIn == value) return;
				_gewichtChangeIn = value;
				OnPropertyChanged("GewichtChangeIn");
			}
		}
		
		[DataMember]
		public System.Nullable<decimal> BMIMin
		{
			get
			{
				return _BMIMin;
			}
			set
			{
				// Same guard as the other setters: an unchanged value leaves the field as it is
				// and raises no notification.
				if (BMIMin == value) return;
				_BMIMin = value;
				OnPropertyChanged("BMIMin");
			}
		}
		
		[DataMember]
		public System.Nullable<decimal> BMIMax
		{
			get
			{
				return _BMIMax;
			}
			set
			{
				if (BMIMax == value) return;
				_BMIMax = value;
				OnPropertyChanged("BMIMax");
			}
		}
		
		[DataMember]
		public System.Nullable<decimal> GrosseMin
		{
			get
			{
				return _grosseMin;
			}
			set
			{
				if (GrosseMin == value) return;
				_grosseMin = value;
				OnPropertyChanged("GrosseMin");
			}
		}
		
		[DataMember]
		public System.Nullable<decimal> GrosseMax
		{
			get
			{
				return _grosseMax;
			}
			set
			{
				if (GrosseMax == value) return;
				_grosseMax = value;
				OnPropertyChanged("GrosseMax");
			}
		}
		
		[DataMember]
		public System.Nullable<int> AtemFreqMin
		{
			get
			{
				return _atemFreqMin;
			}
			set
			{
				if (AtemFreqMin == value) return;
				_atemFreqMin = value;
				OnPropertyChanged("AtemFreqMin");
			}
		}
		
		[DataMember]
		public System.Nullable<int> AtemFreqMax
		{
			get
			{
				return _atemFreqMax;
			}
			set
			{
				if (AtemFreqMax == value) return;
				_atemFreqMax = value;
				OnPropertyChanged("AtemFreqMax");
			}
		}
		
		[DataMember]
		public System.Nullable<decimal> O2Min
		{
			get
			{
				return _O2Min;
			}
			set
			{
				if (O2Min == value) return;
				_O2Min = value;
				OnPropertyChanged("O2Min");
			}
		}
		
		[DataMember]
		public System.Nullable<decimal> O2Max
		{
			get
			{
				return _O2Max;
			}
			set
			{
				if (O2Max == value) return;
				_O2Max = value;
				OnPropertyChanged("O2Max");
			}
		}
		
		[DataMember]
		public System.Nullable<decimal> KniehoheMin
		{
			get
			{
				return _kniehoheMin;
			}
			set
			{
				if (KniehoheMin == value) return;
				_kniehoheMin = value;
				OnPropertyChanged("KniehoheMin");
			}
		}
		
		[DataMember]
		public System.Nullable<decimal> KniehoheMax
		{
			get
			{
				return _kniehoheMax;
			}
			set
			{
				if (KniehoheMax == value) return;
				_kniehoheMax = value;
				OnPropertyChanged("KniehoheMax");
			}
		}
		
		[DataMember]
		public System.Nullable<decimal> QuickwertMin
		{
			get
			{
				return _quickwertMin;
			}
			set
			{
				if (QuickwertMin == value) return;
				_quickwertMin = value;
				OnPropertyChanged("QuickwertMin");
			}
		}
		
		[DataMember]
		public System.Nullable<decimal> QuickwertMax
		{
			get
			{
				return _quickwertMax;
			}
			set
			{
				if (QuickwertMax == value) return;
				_quickwertMax = value;
				OnPropertyChanged("QuickwertMax");
			}
		}
#endregion public properties



#region public methods

		/// <summary>
		/// Narrows the base copy to this type by a cast, which throws InvalidCastException if the
		/// base returns an object of another type.
		/// </summary>
		public VitalwerteOptionsDefBO Copy()
		{
			return (VitalwerteOptionsDefBO) base.Copy();
		}
		
		/// <summary>
		/// Declared with new, so it hides the base Clone; a call through a base-typed reference
		/// runs the base method and returns the base type.
		/// </summary>
		public new VitalwerteOptionsDefBO Clone()
		{
			return (VitalwerteOptionsDefBO) base.Clone();
		}


		
        /// <summary>
        /// Routes by runtime type: a resource representation goes to the representation overload
        /// (which may throw), and everything else, including another VitalwerteOptionsDefBO, goes
        /// to the base merge.
        /// </summary>
        public override void Merge(Object other)
        {
            if (other is DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase)
                Merge(other as DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase);
            else
                base.Merge(other);
        }
        
        /// <summary>
        /// The cast to Object picks the base Merge(Object) overload, so a typed call ends in the
        /// same base merge as the untyped one.
        /// </summary>
        public void Merge(VitalwerteOptionsDefBO other)
        {
            base.Merge((Object)other);
        }

        /// <summary>
        /// base.Merge(rr) runs before the type check. For an unsupported representation, whatever
        /// the base did has already happened when the exception is thrown.
        /// </summary>
        public override void Merge(DORRIVIK.Shared.Backend.RR.ResourceRepresentationBase rr)
        {
            base.Merge(rr);
            if (rr is DORRIVIK.Shared.Backend.RR.V1_Level1.VitalwerteOptionsRR)
                Merge(rr as DORRIVIK.Shared.Backend.RR.V1_Level1.VitalwerteOptionsRR);
            else
                throw new NotSupportedException("Can merge only VitalwerteOptionsRR");
        }
        
		/// <summary>
		/// Copies every value one to one with no "only if set" logic, so a null in rr overwrites a
		/// value held here. Each assignment goes through its setter, so only values that really
		/// change raise PropertyChanged.
		/// </summary>
		public void Merge(DORRIVIK.Shared.Backend.RR.V1_Level1.VitalwerteOptionsRR rr)
		{
			// GlobalID and ID are taken from the record first, so the object keeps the identity of
			// the representation it was built from.
			this.GlobalID = rr.GlobalID;
			this.ID = rr.ID;
			this.BewohnerID = rr.BewohnerID;
			// The record names no mandant: it is the one it was fetched for (GetVitalwerteOptions looks it up by both).
			this.MandID = DORRIVIKApplicationSource.Application.CurrentMandant?.BO.MandID;
			this.PulsMin = rr.PulsMin;
			this.PulsMax = rr.PulsMax;
			this.TemperaturMin = rr.TemperaturMin;
			this.TemperaturMax = rr.TemperaturMax;
			this.BlutdruckSysMin = rr.BlutdruckSysMin;
			this.BlutdruckSysMax = rr.BlutdruckSysMax;
			this.BlutdruckDiaMin = rr.BlutdruckDiaMin;
			this.BlutdruckDiaMax = rr.BlutdruckDiaMax;
			this.BlutzuckerMin = rr.BlutzuckerMin;
			this.BlutzuckerMax = rr.BlutzuckerMax;
			this.GewichtMin = rr.GewichtMin;
			this.GewichtMax = rr.GewichtMax;
			// GewichtWoche and the two values after it are copied like the limits, with nulls kept
			// as they are.
			this.GewichtWoche = rr.GewichtWoche;
			this.GewichtWocheIntervall = rr.GewichtWocheIntervall;
			this.GewichtChangeIn = rr.GewichtChangeIn;
			this.BMIMin = rr.BMIMin;
			this.BMIMax = rr.BMIMax;
			this.GrosseMin = rr.GrosseMin;
			this.GrosseMax = rr.GrosseMax;
			this.AtemFreqMin = rr.AtemFreqMin;
			this.AtemFreqMax = rr.AtemFreqMax;
			this.O2Min = rr.O2Min;
			this.O2Max = rr.O2Max;
			this.KniehoheMin = rr.KniehoheMin;
			this.KniehoheMax = rr.KniehoheMax;
			this.QuickwertMin = rr.QuickwertMin;
			// QuickwertMax is the last value copied; every property that has a setter is assigned
			// from rr, so the object mirrors the record afterwards apart from MandID.
			this.QuickwertMax = rr.QuickwertMax;
		}
#endregion public methods
	}
}
