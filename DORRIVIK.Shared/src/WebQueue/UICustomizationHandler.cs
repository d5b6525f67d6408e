/*
 * Applies incoming UI customization representations from the web queue to the local SQLite
 * database. OnProcessObject accepts two representation versions. The V1 form carries items keyed
 * by a parent and item name, each of which is inserted or updated row by row. The V1_Level12 form
 * carries UI item and entity customizations; each one replaces any matching local row and is
 * re-inserted only when active. Each written row is returned as an ActionDoneResult wrapping a
 * freshly built business object, and one list-changed event per non-empty list is posted on the UI
 * task scheduler.
 */
namespace DORRIVIK.Shared.WebQueue
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Zendanix.Belmerel.Shared;
	using Zendanix.Belmerel.Shared.REST;

	using SQLite;

	using System.Diagnostics;
	using Backend.RR;

	public class UICustomizationHandler : HandlerBase
	{
		#region Constructor

		public UICustomizationHandler()
		{
		}
		#endregion



		#region implementation

		protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
		{
			List<ActionDoneResult> retlist = new List<ActionDoneResult>();


			// For a supported input exactly one of these casts succeeds. For any other
			// representation type both are null.
			var rrV1 = rr as Backend.RR.V1_Level1.UICustomizationRR;
            var rrV12 = rr as Backend.RR.V1_Level12.UICustomizationRR;

            // Unsupported input yields an empty result. With a debugger attached, execution pauses
            // here first.
            if ((rrV1 == null) && (rrV12 == null))
			{
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}

				return retlist;
			}


			var db = DORRIVIKApplicationSource.Application.DB;

            if (rrV1 != null)
            {
                Backend.RR.V1_Level1.UIItemCustomization item;


                // The loop variable is copied into item, which the query lambda below reads.
                // FirstOrDefault runs the query at once, so it sees the current element.
                foreach (var item2 in rrV1.ItemList)
                {
                    item = item2;

                    // A V1 item has only one parent name and one item name, stored as both the
                    // label and the editor names. A match therefore needs all four columns to
                    // equal them: ParentName "A" with ItemName "B" matches only a row whose label
                    // and editor pairs are both A/B.
                    var localuiitem = db.Table<UIItemCustomizationDefBO>().Where(x => (x.LabelParentName == item.ParentName) && (x.LabelItemName == item.ItemName) && (x.EditorParentName == item.ParentName) && (x.EditorItemName == item.ItemName)).FirstOrDefault();

                    // Both branches write through the same method, which inserts when given null
                    // and updates the passed row otherwise. Only the reported action type differs.
                    if (localuiitem == null)
                    {
                        UIItemCustomizationBO newBO = WriteUIItemToDB(db, item, localuiitem, rrV1.MandID);
                        retlist.Add(new ActionDoneResult { globalID = newBO.GlobalID, BO = newBO, actiontype = ObjectProcessedEnum.CreatedNewDataObject });
                    }
                    else
                    {
                        UIItemCustomizationBO newBO = WriteUIItemToDB(db, item, localuiitem, rrV1.MandID);
                        retlist.Add(new ActionDoneResult { globalID = newBO.GlobalID, BO = newBO, actiontype = ObjectProcessedEnum.UpdatedDataObject });
                    }
                }

                // One list-changed event is posted after the whole batch rather than one per item,
                // and none for an empty list.
                if (rrV1.ItemList.Any())
                {
                    EventBroadcaster.Current.FireEventAsync(new LocalBOListChangedEventArgs() { BOType = typeof(UIItemCustomizationBO) }, BelmerelApplicationBase.Current.UITaskScheduler);
                }
            }
            else if (rrV12 != null)
            {
                Backend.RR.V1_Level12.UIItemCustomization item;

                foreach (var item2 in rrV12.UIItemCustomizations)
                {
                    item = item2;

                    // V1_Level12 items carry separate label and editor names, and all four must
                    // match.
                    var localuiitem = db.Table<UIItemCustomizationDefBO>().Where(x => (x.LabelParentName == item.LabelParentName) && (x.LabelItemName == item.LabelItemName) && (x.EditorParentName == item.EditorParentName) && (x.EditorItemName == item.EditorItemName)).FirstOrDefault();

                    // An existing match is always deleted, so the new row replaces it instead of
                    // being updated in place.
                    if (localuiitem != null)
                    {
                        db.Delete(localuiitem);
                    }

                    // Inactive items therefore act as removals. The old row is gone and nothing is
                    // reported for them in the result list.
                    if (item.IsActive == true)
                    {
                        UIItemCustomizationBO newBO = WriteUIItemToDB(db, item, rrV12.MandID);
                        retlist.Add(new ActionDoneResult { globalID = newBO.GlobalID, BO = newBO, actiontype = ObjectProcessedEnum.CreatedNewDataObject });
                    }

                }


                Backend.RR.V1_Level12.EntityCustomization item3;

                foreach (var item4 in rrV12.EntityCustomizations)
                {
                    item3 = item4;

                    // Entity customizations are identified by their entity and field ID pair. They
                    // follow the same rule: delete any match, then insert only if active.
                    var localEntityitem = db.Table<EntityCustomizationDefBO>().Where(x => (x.EntityID == item3.EntityID) && (x.FieldID == item3.FieldID)).FirstOrDefault();

                    if (localEntityitem != null)
                    {
                        db.Delete(localEntityitem);
                    }

                    if (item3.IsActive == true)
                    {
                        EntityCustomizationBO newBO = WriteEntityItemToDB(db, item3, rrV12.MandID);
                        retlist.Add(new ActionDoneResult { globalID = newBO.GlobalID, BO = newBO, actiontype = ObjectProcessedEnum.CreatedNewDataObject });
                    }
                }

                // Each kind gets its own event whenever its incoming list is non-empty, even if
                // every entry was inactive and only deletions happened.
                if (rrV12.UIItemCustomizations.Any())
                {
                    EventBroadcaster.Current.FireEventAsync(new LocalBOListChangedEventArgs() { BOType = typeof(UIItemCustomizationBO) }, BelmerelApplicationBase.Current.UITaskScheduler);
                }

                if (rrV12.EntityCustomizations.Any())
                {
                    EventBroadcaster.Current.FireEventAsync(new LocalBOListChangedEventArgs() { BOType = typeof(EntityCustomizationBO) }, BelmerelApplicationBase.Current.UITaskScheduler);
                }
            }

			return retlist;
		}


		/// <summary>
		/// Copies a V1 item onto the given row, or onto a new row when none is passed, then inserts
		/// or updates it. ID is set to GlobalID. ParentName and ItemName fill both the label and
		/// editor name pairs, which lets the lookup in OnProcessObject find the row again. No
		/// initial value is taken from V1 items. The returned business object wraps the row just
		/// written.
		/// </summary>
		public UIItemCustomizationBO WriteUIItemToDB(SQLiteConnection db, Backend.RR.V1_Level1.UIItemCustomization uiitem, UIItemCustomizationDefBO localuiitem, string mandid)
		{

			bool isnew = false;

			if (localuiitem == null)
			{
				localuiitem = new UIItemCustomizationDefBO();



				isnew = true;
			}



			localuiitem.GlobalID = uiitem.GlobalID;
			localuiitem.ID = uiitem.GlobalID;
			localuiitem.ModifiedOn = uiitem.ModifiedOn;
			localuiitem.MandID = uiitem.MandID;

			localuiitem.LabelParentName = uiitem.ParentName;
			localuiitem.LabelItemName = uiitem.ItemName;
			localuiitem.EditorParentName = uiitem.ParentName;
			localuiitem.EditorItemName = uiitem.ItemName;

			localuiitem.Text = uiitem.Text;
			localuiitem.Visible = uiitem.Visible;
			localuiitem.Mandatory = uiitem.Mandatory;
			localuiitem.ReadOnly = uiitem.ReadOnly;
			localuiitem.MinVal = uiitem.MinVal;
			localuiitem.MaxVal = uiitem.MaxVal;
			localuiitem.InitialValue = null;
			localuiitem.Hint = uiitem.Hint;
            
            




			if (isnew == true)
			{
				db.Insert(localuiitem);
			}
			else
			{
				db.Update(localuiitem);
			}



            return new UIItemCustomizationBO(localuiitem);
        }


        /// <summary>
        /// Builds a fresh row from a V1_Level12 item and always inserts it; OnProcessObject deletes
        /// any row with the same four names before calling this. Unlike the V1 overload, label and
        /// editor names are copied separately and InitialValue comes from the item.
        /// </summary>
        public UIItemCustomizationBO WriteUIItemToDB(SQLiteConnection db, Backend.RR.V1_Level12.UIItemCustomization uiitem, string mandid)
        {

            var localuiitem = new UIItemCustomizationDefBO();
            

            localuiitem.GlobalID = uiitem.GlobalID;
            localuiitem.ID = uiitem.GlobalID;
            localuiitem.ModifiedOn = uiitem.ModifiedOn;
            localuiitem.MandID = uiitem.MandID;

            localuiitem.LabelParentName = uiitem.LabelParentName;
            localuiitem.LabelItemName = uiitem.LabelItemName;
            localuiitem.EditorParentName = uiitem.EditorParentName;
            localuiitem.EditorItemName = uiitem.EditorItemName;

            localuiitem.Text = uiitem.Text;
            localuiitem.Visible = uiitem.Visible;
            localuiitem.Mandatory = uiitem.Mandatory;
            localuiitem.ReadOnly = uiitem.ReadOnly;
            localuiitem.MinVal = uiitem.MinVal;
            localuiitem.MaxVal = uiitem.MaxVal;
            localuiitem.InitialValue = uiitem.InitialValue;
            localuiitem.Hint = uiitem.Hint;
            
            
            db.Insert(localuiitem);

            return new UIItemCustomizationBO(localuiitem);
        }


        /// <summary>
        /// Builds and inserts a new entity customization row from a V1_Level12 entry, with ID equal
        /// to GlobalID. OnProcessObject removes any row with the same entity and field IDs
        /// beforehand.
        /// </summary>
        public EntityCustomizationBO WriteEntityItemToDB(SQLiteConnection db, Backend.RR.V1_Level12.EntityCustomization uiitem, string mandid)
        {

            var localuiitem = new EntityCustomizationDefBO();


            localuiitem.GlobalID = uiitem.GlobalID;
            localuiitem.ID = uiitem.GlobalID;
            localuiitem.ModifiedOn = uiitem.ModifiedOn;
            localuiitem.MandID = uiitem.MandID;
            
            localuiitem.EntityID = uiitem.EntityID;
            localuiitem.FieldID = uiitem.FieldID;

            localuiitem.Text = uiitem.Text;
            localuiitem.Hint = uiitem.Hint;
            localuiitem.DecimalPlaces = uiitem.DecimalPlaces;
            localuiitem.SpinStep = uiitem.SpinStep;
            


            db.Insert(localuiitem);

            return new EntityCustomizationBO(localuiitem);
        }



        protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> list, string login, string password)
		{
			base.OnProcessList(list, login, password);
		}



		#endregion



		/// <summary>
		/// These are the table-definition and business-object types this handler reports to its
		/// base.
		/// </summary>
		protected override Type TableDefType
		{
			get { return typeof(UIItemCustomizationDefBO); }
		}

		protected override Type BOType
		{
			get { return typeof(UIItemCustomizationBO); }
		}
	}
}
