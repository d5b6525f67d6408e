/*
 * Wraps a stored VerfugungDefBO for display. It passes BewohnerID and the Von/Bis values through
 * to it and adds split date and time views, a formatted range and lookup-resolved names. Every
 * date property reads and writes BO.Von or BO.Bis, so they all share one stored value.
 * OnGetNotificationPairs links underlying property names to the wrapper properties derived from
 * them. Each name property returns a fixed sample text in design mode instead of querying the
 * application's lookup caches.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using System.Collections.Generic;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Backend.RR;
using System.Diagnostics;
using System.Linq;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
	[DataContract]
	[DebuggerDisplay ("{GetType()} {BO.GespracheDatum} - {CreatedBy}")]
	public class VerfugungBO : BOEnhancer<VerfugungDefBO, int>
	{
		public VerfugungBO (VerfugungDefBO origBO)
			: base (origBO)
		{
		}

		/// <summary>
		/// Extends the base mapping; for example, a change named Von is paired with VonDate,
		/// VonTime and FromTo, the three properties computed from it.
		/// </summary>
		protected override IDictionary<string, IList<string>> OnGetNotificationPairs ()
		{
			var pairs = base.OnGetNotificationPairs ();
			AddNotificationPair (pairs, "MandID", new List<string> { "MandID" });
			AddNotificationPair (pairs, "BewohnerID", new List<string> { "BewohnerID" });
			AddNotificationPair (pairs, "ReiterTypID", new List<string> { "ReiterTyp" });
			AddNotificationPair (pairs, "Von", new List<string> { "VonDate", "VonTime", "FromTo" });
			AddNotificationPair (pairs, "Bis", new List<string> { "BisDate", "BisTime", "FromTo" });
			AddNotificationPair (pairs, "ThemaID", new List<string> { "ThemaName" });
			return pairs;
		}

		public int BewohnerID { get { return BO.BewohnerID; } set { BO.BewohnerID = value; } }

		public DateTimeOffset VonDatum {
			get {
				return BO.Von;
			}
			set {
				BO.Von = value;
			}
		}

		public TimeSpan VonTime {
			get {
				return BO.Von.ExtractLocalTime ();
			}
			set {
				BO.Von = BO.Von.SetLocalTime (value);
			}
		}

		public DateTimeOffset VonDate {
			get {
				return BO.Von.ExtractLocalDate ();
			}
			set {
				BO.Von = BO.Von.SetLocalDate (value);
			}
		}

		public DateTimeOffset? BisDatum {
			get {
				return BO.Bis;
			}
			set {
				BO.Bis = value;
			}
		}

		public TimeSpan? BisTime {
			get {
				return BO.Bis.ExtractLocalTime ();
			}
			set {
				BO.Bis = BO.Bis.SetLocalTime (value);
			}
		}

		/// <summary>
		/// The extracted date is unwrapped and rewrapped, so a null result from ExtractLocalDate
		/// yields null here.
		/// </summary>
		public DateTimeOffset? BisDate {
			get {
				var res = BO.Bis.ExtractLocalDate ();
				return (res == null) ? null : (DateTimeOffset?)res.Value;
			}
			set {
				BO.Bis = BO.Bis.SetLocalDate (value);
			}
		}



		/// <summary>
		/// Von is formatted with the culture's general "G" pattern, then " - ", then Bis only when
		/// set; under en-US, Von at 1 May 2015 08:00 with no Bis gives "5/1/2015 8:00:00 AM - ".
		/// </summary>
		public string FromTo {
			get {
				if (EDKMApplicationSource.IsDesignMode) {
					return "1.5.2015 - 15.5.2015";
				}

				StringBuilder name = new StringBuilder ();
				name.Append (VonDatum.LocalDateTime.ToString ("G") + " - ");
				if (BisDatum != null) {
					name.Append (BisDatum.Value.LocalDateTime.ToString ("G"));
				}

				return name.ToString ();
			}
		}

		public string ReanimationName {
			get {
				if (EDKMApplicationSource.IsDesignMode) {
					return $"Reanimationname";
				}

				// Linear search of the Reanimation lookup cache by ID; with no match the name is
				// an empty string, not null.
				var item = EDKMApplicationSource.Application.GetLookUpItemCache (LookUpTypeEnum.Reanimation).FirstOrDefault (x => x.ID == BO.ReanimationID);

				if (item != null) {
					return item.BO.Bezeichnung;
				}

				return string.Empty;
			}
		}

		public string IntensitatName {
			get {
				if (EDKMApplicationSource.IsDesignMode) {
					return $"Intensitatname";
				}

				var item = EDKMApplicationSource.Application.GetLookUpItemCache (LookUpTypeEnum.Intensitat).FirstOrDefault (x => x.ID == BO.IntensitatID);

				if (item != null) {
					return item.BO.Bezeichnung;
				}

				return string.Empty;
			}
		}

		public string VerfugungName {
			get {
				if (EDKMApplicationSource.IsDesignMode) {
					return $"Verfugungname";
				}

				var item = EDKMApplicationSource.Application.GetLookUpItemCache (LookUpTypeEnum.PatientenVerfugungTyp).FirstOrDefault (x => x.ID == BO.VerfugungID);

				if (item != null) {
					return item.BO.Bezeichnung;
				}

				return string.Empty;
			}
		}
	}
}
