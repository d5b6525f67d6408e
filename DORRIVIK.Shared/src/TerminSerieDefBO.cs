/*
 * Carries a series definition as a property bag on EDKMBOBase<int>: a required BeginnDatum,
 * optional end and time values, a TerminWiederholungTypeEnum, and nullable integer and boolean
 * fields grouped by the T_, W_, M_ and Y_ prefixes. Every property is a DataMember backed by a
 * private field, and each setter raises OnPropertyChanged only when the value actually changes, so
 * listeners hear only real changes. Instances start empty or are filled from a
 * ResourceRepresentationBase through the base Merge. Copy and Clone return this type by casting
 * what the base produces.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Runtime.Serialization;

using SQLite;

using DORRIVIK.Shared.Backend.RR;

namespace DORRIVIK.Shared
{
	/// <summary>
	/// Under DataContract only the members marked DataMember are serialized, so a new property
	/// needs the attribute to travel; the debugger shows just the runtime type name.
	/// </summary>
	[DataContract]
	[DebuggerDisplay("{GetType()}")]
	public class TerminSerieDefBO : EDKMBOBase<int>
	{
		/// <summary>
		/// Leaves BeginnDatum at default(DateTimeOffset), every nullable property null and
		/// Wiederholung at the enum's zero value, with no change notifications raised.
		/// </summary>
		public TerminSerieDefBO() {
		}

		public TerminSerieDefBO(ResourceRepresentationBase rr) {
			// Population is left to the base Merge, so any field it fills goes through that code
			// rather than through the setters here.
			Merge(rr);
		}

		private DateTimeOffset _BeginnDatum;
		[DataMember]
		public DateTimeOffset BeginnDatum {
				get { return _BeginnDatum; }
				// DateTimeOffset equality compares the UTC instant, so assigning 10:00 +01:00
				// while holding 09:00 +00:00 returns early: no event is raised and the stored
				// offset stays +00:00.
				set { if (BeginnDatum == value) return; _BeginnDatum = value; OnPropertyChanged(nameof(BeginnDatum)); }
		}

		private DateTimeOffset? _endDatum;
		[DataMember]
		public DateTimeOffset? EndDatum {
				get { return _endDatum; }
				// Lifted nullable equality treats null == null as true and null versus any value
				// as false, so clearing an already empty EndDatum raises nothing, while the first
				// assignment of a value always notifies.
				set { if (EndDatum == value) return; _endDatum = value; OnPropertyChanged(nameof(EndDatum)); }
		}

		private DateTimeOffset? _zeitVon;
		[DataMember]
		public DateTimeOffset? ZeitVon {
				get { return _zeitVon; }
				set { if (ZeitVon == value) return; _zeitVon = value; OnPropertyChanged(nameof(ZeitVon)); }
		}

		private DateTimeOffset? _zeitBis;
		[DataMember]
		public DateTimeOffset? ZeitBis {
				get { return _zeitBis; }
				set { if (ZeitBis == value) return; _zeitBis = value; OnPropertyChanged(nameof(ZeitBis)); }
		}

		private int? _dauer;
		[DataMember]
		public int? Dauer {
				get { return _dauer; }
				set { if (Dauer == value) return; _dauer = value; OnPropertyChanged(nameof(Dauer)); }
		}

		private int? _serienanzahl;
		[DataMember]
		public int? Serienanzahl {
				get { return _serienanzahl; }
				set { if (Serienanzahl == value) return; _serienanzahl = value; OnPropertyChanged(nameof(Serienanzahl)); }
		}

		private TerminWiederholungTypeEnum _wiederholung;
		[DataMember]
		public TerminWiederholungTypeEnum Wiederholung {
				get { return _wiederholung; }
				// Unlike the other optional settings this one is not nullable, so "not set" is
				// indistinguishable from the enum's zero value.
				set { if (Wiederholung == value) return; _wiederholung = value; OnPropertyChanged(nameof(Wiederholung)); }
		}

		private int? _t_Alle_N_Tage;
		[DataMember]
		public int? T_Alle_N_Tage {
				get { return _t_Alle_N_Tage; }
				set { if (T_Alle_N_Tage == value) return; _t_Alle_N_Tage = value; OnPropertyChanged(nameof(T_Alle_N_Tage)); }
		}

		private int? _t_Alle_Arbtage;
		[DataMember]
		public int? T_Alle_Arbtage {
				get { return _t_Alle_Arbtage; }
				set { if (T_Alle_Arbtage == value) return; _t_Alle_Arbtage = value; OnPropertyChanged(nameof(T_Alle_Arbtage)); }
		}

		private int? _w_Alle_N_Wochen;
		[DataMember]
		public int? W_Alle_N_Wochen {
				get { return _w_Alle_N_Wochen; }
				set { if (W_Alle_N_Wochen == value) return; _w_Alle_N_Wochen = value; OnPropertyChanged(nameof(W_Alle_N_Wochen)); }
		}

		private bool? _w_Mo;
		[DataMember]
		public bool? W_Mo {
				get { return _w_Mo; }
				set { if (W_Mo == value) return; _w_Mo = value; OnPropertyChanged(nameof(W_Mo)); }
		}

		private bool? _w_Di;
		[DataMember]
		public bool? W_Di {
				get { return _w_Di; }
				set { if (W_Di == value) return; _w_Di = value; OnPropertyChanged(nameof(W_Di)); }
		}

		private bool? _w_Mi;
		[DataMember]
		public bool? W_Mi {
				get { return _w_Mi; }
				set { if (W_Mi == value) return; _w_Mi = value; OnPropertyChanged(nameof(W_Mi)); }
		}

		private bool? _w_Do;
		[DataMember]
		public bool? W_Do {
				get { return _w_Do; }
				set { if (W_Do == value) return; _w_Do = value; OnPropertyChanged(nameof(W_Do)); }
		}

		private bool? _w_Fr;
		[DataMember]
		public bool? W_Fr {
				get { return _w_Fr; }
				set { if (W_Fr == value) return; _w_Fr = value; OnPropertyChanged(nameof(W_Fr)); }
		}

		private bool? _w_Sa;
		[DataMember]
		public bool? W_Sa {
				get { return _w_Sa; }
				set { if (W_Sa == value) return; _w_Sa = value; OnPropertyChanged(nameof(W_Sa)); }
		}

		private bool? _w_So;
		[DataMember]
		public bool? W_So {
				get { return _w_So; }
				set { if (W_So == value) return; _w_So = value; OnPropertyChanged(nameof(W_So)); }
		}

		private int? _m_Am_N_Tag;
		[DataMember]
		public int? M_Am_N_Tag {
				get { return _m_Am_N_Tag; }
				set { if (M_Am_N_Tag == value) return; _m_Am_N_Tag = value; OnPropertyChanged(nameof(M_Am_N_Tag)); }
		}

		private int? _m_Jedes_N_Monat;
		[DataMember]
		public int? M_Jedes_N_Monat {
				get { return _m_Jedes_N_Monat; }
				set { if (M_Jedes_N_Monat == value) return; _m_Jedes_N_Monat = value; OnPropertyChanged(nameof(M_Jedes_N_Monat)); }
		}

		private int? _m_Am_Anz_Id;
		[DataMember]
		public int? M_Am_Anz_Id {
				get { return _m_Am_Anz_Id; }
				set { if (M_Am_Anz_Id == value) return; _m_Am_Anz_Id = value; OnPropertyChanged(nameof(M_Am_Anz_Id)); }
		}

		private int? _m_Am_Tag_Id;
		[DataMember]
		public int? M_Am_Tag_Id {
				get { return _m_Am_Tag_Id; }
				set { if (M_Am_Tag_Id == value) return; _m_Am_Tag_Id = value; OnPropertyChanged(nameof(M_Am_Tag_Id)); }
		}

		private int? _y_Monat_Tag;
		[DataMember]
		[MaxLength(250)]
		public int? Y_Monat_Tag {
				get { return _y_Monat_Tag; }
				set { if (Y_Monat_Tag == value) return; _y_Monat_Tag = value; OnPropertyChanged(nameof(Y_Monat_Tag)); }
		}

		private int? _y_Am_Anz_Id;
		[DataMember]
		public int? Y_Am_Anz_Id {
				get { return _y_Am_Anz_Id; }
				set { if (Y_Am_Anz_Id == value) return; _y_Am_Anz_Id = value; OnPropertyChanged(nameof(Y_Am_Anz_Id)); }
		}

		private int? _y_Am_Tag_Id;
		[DataMember]
		public int? Y_Am_Tag_Id {
				get { return _y_Am_Tag_Id; }
				set { if (Y_Am_Tag_Id == value) return; _y_Am_Tag_Id = value; OnPropertyChanged(nameof(Y_Am_Tag_Id)); }
		}

		private int? _y_Monat_Id;
		[DataMember]
		public int? Y_Monat_Id {
				get { return _y_Monat_Id; }
				set { if (Y_Monat_Id == value) return; _y_Monat_Id = value; OnPropertyChanged(nameof(Y_Monat_Id)); }
		}

		/// <summary>
		/// The new modifier hides rather than overrides the base Copy, so a caller holding an
		/// EDKMBOBase&lt;int&gt; reference gets the base method and its base return type; the
		/// explicit cast throws InvalidCastException if the base returns another type.
		/// </summary>
		new public TerminSerieDefBO Copy()
		{
			return (TerminSerieDefBO)base.Copy();
		}

		new public TerminSerieDefBO Clone()
		{
			// Same hiding and casting rule as Copy, applied to the base Clone.
			return (TerminSerieDefBO)base.Clone();
		}
	}
}
