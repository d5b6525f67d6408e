/*
 * Wraps a SturzProtokollDefBO for display and editing in the same way as the SozDienst wrapper.
 * Pass-through properties write into BO, and three date fields are each split into date and time
 * views. Lookup names, the weekday text and ReiterTyp are computed on read from BO and the
 * application caches. OnGetNotificationPairs links the underlying fields to the derived properties
 * announced with them. ArztEditEnabled is plain wrapper state, and Pflegebericht carries an
 * optional linked report that is serialized with the wrapper.
 */
using Zendanix.Belmerel.Shared;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace DORRIVIK.Shared
{
	[DataContract()]
	[DebuggerDisplay("{GetType()} {BO.SozDienstDatum} - {CreatedBy}")]
	public class SturzProtokollBO : BOEnhancer<SturzProtokollDefBO, int>
	{

		/// <summary>
		/// This field is kept only on the wrapper: it is not stored in BO, is not marked as a data
		/// member, and starts false.
		/// </summary>
		private bool _arztEditEnabled;

		[DataMember()]
		private PflegeberichtBO _pflegebericht;

		/// <summary>
		/// pb may be null; only a non-null definition becomes a new PflegeberichtBO.
		/// </summary>
		public SturzProtokollBO(SturzProtokollDefBO origBO, PflegeberichtDefBO pb) : base(origBO)
		{
			if (pb != null)
			{
				Pflegebericht = new PflegeberichtBO(pb);
			}
			else
			{
				Pflegebericht = null;
			}
		}

		/// <summary>
		/// Links SturzProtokollDatum, ArztEintragDatum and SturzZeitpunktDatum to their Date and
		/// Time views, with SturzZeitpunktDatum also linked to WeekDayName. The two lookup IDs are
		/// linked to their looked-up names.
		/// </summary>
		protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
		{
			IDictionary<string, IList<string>> dic = base.OnGetNotificationPairs();

			AddNotificationPair(dic, "MandID", new List<string> { "MandID" });
			AddNotificationPair(dic, "BewohnerID", new List<string> { "BewohnerID" });
			AddNotificationPair(dic, "ReiterTypID", new List<string> { "ReiterTyp" });

			AddNotificationPair(dic, "SturzProtokollDatum", new List<string> { "SturzProtokollDate", "SturzProtokollTime" });


			AddNotificationPair(dic, "ArztEintragDatum", new List<string> { "ArztEintragDate", "ArztEintragTime" });


			AddNotificationPair(dic, "SturzZeitpunktDatum", new List<string> { "SturzZeitpunktDate", "SturzZeitpunktTime", "WeekDayName" });

			AddNotificationPair(dic, "SturzOrtID", new List<string> { "SturzOrtName" });

			AddNotificationPair(dic, "SturzArtID", new List<string> { "SturzArtName" });


			return dic;
		}






		public int BewohnerID
		{
			get { return BO.BewohnerID; }
			set { BO.BewohnerID = value; }
		}


		public DateTimeOffset SturzProtokollDatum
		{
			get { return BO.SturzProtokollDatum; }
			set { BO.SturzProtokollDatum = value; }
		}

		/// <summary>
		/// Time and date both read and rewrite the single stored SturzProtokollDatum; each setter
		/// starts from the current value and replaces one part.
		/// </summary>
		public TimeSpan SturzProtokollTime
		{
			get { return BO.SturzProtokollDatum.ExtractLocalTime(); }
			set { BO.SturzProtokollDatum = BO.SturzProtokollDatum.SetLocalTime(value); }
		}

		public DateTimeOffset SturzProtokollDate
		{
			get { return (DateTimeOffset)BO.SturzProtokollDatum.ExtractLocalDate(); }
			set { BO.SturzProtokollDatum = BO.SturzProtokollDatum.SetLocalDate(value); }
		}

		/// <summary>
		/// SturzZeitpunkt is optional, so it and its date and time views are nullable and go
		/// through the nullable forms of the date helpers.
		/// </summary>
		public DateTimeOffset? SturzZeitpunktDatum
		{
			get { return BO.SturzZeitpunkt; }
			set { BO.SturzZeitpunkt = value; }
		}
		public TimeSpan? SturzZeitpunktTime
		{
			get { return BO.SturzZeitpunkt.ExtractLocalTime(); }
			set { BO.SturzZeitpunkt = BO.SturzZeitpunkt.SetLocalTime(value); }
		}
		public DateTimeOffset? SturzZeitpunktDate
		{
			get { return BO.SturzZeitpunkt.ExtractLocalDate(); }
			set { BO.SturzZeitpunkt = BO.SturzZeitpunkt.SetLocalDate(value); }
		}


		/// <summary>
		/// ArztEintragDatum is split in the same way and is optional as well.
		/// </summary>
		public DateTimeOffset? ArztEintragDatum
		{
			get { return BO.ArztEintragDatum; }
			set { BO.ArztEintragDatum = value; }
		}
		public TimeSpan? ArztEintragTime
		{
			get { return BO.ArztEintragDatum.ExtractLocalTime(); }
			set { BO.ArztEintragDatum = BO.ArztEintragDatum.SetLocalTime(value); }
		}
		public DateTimeOffset? ArztEintragDate
		{
			get { return BO.ArztEintragDatum.ExtractLocalDate(); }
			set { BO.ArztEintragDatum = BO.ArztEintragDatum.SetLocalDate(value); }
		}

		public string WeekDayName
		{
			get
			{
				// DayOfWeek is taken from the stored offset's own date, not converted to local
				// time, and ToString gives the English enum name such as "Monday". The result is
				// empty when no SturzZeitpunkt is set.
				if (SturzZeitpunktDatum.HasValue)
				{
					return SturzZeitpunktDatum.Value.DayOfWeek.ToString();
				}

				return "";
			}
		}

		public string SturzOrtName
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode)
					return "SturzOrtName";

				// Takes the first SturzOrt lookup entry whose ID equals BO.SturzOrtID and shows
				// its Bezeichnung.
				LookUpItemBO luibo = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzOrt).FirstOrDefault(x => x.ID == BO.SturzOrtID);

				if (luibo != null)
				{
					// Eintrag vorhanden, nehmen wir die Bezeichnung
					return luibo.BO.Bezeichnung;
				}

				// sonst leer
				return string.Empty;

			}
		}
		public string SturzArtName
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode)
					return "SturzArtName";

				// This is the same lookup pattern applied to the SturzArt cache and BO.SturzArtID.
				LookUpItemBO luibo = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SturzArt).FirstOrDefault(x => x.ID == BO.SturzArtID);

				if (luibo != null)
				{
					// Eintrag vorhanden, nehmen wir die Bezeichnung
					return luibo.BO.Bezeichnung;
				}

				// sonst leer
				return string.Empty;

			}
		}

		/// <summary>
		/// The setter raises no change notification, so bound views see a new value only when they
		/// read it again.
		/// </summary>
		public bool ArztEditEnabled
		{
			set { _arztEditEnabled = value; }
			get { return _arztEditEnabled; }
		}

		public ReiterTypBO ReiterTyp
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode)
					return new ReiterTypBO(new ReiterTypDefBO() { Kuerzel = "TR", Color = -4128769, Bezeichnung = "Test Reiter" });

                // Returns the first cached ReiterTyp whose GlobalID equals BO.ReiterTypID, or null
                // when none matches.
                ReiterTypBO returnValue = DORRIVIKApplicationSource.Application.ReiterTypCache.FirstOrDefault(x => x.GlobalID == BO.ReiterTypID);
                if (returnValue != null)
                    return returnValue;

                return null;
            }
		}

		public PflegeberichtBO Pflegebericht
		{
			get { return _pflegebericht; }
			set
			{
				// The notification is skipped when the new value equals the current one by ==.
				if (_pflegebericht == value)
					return;
				_pflegebericht = value;
				OnPropertyChanged(nameof(Pflegebericht));
			}
		}

	}
}
