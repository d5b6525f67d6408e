/*
 * Wraps a GespracheDefBO record (exposed as BO) for display and editing. Simple properties pass
 * straight through to the record. Split date/time, lookup names, the creator abbreviation and the
 * tab type are computed from the record's IDs through the application caches.
 * OnGetNotificationPairs links each record property name to the wrapper properties derived from
 * it, so a change to the record can be reported under the names the UI binds to. The optional care
 * report is held in its own field, outside the wrapped record.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared
{
	/// <summary>
	/// The business object
	/// </summary>
	[DataContract()]
	[DebuggerDisplay("{GetType()} {BO.GespracheDatum} - {CreatedBy}")]
	public class GespracheBO : BOEnhancer<GespracheDefBO, int>
	{
		#region Fields
		/// <summary>
		/// Serialized with the wrapper, and set only through the Pflegebericht property, which the
		/// constructor also uses.
		/// </summary>
		[DataMember]
		private PflegeberichtBO _pflegebericht;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="GespracheBO"/> class.
		/// </summary>
		/// <param name="origBO">The orig bo.</param>
		/// <param name="pb">The pb.</param>
		public GespracheBO(GespracheDefBO origBO, PflegeberichtDefBO pb)
			: base(origBO)
		{
			// A null report definition leaves Pflegebericht null; otherwise the definition is
			// wrapped in a new PflegeberichtBO.
			if (pb != null)
			{
				this.Pflegebericht = new PflegeberichtBO(pb);
			}
			else
			{
				this.Pflegebericht = null;
			}
		}
		#endregion

		protected override IDictionary<string, IList<string>> OnGetNotificationPairs()
		{
			// Adds to the base pairs rather than replacing them. For example, GespracheDatum maps
			// to both GespracheDate and GespracheTime, because both are computed from that one
			// stored value.
			var dic = base.OnGetNotificationPairs();
			AddNotificationPair(dic, nameof(GespracheDefBO.BewohnerID), new List<string>
			{
				nameof(GespracheBO.BewohnerID),
			});
			AddNotificationPair(dic, nameof(GespracheDefBO.ReiterTypID), new List<string>
			{
				nameof(GespracheBO.ReiterTyp),
			});

			AddNotificationPair(dic, nameof(GespracheDefBO.GespracheDatum), new List<string>
			{
				nameof(GespracheBO.GespracheDate),
				nameof(GespracheBO.GespracheTime),
			});

			AddNotificationPair(dic, nameof(GespracheDefBO.ThemaID), new List<string>
			{
				nameof(GespracheBO.ThemaName),
			});

			AddNotificationPair(dic, nameof(GespracheDefBO.EinschatzungID), new List<string>
			{
				nameof(GespracheBO.EinschatzungName),
			});

			return dic;
		}

		public int BewohnerID
		{
			get
			{
				return this.BO.BewohnerID;
			}
			set
			{
				this.BO.BewohnerID = value;
			}
		}

		/// <summary>
		/// Das Datum mit der Uhrzeit
		/// </summary>
		public DateTimeOffset GespracheDatum
		{
			get
			{
				return this.BO.GespracheDatum;
			}
			set
			{
				this.BO.GespracheDatum = value;
			}
		}

		/// <summary>
		/// Die Uhrzeit
		/// </summary>
		public TimeSpan GespracheTime
		{
			get
			{
				// GespracheTime and GespracheDate both read from and write back to the single
				// GespracheDatum, so each setter replaces the whole timestamp. That change on the
				// record is what the notification pair turns into updates for both derived
				// properties.
				return this.BO.GespracheDatum.ExtractLocalTime();
			}
			set
			{
				this.BO.GespracheDatum = this.BO.GespracheDatum.SetLocalTime(value);
			}
		}

		/// <summary>
		/// Das Datum
		/// </summary>
		public DateTimeOffset GespracheDate
		{
			get
			{
				return this.BO.GespracheDatum.ExtractLocalDate();
			}
			set
			{
				this.BO.GespracheDatum = this.BO.GespracheDatum.SetLocalDate(value);
			}
		}

		/// <summary>
		/// Der Name des Themas. Wenn nicht vorhanden ein Leerstring.
		/// </summary>
		public string ThemaName
		{
			get
			{
				// In design mode a fixed placeholder is returned without touching the application
				// caches.
				if (EDKMApplicationSource.IsDesignMode)
				{
					return "Themaname";
				}

				// Searches the Thema lookup cache on every read. If no item's ID equals ThemaID,
				// the result is an empty string, not null.
				LookUpItemBO item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.Thema)
					.FirstOrDefault(x => x.ID == this.BO.ThemaID);
				if (item != null)
				{
					return item.BO.Bezeichnung;
				}
				else
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Der Name der Einschätzung
		/// </summary>
		public string EinschatzungName
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
				{
					return "EinschatzungName";
				}

				LookUpItemBO item = EDKMApplicationSource.Application.GetLookUpItemCache(LookUpTypeEnum.GespracheEinschatzung)
					.FirstOrDefault(x => x.ID == this.BO.EinschatzungID);
				if (item != null)
				{
					return item.BO.Bezeichnung;
				}
				else
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Der Ersteller des Eintrags mit Kuerzel!
		/// </summary>
		public string CreatedBy
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
				{
					return "MUS";
				}

				// Resolves the creator's user ID through the user cache and returns that user's
				// abbreviation. It returns an empty string when the user is not in the cache.
				UserBO user = EDKMApplicationSource.Application.UserCache
					.FirstOrDefault(x => x.ID == this.BO.CreatedBy);
				if (user != null)
				{
					return user.BO.Kuerzel;
				}
				else
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Der zugrundeliegende Reitertyp.
		/// Sollte nur in RO verwendet werden.
		/// </summary>
		/// <value>
		/// The reiter typ.
		/// </value>
		public ReiterTypBO ReiterTyp
		{
			get
			{
				if (EDKMApplicationSource.IsDesignMode)
				{
					// A new placeholder instance is built on each design-mode read.
					return new ReiterTypBO(
						new ReiterTypDefBO()
						{
							Kuerzel = "TR",
							Color = -4128769,
							Bezeichnung = "Test Reiter",
						});
				}

				// Unlike the name lookups, this one matches on GlobalID because ReiterTypID is a
				// Guid. It yields null rather than a default when nothing matches.
				ReiterTypBO item = EDKMApplicationSource.Application.ReiterTypCache
					.FirstOrDefault(x => x.GlobalID == this.BO.ReiterTypID);
				if (item != null)
				{
					return item;
				}
				else
				{
					return null;
				}
			}
		}

		public PflegeberichtBO Pflegebericht
		{
			get
			{
				return this._pflegebericht;
			}
			set
			{
				// Assigning the same report again raises no change notification.
				if (this._pflegebericht == value)
				{
					return;
				}

				this._pflegebericht = value;
				OnPropertyChanged(nameof(Pflegebericht));
			}
		}
	}
}
