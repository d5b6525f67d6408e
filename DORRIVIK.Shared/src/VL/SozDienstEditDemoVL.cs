/*
 * Design-time view logic for the social-service edit view: it turns on the design-mode flag and
 * sets CurrentSOZD to a fixed sample social-service record with a linked care-report remark, so
 * the edit view has a filled current item.
 */
#region Using Directives

using System;
using Zendanix.Belmerel.Shared;

#endregion




namespace DORRIVIK.Shared.VL
{
	public class SozDienstEditDemoVL : SozDienstEditVL
	{
		public SozDienstEditDemoVL()
			: base()
		{
			DORRIVIKApplicationSource.IsDesignMode = true;

			var newpflegeber = new PflegeberichtDefBO() {
				EreignisBemerkung = "SozDienst PB bemerkung"
			};         

			var newbogenbo = new SozDienstDefBO()
			{
				CreatedBy = 1,
				CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, new TimeSpan(0, 0, 0)),
				ModifiedBy = 1,
				ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, new TimeSpan(0, 0, 0)),
				IsActive = true,

				SozDienstDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, new TimeSpan(0, 0, 0)),
				BisDatum = new DateTimeOffset(2016, 1, 20, 12, 0, 3, new TimeSpan(0, 0, 0)),

				SozDienstID = 1,
				SozDienstBemerkung = "Sozdienst Bemerkung",
				Dauer = 10,
				Bemerkung = "Bemerkung"
			};

			this.CurrentSOZD = new SozDienstBO(newbogenbo, newpflegeber);
		}
	}
}
