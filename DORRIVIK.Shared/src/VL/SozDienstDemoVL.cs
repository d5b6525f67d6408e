/*
 * Builds three sample SozDienst entries from fixed literal values in the constructor and appends
 * them to the inherited SozDienstList. It switches EDKMApplicationSource into design mode first.
 * It then pairs each of three identical definition records with one shared Pflegebericht
 * definition.
 */
using System;
using DORRIVIK.Shared;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
    public class SozDienstDemoVL : SozDienstVL
	{
		public SozDienstDemoVL()
		{
			// The same flag makes the lookup list getters of SozDienstEditVL return null.
			EDKMApplicationSource.IsDesignMode = true;
			SozDienstBO _sozdienst;
			// This single pfd instance is passed to all three SozDienstBO constructors below.
			PflegeberichtDefBO pfd = new PflegeberichtDefBO
			{
				EreignisBemerkung = "SozDienst PB bemerkung"
			};

			// Every timestamp is the same fixed UTC instant, and the start and end dates are
			// equal, so the sample rows look the same on every run.
			var sd = new SozDienstDefBO
			{
				CreatedBy = 1,
				CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
				ModifiedBy = 1,
				ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
				IsActive = true,
				SozDienstDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
				BisDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
				SozDienstID = 1,
				SozDienstBemerkung = "Sozdienst Bemerkung",
				Dauer = 10,
				Bemerkung = "Bemerkung"
			};

			// _sozdienst is reassigned for each entry and serves only as the value passed to Add.
			_sozdienst = new SozDienstBO(sd, pfd);
			SozDienstList.Add(_sozdienst);
				// The second and third records repeat the first field for field, including
				// SozDienstID 1, so the list shows three identical rows.
				var sd1 = new SozDienstDefBO
				{
					CreatedBy = 1,
					CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
					ModifiedBy = 1,
					ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
					IsActive = true,
					SozDienstDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
					BisDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
					SozDienstID = 1,
					SozDienstBemerkung = "Sozdienst Bemerkung",
					Dauer = 10,
					Bemerkung = "Bemerkung"
				};
				_sozdienst = new SozDienstBO(sd1, pfd);
				SozDienstList.Add(_sozdienst);
				var sd2 = new SozDienstDefBO
				{
					CreatedBy = 1,
					CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
					ModifiedBy = 1,
					ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
					IsActive = true,
					SozDienstDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
					BisDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero),
					SozDienstID = 1,
					SozDienstBemerkung = "Sozdienst Bemerkung",
					Dauer = 10,
					Bemerkung = "Bemerkung"
				};
				_sozdienst = new SozDienstBO(sd2, pfd);
				SozDienstList.Add(_sozdienst);
			}
	}
}
