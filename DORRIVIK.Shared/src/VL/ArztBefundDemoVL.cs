/*
 * Fills the inherited ArztBefundList with hard-coded findings records built in code, without going
 * through LoadArztBefundList or the backend. The constructor builds each record as an
 * ArztBefundDefBO with fixed values, wraps it together with one shared PflegeberichtDefBO in an
 * ArztBefundBO and adds it to the list. Nothing here sorts, filters or selects a current item.
 */
using System;


using Zendanix.Belmerel.Shared;

using DORRIVIKApplicationSource = DORRIVIK.Shared.DORRIVIKApplicationSource;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Shared.VL
{
	/// <summary>
	/// Subclass of ArztBefundVL that only adds data; all loading, filtering, commands and enable
	/// rules come from the base class unchanged.
	/// </summary>
	public class ArztBefundDemoVL : ArztBefundVL
	{
		public ArztBefundDemoVL()
		{
			// Reused for every wrapped record; each Add stores whatever the variable refers to at
			// that moment.
			ArztBefundBO item;
			// The same PflegeberichtDefBO object is passed to every ArztBefundBO below, and only
			// EreignisBemerkung is set on it.
			PflegeberichtDefBO pbdef = new PflegeberichtDefBO
			{
				EreignisBemerkung = "ArztBefund PB bemerkung"
			};

			// All timestamps use TimeSpan.Zero as the offset, so the values do not depend on the
			// machine's time zone, unlike the DateTimeOffset.Now values in AusscheidungEditDemoVL.
			ArztBefundDefBO order1 = new ArztBefundDefBO
			{
				CreatedBy = 1,
				CreatedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, TimeSpan.Zero),
				ModifiedBy = 1,
				ModifiedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, TimeSpan.Zero),
				IsActive = true,
				ArztBefundDatum = new DateTimeOffset(2015, 12, 31, 20, 12, 00, TimeSpan.Zero),
				AbgesetztID = 1,
				AbgesetztDatum = new DateTimeOffset(2015, 12, 31, 20, 12, 00, TimeSpan.Zero),
				AbgesetztBemerkung = "Abgesetzt bemerkung",
				BefundID = 1,
				BefundBemerkung = "Befund bemerkung",
				ArztKontaktID = 1,
				ArztKontaktBemerkung = "Arzt bemerkung",
				BehandlungID = 1,
				BehandlungBemerkung = "Behandlung bemerkung",
				DiagnoseKategorieID = 1,
				DiagnoseKategorieBemerkung = "Diagnose kategorie bemerkung",
				UnterDiagnoseKategorieID = 1,
				UnterDiagnoseKategorieBemerkung = "Diagnose kategorie bemerkung",
				Eintritt = true,
				Relevant = true,
				MMS = 10.2M,
				Notiz = "Very long notice",
			};

			// ArztBefundList is already non-null here because the base field initializer creates
			// the collection before this constructor body runs.
			item = new ArztBefundBO(order1, pbdef);
			ArztBefundList.Add(item);

			// Same field values as order1.
			ArztBefundDefBO order2 = new ArztBefundDefBO
			{
				CreatedBy = 1,
				CreatedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, TimeSpan.Zero),
				ModifiedBy = 1,
				ModifiedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, TimeSpan.Zero),
				IsActive = true,
				ArztBefundDatum = new DateTimeOffset(2015, 12, 31, 20, 12, 00, TimeSpan.Zero),
				AbgesetztID = 1,
				AbgesetztDatum = new DateTimeOffset(2015, 12, 31, 20, 12, 00, TimeSpan.Zero),
				AbgesetztBemerkung = "Abgesetzt bemerkung",
				BefundID = 1,
				BefundBemerkung = "Befund bemerkung",
				ArztKontaktID = 1,
				ArztKontaktBemerkung = "Arzt bemerkung",
				BehandlungID = 1,
				BehandlungBemerkung = "Behandlung bemerkung",
				DiagnoseKategorieID = 1,
				DiagnoseKategorieBemerkung = "Diagnose kategorie bemerkung",
				UnterDiagnoseKategorieID = 1,
				UnterDiagnoseKategorieBemerkung = "Diagnose kategorie bemerkung",
				Eintritt = true,
				Relevant = true,
				MMS = 10.2M,
				Notiz = "Very long notice",
			};

			item = new ArztBefundBO(order2, pbdef);
			ArztBefundList.Add(item);

			// Same field values as order1 and order2.
			ArztBefundDefBO order3 = new ArztBefundDefBO
			{
				CreatedBy = 1,
				CreatedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, TimeSpan.Zero),
				ModifiedBy = 1,
				ModifiedOn = new DateTimeOffset(2016, 01, 20, 12, 00, 03, TimeSpan.Zero),
				IsActive = true,
				ArztBefundDatum = new DateTimeOffset(2015, 12, 31, 20, 12, 00, TimeSpan.Zero),
				AbgesetztID = 1,
				AbgesetztDatum = new DateTimeOffset(2015, 12, 31, 20, 12, 00, TimeSpan.Zero),
				AbgesetztBemerkung = "Abgesetzt bemerkung",
				BefundID = 1,
				BefundBemerkung = "Befund bemerkung",
				ArztKontaktID = 1,
				ArztKontaktBemerkung = "Arzt bemerkung",
				BehandlungID = 1,
				BehandlungBemerkung = "Behandlung bemerkung",
				DiagnoseKategorieID = 1,
				DiagnoseKategorieBemerkung = "Diagnose kategorie bemerkung",
				UnterDiagnoseKategorieID = 1,
				UnterDiagnoseKategorieBemerkung = "Diagnose kategorie bemerkung",
				Eintritt = true,
				Relevant = true,
				MMS = 10.2M,
				Notiz = "Very long notice",
			};

			item = new ArztBefundBO(order3, pbdef);
			ArztBefundList.Add(item);
			ArztBefundList.Add(item);
		}
	}
}
