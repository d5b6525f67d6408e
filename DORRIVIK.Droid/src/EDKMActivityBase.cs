/*
 * An abstract activity base that adds shared behaviour on top of ActivityBase and keeps much of
 * its state on EDKMApplication.Current. At creation it hides the title bar and stores the app
 * version parsed from the package. While started it listens for logout broadcasts and, on one,
 * restarts at the MandantSelectView screen with autologin disabled. Registered EditText fields
 * become tap-to-open numeric dialogs, with per-field limits and an optional veto callback held in
 * _numericControls, and _numericBrowserStarted keeps a second dialog from opening. Status bar
 * views are bound to application properties, spinner helpers pair SetupSpinnerBinding with
 * per-type row renderers, and OnViewActionRequested answers view-logic requests by showing the
 * matching dialog (phone or tablet variant, chosen by IsPhoneDevice) and writing the outcome back
 * into the request args.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Net;
using Android.Text;
using Android.Graphics;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Mobile;
using DORRIVIK.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.VL;
using Environment = Android.OS.Environment;
using Uri = Android.Net.Uri;
using Android.Views.InputMethods;
using Android.Graphics.Drawables;

namespace DORRIVIK.Droid
{
    public abstract class EDKMActivityBase : ActivityBase
    {
        /// <summary>
        /// Static converters, created once and shared by every instance: _colorCnv gives ReiterTyp
        /// rows their background colour, and the two name converters build the row text for
        /// FachPerson and User spinners.
        /// </summary>
        private static SolidColorConverter _colorCnv = new SolidColorConverter();
        private static FachPersonNameConverter _fachPersonNameCnv = new FachPersonNameConverter();
        private static UserNameConverter _userNameCnv = new UserNameConverter();


        /// <summary>
        /// Numeric field registry keyed by the EditText. The tuple items are, in order, min, max,
        /// step, decimal places, dialog title and an optional done handler. StartNumericBrowser
        /// reads them positionally as Item1 to Item6, so the order must match the Add call in
        /// SetupNumericValueBrowser.
        /// </summary>
        private Dictionary<EditText, (decimal, decimal, decimal, int, string, Func<decimal, bool>)> _numericControls = 
            new Dictionary<EditText, (decimal, decimal, decimal, int, string, Func<decimal, bool>)>();
        /// <summary>
        /// Set while a numeric dialog is open. A single tap can raise both a focus change and a
        /// click, and this flag makes the second call return early instead of opening a second
        /// dialog.
        /// </summary>
        private bool _numericBrowserStarted = false;

        /// <summary>
        /// Hides the title bar and records the package version on the application object. Android
        /// requires window features to be requested before a content view is set.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RequestWindowFeature(WindowFeatures.NoTitle);

            Version ver;
            // VersionName is free text. System.Version accepts two to four numeric parts, so
            // "1.4.2" parses. A null value or one with a suffix such as "1.4.2-rc" throws, and the
            // catch below falls back to 0.0.0.0.
            string versionString = PackageManager.GetPackageInfo(PackageName, 0).VersionName;
            try
            {
                ver = new Version(versionString);
            }
            catch
            {
                ver = new Version(0, 0, 0, 0);
            }
            // Runs for each activity that is created. Every activity reads the same package, so
            // each call writes the same value.
            EDKMApplication.Current.SetApplicationVersion(ver);
        }

        /// <summary>
        /// The logout subscription only lives from OnStart to OnStop. The flag check below catches
        /// a logout requested while this activity was stopped and therefore not listening.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            EventBroadcaster.Current.SubscribeEvent<LogoutRequestedEventArgs>(LogoutRequested);
            if(EDKMApplication.Current.LogoutRequested)
            {
                DoLogout();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            // Paired with the subscription in OnStart, so a stopped activity does not react to
            // logout broadcasts.
            EventBroadcaster.Current.UnsubscribeEvent<LogoutRequestedEventArgs>(LogoutRequested);
            // Detaches the Click handlers from registered fields. The entries themselves stay in
            // _numericControls.
            RemoveNumericBrowsers();
        }

        /// <summary>
        /// Registers an EditText so that tapping or focusing it opens a numeric dialog. The title
        /// comes from the translation for resourcekey, falling back to defaulttext. A matching UI
        /// customization replaces the title and can narrow the limits. For example, a MaxVal of
        /// "50" turns a max of 100 into 50, while an empty MaxVal fails TryParse and keeps 100.
        /// Parsing uses the current culture.
        /// </summary>
        protected internal void SetupNumericValueBrowser(EditText v, decimal min, decimal max, decimal step, int decimalplaces, string resourcekey, 
            string defaulttext, string parentname = null, string itemname = null, string gridcolumnname = null, 
            Func<decimal, bool> donehandler = null)
        {
            if (v == null)
            {
                throw new ArgumentNullException("v");
            }

            // Registering the same field again replaces its entry. Removing first keeps
            // Dictionary.Add from throwing on the duplicate key and stops Click from being
            // subscribed twice.
            if (_numericControls.ContainsKey(v))
            {
                v.Click -= NumericField_Click;
                _numericControls.Remove(v);
            }

            string title = EDKMApplication.Current.GetStringTranslation(resourcekey, defaulttext);
            // Takes the first cached customization whose label names or editor names both match.
            // When parentname and itemname are left null, any entry with both label names null, or
            // both editor names null, matches.
            UIItemCustomizationBO cust = EDKMApplication.Current.UIItemCustomizationCache.FirstOrDefault(x =>
                (x.BO.LabelParentName == parentname && x.BO.LabelItemName == itemname) ||
                (x.BO.EditorParentName == parentname && x.BO.EditorItemName == itemname));
            if (cust != null)
            {
                // Once a customization matches, its text replaces the translated title
                // unconditionally, even when that text is empty.
                title = cust.BO.Text;
                if (decimal.TryParse(cust.BO.MaxVal, out decimal newmax))
                {
                    max = newmax;
                }
                if (decimal.TryParse(cust.BO.MinVal, out decimal newmin))
                {
                    min = newmin;
                }
            }

            // The stored min and max are the values after any customization override, so later
            // dialogs never see the caller's original limits.
            _numericControls.Add(v, (min, max, step, decimalplaces, title, donehandler));
            v.Click += NumericField_Click;
            v.FocusChange += NumericField_FocusChange;
        }

        /// <summary>
        /// FocusChange fires on both gaining and losing focus. Only gaining focus opens the dialog,
        /// and StartNumericBrowser's own guard covers the click that often comes with it.
        /// </summary>
        private async void NumericField_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            EditText et = sender as EditText;
            if (et == null)
            {
                return;
            }

            if ((sender as View).HasFocus)
            {
                await StartNumericBrowser(et);
            }
        }

       

        /// <summary>
        /// Click path for registered fields. Non-EditText senders are ignored.
        /// </summary>
        private async void NumericField_Click(object sender, EventArgs e)
        {
            EditText et = sender as EditText;
            if (et == null)
            {
                return;
            }

            await StartNumericBrowser(et);
        }


        /// <summary>
        /// Opens the numeric dialog for a registered field and writes the result back into its
        /// text. The order is: guard, read the config, build the args from the current text, show
        /// the dialog, apply OK results, hide the keyboard, then clear the busy flag.
        /// </summary>
        private async Task StartNumericBrowser(EditText et)
        {
            // Returns early for fields not registered through SetupNumericValueBrowser, and
            // whenever another numeric dialog is already open.
            if (!_numericControls.ContainsKey(et) || _numericBrowserStarted)
            {
                return;
            }

            // Set before the first await, so a handler that runs while the dialog is showing sees
            // the flag and returns.
            _numericBrowserStarted = true;

            (decimal, decimal, decimal, int, string, Func<decimal, bool>) cfg = _numericControls[et];

            // The parse result is ignored. If the text is empty or unparseable, TryParse sets
            // initial to 0, so "" opens the dialog at 0 and "7" opens it at 7. Parsing follows the
            // current culture.
            decimal.TryParse(et.Text, out decimal initial);
            // The arguments come from the stored tuple: title (Item5), the initial value, min
            // (Item1), max (Item2), step (Item3) and decimal places (Item4).
            var args = new BrowseNumericValueArgs(cfg.Item5, initial, cfg.Item1, cfg.Item2, cfg.Item3, cfg.Item4, true);
            // Phones and tablets get different dialog classes, but both branches treat the result
            // the same way.
            if (EDKMApplication.Current.IsPhoneDevice)
            {
                NumericValueDialog_Phone dlg = new NumericValueDialog_Phone(this);
                DialogData<BrowseNumericValueArgs> data = await dlg.ShowDialogAsync(args);
                // A cancelled or null result leaves the field text untouched.
                if (data != null && data.Result == DialogResultEnum.Ok)
                {
                    bool veto = false;
                    // A null value means the dialog was cleared. The field is then emptied without
                    // calling the done handler.
                    if (data.Data.Value.HasValue)
                    {
                        if (cfg.Item6 != null)
                        {
                            // When the done handler returns false, the new value is vetoed and the
                            // old text stays. For example, with a handler x => x <= 10 and a
                            // chosen value of 12, veto becomes true and the text is not changed.
                            veto = !cfg.Item6(data.Data.Value.Value);
                        }
                        if (!veto)
                        {
                            // The nullable decimal is formatted with the current culture, and
                            // trailing zeros are kept as the dialog returned them.
                            et.Text = data.Data.Value.ToString();
                        }
                    }
                    else
                    {
                        et.Text = string.Empty;
                    }
                }
            }
            else
            {
                // Tablet variant. It behaves exactly like the phone branch above.
                NumericValueDialog dlg = new NumericValueDialog(this);
                DialogData<BrowseNumericValueArgs> data = await dlg.ShowDialogAsync(args);
                if (data != null && data.Result == DialogResultEnum.Ok)
                {
                    bool veto = false;
                    if (data.Data.Value.HasValue)
                    {
                        if (cfg.Item6 != null)
                        {
                            veto = !cfg.Item6(data.Data.Value.Value);
                        }
                        if (!veto)
                        {
                            et.Text = data.Data.Value.ToString();
                        }
                    }
                    else
                    {
                        et.Text = string.Empty;
                    }
                }
            }

            // Focusing the EditText may have raised the soft keyboard, so it is hidden after the
            // dialog closes, whether the result was OK or cancel.
            InputMethodManager imm = this.GetSystemService(InputMethodService) as InputMethodManager;
            if(imm != null)
            {
                imm.HideSoftInputFromWindow(et.WindowToken, 0);
            }
            // Cleared only after the dialog has closed and the text has been updated, so the next
            // tap or focus can open a new dialog.
            _numericBrowserStarted = false;
        }

        /// <summary>
        /// Called from OnStop. It unhooks each registered field's Click handler.
        /// </summary>
        private void RemoveNumericBrowsers()
        {
            foreach (KeyValuePair<EditText, (decimal, decimal, decimal, int, string, Func<decimal, bool>)> kvp in _numericControls)
            {
                kvp.Key.Click -= NumericField_Click;
            }
        }

        /// <summary>
        /// Handler for the LogoutRequestedEventArgs broadcast subscribed in OnStart. Exceptions
        /// thrown synchronously by DoLogout are swallowed here.
        /// </summary>
        private async void LogoutRequested(Type t, BroadcastEventArgs args)
        {
            try
            {
                DoLogout();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends the user back to the MandantSelectView screen. The flag is cleared first so that
        /// the OnStart check does not start a second logout.
        /// </summary>
        private async void DoLogout()
        {
            EDKMApplication.Current.LogoutRequested = false;

            // Looks up the activity type registered under the view ID "MandantSelectView" in this
            // activity's assembly.
            Type mandViewType =
                await XDroidApplicationBase.Current.FindViewTypeByID("MandantSelectView", GetType().Assembly);
            Intent intent = new Intent(this, mandViewType);
            List<string> parameters = new List<string>();
            // Passes autologin suppression as a key=value string in the "Parameters" string list
            // extra, so the selection screen does not sign straight back in.
            parameters.Add("DisableAutologin=1");
            intent.PutStringArrayListExtra("Parameters", parameters);
            // ClearTask together with NewTask makes Android discard the current task and start the
            // target as the root of a new one, so the back button cannot return to screens from
            // the old session.
            intent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
            StartActivity(intent);

        }

        /// <summary>
        /// Hooks every status bar view to the connection and queue menu. If IconServerStatus is
        /// present, the layout is taken to contain all six other status bar views, and those are
        /// looked up without null checks.
        /// </summary>
        protected override void OnCreateBindings()
        {
            base.OnCreateBindings();

            if (FindViewById(Resource.Id.IconServerStatus) != null)
            {
                FindViewById<ImageView>(Resource.Id.IconServerStatus).Click += WebQueueInfo_Click;
                FindViewById<ImageView>(Resource.Id.IconCommMode).Click += WebQueueInfo_Click;
                FindViewById<ImageView>(Resource.Id.UpQueueAnimation).Click += WebQueueInfo_Click;
                FindViewById<ImageView>(Resource.Id.DownQueueAnimation).Click += WebQueueInfo_Click;
                FindViewById<TextView>(Resource.Id.TextQueueDown).Click += WebQueueInfo_Click;
                FindViewById<ImageView>(Resource.Id.IconQueueError).Click += WebQueueInfo_Click;
                FindViewById<TextView>(Resource.Id.TextQueueUp).Click += WebQueueInfo_Click;
            }
        }

        /// <summary>
        /// Shows a menu for the connection mode and the web queue, then acts on the chosen entry.
        /// </summary>
        private async void WebQueueInfo_Click(object sender, EventArgs e)
        {
            string browserCaption = EDKMApplication.Current.GetStringTranslation("WebQueueInfo_ConnectionMode", "Connection mode");
            // The IDs 2, 3 and 4 are the values the switch below matches. Changing an ID here
            // means changing its case as well.
            List<ActionDescriptor> actionDescriptors = new List<ActionDescriptor>() {
                    new ActionDescriptor()
                    {
                        ID = 2, DisplayName = EDKMApplication.Current.GetStringTranslation("WebQueueInfo_Occasionally", "On The Go"),
                        IconName = string.Empty, Enabled = true, Selected = false
                    },
                    new ActionDescriptor()
                    {
                        ID = 3, DisplayName = EDKMApplication.Current.GetStringTranslation("WebQueueInfo_Offline", "Offline"),
                        IconName = string.Empty, Enabled = true, Selected = false
                    },
                    new ActionDescriptor()
                    {
                        ID = 4, DisplayName = EDKMApplication.Current.GetStringTranslation("WebQueueInfo_Queue", "Show queue"),
                        IconName = string.Empty, Enabled = true, Selected = false
                    } };
            // Here BrowseActionArgs only carries the caption and the action list to the dialog. It
            // is not raised as a view request.
            BrowseActionArgs ba = new BrowseActionArgs(browserCaption, actionDescriptors);
            // Stays Cancel unless the dialog returns OK.
            DialogResultEnum result = DialogResultEnum.Cancel;
            if (EDKMApplication.Current.IsPhoneDevice)
            {
                BrowseActionDialog_Phone dlg = new BrowseActionDialog_Phone(this);
                // Every action starts unselected, so the switch below relies on the dialog marking
                // the chosen action as Selected when it returns OK.
                result = (await dlg.ShowDialogAsync(ba.Actions, ba.Caption)).Result;
            }
            else
            {
                BrowseActionDialog dlg = new BrowseActionDialog(this);
                result = (await dlg.ShowDialogAsync(ba.Actions, ba.Caption)).Result;
            }
            if (result == DialogResultEnum.Ok)
            {
                // Takes the first selected action and switches on its ID. Any ID other than 2, 3
                // or 4 falls through to default and does nothing.
                switch (ba.Actions.FirstOrDefault(x => x.Selected).ID)
                {
                    case 2:
                        // The status bar icon follows this change through the
                        // WebQueueOperationMode binding set up in SetupStatusBarBinding.
                        EDKMApplication.Current.WebQueueOperationMode = ConnectionModeEnum.OccasionallyConnected;
                        break;
                    case 3:
                        EDKMApplication.Current.WebQueueOperationMode = ConnectionModeEnum.Offline;
                        break;
                    // Opens the queue list. If it returns OK with an item ID, the undo dialog
                    // opens for that entry. A null ID or a cancel ends without further dialogs.
                    case 4:
                        if (EDKMApplication.Current.IsPhoneDevice)
                        {
                            WebQueueDialog_Phone dlg = new WebQueueDialog_Phone(this);
                            DialogData<int?> data = await dlg.ShowDialogAsync(null);
                            if (data.Result == DialogResultEnum.Ok)
                            {
                                if (data.Data.HasValue)
                                {
                                    WebQueueItemUndoDialog_Phone undlg = new WebQueueItemUndoDialog_Phone(this);
                                    await undlg.ShowDialogAsync(data.Data);
                                }
                            }
                        }
                        else
                        {
                            // Tablet variant of the queue and undo dialog pair.
                            WebQueueDialog dlg = new WebQueueDialog(this);
                            DialogData<int?> data = await dlg.ShowDialogAsync(null);
                            if (data.Result == DialogResultEnum.Ok)
                            {
                                if (data.Data.HasValue)
                                {
                                    WebQueueItemUndoDialog undlg = new WebQueueItemUndoDialog(this);
                                    await undlg.ShowDialogAsync(data.Data);
                                }
                            }
                        }

                        break;
                    default:
                        break;

                }
            }
        }

        /// <summary>
        /// Binds the status bar views to EDKMApplication.Current. Boolean and enum values go
        /// through setter callbacks, and the counters and info strings through text bindings. Of
        /// these views, only TextViewContextInfo is treated as optional.
        /// </summary>
        protected void SetupStatusBarBinding()
        {
            base.SetupSetterBinding<bool, ImageView>(base.FindViewById<ImageView>(Resource.Id.IconServerStatus),
                EDKMApplication.Current, "IsServerAvailable", this.OnIsServerAvailableChanged);
            base.SetupSetterBinding<ConnectionModeEnum, ImageView>(base.FindViewById<ImageView>(Resource.Id.IconCommMode),
                EDKMApplication.Current, "WebQueueOperationMode", this.OnWebQueueOperationModeChanged);
            base.SetupSetterBinding<bool, ImageView>(base.FindViewById<ImageView>(Resource.Id.UpQueueAnimation),
                EDKMApplication.Current, "WebQueueUploading", this.OnWebQueueUploadingChanged);
            base.SetupTextViewBinding(base.FindViewById<TextView>(Resource.Id.TextQueueUp), 
                EDKMApplication.Current, "WebQueueUpCount");
            base.SetupSetterBinding<bool, ImageView>(base.FindViewById<ImageView>(Resource.Id.DownQueueAnimation),
                EDKMApplication.Current, "WebQueueDownloading", this.OnWebQueueDownloadingChanged);
            base.SetupTextViewBinding(base.FindViewById<TextView>(Resource.Id.TextQueueDown), 
                EDKMApplication.Current, "WebQueueDownCount");
            // The error icon is shown when WebQueueError is true and removed from layout when it
            // is false.
            base.SetupSetterBinding<bool, ImageView>(base.FindViewById<ImageView>(Resource.Id.IconQueueError),
                EDKMApplication.Current, "WebQueueError", (value, image) => { image.Visibility = value ? ViewStates.Visible : ViewStates.Gone; });
            // While IsWebWarning is true, the icon area gets a translucent red background. When it
            // is false, the drop-shadow resource is restored.
            base.SetupSetterBinding<bool, RelativeLayout>(base.FindViewById<RelativeLayout>(Resource.Id.IconQueueRL),
                EDKMApplication.Current, "IsWebWarning", (value, ctrl) =>
                {
                    if (value)
                    {
                        Android.Graphics.Color c = Resources.GetColor(Resource.Color.Red);
                        // Keeps red's RGB channels but sets the alpha to 0x80 (128 of 255), which
                        // is roughly half opacity.
                        c = new Android.Graphics.Color(c.R, c.G, c.B, 0x80);
                        ctrl.SetBackgroundColor(c);
                    }
                    else
                    {
                        ctrl.SetBackgroundResource(Resource.Color.RRDropshadow);
                    }
                });

            // Not every layout has the context info line, so it is bound only when it is found.
            TextView tv = base.FindViewById<TextView>(Resource.Id.TextViewContextInfo);
            if (tv != null)
            {
                SetupTextViewBinding(tv, EDKMApplication.Current, "ContextInfoString");
            }

            SetupTextViewBinding(base.FindViewById<TextView>(Resource.Id.TextViewApplVersion),
                EDKMApplication.Current, "ApplicationVersionInfo");
        }

        /// <summary>
        /// Chooses the online or offline icon from IsServerAvailable.
        /// </summary>
        private void OnIsServerAvailableChanged(bool value, ImageView image)
        {
            if (value)
                image.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.webonline24, null));
            else
                image.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.weboffline24, null));
        }

        /// <summary>
        /// Maps the connection mode to its icon. Values other than the two handled here leave the
        /// current image unchanged.
        /// </summary>
        private void OnWebQueueOperationModeChanged(ConnectionModeEnum value, ImageView image)
        {
            switch (value)
            {
                case ConnectionModeEnum.OccasionallyConnected:
                    image.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.webworking24, null));
                    break;
                case ConnectionModeEnum.Offline:
                    image.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.webnetwork24, null));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Busy icon while uploading, empty icon otherwise. The download handler below follows the
        /// same pattern.
        /// </summary>
        private void OnWebQueueUploadingChanged(bool value, ImageView image)
        {
            if (value)
                image.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.uploadbusy24, null));
            else
                image.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.uploadempty24, null));
        }

        private void OnWebQueueDownloadingChanged(bool value, ImageView image)
        {
            if (value)
                image.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.downloadbusy24, null));
            else
                image.SetImageDrawable(this.Resources.GetDrawable(Resource.Drawable.downloadempty24, null));
        }

        #region *** SetupImageBinding

        /// <summary>
        /// Binds an image view to a property path so that ImageBinding shows the bound data of the
        /// given type, with defaultImageID as a fallback image ID. A binding for the same view,
        /// object and path is replaced rather than added again.
        /// </summary>
        protected void SetupImageBinding(ImageView imageview, INotifyPropertyChanged dataObject, 
            string propertyPath, EnumBinaryDataType imagetype, int? defaultImageID)
        {
            if (imageview == null)
            {
                throw new ArgumentNullException("'imageview' must be non-null.");
            }
            if (dataObject == null)
            {
                throw new ArgumentNullException("'dataObject' must be non-null.");
            }
            if (string.IsNullOrEmpty(propertyPath))
            {
                throw new ArgumentNullException("'propertyPath' must be non-null, non-empty.");
            }

            // The match uses reference equality on the view and the data object, plus the exact
            // path string.
            IBindingUpdater existing = BindingUpdaters.FirstOrDefault(x => x.View == imageview
                && x.DataObject == dataObject && x.PropertyPath == propertyPath);
            if (existing != null)
            {
                // The old updater is removed and disposed, so it stops writing to the view before
                // the new one is added.
                BindingUpdaters.Remove(existing);
                existing.Dispose();
            }

            // The lambda is a factory that BindingUpdater calls with the view, the final object
            // and the property name. The image type and default ID are captured from this call.
            BindingUpdater<ImageView> updater = new BindingUpdater<ImageView>(imageview, dataObject, propertyPath,
                (v, finalObject, propertyName) => new ImageBinding(v, finalObject, propertyName, imagetype,
                defaultImageID));
            BindingUpdaters.Add(updater);
        }

        #endregion

        #region *** SetupSpinnerLookUpBinding

        /// <summary>
        /// Spinner of LookUpItemBO rows. The selection is stored as the item ID, and the null item
        /// maps to a null int?.
        /// </summary>
        protected void SetupSpinnerLookUpBinding(Spinner spinner, IEnumerable<LookUpItemBO> items, INotifyPropertyChanged dataObject,
            string selectedItemPropertyPath, bool insertNullItem)
        {
            base.SetupSpinnerBinding<LookUpItemBO, int?>(spinner, items, this.RenderLookUpItem, dataObject, selectedItemPropertyPath,
                x => x == null ? default(int?) : x.ID, insertNullItem);
        }

        /// <summary>
        /// Builds one spinner row, reusing convertView when possible. The row gets an optional
        /// colour strip and the item's Bezeichnung. Inactive items are struck through. Items whose
        /// MandIDs do not include the current mandant are shown in italics.
        /// </summary>
        internal View RenderLookUpItem(LookUpItemBO item, int position, IEnumerable<LookUpItemBO> items, View convertView, ViewGroup parent)
        {
            View returnView = convertView;
            if (returnView == null)
            {
                // A new row is inflated from SpinnerItem without a parent.
                returnView = LayoutInflater.Inflate(Resource.Layout.SpinnerItem, null);
            }
            if (item != null)
            {
                TextView tc = returnView.FindViewById<TextView>(Resource.Id.RefTabColor);
                if (tc != null)
                {
                    // The strip is shown only when the item has a colour, and hidden (Gone)
                    // otherwise, so a recycled row does not keep an earlier colour.
                    if (item.BO.Color != null)
                    {
                        // The stored int is passed to Color(int), which reads it as packed ARGB.
                        tc.Background = new ColorDrawable(new Android.Graphics.Color(item.BO.Color.Value));
                        tc.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        tc.Background = null;
                        tc.Visibility = ViewStates.Gone;
                    }
                }

                TextView tv = returnView.FindViewById<TextView>(Resource.Id.GeneralItemField);
                if (tv != null)
                {
                    tv.Text = item.BO.Bezeichnung;
                    // Both branches set the flag explicitly, because a recycled row may still
                    // carry the strike-through from an earlier item.
                    if (!item.BO.IsActive)
                    {
                        tv.PaintFlags |= PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        tv.PaintFlags &= ~PaintFlags.StrikeThruText;
                    }
                    // Typeface is reset to normal before the mandant check, for the same reason as
                    // the paint flags.
                    tv.SetTypeface(null, TypefaceStyle.Normal);
                    if (!string.IsNullOrEmpty(item.BO.MandIDs))
                    {
                        // Splits the comma-separated MandIDs. For example, with "A,B" and current
                        // mandant "C" the row becomes italic. With "A,C" it stays normal, as does
                        // a list containing an empty entry such as "A,,B".
                        List<string> mandids = item.BO.MandIDs.ToListFromDelimitedString(x => x, ",", true).ToList();
                        if (!mandids.Contains(string.Empty) && !mandids.Contains(EDKMApplication.Current.CurrentMandant.BO.MandID))
                        {
                            tv.SetTypeface(null, TypefaceStyle.Italic);
                        }
                    }
                }
            }
            else
            {
                ((TextView)returnView.FindViewById<TextView>(Resource.Id.GeneralItemField)).Text = string.Empty;
            }
            // Returns the same row view the adapter passed in whenever it was reusable.
            return returnView;
        }

        #endregion

        #region *** SetupSpinnerReiterTypBinding

        /// <summary>
        /// ReiterTyp spinner. The selection key is GlobalID, and the null item maps to Guid.Empty
        /// instead of null.
        /// </summary>
        protected void SetupSpinnerReiterTypBinding(Spinner spinner, IEnumerable<ReiterTypBO> items, INotifyPropertyChanged dataObject,
            string selectedItemPropertyPath, bool insertNullItem)
        {
            base.SetupSpinnerBinding<ReiterTypBO, Guid>(spinner, items, this.RenderReiterTypItem, dataObject, selectedItemPropertyPath,
                x => x == null ? Guid.Empty : x.GlobalID, insertNullItem);
        }

        /// <summary>
        /// Same row logic as RenderLookUpItem, without the colour strip. An item with a colour
        /// instead tints the whole row background.
        /// </summary>
        internal View RenderReiterTypItem(ReiterTypBO item, int position, IEnumerable<ReiterTypBO> items, View convertView, ViewGroup parent)
        {
            View returnView = convertView;
            if (returnView == null)
            {
                returnView = LayoutInflater.Inflate(Resource.Layout.SpinnerItem, null);
            }
            if (item != null)
            {
                TextView tv = returnView.FindViewById<TextView>(Resource.Id.GeneralItemField);
                if (tv != null)
                {
                    tv.Text = item.BO.Bezeichnung;
                    if (!item.BO.IsActive)
                    {
                        tv.PaintFlags |= PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        tv.PaintFlags &= ~PaintFlags.StrikeThruText;
                    }
                    tv.SetTypeface(null, TypefaceStyle.Normal);
                    if (!string.IsNullOrEmpty(item.BO.MandIDs))
                    {
                        List<string> mandids = item.BO.MandIDs.ToListFromDelimitedString(x => x, ",", true).ToList();
                        if (!mandids.Contains(string.Empty) && !mandids.Contains(EDKMApplication.Current.CurrentMandant.BO.MandID))
                        {
                            tv.SetTypeface(null, TypefaceStyle.Italic);
                        }
                    }

                    if (item.BO.Color.HasValue)
                    {
                        // The converter is called with the "mild" parameter and the UI culture's
                        // two-letter language code.
                        returnView.SetBackgroundColor(_colorCnv.Convert(item.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                    }
                }
            }
            else
            {
                ((TextView)returnView.FindViewById<TextView>(Resource.Id.GeneralItemField)).Text = string.Empty;
            }
            return returnView;
        }

        #endregion

        #region *** SetupSpinnerFachPersonBinding

        /// <summary>
        /// FachPerson spinner keyed by ID. Row text comes from the shared name converter.
        /// </summary>
        protected void SetupSpinnerFachPersonBinding(Spinner spinner, IEnumerable<FachPersonBO> items, INotifyPropertyChanged dataObject,
            string selectedItemPropertyPath, bool insertNullItem)
        {
            base.SetupSpinnerBinding<FachPersonBO, int?>(spinner, items, this.RenderFachPersonItem, dataObject, selectedItemPropertyPath,
                x => x == null ? default(int?) : x.ID, insertNullItem);
        }

        /// <summary>
        /// Row text is built by FachPersonNameConverter from the whole item. The strike-through and
        /// italic rules match RenderLookUpItem.
        /// </summary>
        internal View RenderFachPersonItem(FachPersonBO item, int position, IEnumerable<FachPersonBO> items, View convertView, ViewGroup parent)
        {
            View returnView = convertView;
            if (returnView == null)
            {
                returnView = LayoutInflater.Inflate(Resource.Layout.SpinnerItem, null);
            }
            if (item != null)
            {
                TextView tv = returnView.FindViewById<TextView>(Resource.Id.GeneralItemField);
                if (tv != null)
                {
                    tv.Text = _fachPersonNameCnv.Convert(item, null, null);
                    if (!item.BO.IsActive)
                    {
                        tv.PaintFlags |= PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        tv.PaintFlags &= ~PaintFlags.StrikeThruText;
                    }
                    tv.SetTypeface(null, TypefaceStyle.Normal);
                    if (!string.IsNullOrEmpty(item.BO.MandIDs))
                    {
                        List<string> mandids = item.BO.MandIDs.ToListFromDelimitedString(x => x, ",", true).ToList();
                        if (!mandids.Contains(string.Empty) && !mandids.Contains(EDKMApplication.Current.CurrentMandant.BO.MandID))
                        {
                            tv.SetTypeface(null, TypefaceStyle.Italic);
                        }
                    }
                }
            }
            else
            {
                ((TextView)returnView.FindViewById<TextView>(Resource.Id.GeneralItemField)).Text = string.Empty;
            }
            return returnView;
        }

        #endregion

        #region *** SetupSpinnerBezugPersonBinding

        /// <summary>
        /// Passes RenderFachPersonItem, which resolves to the BezugsPersonBO overload below because
        /// the delegate type expects BezugsPersonBO.
        /// </summary>
        protected void SetupSpinnerBezugPersonBinding(Spinner spinner, IEnumerable<BezugsPersonBO> items, INotifyPropertyChanged dataObject,
            string selectedItemPropertyPath, bool insertNullItem)
        {
            base.SetupSpinnerBinding<BezugsPersonBO, int?>(spinner, items, this.RenderFachPersonItem, dataObject, selectedItemPropertyPath,
                x => x == null ? default(int?) : x.ID, insertNullItem);
        }

        /// <summary>
        /// Overload for BezugsPersonBO rows. It shows FullName and applies only the inactive
        /// strike-through, with no mandant italic check.
        /// </summary>
        internal View RenderFachPersonItem(BezugsPersonBO item, int position, IEnumerable<BezugsPersonBO> items, View convertView, ViewGroup parent)
        {
            View returnView = convertView;
            if (returnView == null)
            {
                returnView = LayoutInflater.Inflate(Resource.Layout.SpinnerItem, null);
            }
            if (item != null)
            {
                TextView tv = returnView.FindViewById<TextView>(Resource.Id.GeneralItemField);
                if (tv != null)
                {
                    tv.Text = item.FullName;
                    if (!item.BO.IsActive)
                    {
                        tv.PaintFlags |= PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        tv.PaintFlags &= ~PaintFlags.StrikeThruText;
                    }
                }
            }
            else
            {
                ((TextView)returnView.FindViewById<TextView>(Resource.Id.GeneralItemField)).Text = string.Empty;
            }
            return returnView;
        }

        #endregion

        #region *** SetupSpinnerLeiKatBinding

        /// <summary>
        /// LeiKat spinner keyed by ID. Its renderer shows Bezeichnung with the strike-through for
        /// inactive items.
        /// </summary>
        protected void SetupSpinnerLeiKatBinding(Spinner spinner, IEnumerable<LeiKatBO> items, INotifyPropertyChanged dataObject,
            string selectedItemPropertyPath, bool insertNullItem)
        {
            base.SetupSpinnerBinding<LeiKatBO, int?>(spinner, items, this.RenderLeiKatItem, dataObject, selectedItemPropertyPath,
                x => x == null ? default(int?) : x.ID, insertNullItem);
        }

        /// <summary>
        /// Same shape as the other simple renderers: reuse or inflate the row, set the text and
        /// flags, or blank the text when the item is null.
        /// </summary>
        internal View RenderLeiKatItem(LeiKatBO item, int position, IEnumerable<LeiKatBO> items, View convertView, ViewGroup parent)
        {
            View returnView = convertView;
            if (returnView == null)
            {
                returnView = LayoutInflater.Inflate(Resource.Layout.SpinnerItem, null);
            }
            if (item != null)
            {
                TextView tv = returnView.FindViewById<TextView>(Resource.Id.GeneralItemField);
                if (tv != null)
                {
                    tv.Text = item.BO.Bezeichnung;
                    if (!item.BO.IsActive)
                    {
                        tv.PaintFlags |= PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        tv.PaintFlags &= ~PaintFlags.StrikeThruText;
                    }
                }
            }
            else
            {
                ((TextView)returnView.FindViewById<TextView>(Resource.Id.GeneralItemField)).Text = string.Empty;
            }
            return returnView;
        }

        #endregion

        #region *** SetupSpinnerDiagnoseKatBinding

        /// <summary>
        /// DiagnoseKat spinner keyed by ID. The renderer below follows the LeiKat pattern.
        /// </summary>
        protected void SetupSpinnerDiagnoseKatBinding(Spinner spinner, IEnumerable<DiagnoseKatBO> items, INotifyPropertyChanged dataObject,
            string selectedItemPropertyPath, bool insertNullItem)
        {
            base.SetupSpinnerBinding<DiagnoseKatBO, int?>(spinner, items, this.RenderDiagnoseKatItem, dataObject, selectedItemPropertyPath,
                x => x == null ? default(int?) : x.ID, insertNullItem);
        }

        internal View RenderDiagnoseKatItem(DiagnoseKatBO item, int position, IEnumerable<DiagnoseKatBO> items, View convertView, ViewGroup parent)
        {
            View returnView = convertView;
            if (returnView == null)
            {
                returnView = LayoutInflater.Inflate(Resource.Layout.SpinnerItem, null);
            }
            if (item != null)
            {
                TextView tv = returnView.FindViewById<TextView>(Resource.Id.GeneralItemField);
                if (tv != null)
                {
                    tv.Text = item.BO.Bezeichnung;
                    if (!item.BO.IsActive)
                    {
                        tv.PaintFlags |= PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        tv.PaintFlags &= ~PaintFlags.StrikeThruText;
                    }
                }
            }
            else
            {
                ((TextView)returnView.FindViewById<TextView>(Resource.Id.GeneralItemField)).Text = string.Empty;
            }
            return returnView;
        }

        #endregion

        #region *** SetupSpinnerSchichtBinding

        /// <summary>
        /// Schicht spinner keyed by ID. The renderer below follows the LeiKat pattern.
        /// </summary>
        protected void SetupSpinnerSchichtBinding(Spinner spinner, IEnumerable<SchichtBO> items, INotifyPropertyChanged dataObject,
            string selectedItemPropertyPath, bool insertNullItem)
        {
            base.SetupSpinnerBinding<SchichtBO, int?>(spinner, items, this.RenderSchichtItem, dataObject, selectedItemPropertyPath,
                x => x == null ? default(int?) : x.ID, insertNullItem);
        }

        internal View RenderSchichtItem(SchichtBO item, int position, IEnumerable<SchichtBO> items, View convertView, ViewGroup parent)
        {
            View returnView = convertView;
            if (returnView == null)
            {
                returnView = LayoutInflater.Inflate(Resource.Layout.SpinnerItem, null);
            }
            if (item != null)
            {
                TextView tv = returnView.FindViewById<TextView>(Resource.Id.GeneralItemField);
                if (tv != null)
                {
                    tv.Text = item.BO.Bezeichnung;
                    if (!item.BO.IsActive)
                    {
                        tv.PaintFlags |= PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        tv.PaintFlags &= ~PaintFlags.StrikeThruText;
                    }
                }
            }
            else
            {
                ((TextView)returnView.FindViewById<TextView>(Resource.Id.GeneralItemField)).Text = string.Empty;
            }
            return returnView;
        }

        #endregion

        #region *** SetupSpinnerPlSchichtBinding

        /// <summary>
        /// PlSchicht spinner keyed by ID. The renderer below follows the LeiKat pattern.
        /// </summary>
        protected void SetupSpinnerPlSchichtBinding(Spinner spinner, IEnumerable<PlSchichtBO> items, INotifyPropertyChanged dataObject,
            string selectedItemPropertyPath, bool insertNullItem)
        {
            base.SetupSpinnerBinding<PlSchichtBO, int?>(spinner, items, this.RenderPlSchichtItem, dataObject, selectedItemPropertyPath,
                x => x == null ? default(int?) : x.ID, insertNullItem);
        }

        internal View RenderPlSchichtItem(PlSchichtBO item, int position, IEnumerable<PlSchichtBO> items, View convertView, ViewGroup parent)
        {
            View returnView = convertView;
            if (returnView == null)
            {
                returnView = LayoutInflater.Inflate(Resource.Layout.SpinnerItem, null);
            }
            if (item != null)
            {
                TextView tv = returnView.FindViewById<TextView>(Resource.Id.GeneralItemField);
                if (tv != null)
                {
                    tv.Text = item.BO.Bezeichnung;
                    if (!item.BO.IsActive)
                    {
                        tv.PaintFlags |= PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        tv.PaintFlags &= ~PaintFlags.StrikeThruText;
                    }
                }
            }
            else
            {
                ((TextView)returnView.FindViewById<TextView>(Resource.Id.GeneralItemField)).Text = string.Empty;
            }
            return returnView;
        }

        #endregion

        #region *** SetupSpinnerUserBinding

        /// <summary>
        /// User spinner keyed by ID. Row text comes from UserNameConverter.
        /// </summary>
        protected void SetupSpinnerUserBinding(Spinner spinner, IEnumerable<UserBO> items, INotifyPropertyChanged dataObject,
            string selectedItemPropertyPath, bool insertNullItem)
        {
            base.SetupSpinnerBinding<UserBO, int?>(spinner, items, this.RenderUserItem, dataObject, selectedItemPropertyPath,
                x => x == null ? default(int?) : x.ID, insertNullItem);
        }

        internal View RenderUserItem(UserBO item, int position, IEnumerable<UserBO> items, View convertView, ViewGroup parent)
        {
            View returnView = convertView;
            if (returnView == null)
            {
                returnView = LayoutInflater.Inflate(Resource.Layout.SpinnerItem, null);
            }
            if (item != null)
            {
                TextView tv = returnView.FindViewById<TextView>(Resource.Id.GeneralItemField);
                if (tv != null)
                {
                    tv.Text = _userNameCnv.Convert(item, null, null);
                    if (!item.BO.IsActive)
                    {
                        tv.PaintFlags |= PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        tv.PaintFlags &= ~PaintFlags.StrikeThruText;
                    }
                }
            }
            else
            {
                ((TextView)returnView.FindViewById<TextView>(Resource.Id.GeneralItemField)).Text = string.Empty;
            }
            return returnView;
        }

        #endregion

        /// <summary>
        /// Creates nothing itself. It only checks that EDKMApplication.Current exists and throws
        /// InvalidOperationException if it does not.
        /// </summary>
        protected override void OnCreateApplicationObject()
        {
            if (EDKMApplication.Current == null)
            {
                throw new InvalidOperationException("Unable to create application object.");
            }
        }

        /// <summary>
        /// Gives the base class the first chance at each request and stops if the base handled it.
        /// Otherwise the request type is tested in order, and the first matching branch shows its
        /// dialog, fills in the args and returns. A request type derived from one tested earlier
        /// would be caught by that earlier branch.
        /// </summary>
        protected override async Task OnViewActionRequested(ViewRequestArgs e)
        {
            await base.OnViewActionRequested(e);
            if (e.Handled)
            {
                return;
            }

            // Validation requests are answered synchronously by UICustMgr against this activity,
            // and the result is written back into Validated.
            if (e is EDKMViewLogicBase.ViewValidationRequest)
            {
                bool valresult = UICustMgr.ValidateView(this);
                (e as EDKMViewLogicBase.ViewValidationRequest).Validated = valresult;
                e.Handled = true;
                return;
            }
            // ReiterTyp selection. Chosen and ReiterTypID are written only on OK, so a cancel
            // keeps the previous ID.
            if (e is BrowseReiterTypArgs)
            {
                BrowseReiterTypArgs brta = e as BrowseReiterTypArgs;
                ReiterTypBrowseDialog dlg = new ReiterTypBrowseDialog(this);
                DialogData<Guid?> data = await dlg.ShowDialogAsync(brta.ReiterTypID);
                if (data.Result == DialogResultEnum.Ok)
                {
                    brta.Chosen = true;
                    brta.ReiterTypID = data.Data;
                }
                e.Handled = true;
                return;
            }

            // For this and the following dialog requests, the dialog gets the args object itself.
            // On OK only Chosen is set to true here, and on cancel Chosen keeps whatever value it
            // had.
            if (e is BrowseMedikamentArgs)
            {
                BrowseMedikamentArgs bm = e as BrowseMedikamentArgs;
                MedikamentBrowseDialog dlg = new MedikamentBrowseDialog(this);
                if ((await dlg.ShowDialogAsync(bm)).Result == DialogResultEnum.Ok)
                {
                    bm.Chosen = true;
                }
                e.Handled = true;
                return;
            }

            if (e is BrowseAbsetzenArgs)
            {
                BrowseAbsetzenArgs bm = e as BrowseAbsetzenArgs;
                AbsetzenBrowseDialog dlg = new AbsetzenBrowseDialog(this);
                if ((await dlg.ShowDialogAsync(bm)).Result == DialogResultEnum.Ok)
                {
                    bm.Chosen = true;
                }
                e.Handled = true;
                return;
            }

            if (e is BrowseVorzeitigAbsetzenArgs)
            {
                BrowseVorzeitigAbsetzenArgs bm = e as BrowseVorzeitigAbsetzenArgs;
                VorzeitigAbsetzenDialog dlg = new VorzeitigAbsetzenDialog(this);
                if ((await dlg.ShowDialogAsync(bm)).Result == DialogResultEnum.Ok)
                {
                    bm.Chosen = true;
                }
                e.Handled = true;
                return;
            }

            if (e is BrowseLoschBemerkungArgs)
            {
                BrowseLoschBemerkungArgs bm = e as BrowseLoschBemerkungArgs;
                LoschBemerkungDialog dlg = new LoschBemerkungDialog(this);
                if ((await dlg.ShowDialogAsync(bm)).Result == DialogResultEnum.Ok)
                {
                    bm.Chosen = true;
                }
                e.Handled = true;
                return;
            }

            // Text entry uses the phone or tablet dialog. Both handle the result the same way.
            if (e is BrowseTextArgs)
            {
                BrowseTextArgs bm = e as BrowseTextArgs;
                if (EDKMApplication.Current.IsPhoneDevice)
                {
                    BrowseTextDialog_Phone dlg = new BrowseTextDialog_Phone(this);
                    if ((await dlg.ShowDialogAsync(bm)).Result == DialogResultEnum.Ok)
                    {
                        bm.Chosen = true;
                    }
                }
                else
                {
                    BrowseTextDialog dlg = new BrowseTextDialog(this);
                    if ((await dlg.ShowDialogAsync(bm)).Result == DialogResultEnum.Ok)
                    {
                        bm.Chosen = true;
                    }
                }
                e.Handled = true;
                return;
            }

            // Same phone and tablet split as the connection menu in WebQueueInfo_Click, but here
            // the OK result is reported through Chosen.
            if (e is BrowseActionArgs)
            {
                BrowseActionArgs ba = e as BrowseActionArgs;
                if (EDKMApplication.Current.IsPhoneDevice)
                {
                    BrowseActionDialog_Phone dlg = new BrowseActionDialog_Phone(this);
                    if ((await dlg.ShowDialogAsync(ba.Actions, ba.Caption)).Result == DialogResultEnum.Ok)
                    {
                        ba.Chosen = true;
                    }
                }
                else
                {
                    BrowseActionDialog dlg = new BrowseActionDialog(this);
                    if ((await dlg.ShowDialogAsync(ba.Actions, ba.Caption)).Result == DialogResultEnum.Ok)
                    {
                        ba.Chosen = true;
                    }
                }
                e.Handled = true;
                return;
            }

            if (e is BrowseItemArgs)
            {
                BrowseItemArgs bi = e as BrowseItemArgs;
                BrowseItemDialog dlg = new BrowseItemDialog(this);
                if ((await dlg.ShowDialogAsync(bi)).Result == DialogResultEnum.Ok)
                {
                    bi.Chosen = true;
                }
                e.Handled = true;
                return;
            }

            if (e is BrowseSearchItemArgs)
            {
                BrowseSearchItemArgs bs = e as BrowseSearchItemArgs;
                BrowseSearchItemDialog dlg = new BrowseSearchItemDialog(this);
                if ((await dlg.ShowDialogAsync(bs)).Result == DialogResultEnum.Ok)
                {
                    bs.Chosen = true;
                }
                e.Handled = true;
                return;
            }

            // The date and date-time dialogs receive the value and caption directly rather than
            // the args object.
            if (e is BrowseDateArgs)
            {
                BrowseDateArgs ba = e as BrowseDateArgs;
                BrowseDateDialog dlg = new BrowseDateDialog(this);
                if ((await dlg.ShowDialogAsync(ba.Date, ba.Caption)).Result == DialogResultEnum.Ok)
                {
                    ba.Chosen = true;
                }
                e.Handled = true;
                return;
            }

            if (e is BrowseDateTimeArgs)
            {
                BrowseDateTimeArgs ba = e as BrowseDateTimeArgs;
                BrowseDateTimeDialog dlg = new BrowseDateTimeDialog(this);
                if ((await dlg.ShowDialogAsync(ba.DateTime, ba.Caption)).Result == DialogResultEnum.Ok)
                {
                    ba.Chosen = true;
                }
                e.Handled = true;
                return;
            }

            // Barcode scanning through ZXing's MobileBarcodeScanner. A null result sets IsScanned
            // to false and leaves BarCodeContent untouched. This branch returns without setting
            // Handled.
            if (e is ScanBarCodeArgs)
            {
                ScanBarCodeArgs sqra = e as ScanBarCodeArgs;
                if (sqra != null)
                {
                    ZXing.Mobile.MobileBarcodeScanner scanner = new ZXing.Mobile.MobileBarcodeScanner();
                    ZXing.Result result = await scanner.Scan();
                    if (result != null)
                    {
                        sqra.IsScanned = true;
                        sqra.BarCodeContent = result.Text;
                    }
                    else
                    {
                        sqra.IsScanned = false;
                    }
                }
                return;
            }

            // Numeric requests from view logic. Unlike the field path in StartNumericBrowser, a
            // cancel here explicitly resets Chosen to false and Value to null, and an OK copies
            // the dialog's value, which may itself be null.
            BrowseNumericValueArgs bnv = e as BrowseNumericValueArgs;
            if (bnv != null)
            {
                if (EDKMApplication.Current.IsPhoneDevice)
                {
                    NumericValueDialog_Phone dlg = new NumericValueDialog_Phone(this);
                    DialogData<BrowseNumericValueArgs> data = await dlg.ShowDialogAsync(bnv);
                    if (data.Result == DialogResultEnum.Ok)
                    {
                        bnv.Chosen = true;
                        bnv.Value = data.Data.Value;
                    }
                    else
                    {
                        bnv.Chosen = false;
                        bnv.Value = null;
                    }
                    e.Handled = true;
                    return;
                }
                else
                {
                    // Tablet variant. It writes the same outcome into the args as the phone branch
                    // above.
                    NumericValueDialog dlg = new NumericValueDialog(this);
                    DialogData<BrowseNumericValueArgs> data = await dlg.ShowDialogAsync(bnv);
                    if (data.Result == DialogResultEnum.Ok)
                    {
                        bnv.Chosen = true;
                        bnv.Value = data.Data.Value;
                    }
                    else
                    {
                        bnv.Chosen = false;
                        bnv.Value = null;
                    }
                    e.Handled = true;
                    return;
                }
            }
        }

    }
}
