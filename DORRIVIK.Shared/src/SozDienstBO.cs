/*
 * Wraps a SozDienstDefBO for display and editing. Pass-through properties and the split date and
 * time views write straight into BO, while FromTo, SozDienstName and ReiterTyp are computed on
 * each read from BO fields and application-wide caches. Because the computed values have no
 * storage of their own, OnGetNotificationPairs ties each source field of BO to the wrapper
 * properties built from it. An optional Pflegebericht travels alongside and is serialized as a
 * data member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Diagnostics;
using Zendanix.Belmerel.Shared;
using SQLite;
using Newtonsoft.Json;
using DORRIVIK.Shared.Backend;
using System.Text;

namespace DORRIVIK.Shared
{
	[DataContract ()]
	[DebuggerDisplay ("{GetType()} {BO.SozDienstDatum} - {CreatedBy}")]
	public class SozDienstBO : BOEnhancer<SozDienstDefBO,int>
	{
		[DataMember()]
		private PflegeberichtBO _pflegebericht;

		/// <summary>
		/// pb may be null; only a non-null definition is wrapped in a new PflegeberichtBO, and
		/// otherwise Pflegebericht stays null.
		/// </summary>
		public SozDienstBO (SozDienstDefBO origBO, PflegeberichtDefBO pb) : base (origBO)
		{
			if (pb != null) {
				Pflegebericht = new PflegeberichtBO (pb);
			} else {
				Pflegebericht = null;
			}
		}

		/// <summary>
		/// Adds to the base pairs. A change of SozDienstDatum is linked to SozDienstDate,
		/// SozDienstTime and FromTo, BisDatum only to FromTo, and SozDienstID to SozDienstName, so
		/// each derived wrapper property is announced together with its source.
		/// </summary>
		protected override IDictionary<string,IList<string>> OnGetNotificationPairs ()
		{
			IDictionary<string,IList<string>> dic = base.OnGetNotificationPairs ();

			AddNotificationPair (dic, "MandID", new List<string> { "MandID" });
			AddNotificationPair (dic, "BewohnerID", new List<string> { "BewohnerID" });
			AddNotificationPair (dic, "ReiterTypID", new List<string> { "ReiterTyp" });

			AddNotificationPair (dic, "SozDienstDatum", new List<string> { "SozDienstDate", "SozDienstTime", "FromTo" });
			AddNotificationPair (dic, "BisDatum", new List<string> { "FromTo" });
	
			AddNotificationPair (dic, "SozDienstID", new List<string> {"SozDienstName" });

			return dic;
		}






		public int BewohnerID {
			get { return BO.BewohnerID; }
			set { BO.BewohnerID = value; }
		}


		public DateTimeOffset SozDienstDatum {
			get { return BO.SozDienstDatum; }
			set { BO.SozDienstDatum = value; }
		}

		/// <summary>
		/// Time and date are two views of the single stored SozDienstDatum; each setter rebuilds
		/// that value from its current state plus the new part through SetLocalTime or
		/// SetLocalDate.
		/// </summary>
		public TimeSpan SozDienstTime
		{
			get { return BO.SozDienstDatum.ExtractLocalTime(); }
			set { BO.SozDienstDatum = BO.SozDienstDatum.SetLocalTime(value); }
		}

		public DateTimeOffset SozDienstDate
		{
			get { return (DateTimeOffset) BO.SozDienstDatum.ExtractLocalDate(); }
			set { BO.SozDienstDatum = BO.SozDienstDatum.SetLocalDate(value); }
		}	   


		/// <summary>
		/// In design mode a fixed placeholder is returned instead of reading the wrapped data.
		/// </summary>
		public string FromTo
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode)
					return "1.5.2015 - 15.5.2015";

				StringBuilder sb = new StringBuilder();

				// The start is always written in local time with the general "G" format, followed
				// by " - ". The end is appended only when BisDatum has a value, so an open entry
				// yields text that ends in " - ".
				sb.Append (string.Format ("{0:G} - ",BO.SozDienstDatum.LocalDateTime));

				if (BO.BisDatum.HasValue) {
					sb.Append (string.Format ("{0:G}",BO.BisDatum.Value.LocalDateTime));
				}
					
				return sb.ToString ();
			}
		}

		public string SozDienstName
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode)
					return "Sozdienstname";

				// Takes the first entry in the SozDienst lookup cache whose ID equals
				// BO.SozDienstID, so duplicates in the cache resolve to the earliest one.
				LookUpItemBO luibo = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.SozDienst).FirstOrDefault(x => x.ID == BO.SozDienstID);

				if (luibo != null)
				{
					// Eintrag vorhanden, nehmen wir die Bezeichnung
					return luibo.BO.Bezeichnung;
				}

				// sonst leer
				return string.Empty;

			}
		}


		public ReiterTypBO ReiterTyp
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode)
					return new ReiterTypBO(new ReiterTypDefBO() { Kuerzel = "TR", Color = -4128769, Bezeichnung = "Test Reiter" });





				// Resolves BO.ReiterTypID against GlobalID in the application's ReiterTyp cache;
				// when nothing matches, the getter yields null.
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
				// PropertyChanged is raised only when the new value differs by ==.
				if (_pflegebericht == value)
					return;
				_pflegebericht = value;
				OnPropertyChanged(nameof(Pflegebericht));
			}
		}

	}
}
