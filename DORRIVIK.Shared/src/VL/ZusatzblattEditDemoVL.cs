/*
 * Supplies a design-time edit view logic whose CurrentZUSATZBLATT is one active sample entry
 * stamped with the current time, with a sample Pflegebericht remark attached.
 */
using System;

namespace DORRIVIK.Shared.VL
{
	/// <summary>
	/// Auto-generated design time suppored class for ZusatzblattEditVL
	/// </summary>
	public class ZusatzblattEditDemoVL : ZusatzblattEditVL
	{
		public ZusatzblattEditDemoVL()
			: base()
		{
			var pbBO = new PflegeberichtDefBO()
			{
				EreignisBemerkung = "Zusatzblatt PB bemerkung",
			};
			
			CurrentZUSATZBLATT = new ZusatzblattBO(new ZusatzblattDefBO()
				{
					CreatedBy = 1,
					CreatedOn = DateTimeOffset.Now,
					ModifiedBy = 1,
					ModifiedOn = DateTimeOffset.Now,
					IsActive = true,
				
					Bemerkung = "Nice bemerkung.",
				}, pbBO);
		}
	}
} 
