namespace DORRIVIK.Shared.VL
{
	public class AusscheidungDemoVL : AusscheidungVL
	{
		public AusscheidungDemoVL() : base()
		{
			// Set before the entries are built so that the lookup list getters skip the
			// application caches.
			DORRIVIKApplicationSource.IsDesignMode = true;

			// All three entries share this one care report object.
			var pb = new PflegeberichtDefBO() { EreignisBemerkung = "AS PB bemerkung" };

			var wdBO = new AusscheidungDefBO() { CreatedBy = 1 };
			wdBO.CreatedOn = new System.DateTimeOffset(2016, 1, 20, 12, 0, 3, new System.TimeSpan());
			wdBO.ModifiedBy = 1;
			wdBO.ModifiedOn = new System.DateTimeOffset(2016, 1, 20, 12, 0, 3, new System.TimeSpan());



			wdBO.IsActive = true;
		
	
			// The excretion date matches the create and modified stamps so each demo row shows a
			// consistent day.
			wdBO.AusscheidungDatum = new System.DateTimeOffset(2016, 1, 20, 12, 0, 3, new System.TimeSpan());
			wdBO.AusscheidungartID = 1;
			wdBO.AusscheidungartBemerkung = "Art Bemerkung";
			wdBO.AusscheidungBemerkungID = 1;
			wdBO.AusscheidungBemerkung = "Bemerkung bemerkung";
			
			var wd = new AusscheidungBO(wdBO, pb);
			AusscheidungList.Add(wd);


			var wdBO2 = new AusscheidungDefBO() { CreatedBy = 1 };
			wdBO2.CreatedOn = new System.DateTimeOffset(2016, 1, 21, 12, 0, 3, new System.TimeSpan());
			wdBO2.ModifiedBy = 1;
			wdBO2.ModifiedOn = new System.DateTimeOffset(2016, 1, 21, 12, 0, 3, new System.TimeSpan());



			wdBO2.IsActive = true;


			wdBO2.AusscheidungDatum = new System.DateTimeOffset(2016, 1, 21, 12, 0, 3, new System.TimeSpan());
			wdBO2.AusscheidungartID = 1;
			wdBO2.AusscheidungartBemerkung = "Art Bemerkung";
			wdBO2.AusscheidungBemerkungID = 1;
			wdBO2.AusscheidungBemerkung = "Bemerkung bemerkung";

			wd = new AusscheidungBO(wdBO2, pb);
			AusscheidungList.Add(wd);

			var wdBO3 = new AusscheidungDefBO() { CreatedBy = 1 };
			wdBO3.CreatedOn = new System.DateTimeOffset(2016, 1, 22, 12, 0, 3, new System.TimeSpan());
			wdBO3.ModifiedBy = 1;
			wdBO3.ModifiedOn = new System.DateTimeOffset(2016, 1, 22, 12, 0, 3, new System.TimeSpan());



			wdBO3.IsActive = true;


			wdBO3.AusscheidungDatum = new System.DateTimeOffset(2016, 1, 22, 12, 0, 3, new System.TimeSpan());
			wdBO3.AusscheidungartID = 1;
			wdBO3.AusscheidungartBemerkung = "Art Bemerkung";
			wdBO3.AusscheidungBemerkungID = 1;
			wdBO3.AusscheidungBemerkung = "Bemerkung bemerkung";

			wd = new AusscheidungBO(wdBO3, pb);
			AusscheidungList.Add(wd);
		}
	}
}
