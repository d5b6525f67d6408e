/*
 * Shows a modal picker that lists the active cached Reiter types in a grid, sorted by Kuerzel, and
 * returns the chosen GlobalID through the dialog's DataContext. OnCreate sets Result to Cancel and
 * Data to null, so unless a button handler runs, the caller sees a cancellation with no ID.
 * Selecting a row stores that row's ID and enables the set button. The set button commits Ok with
 * the stored ID, while the clear button commits Ok with null. OnDismiss detaches the handlers that
 * OnCreateBindings attached, and the nested cell type paints the color column as a solid swatch.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using AndroidX.Fragment.App;
using DORRIVIK.Shared;
using Newtonsoft.Json;
using Syncfusion.SfDataGrid;
using System;
using System.Linq;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// The generic argument Guid? matches what this dialog stores in DataContext.Data: either a
    /// row's GlobalID or null.
    /// </summary>
    public class ReiterTypBrowseDialog : EDKMDialogBase<Guid?>
    {
        private SfDataGrid _list;
        private Button _setReiterButton;
        private Button _clearReiterButton;

        public ReiterTypBrowseDialog(FragmentActivity parentActivity) : base(parentActivity)
        {
            
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // These defaults remain in place until one of the button handlers overwrites them.
            this.DataContext.Result = DialogResultEnum.Cancel;
            this.DataContext.Data = null;
        }

        protected override int ContentViewID
        {
            get { return Resource.Layout.ReiterTypBrowsePopupView; }
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            UICustMgr.CustomizeElement(this.Activity, FindViewById<TextView>(Resource.Id.ReiterTypBrowse_Header), "ReiterTypBrowsePopupView_Browse", "Select Reitertyp");
            UICustMgr.CustomizeElement(this.Activity, FindViewById<Button>(Resource.Id.ReiterTypBrowse_SetReiter), "ReiterTypBrowsePopupView_SetReiter", "Set Reiter", "VitalwerteForm", "btnReiterSet");
            UICustMgr.CustomizeElement(this.Activity, FindViewById<Button>(Resource.Id.ReiterTypBrowse_ClearReiter), "ReiterTypBrowsePopupView_ClearReiter", "Clear Reiter", "VitalwerteForm", "btnReiterReset");
        }
        
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            _list = new SfDataGrid(this.Activity);
            _list.SelectionChanged += _userList_SelectionChanged;
            // With auto-generation off, only the four columns added below appear, so no other BO
            // property shows up as a column.
            _list.AutoGenerateColumns = false;
            // Single selection lets a tapped row raise SelectionChanged; the
            // handler below is what enables the set button and stores the chosen ID.
            _list.SelectionMode = SelectionMode.Single;
            _list.ColumnSizer = ColumnSizer.None;
            _list.HeaderRowHeight = 30;

            // The grid receives a separate sorted list, so the rows and their order are fixed when
            // the bindings are created.
            _list.ItemsSource = EDKMApplication.Current.ReiterTypCache.ActiveItems.ToList().OrderBy(x => x.BO.Kuerzel).ToList();
            _list.GridStyle = new EDKMDataGridStyle();

            var colorColumn = new GridTextColumn();
            // The dotted mapping reaches the nested property, so with the names as shown each
            // row's cell reads its BO.Color value.
            colorColumn.MappingName = $"{nameof(ReiterTypBO.BO)}.{nameof(ReiterTypBO.BO.Color)}";
            colorColumn.HeaderText = string.Empty;
            colorColumn.Width = 5;
            colorColumn.CellTextSize = Misc.PxToDp(this.Activity.Resources.GetDimension(Resource.Dimension.TextSize));
            // The custom cell type draws the value as a colored strip instead of text, which is
            // why this column is only 5 wide and has no header.
            colorColumn.UserCellType = typeof(ColorCell);
            _list.Columns.Add(colorColumn);

            var addressableColumn = new GridTextColumn();
            addressableColumn.MappingName = $"{nameof(ReiterTypBO.BO)}.{nameof(ReiterTypBO.BO.Kuerzel)}";
            addressableColumn.HeaderText = "ShortName";
            addressableColumn.Width = 150;
            addressableColumn.CellTextSize = Misc.PxToDp(this.Activity.Resources.GetDimension(Resource.Dimension.TextSize));
            addressableColumn.HeaderCellTextSize = Misc.PxToDp(this.Activity.Resources.GetDimension(Resource.Dimension.TextSize));
            addressableColumn.HeaderTextAlignment = GravityFlags.Center;
            addressableColumn.TextAlignment = GravityFlags.CenterVertical | GravityFlags.Left;
            UICustMgr.CustomizeElement(this.Activity, addressableColumn, "ReiterTypBrowsePopupView_Kuerzel", "Shortname");
            _list.Columns.Add(addressableColumn);

            var bezeichnungColumn = new GridTextColumn();
            bezeichnungColumn.MappingName = $"{nameof(ReiterTypBO.BO)}.{nameof(ReiterTypBO.BO.Bezeichnung)}";
            bezeichnungColumn.HeaderText = "Bezeichnung";
            bezeichnungColumn.Width = 350;
            bezeichnungColumn.CellTextSize = Misc.PxToDp(this.Activity.Resources.GetDimension(Resource.Dimension.TextSize));
            bezeichnungColumn.HeaderCellTextSize = Misc.PxToDp(this.Activity.Resources.GetDimension(Resource.Dimension.TextSize));
            bezeichnungColumn.HeaderTextAlignment = GravityFlags.Center;
            bezeichnungColumn.TextAlignment = GravityFlags.CenterVertical | GravityFlags.Left;
            UICustMgr.CustomizeElement(this.Activity, bezeichnungColumn, "ReiterTypBrowsePopupView_Bezeichnung", "Description");
            _list.Columns.Add(bezeichnungColumn);

            var lastDummyColumn = new GridTextColumn();
            lastDummyColumn.MappingName = string.Empty;
            lastDummyColumn.HeaderText = string.Empty;
            lastDummyColumn.Width = 1;
            _list.Columns.Add(lastDummyColumn);

            // The grid is created in code and attached to the layout's container, so it exists
            // only after this method has run.
            var containerView = FindViewById<RelativeLayout>(Resource.Id.ReiterTypBrowse_DataGrid);
            containerView.AddView(_list);

            _setReiterButton = FindViewById<Button>(Resource.Id.ReiterTypBrowse_SetReiter);
            // The set button starts disabled because no row is selected yet, so it cannot commit a
            // null ID as if it were a choice.
            _setReiterButton.Enabled = false;
            _setReiterButton.Click += SetReiterButton_Click;

            _clearReiterButton = FindViewById<Button>(Resource.Id.ReiterTypBrowse_ClearReiter);
            _clearReiterButton.Click += ClearReiterButton_Click;
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);

            // Detaching the handlers here keeps the grid and buttons from holding references back
            // to this dialog after it closes.
            _list.SelectionChanged -= _userList_SelectionChanged;

            _setReiterButton.Click -= SetReiterButton_Click;
            _clearReiterButton.Click -= ClearReiterButton_Click;
        }

        /// <summary>
        /// When a ReiterTypBO is selected, its GlobalID is stored and the set button is enabled.
        /// Any other outcome, such as a cleared selection or an item of another type, falls through
        /// to reset Data to null and disable the button, so the set button never commits an ID from
        /// an earlier row.
        /// </summary>
        private void _userList_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            if (_list.SelectedItem != null)
            {
                var ds = _list.SelectedItem as ReiterTypBO;
                if (ds != null)
                {
                    this.DataContext.Data = ds.GlobalID;
                    _setReiterButton.Enabled = true;
                    return;
                }
            }

            this.DataContext.Data = null;
            _setReiterButton.Enabled = false;
        }

        private void SetReiterButton_Click(object sender, EventArgs e)
        {
            // Data already holds the ID that the selection handler stored, so only the result
            // needs to change.
            this.DataContext.Result = DialogResultEnum.Ok;
            this.Dismiss();
        }

        private void ClearReiterButton_Click(object sender, EventArgs e)
        {
            // Data must be cleared explicitly because an earlier row selection may have stored an
            // ID. Returning Ok with null tells the caller to clear the value, which differs from
            // Cancel with null.
            this.DataContext.Data = null;
            this.DataContext.Result = DialogResultEnum.Ok;
            this.Dismiss();
        }

        /// <summary>
        /// A grid cell that renders its column value as a solid background color that fills the
        /// whole cell.
        /// </summary>
        public class ColorCell : GridCell
        {
            public ColorCell(Context context) : base(context)
            {
                _colorPanel = new RelativeLayout(base.Context);
                this.AddView(_colorPanel);

                this.CanRenderUnLoad = false;
            }

            protected override void OnLayout(bool change, int l, int t, int r, int b)
            {
                // The inner panel always covers the full cell, so the color fills the entire width
                // and height.
                _colorPanel.Layout(0, 0, this.Width, this.Height);

                return;
            }

            protected override void OnDraw(Canvas canvas)
            {
                base.OnDraw(canvas);

                // The cell value is converted to a color, with the UI thread's two-letter language
                // code passed as the converter's final argument. A new drawable is assigned on
                // every draw, so the swatch follows the current value.
                var solidColor = _colorCnv.Convert(base.DataColumn.CellValue, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
                _colorPanel.Background = new ColorDrawable(solidColor);
            }

            /// <summary>
            /// A single static converter is shared by every ColorCell instance.
            /// </summary>
            private static SolidColorConverter _colorCnv = new SolidColorConverter();
            private RelativeLayout _colorPanel;
        }
    }
}
