/*
 * Builds design-time sample data for the Zusatzblatt list view logic by adding three active
 * ZusatzblattBO entries to ZusatzblattList. Each entry is created and modified by user 1 at the
 * same time of day on consecutive days. Each carries the same Bemerkung text and is given the same
 * PflegeberichtDefBO object.
 */
using System;

namespace DORRIVIK.Shared.VL
{
	/// <summary>
	/// Auto-generated design time suppored class for ZusatzblattVL
	/// </summary>
	public class ZusatzblattDemoVL : ZusatzblattVL
	{
		public ZusatzblattDemoVL()
			: base()
		{
			// This one object is passed as the Pflegebericht part of all three entries below.
			var pbBO = new PflegeberichtDefBO()
			{
				EreignisBemerkung = "Zusatzblatt PB bemerkung",
			};

			
            // The timestamps are built with a zero TimeSpan offset, so they are UTC values.
            var x = new ZusatzblattBO(new ZusatzblattDefBO()
			{
				CreatedBy = 1,
				CreatedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, new TimeSpan()),
				ModifiedBy = 1,
				ModifiedOn = new DateTimeOffset(2016, 1, 20, 12, 0, 3, 0, new TimeSpan()),
				IsActive = true,
				
                Bemerkung = "Bemerkung for Zusatzblatt",
			}, pbBO);

			ZusatzblattList.Add(x);
			
			
			x = new ZusatzblattBO(new ZusatzblattDefBO()
			{
				CreatedBy = 1,
				CreatedOn = new DateTimeOffset(2016, 1, 21, 12, 0, 3, 0, new TimeSpan()),
				ModifiedBy = 1,
				ModifiedOn = new DateTimeOffset(2016, 1, 21, 12, 0, 3, 0, new TimeSpan()),
				IsActive = true,
				
                Bemerkung = "Bemerkung for Zusatzblatt",
			}, pbBO);

			ZusatzblattList.Add(x);
			
			
			x = new ZusatzblattBO(new ZusatzblattDefBO()
			{
				CreatedBy = 1,
				CreatedOn = new DateTimeOffset(2016, 1, 22, 12, 0, 3, 0, new TimeSpan()),
				ModifiedBy = 1,
				ModifiedOn = new DateTimeOffset(2016, 1, 22, 12, 0, 3, 0, new TimeSpan()),
				IsActive = true,
				
                Bemerkung = "Bemerkung for Zusatzblatt",
			}, pbBO);

			ZusatzblattList.Add(x);

		}
	}
} 
