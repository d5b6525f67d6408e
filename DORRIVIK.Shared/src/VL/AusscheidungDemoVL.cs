/*
 * Fills the inherited excretion list with three sample entries for design-time display. Each entry
 * is built the same way: a definition object gets its create, modified and excretion stamps plus
 * fixed type and remark values, then it is wrapped with the shared care report and added to the
 * list. The three entries differ only in their day, one day apart.
 */
namespace DORRIVIK.Shared.VL
{
	public class AusscheidungDemoVL : AusscheidungVL
	{
		/// <summary>
		/// The constructor adds to AusscheidungList, so that list must already be non-null once
		/// base() has run, or Add throws.
		/// </summary>
		public AusscheidungDemoVL() : base()
		{
			// Set before the entries are built so that the lookup list getters skip the
			// application caches.
			DORRIVIKApplicationSource.IsDesignMode = true;

			// All three entries share this one care report object.
			var pb = new PflegeberichtDefBO() { EreignisBemerkung = "AS PB bemerkung" };

			var ausschBO = new AusscheidungDefBO() { CreatedBy = 1 };
			// A zero TimeSpan gives offset zero, so every stamp in this class is a UTC time.
			ausschBO.CreatedOn = new System.DateTimeOffset(2016, 1, 20, 12, 0, 3, new System.TimeSpan());
			ausschBO.ModifiedBy = 1;
			ausschBO.ModifiedOn = new System.DateTimeOffset(2016, 1, 20, 12, 0, 3, new System.TimeSpan());



			ausschBO.IsActive = true;
		
	
			// The excretion date matches the create and modified stamps so each demo row shows a
			// consistent day.
			ausschBO.AusscheidungDatum = new System.DateTimeOffset(2016, 1, 20, 12, 0, 3, new System.TimeSpan());
			ausschBO.AusscheidungartID = 1;
			ausschBO.AusscheidungartBemerkung = "Art Bemerkung";
			ausschBO.AusscheidungBemerkungID = 1;
			ausschBO.AusscheidungBemerkung = "Bemerkung bemerkung";
			
			// The definition object and the shared care report are combined into the list item.
			var aussch = new AusscheidungBO(ausschBO, pb);
			AusscheidungList.Add(aussch);


			var ausschBO2 = new AusscheidungDefBO() { CreatedBy = 1 };
			ausschBO2.CreatedOn = new System.DateTimeOffset(2016, 1, 21, 12, 0, 3, new System.TimeSpan());
			ausschBO2.ModifiedBy = 1;
			ausschBO2.ModifiedOn = new System.DateTimeOffset(2016, 1, 21, 12, 0, 3, new System.TimeSpan());



			ausschBO2.IsActive = true;


			ausschBO2.AusscheidungDatum = new System.DateTimeOffset(2016, 1, 21, 12, 0, 3, new System.TimeSpan());
			ausschBO2.AusscheidungartID = 1;
			ausschBO2.AusscheidungartBemerkung = "Art Bemerkung";
			ausschBO2.AusscheidungBemerkungID = 1;
			ausschBO2.AusscheidungBemerkung = "Bemerkung bemerkung";

			// Reassigning the local aussch leaves the item added before it unchanged in the list.
			aussch = new AusscheidungBO(ausschBO2, pb);
			AusscheidungList.Add(aussch);

			// The third entry is again one day later, so the stamps run across three consecutive
			// days.
			var ausschBO3 = new AusscheidungDefBO() { CreatedBy = 1 };
			ausschBO3.CreatedOn = new System.DateTimeOffset(2016, 1, 22, 12, 0, 3, new System.TimeSpan());
			ausschBO3.ModifiedBy = 1;
			ausschBO3.ModifiedOn = new System.DateTimeOffset(2016, 1, 22, 12, 0, 3, new System.TimeSpan());



			ausschBO3.IsActive = true;


			ausschBO3.AusscheidungDatum = new System.DateTimeOffset(2016, 1, 22, 12, 0, 3, new System.TimeSpan());
			ausschBO3.AusscheidungartID = 1;
			ausschBO3.AusscheidungartBemerkung = "Art Bemerkung";
			ausschBO3.AusscheidungBemerkungID = 1;
			ausschBO3.AusscheidungBemerkung = "Bemerkung bemerkung";

			aussch = new AusscheidungBO(ausschBO3, pb);
			AusscheidungList.Add(aussch);
		}
	}
}
