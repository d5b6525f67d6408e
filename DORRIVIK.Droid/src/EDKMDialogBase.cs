/*
 * Extends the generic dialog base with helpers that subclasses call while setting up their
 * controls: mutually exclusive radio buttons, numeric edit fields that open a modal number-entry
 * dialog, and spinner bindings for several business-object types. OnStart calls
 * OnCustomizeControls after the base start, so subclasses register their controls there, and
 * OnStop detaches the numeric click handlers. Numeric fields are kept in a dictionary keyed by
 * EditText that holds their limits and caption, and one flag lets only one number dialog open at a
 * time. Each spinner helper hands a typed row renderer and a key selector to the inherited
 * SetupSpinnerBinding, and the renderers share one row layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using System.ComponentModel;
using Android.Widget;
using Android.Content.Res;

using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Android;
using DORRIVIK.Shared;
using DORRIVIK.Shared.VL;
using Toast = Android.Widget.Toast;
using Environment = System.Environment;
using StringExtensions = Zendanix.Belmerel.Shared.StringExtensions;
using Thread = System.Threading.Thread;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// Adds no state of its own to the dialog result type T, which passes straight through to
    /// DialogBase.
    /// </summary>
    public abstract class EDKMDialogBase<T> : DialogBase<T>
    {
        public EDKMDialogBase(AndroidX.Fragment.App.FragmentActivity parentActivity)
            : base(parentActivity)
        {
        }

        /// <summary>
        /// Set while a number dialog is being awaited, so a second trigger for the same or another
        /// field (click and focus change both lead to StartNumericBrowser) is ignored until the
        /// first dialog closes.
        /// </summary>
        private bool _numericBrowserStarted;
        /// <summary>
        /// Per-field settings read by position in StartNumericBrowser: Item1 min, Item2 max, Item3
        /// step, Item4 decimal places, Item5 caption. The order in which SetupNumericValueBrowser
        /// builds the tuple must match that reading order.
        /// </summary>
        private Dictionary<EditText, Tuple<decimal, decimal, decimal, int, string>> _numericControls = new Dictionary<EditText, Tuple<decimal, decimal, decimal, int, string>>();
        /// <summary>
        /// Runs the subclass customization on every start, after the base has started, so the
        /// dialog's views are ready when the setup helpers are called.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            OnCustomizeControls();
        }

        /// <summary>
        /// Only the click handlers are detached; the dictionary entries stay, so a later OnStart
        /// that sets the same fields up again replaces them instead of adding duplicates.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            RemoveNumericBrowsers();
        }

        /// <summary>
        /// Override point for subclasses to call the Setup helpers; empty by default.
        /// </summary>
        protected virtual void OnCustomizeControls()
        {
        }

        /// <summary>
        /// Makes the radio buttons exclusive: checking one unchecks the others.
        /// </summary>
        protected void SetupRadioGroup(params RadioButton[] buttons)
        {
            foreach (var button in buttons)
            {
                // Each lambda captures the button of its own iteration, so it knows which button
                // raised the event and which buttons to clear.
                button.CheckedChange += (s, e) =>
                {
                    // Unchecking the other buttons raises CheckedChange on them too; returning
                    // when a button is unchecked keeps those events from clearing anything else.
                    if (!button.Checked)
                        return;
                    foreach (var other in buttons)
                        if (other != button)
                            other.Checked = false;
                };
            }
        }

        /// <summary>
        /// Turns an EditText into a tap-to-edit numeric field. parentname and itemname select a UI
        /// customization entry that can replace the caption and the limits; without one, the
        /// caption comes from the translation of resourcekey.
        /// </summary>
        protected void SetupNumericValueBrowser(EditText v, decimal min, decimal max,
                                                    decimal step, int decimalplaces, string resourcekey, string defaulttext,
                                                    string parentname = null, string itemname = null, string gridcolumnname = null)
        {
        
            if (v == null)
            {
                throw new ArgumentNullException("v");
            }

            // Registering the same field again replaces its settings; without removing the entry
            // first, Dictionary.Add would throw on the duplicate key.
            if (_numericControls.ContainsKey(v))
            {
                v.Click -= NumericField_Click;
                _numericControls.Remove(v);
            }

            string caption = string.Empty;

            // Apply Customization ?
            var customization = EDKMApplication.Current.UIItemCustomizationCache.FirstOrDefault(x =>
                x.BO.LabelParentName == parentname && x.BO.LabelItemName == itemname ||
                x.BO.EditorParentName == parentname && x.BO.EditorItemName == itemname);

            // A customization sets the caption from its Text and overrides max and min only when
            // its strings parse under the current culture. For example, MaxVal "50" gives max 50,
            // while an empty or unparsable MaxVal keeps the caller's max.
            if (customization != null)
            {
                caption = customization.BO.Text;
                decimal output;

                if (decimal.TryParse(customization.BO.MaxVal, out output))
                {
                    max = output;
                }
                if (decimal.TryParse(customization.BO.MinVal, out output))
                {
                    min = output;
                }
            }
            else
            {
                // Without a customization, GetStringTranslation is given the resource key together
                // with the default text.
                caption = ((EDKMApplication)EDKMApplication.Current).GetStringTranslation(resourcekey, defaulttext);
            }

            _numericControls.Add(v, new Tuple<decimal, decimal, decimal, int, string>(min, max, step, decimalplaces, caption));

            // Both events go through StartNumericBrowser, whose flag and dictionary check decide
            // whether a dialog actually opens.
            v.Click += NumericField_Click;
            v.FocusChange += NumericField_FocusChange;
        }

        /// <summary>
        /// Opens the dialog only when the field gains focus; losing focus raises the same event and
        /// is ignored here.
        /// </summary>
        private async void NumericField_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            EditText field = sender as EditText;

            if (field == null)
            {
                return;
            }

            if (field.HasFocus)
            {
                await StartNumericBrowser(field);
            }
        }

        /// <summary>
        /// Handles taps on a field that already has focus, where no focus change occurs.
        /// </summary>
        private async void NumericField_Click(object sender, EventArgs e)
        {
            EditText field = sender as EditText;

            if (field == null)
            {
                return;
            }
            await StartNumericBrowser(field);

        }

        /// <summary>
        /// Reads the field's stored settings, shows the phone or the regular number dialog with the
        /// current value, writes the confirmed value back as text, then hides the soft keyboard and
        /// clears the re-entry flag.
        /// </summary>
        private async Task StartNumericBrowser(EditText et)
        {
            // Fields that were never registered, or a call while another dialog is open, return
            // without doing anything.
            if(!_numericControls.ContainsKey(et) || _numericBrowserStarted)
            {
                return;
            }

            _numericBrowserStarted = true;
            var data = _numericControls[et];

            decimal oldval;
            // Empty or unparsable text leaves oldval at 0, because TryParse sets its out value to
            // zero when it fails, so the dialog starts at 0.
            decimal.TryParse(et.Text, out oldval);

            // Caption, starting value, then min, max, step and decimal places taken from the
            // stored tuple.
            BrowseNumericValueArgs args = new BrowseNumericValueArgs(data.Item5, oldval,
                                                                     data.Item1, data.Item2, data.Item3,
                                                                     data.Item4, true);
            // Both branches handle the result the same way; only the dialog class differs with the
            // device type.
            if (EDKMApplication.Current.IsPhoneDevice)
            {
                NumericValueDialog_Phone dialog = new NumericValueDialog_Phone(Activity);
                var result = await dialog.ShowDialogAsync(args);

                // Only an Ok result changes the text. A confirmed null value clears the field, and
                // any other result leaves the old text in place.
                if (result != null && result.Result == DialogResultEnum.Ok)
                {
                    if (result.Data.Value.HasValue)
                    {
                        et.Text = result.Data.Value.ToString();
                    }
                    else
                    {
                        et.Text = string.Empty;
                    }
                }
            }
            else
            {
                NumericValueDialog dialog = new NumericValueDialog(Activity);
                var result = await dialog.ShowDialogAsync(args);

                if (result != null && result.Result == DialogResultEnum.Ok)
                {
                    if (result.Data.Value.HasValue)
                    {
                        et.Text = result.Data.Value.ToString();
                    }
                    else
                    {
                        et.Text = string.Empty;
                    }
                }
            }

            // Hides the keyboard that focusing the EditText can bring up, so it is not left open
            // after the dialog closes.
            var inm = Activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
            inm?.HideSoftInputFromWindow(et.WindowToken, HideSoftInputFlags.None);

            _numericBrowserStarted = false;
        }

        /// <summary>
        /// Detaches only the click handler from each registered field; the entries themselves are
        /// kept.
        /// </summary>
        private void RemoveNumericBrowsers()
        {
            foreach (var kvp in _numericControls)
            {
                kvp.Key.Click -= NumericField_Click;
            }
        }

        /// <summary>
        /// Binds a spinner to lookup items keyed by nullable int ID, so a null row is keyed as null
        /// and a real item by its ID.
        /// </summary>
        protected void SetupSpinnerLookUpBinding(Spinner spinner, IEnumerable<LookUpItemBO> items, INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem)
        {
            SetupSpinnerBinding<LookUpItemBO, int?>(spinner, items, RenderLookUpItem, dataObject, selectedItemPropertyPath, x => x == null ? new int?() : x.ID, insertNullItem);
        }

        /// <summary>
        /// Reuses convertView when the spinner supplies one and otherwise inflates simple_row.
        /// Inactive items get strike-through, and items limited to other MandIDs are shown in
        /// italics.
        /// </summary>
        private View RenderLookUpItem(LookUpItemBO item, int position, IEnumerable<LookUpItemBO> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.simple_row, null);
            }

            if (item != null)
            {
                TextView textView = view.FindViewById<TextView>(Resource.Id.textview);

                if (textView != null)
                {
                    textView.Text = item.BO.Bezeichnung;

                    if (!item.BO.IsActive)
                    {
                        // The flag is both set and cleared explicitly because a recycled view
                        // keeps the paint flags of the item it showed before.
                        textView.PaintFlags = textView.PaintFlags | PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        textView.PaintFlags = textView.PaintFlags & ~PaintFlags.StrikeThruText;
                    }

                    // Resets to normal first, so a recycled view that was italic for another item
                    // does not stay italic.
                    textView.SetTypeface(null, TypefaceStyle.Normal);

                    // MandIDs is split on commas. A list with an empty entry is not checked
                    // further; otherwise a list without the current MandID gives italics. For
                    // example "1,3" with current "2" is italic, and with current "3" it is normal.
                    if (!string.IsNullOrEmpty(item.BO.MandIDs))
                    {
                        List<string> m = StringExtensions.ToListFromDelimitedString(item.BO.MandIDs, x => x, ",").ToList();

                        if (!m.Contains(string.Empty))
                            if (!m.Contains(EDKMApplication.Current.CurrentMandant.BO.MandID))
                            {
                                textView.SetTypeface(null, TypefaceStyle.Italic);
                            }
                    }
                }
            }
            else
            {
                // A null item, such as an inserted empty row, shows blank text.
                view.FindViewById<TextView>(Resource.Id.textview).Text = string.Empty;
            }
            return view;
        }

        /// <summary>
        /// Reiter types are keyed by GlobalID, and a null row is keyed as Guid.Empty instead of
        /// null.
        /// </summary>
        protected void SetupSpinnerReiterTypBinding(Spinner spinner, IEnumerable<ReiterTypBO> items, INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem)
        {
            SetupSpinnerBinding<ReiterTypBO, Guid>(spinner, items, RenderReiterTypItem, dataObject, selectedItemPropertyPath, x => x == null ? Guid.Empty : x.GlobalID, insertNullItem);
        }

        /// <summary>
        /// Same rendering as the lookup rows, plus a background color taken from the item's Color.
        /// </summary>
        private View RenderReiterTypItem(ReiterTypBO item, int position, IEnumerable<ReiterTypBO> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.simple_row, null);
            }

            if (item != null)
            {
                TextView textView = view.FindViewById<TextView>(Resource.Id.textview);

                if (textView != null)
                {
                    textView.Text = item.BO.Bezeichnung;
                    if (!item.BO.IsActive)
                    {
                        textView.PaintFlags = textView.PaintFlags | PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        textView.PaintFlags = textView.PaintFlags & ~PaintFlags.StrikeThruText;
                    }

                    textView.SetTypeface(null, TypefaceStyle.Normal);

                    if (!string.IsNullOrEmpty(item.BO.MandIDs))
                    {
                        List<string> m = StringExtensions.ToListFromDelimitedString(item.BO.MandIDs, x => x, ",").ToList();
                      
                        if (!m.Contains(string.Empty))
                            if (!m.Contains(EDKMApplication.Current.CurrentMandant.BO.MandID))
                            {
                               textView.SetTypeface(null, TypefaceStyle.Italic);
                            }
                    }

                    // The color string is converted with the "mild" parameter and the two-letter
                    // language of the current UI culture; a null Color leaves the background
                    // unchanged.
                    if (item.BO.Color != null)
                      view.SetBackgroundColor(_colorCnv.Convert(item.BO.Color, "mild", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName));
                }
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.textview).Text = string.Empty;
            }
            return view;
        }

        /// <summary>
        /// Binds professional-person items keyed by nullable int ID, with a null row keyed as null.
        /// </summary>
        protected void SetupSpinnerFachPersonBinding(Spinner spinner, IEnumerable<FachPersonBO> items, INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem)
        {
            SetupSpinnerBinding<FachPersonBO, int?>(spinner, items, RenderFachPersonItem, dataObject, selectedItemPropertyPath, x => x == null ? new int?() : x.ID, insertNullItem);
        }

        /// <summary>
        /// Static converters shared by every instance of every dialog derived from this base.
        /// </summary>
        private static SolidColorConverter _colorCnv = new SolidColorConverter();
        private static FachPersonNameConverter _fachPersonNameCnv = new FachPersonNameConverter();

        
        /// <summary>
        /// Text comes from the name converter. The strike-through for inactive items and the
        /// MandIDs italics work as in the lookup renderer.
        /// </summary>
        private View RenderFachPersonItem(FachPersonBO item, int position, IEnumerable<FachPersonBO> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.simple_row, null);
            }

            if (item != null)
            {
                TextView textView = view.FindViewById<TextView>(Resource.Id.textview);

                if (textView != null)
                {
                    textView.Text = _fachPersonNameCnv.Convert(item, null, null);

                    if (!item.BO.IsActive)
                    {
                        textView.PaintFlags = textView.PaintFlags | PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        textView.PaintFlags = textView.PaintFlags & ~PaintFlags.StrikeThruText;
                    }

                    textView.SetTypeface(null, TypefaceStyle.Normal);

                    if (!string.IsNullOrEmpty(item.BO.MandIDs))
                    {
                        List<string> m = StringExtensions.ToListFromDelimitedString(item.BO.MandIDs, x => x, ",").ToList();

                        if (!m.Contains(string.Empty))
                            if (!m.Contains(EDKMApplication.Current.CurrentMandant.BO.MandID))
                            {
                                textView.SetTypeface(null, TypefaceStyle.Italic);
                            }
                    }
                }
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.textview).Text = string.Empty;
            }

            return view;
        }

        /// <summary>
        /// RenderFachPersonItem names an overload set here; the compiler picks the BezugsPersonBO
        /// overload because it matches the delegate's item type.
        /// </summary>
        protected void SetupSpinnerBezugPersonBinding(Spinner spinner, IEnumerable<BezugsPersonBO> items, INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem)
        {
            SetupSpinnerBinding<BezugsPersonBO, int?>(spinner, items, RenderFachPersonItem, dataObject, selectedItemPropertyPath, x => x == null ? new int?() : x.ID, insertNullItem);
        }


        /// <summary>
        /// Shows FullName and strikes through inactive persons; there is no MandIDs italics and no
        /// typeface reset.
        /// </summary>
        private View RenderFachPersonItem(BezugsPersonBO item, int position, IEnumerable<BezugsPersonBO> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.simple_row, null);
            }

            if (item != null)
            {
                TextView textView = view.FindViewById<TextView>(Resource.Id.textview);

                if (textView != null)
                {
                    textView.Text = item.FullName;

                    if (!item.BO.IsActive)
                    {
                        textView.PaintFlags = textView.PaintFlags | PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        textView.PaintFlags = textView.PaintFlags & ~PaintFlags.StrikeThruText;
                    }
                }
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.textview).Text = string.Empty;
            }

            return view;
        }

        #region Leiterkategorie
        /// <summary>
        /// Binds leader categories keyed by nullable int ID, with a null row keyed as null.
        /// </summary>
        protected void SetupSpinnerLeiKatBinding(Spinner spinner, IEnumerable<LeiKatBO> items, INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem)
        {
            SetupSpinnerBinding<LeiKatBO, int?>(spinner, items, RenderLeiKatItem, dataObject, selectedItemPropertyPath, x => x == null ? new int?() : x.ID, insertNullItem);
        }

        /// <summary>
        /// Shows the designation and strikes through inactive categories; the typeface is never
        /// changed here.
        /// </summary>
        private View RenderLeiKatItem(LeiKatBO item, int position, IEnumerable<LeiKatBO> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.simple_row, null);
            }

            if (item != null)
            {
                TextView textView = view.FindViewById<TextView>(Resource.Id.textview);

                if (textView != null)
                {
                    textView.Text = item.BO.Bezeichnung;

                    if (!item.BO.IsActive)
                    {
                        textView.PaintFlags = textView.PaintFlags | PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        textView.PaintFlags = textView.PaintFlags & ~PaintFlags.StrikeThruText;
                    }
                }
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.textview).Text = string.Empty;
            }
            return view;
        }
        #endregion

        #region Diagnosekategorie
        /// <summary>
        /// Binds diagnosis categories keyed by nullable int ID, with a null row keyed as null.
        /// </summary>
        protected void SetupSpinnerDiagnoseKatBinding(Spinner spinner, IEnumerable<DiagnoseKatBO> items, INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem)
        {
            SetupSpinnerBinding<DiagnoseKatBO, int?>(spinner, items, RenderDiagnoseKatItem, dataObject, selectedItemPropertyPath, x => x == null ? new int?() : x.ID, insertNullItem);
        }

        /// <summary>
        /// Same rendering as the leader categories: designation text and strike-through when
        /// inactive.
        /// </summary>
        private View RenderDiagnoseKatItem(DiagnoseKatBO item, int position, IEnumerable<DiagnoseKatBO> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.simple_row, null);
            }

            if (item != null)
            {
                TextView textView = view.FindViewById<TextView>(Resource.Id.textview);

                if (textView != null)
                {
                    textView.Text = item.BO.Bezeichnung;

                    if (!item.BO.IsActive)
                    {
                        textView.PaintFlags = textView.PaintFlags | PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        textView.PaintFlags = textView.PaintFlags & ~PaintFlags.StrikeThruText;
                    }
                }
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.textview).Text = string.Empty;
            }
            return view;
        }
        #endregion

        #region Schicht
        /// <summary>
        /// Binds shifts keyed by nullable int ID, with a null row keyed as null.
        /// </summary>
        protected void SetupSpinnerSchichtBinding(Spinner spinner, IEnumerable<SchichtBO> items, INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem)
        {
            SetupSpinnerBinding<SchichtBO, int?>(spinner, items, RenderSchichtItem, dataObject, selectedItemPropertyPath, x => x == null ? new int?() : x.ID, insertNullItem); 
        }

        /// <summary>
        /// Shows the shift designation and strikes through inactive shifts, clearing the flag again
        /// for active ones on recycled views.
        /// </summary>
        private View RenderSchichtItem(SchichtBO item, int position, IEnumerable<SchichtBO> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.simple_row, null);
            }

            if (item != null)
            {
                TextView textView = view.FindViewById<TextView>(Resource.Id.textview);

                if (textView != null)
                {
                    textView.Text = item.BO.Bezeichnung;
                    if (!item.BO.IsActive)
                    {
                        textView.PaintFlags = textView.PaintFlags | PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        textView.PaintFlags = textView.PaintFlags & ~PaintFlags.StrikeThruText;
                    }
                }
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.textview).Text = string.Empty;
            }
            return view;
        }
        #endregion

        #region Plankurve Schicht
        /// <summary>
        /// Binds plan-curve shifts keyed by nullable int ID, with a null row keyed as null.
        /// </summary>
        protected void SetupSpinnerPlSchichtBinding(Spinner spinner, IEnumerable<PlSchichtBO> items, INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem)
        {
            SetupSpinnerBinding<PlSchichtBO, int?>(spinner, items, RenderPlSchichtItem, dataObject, selectedItemPropertyPath, x => x == null ? new int?() : x.ID, insertNullItem);
        }

        /// <summary>
        /// Designation text plus strike-through for inactive entries, like the shift renderer.
        /// </summary>
        private View RenderPlSchichtItem(PlSchichtBO item, int position, IEnumerable<PlSchichtBO> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.simple_row, null);
            }

            if (item != null)
            {
                TextView textView = view.FindViewById<TextView>(Resource.Id.textview);

                if (textView != null)
                {
                    textView.Text = item.BO.Bezeichnung;

                    if (!item.BO.IsActive)
                    {
                        textView.PaintFlags = textView.PaintFlags | PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        textView.PaintFlags = textView.PaintFlags & ~PaintFlags.StrikeThruText;
                    }
                }
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.textview).Text = string.Empty;
            }
            return view;
        }
        #endregion

        #region User
        /// <summary>
        /// Static converter that builds the displayed user name, shared by all instances.
        /// </summary>
        private static UserNameConverter _userNameCnv = new UserNameConverter();
        /// <summary>
        /// Binds users keyed by nullable int ID, with a null row keyed as null.
        /// </summary>
        protected void SetupSpinnerUserBinding(Spinner spinner, IEnumerable<UserBO> items, INotifyPropertyChanged dataObject, string selectedItemPropertyPath, bool insertNullItem)
        {
            SetupSpinnerBinding<UserBO, int?>(spinner, items, RenderUserItem, dataObject, selectedItemPropertyPath, x => x == null ? new int?() : x.ID, insertNullItem);
        }


        /// <summary>
        /// Text comes from the user name converter, and inactive users get strike-through; the
        /// MandIDs italics are not applied to users.
        /// </summary>
        private View RenderUserItem(UserBO item, int position, IEnumerable<UserBO> items, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.simple_row, null);
            }

            if (item != null)
            {
                TextView textView = view.FindViewById<TextView>(Resource.Id.textview);

                if (textView != null)
                {
                    textView.Text = _userNameCnv.Convert(item, null, null);

                    if (!item.BO.IsActive)
                    {
                        textView.PaintFlags = textView.PaintFlags | PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        textView.PaintFlags = textView.PaintFlags & ~PaintFlags.StrikeThruText;
                    }
                }
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.textview).Text = string.Empty;
            }

            return view;
        }
        #endregion
    }
}
