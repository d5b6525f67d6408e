/*
 * Shows a phone dialog that lists the cached Reiter types in a Syncfusion data grid and returns
 * the chosen type's GlobalID as a nullable Guid. OnCreate first sets the shared DataContext to
 * Abort with no data. OnCreateBindings builds the grid and wires the buttons, and each selection
 * change copies the selected item's GlobalID into DataContext.Data and enables or disables the set
 * button. The set button confirms with that ID, the clear button confirms with null, and OnDismiss
 * detaches the handlers. The nested ColorCell paints each row's color swatch.
 */
using System;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Runtime;
using Zendanix.Belmerel.Android;
using Syncfusion.SfDataGrid;
using DORRIVIK.Shared;
using DORRIVIK.Localizations;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// The generic argument Guid? is the type of DataContext.Data, so a null Data with an Ok result
    /// means the user chose to clear the value.
    /// </summary>
    public class ReiterTypBrowseDialog_Phone : EDKMDialogBase<Guid?>
    {
        private SfDataGrid _list;
        private Button _setReiterButton;
        private Button _clearReiterButton;

        public ReiterTypBrowseDialog_Phone(FragmentActivity parentActivity) :
            base(parentActivity)
        { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // With these defaults, closing the dialog without using either button reports Abort
            // with no data, as far as this class sets them.
            DataContext.Result = DialogResultEnum.Abort;
            DataContext.Data = null;
        }

        protected override int ContentViewID => Resource.Layout.ReiterTypBrowsePopupView;

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();

            // Each CustomizeElement call passes a view, a key name from ID and a default text; the
            // two button calls also pass a form name and a control name.
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.browseRePopupView), nameof(ID.ReiterTypBrowsePopupView_Browse), "Select Reitertyp");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.ReiterTypActionButton), nameof(ID.ReiterTypBrowsePopupView_SetReiter), "Set Reiter", "VitalwerteForm", "btnReiterSet");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.ReiterTypClearButton), nameof(ID.ReiterTypBrowsePopupView_ClearReiter), "Clear Reiter", "VitalwerteForm", "btnReiterReset");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            _list = new SfDataGrid(Activity);
            _list.SelectionChanged += _userList_SelectionChanged;
            _list.AutoGenerateColumns = false;
            // Selection mode Single is set here; the set button can only become enabled through the
            // SelectionChanged handler.
            _list.SelectionMode = SelectionMode.Single;
            _list.ColumnSizer = ColumnSizer.None;
            _list.HeaderRowHeight = 25;
            // Rows come from the application's Reiter type cache, in its Ordered sequence.
            _list.ItemsSource = EDKMApplication.Current.ReiterTypCache.Ordered;
            _list.GridStyle = new EDKMDataGridStyle();
            _list.RowHeight = 25;

            GridTextColumn colorColumn = new GridTextColumn();
            // This path reads Color from each row item's BO property; ColorCell draws that value
            // as a swatch instead of text, so a very narrow column is enough.
            colorColumn.MappingName = "BO.Color";
            colorColumn.HeaderText = string.Empty;
            colorColumn.Width = 3;
            colorColumn.CellTextSize = Misc.PxToDp(Activity.Resources.GetDimension(Resource.Dimension.datagridview_fontsize));
            colorColumn.UserCellType = typeof(ColorCell);
            _list.Columns.Add(colorColumn);

            GridTextColumn kuerzelColumn = new GridTextColumn();
            kuerzelColumn.MappingName = "BO.Kuerzel";
            kuerzelColumn.HeaderText = "ShortName";
            kuerzelColumn.Width = 80;
            kuerzelColumn.CellTextSize = Misc.PxToFontDp(Activity.Resources.GetDimension(Resource.Dimension.datagridview_fontsize));
            kuerzelColumn.HeaderCellTextSize = Misc.PxToFontDp(Activity.Resources.GetDimension(Resource.Dimension.datagridview_fontsize));
            kuerzelColumn.HeaderTextAlignment = GravityFlags.Center;
            kuerzelColumn.TextAlignment = GravityFlags.Left | GravityFlags.CenterVertical;
            UICustMgr.CustomizeElement(Activity, kuerzelColumn, nameof(ID.ReiterTypBrowsePopupView_Kuerzel), "Shortname");
            _list.Columns.Add(kuerzelColumn);

            GridTextColumn bezeichnungColumn = new GridTextColumn();
            bezeichnungColumn.MappingName = "BO.Bezeichnung";
            bezeichnungColumn.HeaderText = "Bezeichnung";
            bezeichnungColumn.Width = 195;
            bezeichnungColumn.CellTextSize = Misc.PxToFontDp(Activity.Resources.GetDimension(Resource.Dimension.datagridview_fontsize));
            bezeichnungColumn.HeaderCellTextSize = Misc.PxToFontDp(Activity.Resources.GetDimension(Resource.Dimension.datagridview_fontsize));
            bezeichnungColumn.HeaderTextAlignment = GravityFlags.Center;
            bezeichnungColumn.TextAlignment = GravityFlags.Left | GravityFlags.CenterVertical;
            UICustMgr.CustomizeElement(Activity, bezeichnungColumn, nameof(ID.ReiterTypBrowsePopupView_Bezeichnung), "Description");
            _list.Columns.Add(bezeichnungColumn);

            GridTextColumn managedColumn = new GridTextColumn();
            // With no mapping and no header, this width-1 column binds no value.
            managedColumn.MappingName = string.Empty;
            managedColumn.HeaderText = string.Empty;
            managedColumn.Width = 1;
            _list.Columns.Add(managedColumn);

            // The grid is created in code, so it must be added to the layout's placeholder
            // RelativeLayout to appear on screen.
            FindViewById<RelativeLayout>(Resource.Id.reitertypbrowse_list).AddView(_list);

            _setReiterButton = FindViewById<Button>(Resource.Id.ReiterTypActionButton);
            // The button stays disabled until a selection yields a Reiter type, so the set button
            // can never report Ok while Data is null.
            _setReiterButton.Enabled = false;
            _setReiterButton.Click += SetReiterButton_Click;

            _clearReiterButton = FindViewById<Button>(Resource.Id.ReiterTypClearButton);
            // The clear button is always enabled, because it works without a selection.
            _clearReiterButton.Click += ClearReiterButton_Click;
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);

            // This assumes OnCreateBindings has already run, since that method assigns these
            // fields.
            _list.SelectionChanged -= _userList_SelectionChanged;
            _setReiterButton.Click -= SetReiterButton_Click;
            _clearReiterButton.Click -= ClearReiterButton_Click;
        }

        private void _userList_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            // There are three cases: no selection, or an item that is not a ReiterTypBO, clears
            // Data and disables the set button, while a ReiterTypBO stores its GlobalID and
            // enables the button.
            if (_list.SelectedItem == null)
            {
                DataContext.Data = null;
                _setReiterButton.Enabled = false;
            }
            else
            {
                ReiterTypBO reiter = _list.SelectedItem as ReiterTypBO;
                if (reiter != null)
                {
                    DataContext.Data = reiter.GlobalID;
                    _setReiterButton.Enabled = true;
                }
                else
                {
                    DataContext.Data = null;
                    _setReiterButton.Enabled = false;
                }
            }
        }

        private void SetReiterButton_Click(object sender, EventArgs e)
        {
            // Data already holds the GlobalID stored by the selection handler, so only the result
            // needs setting before the dialog closes.
            DataContext.Result = DialogResultEnum.Ok;
            Dismiss();
        }

        private void ClearReiterButton_Click(object sender, EventArgs e)
        {
            // Clearing Data before reporting Ok separates this from a cancel: the caller gets Ok
            // with a null ID, while other dismissals leave Abort.
            DataContext.Data = null;
            DataContext.Result = DialogResultEnum.Ok;
            Dismiss();
        }

        /// <summary>
        /// A grid cell that shows a solid color panel instead of text, used by the color column.
        /// </summary>
        public class ColorCell : GridCell
        {
            /// <summary>
            /// All ColorCell instances share this one static converter.
            /// </summary>
            private static SolidColorConverter _colorCnv = new SolidColorConverter();

            private RelativeLayout _colorPanel;

            public ColorCell(Context context) :
                base(context)
            {
                _colorPanel = new RelativeLayout(Context);
                AddView(_colorPanel);

                CanRenderUnLoad = false;
            }

            protected override void OnLayout(bool change, int l, int t, int r, int b)
            {
                // The panel is stretched over the whole cell on every layout pass, so the color
                // fills the cell.
                _colorPanel.Layout(0, 0, Width, Height);
            }

            protected override void OnDraw(Android.Graphics.Canvas canvas)
            {
                base.OnDraw(canvas);

                // On each draw, the bound cell value is converted to a color, with the current UI
                // culture's two-letter language name as the last argument, and that color becomes
                // the panel's background.
                Android.Graphics.Color color = _colorCnv.Convert(DataColumn.CellValue, null, System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
                _colorPanel.Background = new Android.Graphics.Drawables.ColorDrawable(color);
            }
        }
    }
}
