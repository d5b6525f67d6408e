/*
 * Wraps a BezugsPersonDefBO and exposes its fields through BO, adding display properties on top.
 * It resolves lookup names from the application's lookup and user caches and splits AbwVon and
 * AbwBis into date and time parts. It also composes texts for the full name, the AbwVon–AbwBis
 * span and the creation info. OnGetNotificationPairs links each stored property to the computed
 * properties whose getters read it. Every getter that reads a cache or composes text returns fixed
 * sample text in design mode instead of touching the application.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
	[DataContract]
	[DebuggerDisplay("{GetType()} {BO.Name} {BO.Vorname} - {CreatedBy}")]
	public class BezugsPersonBO : BOEnhancer<BezugsPersonDefBO, Int32>
	{
		#region c & f
		public BezugsPersonBO(BezugsPersonDefBO origBO) : base(origBO)
		{
		}

		#endregion
		/// <summary>
		/// Starts from the base pairs and adds entries keyed by a property name, each listing
		/// properties whose values derive from it; AnredeID also lists FullName because FullName is
		/// built from AnredeName, and AbwVon and AbwBis both list AbwFromTo because that text joins
		/// the two.
		/// </summary>
		protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
		{
		    var result = base.OnGetNotificationPairs();
			AddNotificationPair(result, "BewohnerID", new List<string>(){ "BewohnerID"});
			AddNotificationPair(result, "AnredeID", new List<string>(){ "AnredeName", "FullName"});
			AddNotificationPair(result, "AngehorigeRolleID", new List<string>(){ "AngehorigeRolleName"});
			AddNotificationPair(result, "BezugID", new List<string>(){ "BezugName"});
			AddNotificationPair(result, "AbwVon", new List<string>(){ "AbwVon", "AbwVonDate", "AbwVonTime", "AbwFromTo"});
			AddNotificationPair(result, "AbwBis", new List<string>(){ "AbwBis", "AbwBisDate", "AbwBisTime", "AbwFromTo"});
			AddNotificationPair(result, "Name", new List<string>(){ "FullName"});
			AddNotificationPair(result, "Vorname", new List<string>(){ "FullName"});
			AddNotificationPair(result, "PrimaryPerson", new List<string>(){ "PrimaryPersonName"});



			return result;

		}

		#region Enhanced properties
		public Int32 BewohnerID
		{
		    get { return BO.BewohnerID; }
		    set { BO.BewohnerID = value; }
		}

		public String AnredeName
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode)
					return "AnredeName";

				// Searches the Anrede lookup cache for the entry whose ID equals BO.AnredeID; with
				// no match FirstOrDefault yields null and the getter falls through to an empty
				// string, which FullName then skips.
				var item = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Anrede).FirstOrDefault(x => x.ID == BO.AnredeID);
				if (item != null)
					return item.BO.Bezeichnung;

				return string.Empty;
			}
		}

		public String AngehorigeRolleName
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode)
					return "AngehorigeRolleName";

				// Same lookup pattern against the AngehorigeRolle cache, keyed by
				// BO.AngehorigeRolleID, with an empty string when nothing matches.
				var item = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.AngehorigeRolle).FirstOrDefault(x => x.ID == BO.AngehorigeRolleID);
				if (item != null)
					return item.BO.Bezeichnung;

				return string.Empty;
			}
		}

		public String BezugName
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode)
					return "Bezugname";

				var item = DORRIVIKApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.BewohnerBezug).FirstOrDefault(x => x.ID == BO.BezugID);
				if (item != null)
					return item.BO.Bezeichnung;

				return string.Empty;
			}
		}

		public DateTimeOffset? AbwVon
		{
		    get { return BO.AbwVon; }
		    set { BO.AbwVon = value; }
        }

        /// <summary>
        /// Only the time-of-day part is read or written; the setter passes the current AbwVon and
        /// the new time to SetLocalTime and stores its result as the whole new AbwVon.
        /// </summary>
        public TimeSpan? AbwVonTime
        {
            get { return BO.AbwVon.ExtractLocalTime(); }
            set { BO.AbwVon = BO.AbwVon.SetLocalTime(value); }
        }

        public DateTimeOffset? AbwVonDate
        {
            get
            {
               var res = BO.AbwVon.ExtractLocalDate();
               // Converts the extracted date to DateTimeOffset? when present; a missing date
               // yields null.
               return res.HasValue ? (DateTimeOffset?)res : null;
            }
            set { BO.AbwVon = BO.AbwVon.SetLocalDate(value); }
        }

        public DateTimeOffset? AbwBis
        {
            get { return BO.AbwBis;}
            set { BO.AbwBis = value; }
        }

        public TimeSpan? AbwBisTime
        {
            get { return BO.AbwBis.ExtractLocalTime(); }
            set { BO.AbwBis = BO.AbwBis.SetLocalTime(value); }
        }

        public DateTimeOffset? AbwBisDate
        {
            get
            {
                var res = BO.AbwBis.ExtractLocalDate();
                return res.HasValue ? (DateTimeOffset?)res : null;
            }
            set { BO.AbwBis = BO.AbwBis.SetLocalDate(value); }
        }


        public String AbwFromTo
		{
			get {
				if (DORRIVIKApplicationSource.IsDesignMode)
					return "1.5.2015 - 15.5.2015";

				// Each present end is formatted with "G" from its local time, and the separator is
				// always appended, so with only AbwVon set the text ends in " - " and with neither
				// set it is just " - ".
				StringBuilder buff = new StringBuilder();
				if (AbwVon.HasValue)
					buff.Append(string.Format("{0:G}",AbwVon.Value.LocalDateTime));

				buff.Append(" - ");

				if (AbwBis.HasValue)
					buff.Append(string.Format("{0:G}", AbwBis.Value.LocalDateTime));

				return buff.ToString(); }
		}

		public String FullName
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode)
					return "Phd. Max Mustermann";

				// Parts are appended in the order Anrede, Name, Vorname, each followed by a space
				// and skipped when empty; for AnredeName "Herr", a Name and an empty Vorname the
				// result is "Herr " plus the Name, with the trailing space removed by Trim.
				StringBuilder buff = new StringBuilder();
				if (!string.IsNullOrEmpty(AnredeName))
				{
					buff.Append(AnredeName);
					buff.Append(" ");
				}

				if (!string.IsNullOrEmpty(BO.Name))
				{
					buff.Append(BO.Name);
					buff.Append(" ");
				}

				if (!string.IsNullOrEmpty(BO.Vorname))
				{
					buff.Append(BO.Vorname);
					buff.Append(" ");
				}

				return buff.ToString().Trim();
				
			}
		}

		public String PrimaryPersonName
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode)
					return "Yes";

				// GetStringTranslation gets a key and an English default text; any PrimaryPerson
				// value that is not false yields the Yes text.
				if (BO.PrimaryPerson == false)
					return DORRIVIKApplicationSource.Application.GetStringTranslation("Global_No", "No");

				return DORRIVIKApplicationSource.Application.GetStringTranslation("Global_Yes", "Yes");
			}
		}

		public string CreatedBy
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode)
					return "ABC";

				// Finds the user whose ID equals BO.CreatedBy in the user cache and returns that
				// user's Kuerzel, or an empty string when none matches.
				var user = DORRIVIKApplicationSource.Application.UserCache.FirstOrDefault(x => x.ID == BO.CreatedBy);
				if (user != null)
					return user.BO.Kuerzel;
				
				return string.Empty;
			}
		}

		public string CreatedInfo
		{
			get
			{
				if (DORRIVIKApplicationSource.IsDesignMode)
					return "31.12.2016 - ABC";
				
				// CreatedOn is converted with DateTimeConverter, passing null for target type and
				// parameter; when no creating user is found the result ends in " - ".
				var createdDate =new DateTimeConverter().Convert(BO.CreatedOn, null, null);
				return string.Format("{0} - {1}", createdDate, CreatedBy);
			}
		}
		#endregion
	}
}
