/*
 * Sets the application's design-mode flag, then fills the inherited CurrentCT with a fixed sample
 * ComburTest record and a linked report definition, so the view starts with preset data.
 */
using System;

namespace DORRIVIK.Shared.VL
{
	public class ComburTestEditDemoVL : ComburTestEditVL
	{
		public ComburTestEditDemoVL()
		{
			DORRIVIKApplicationSource.IsDesignMode = true;

			PflegeberichtDefBO pfbo=new PflegeberichtDefBO();
			pfbo.EreignisBemerkung = "ComburTest PB bemerkung";;

			var ctTemp =new ComburTestDefBO();
			ctTemp.CreatedBy = 1;
			// Every timestamp uses one fixed UTC instant, so the sample never depends on the
			// clock.
			ctTemp.CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero);
			ctTemp.ModifiedBy = 1;
			ctTemp.ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero);
			ctTemp.IsActive = true;
			ctTemp.ComburTestDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, TimeSpan.Zero);
			ctTemp.Bemerkung = "Bemerkung";
			CurrentCT = new ComburTestBO(ctTemp,pfbo);
		}

	}
}
