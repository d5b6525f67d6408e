/*
 * Lets the user choose a house, a station and a sort order for the questions list, working on the
 * request in DataContext.Data. OnCreateBindings copies HausID and StationID into public properties
 * that the spinners bind to by name, and sets the three radio buttons from OrderBy. Nothing
 * reaches the request until OkButton_Click, which copies the properties and the checked button
 * back and marks the request chosen. OnCreate resets Result and Choosen first, so a Choosen left
 * true on the request before opening does not survive a cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Filter of the questions list: house, station and the order, 1 by last name, 2 by room and 3 by
    /// creation. Ok writes them back and sets Choosen; any other way of closing leaves the request
    /// unchosen.
    /// </summary>
    public class FragenAntwortenFilterSettingsDialog_Phone : EDKMDialogBase<FragenAntwortenFilterSettingsArgs>
    {
        public FragenAntwortenFilterSettingsDialog_Phone(FragmentActivity parentActivity) : base(parentActivity)
        {
        }

        protected override int ContentViewID => Resource.Layout.FragenAntwortenFilterSettingsDialog_Phone;

        /// <summary>
        /// Public so SetupSpinnerBinding can reach it through nameof; it holds the spinner's choice
        /// until Ok copies it to the request.
        /// </summary>
        public int HausID { get; set; }
        public int StationID { get; set; }

        private RadioButton _orderByName;
        private RadioButton _orderByZimmer;
        private RadioButton _orderByCreation;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            DataContext.Result = DialogResultEnum.Cancel;
            DataContext.Data.Choosen = false;
        }

        protected override void OnCustomizeControls()
        {
            base.OnCustomizeControls();
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.titleTextView), "FragenAntwortenFilterSettingsDialog_Caption", "Filter");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.hausLabel), "Global_Haus", "House:");
            UICustMgr.CustomizeElement(Activity, FindViewById<TextView>(Resource.Id.stationLabel), "Global_Station", "Station:");
            UICustMgr.CustomizeElement(Activity, _orderByName, "FragenAntwortenFilterSettingsDialog_OrderByName", "Order by name");
            UICustMgr.CustomizeElement(Activity, _orderByZimmer, "FragenAntwortenFilterSettingsDialog_OrderByZimmer", "Order by room");
            UICustMgr.CustomizeElement(Activity, _orderByCreation, "FragenAntwortenFilterSettingsDialog_OrderByCreation", "Order by creation");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.okButton), "Global_Ok", "Ok");
            UICustMgr.CustomizeElement(Activity, FindViewById<Button>(Resource.Id.cancelButton), "Global_Cancel", "Cancel");
        }

        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            HausID = DataContext.Data.HausID;
            StationID = DataContext.Data.StationID;
            var app = EDKMApplication.Current;
            // The selector turns the chosen HausBO into its ID and a null item into 0; that is the
            // value bound to HausID.
            SetupSpinnerBinding<HausBO, int>(FindViewById<Spinner>(Resource.Id.hausSpinner), app.HausCache.ActiveItems, RenderHaus,
                this, nameof(HausID), x => x == null ? 0 : x.ID, false);
            SetupSpinnerBinding<StationBO, int>(FindViewById<Spinner>(Resource.Id.stationSpinner), app.StationCache.ActiveItems, RenderStation,
                this, nameof(StationID), x => x == null ? 0 : x.ID, false);
            _orderByName = FindViewById<RadioButton>(Resource.Id.orderByNameRadio);
            _orderByZimmer = FindViewById<RadioButton>(Resource.Id.orderByZimmerRadio);
            _orderByCreation = FindViewById<RadioButton>(Resource.Id.orderByCreationRadio);
            // OrderBy 1 checks name and 2 checks room. Every other value, such as 0 or 3, falls to
            // creation, so exactly one button starts checked.
            _orderByName.Checked = DataContext.Data.OrderBy == 1;
            _orderByZimmer.Checked = DataContext.Data.OrderBy == 2;
            _orderByCreation.Checked = DataContext.Data.OrderBy != 1 && DataContext.Data.OrderBy != 2;
            SetupRadioGroup(_orderByName, _orderByZimmer, _orderByCreation);
            FindViewById<Button>(Resource.Id.okButton).Click += OkButton_Click;
            FindViewById<Button>(Resource.Id.cancelButton).Click += CancelButton_Click;
        }

        private View RenderHaus(HausBO item, int position, IEnumerable<HausBO> items, View convertView, ViewGroup parent)
        {
            var view = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.simple_row, null);
            // A null item renders as an empty row instead of throwing.
            view.FindViewById<TextView>(Resource.Id.textview).Text = item?.BO.Name ?? string.Empty;
            return view;
        }

        private View RenderStation(StationBO item, int position, IEnumerable<StationBO> items, View convertView, ViewGroup parent)
        {
            var view = convertView ?? Activity.LayoutInflater.Inflate(Resource.Layout.simple_row, null);
            view.FindViewById<TextView>(Resource.Id.textview).Text = item?.BO.Name ?? string.Empty;
            return view;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            DataContext.Data.HausID = HausID;
            DataContext.Data.StationID = StationID;
            // Name is tested first, then room, and anything else maps to 3; a request that came in
            // with OrderBy 0 therefore leaves with 3 after Ok.
            DataContext.Data.OrderBy = _orderByName.Checked ? 1 : (_orderByZimmer.Checked ? 2 : 3);
            // Set only here, so a caller can tell an applied filter from a closed dialog by the
            // request alone.
            DataContext.Data.Choosen = true;
            DataContext.Result = DialogResultEnum.Ok;
            Dismiss();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // HausID, StationID and OrderBy of the request keep the values they had on opening;
            // only the result is set.
            DataContext.Result = DialogResultEnum.Cancel;
            Dismiss();
        }
    }
}
