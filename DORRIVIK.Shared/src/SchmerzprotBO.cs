/*
 * Wraps a SchmerzprotDefBO for display, exposing its fields through proxy properties and derived
 * text properties, and carries an optional Pflegebericht wrapper. Date-time values are split into
 * date and time views that read and rewrite the same underlying field. Text properties resolve IDs
 * through application lookup caches and turn flags into text with BoolToStringConverter. In design
 * mode they return fixed sample values instead. OnGetNotificationPairs ties each source field to
 * the names of the derived properties computed from it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Zendanix.Belmerel.Shared;
using System.Runtime.Serialization;
using DORRIVIK.Shared.Backend.RR;
using Newtonsoft.Json;
using SQLite;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend.RR.V1_Level2;

namespace DORRIVIK.Shared
{
	[DataContract, DebuggerDisplay("{GetType()} {BO.SchmerzprotDatum} - {CreatedBy}")]
	public class SchmerzprotBO : BOEnhancer<SchmerzprotDefBO, Int32>
	{
		/// <summary>
		/// Serialized with the wrapper; holds the wrapped Pflegebericht or null.
		/// </summary>
		[DataMember]
		PflegeberichtBO _pflegebericht;

		public SchmerzprotBO(SchmerzprotDefBO origBO, PflegeberichtDefBO pb) : base(origBO)
		{
			// A null pb leaves Pflegebericht null; otherwise pb is wrapped in a new
			// PflegeberichtBO, which raises a change for Pflegebericht.
			if (pb != null)
				Pflegebericht = new PflegeberichtBO(pb);
			else
				Pflegebericht = null;
		}

		#region notification trigger ---------------

		protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
		{
			var collectionPairs = base.OnGetNotificationPairs();
			// Each entry names a field and the properties of this wrapper derived from it. MandID
			// and BewohnerID map only to themselves, and ReiterTypID maps to ReiterTyp, which
			// looks up by that ID.
			AddNotificationPair(collectionPairs, "MandID", new List<string> { "MandID" });
			AddNotificationPair(collectionPairs, "BewohnerID", new List<string> { "BewohnerID" });
			AddNotificationPair(collectionPairs, "ReiterTypID", new List<string> { "ReiterTyp" });
			// All four listed properties read SchmerzprotDatum, directly or through the date, time
			// and FromTo getters. FromTo also appears under GultigBis because it prints both
			// values.
			AddNotificationPair(collectionPairs, "SchmerzprotDatum", new List<string> { "SchmerzprotDatum", "SchmerzprotDate", "SchmerzprotTime", "FromTo" });
			AddNotificationPair(collectionPairs, "HauptschmerzenID", new List<string> { "HauptschmerzenName" });
			AddNotificationPair(collectionPairs, "SchmerzauslID", new List<string> { "SchmerzauslName" });
			AddNotificationPair(collectionPairs, "SchmerzlindID", new List<string> { "SchmerzlindName" });
			// Each flag maps to the Name property that converts it to text.
			AddNotificationPair(collectionPairs, "IsNausea", new List<string> { "NauseaName" });
			AddNotificationPair(collectionPairs, "IsEmesis", new List<string> { "EmesisName" });
			AddNotificationPair(collectionPairs, "IsAktivitat", new List<string> { "AktivitatName" });
			AddNotificationPair(collectionPairs, "IsAngst", new List<string> { "AngstName" });
			AddNotificationPair(collectionPairs, "IsBenommenheit", new List<string> { "BenommenheitName" });
			AddNotificationPair(collectionPairs, "IsDepression", new List<string> { "DepressionName" });
			AddNotificationPair(collectionPairs, "IsHalluzinationen", new List<string> { "HalluzinationenName" });
			AddNotificationPair(collectionPairs, "IsKonstipation", new List<string> { "KonstipationName" });
			AddNotificationPair(collectionPairs, "IsSchlafrig", new List<string> { "SchlafrigName" });
			AddNotificationPair(collectionPairs, "GultigBis", new List<string> { "GultigBisDatum", "GultigBisDate", "GultigBisTime", "FromTo" });
			return collectionPairs;
		}
		#endregion

		#region proxy properties ------------------------------------------

		public int BewohnerID
		{
			get { return this.BO.BewohnerID; }
			set { this.BO.BewohnerID = value; }
		}

		public DateTimeOffset SchmerzprotDatum
		{
			get { return this.BO.SchmerzprotDatum; }
			set { this.BO.SchmerzprotDatum = value; }
		}

		/// <summary>
		/// Getter and setter work on SchmerzprotDatum. The setter stores what SetLocalTime returns
		/// for the current value, so the time and date views both rewrite that one field.
		/// </summary>
		public TimeSpan SchmerzprotTime
		{
			get { return this.BO.SchmerzprotDatum.ExtractLocalTime(); }
			set { this.BO.SchmerzprotDatum = this.BO.SchmerzprotDatum.SetLocalTime(value); }
		}

		public DateTimeOffset SchmerzprotDate
		{
			get { return this.BO.SchmerzprotDatum.ExtractLocalDate(); }
			set { this.BO.SchmerzprotDatum = this.BO.SchmerzprotDatum.SetLocalDate(value); }
		}

		public DateTimeOffset? GultigBisDatum
		{
			get { return this.BO.GultigBis; }
			set { this.BO.GultigBis = value; }
		}

		/// <summary>
		/// Nullable counterparts for GultigBis; the extension methods receive the nullable value,
		/// including when it is null.
		/// </summary>
		public TimeSpan? GultigBisTime
		{
			get { return this.BO.GultigBis.ExtractLocalTime(); }
			set { this.BO.GultigBis = this.BO.GultigBis.SetLocalTime(value); }
		}

		public DateTimeOffset? GultigBisDate
		{
			get { return this.BO.GultigBis.ExtractLocalDate(); }
			set { this.BO.GultigBis = this.BO.GultigBis.SetLocalDate(value); }
		}

		public string FromTo
		{
			get
			{
				// Design mode returns a fixed sample string instead of reading data.
				if (EDKMApplicationSource.IsDesignMode)
					return "1.5.2015 - 15.5.2015";

				var builder = new System.Text.StringBuilder();
				// The start is always printed in local time with the general G format. The end is
				// appended only when GultigBisDatum has a value, so an open record reads as
				// "<start> - " with a trailing dash and space.
				builder.Append(string.Format("{0:G} - ", this.SchmerzprotDatum.LocalDateTime));
				if (this.GultigBisDatum.HasValue)
					builder.Append(string.Format("{0:G}", this.GultigBisDatum.Value.LocalDateTime));
				return builder.ToString();
			}
		}

		public string HauptschmerzenName
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return "Akuter";

				// Searches the Hauptschmerz lookup cache by ID on every read; no match yields an
				// empty string rather than null.
				var first = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Hauptschmerz).FirstOrDefault(x => x.ID == this.BO.HauptschmerzenID);
				return first == null ? string.Empty : first.BO.Bezeichnung;
			}
		}

		public string SchmerzauslName
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return "SchmerzauslName";

				// Same lookup as above, against the Schmerzausl cache.
				var first = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Schmerzausl).FirstOrDefault(x => x.ID == this.BO.SchmerzauslID);
				return first == null ? string.Empty : first.BO.Bezeichnung;
			}
		}

		public string SchmerzlindName
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return "SchmerzlindName";

				var first = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Schmerzlind).FirstOrDefault(x => x.ID == this.BO.SchmerzlindID);
				return first == null ? string.Empty : first.BO.Bezeichnung;
			}
		}

		public string NauseaName
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return "Ja";

				// Empty strings fill the converter's two further arguments; the text is whatever
				// the converter returns for the flag, turned into a string.
				var ephemeral = string.Empty;
				return (new BoolToStringConverter()).Convert(this.BO.IsNausea, ephemeral, ephemeral).ToString();
			}
		}

		public string EmesisName
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return "Ja";

				var ephemeral = string.Empty;
				return (new BoolToStringConverter()).Convert(this.BO.IsEmesis, ephemeral, ephemeral).ToString();
			}
		}

		public string AktivitatName
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return "Ja";

				var ephemeral = string.Empty;
				return (new BoolToStringConverter()).Convert(this.BO.IsAktivitat, ephemeral, ephemeral).ToString();
			}
		}

		public string AngstName
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return "Ja";

				var ephemeral = string.Empty;
				return (new BoolToStringConverter()).Convert(this.BO.IsAngst, ephemeral, ephemeral).ToString();
			}
		}

		public string BenommenheitName
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return "Ja";

				var ephemeral = string.Empty;
				return (new BoolToStringConverter()).Convert(this.BO.IsBenommenheit, ephemeral, ephemeral).ToString();
			}
		}

		public string DepressionName
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return "Ja";

				var ephemeral = string.Empty;
				return (new BoolToStringConverter()).Convert(this.BO.IsDepression, ephemeral, ephemeral).ToString();
			}
		}

		public string HalluzinationenName
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return "Ja";

				var ephemeral = string.Empty;
				return (new BoolToStringConverter()).Convert(this.BO.IsHalluzinationen, ephemeral, ephemeral).ToString();
			}
		}

		public string KonstipationName
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return "Ja";

				var ephemeral = string.Empty;
				return (new BoolToStringConverter()).Convert(this.BO.IsKonstipation, ephemeral, ephemeral).ToString();
			}
		}

		public string SchlafrigName
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return "Ja";

				var ephemeral = string.Empty;
				return (new BoolToStringConverter()).Convert(this.BO.IsSchlafrig, ephemeral, ephemeral).ToString();
			}
		}

		public ReiterTypBO ReiterTyp
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
					return new ReiterTypBO(new ReiterTypDefBO { Kuerzel="TR", Color=-4128769, Bezeichnung = "Test Reiter" });
				// Matches the cache entry's GlobalID, not its ID, against ReiterTypID, and the
				// result is null when nothing matches. In design mode a new sample wrapper is
				// built on each read.
				var first = EDKMApplicationSource.Application.ReiterTypCache.FirstOrDefault(x => x.GlobalID == this.BO.ReiterTypID);

				if (first != null)
				{
					return first;
				}
				else
				{
					return null;
				}
			}
		}

		public PflegeberichtBO Pflegebericht
		{
			get { return _pflegebericht; }
			// Raises a change only when a different wrapper instance is assigned.
			set
			{ 	if (_pflegebericht != value) 
				{ _pflegebericht = value; OnPropertyChanged("Pflegebericht"); }
			}
		}
		#endregion

	}
}
