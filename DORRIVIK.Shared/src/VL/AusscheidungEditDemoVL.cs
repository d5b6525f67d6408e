/*
 * Sets DORRIVIKApplicationSource.IsDesignMode and gives the inherited CurrentAUSSCH one fixed
 * record, built from an AusscheidungDefBO and a PflegeberichtDefBO, without loading anything.
 */
using System;

using DORRIVIK.Shared;

using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Shared.VL
{
	public class AusscheidungEditDemoVL : AusscheidungEditVL
	{
		public AusscheidungEditDemoVL()
		{
			// Set on the type itself, so it stays on for the rest of the process.
			DORRIVIKApplicationSource.IsDesignMode = true;

			PflegeberichtDefBO pbdef = new PflegeberichtDefBO
			{
				EreignisBemerkung = "Ausscheidung PB bemerkung"
			};

			AusscheidungDefBO order1 = new AusscheidungDefBO
			{
				CreatedBy = 1,
				CreatedOn = DateTimeOffset.Now,
				ModifiedBy = 1,
				ModifiedOn = DateTimeOffset.Now,
				IsActive = true,
				AusscheidungDatum = new DateTimeOffset(2015, 12, 31, 20, 12, 00, TimeSpan.Zero),
				AusscheidungartID = 1,
				AusscheidungartBemerkung = "Art bemerkung",
				AusscheidungBemerkungID = 1,
				AusscheidungBemerkung = "Bemerkung bemerkung",
			};

			CurrentAUSSCH = new AusscheidungBO(order1, pbdef);
		}
	}
}
