/*
 * Loads one downloadable report for the current Bewohner from the core backend as a base64 string
 * with a validity timestamp, and holds both in bindable properties. Subclasses choose the report
 * by overriding ReportBinType and ViewID. The first load comes through OnLoadDataAsync, and later
 * reloads go through RefreshReport, which applies the result on the UI task scheduler. Changes to
 * local BinaryDataBO data, the refresh command and the data refresh all trigger a reload. The Open
 * command decodes the held report and launches it as a PDF file named after the Bewohner and the
 * menu title.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.VL;
using DORRIVIK.Shared.Backend;
using System.Linq;
using System.IO;


namespace DORRIVIK.Shared.VL
{
    /// <summary>
    /// Inherits the diagnosis report's view ID, report type and command setup without changing
    /// them.
    /// </summary>
    public class DiagnoseRptDemoVL : DiagnosenRptVL
        {
        public DiagnoseRptDemoVL() : base() { }
        }
    /// <summary>
    /// Binds the shared report logic to the diagnosis report; the initialization overrides only
    /// call the base.
    /// </summary>
    public class DiagnosenRptVL : DownloadedReportBaseVL
        {
        public DiagnosenRptVL() : base() { }
        protected override string ViewID => "DIAGNOSEN_RPT";

        /// <summary>
        /// Selects which report LoadReport requests from the backend and which changed BinaryDataBO
        /// triggers a reload.
        /// </summary>
        protected override EnumBinaryDataType ReportBinType => EnumBinaryDataType.DiagnoseRpt;

        protected override void OnInitializeParameters() { base.OnInitializeParameters(); }
        protected override void OnInitializeCommands() { base.OnInitializeCommands(); }
        protected override void OnInitializeFeatureStates() { base.OnInitializeFeatureStates(); }
        protected override void OnEnableDisable() 
            {
            base.OnEnableDisable();
            }
        }

    /// <summary>
    /// Starts with no report and a validity time of now, so OnEnableDisable leaves Open disabled
    /// until a load supplies data.
    /// </summary>
    public class DownloadedReportBaseDemoVL : DownloadedReportBaseVL
        {
        public DownloadedReportBaseDemoVL() :base(){
            CurrentReportData = null;
            CurrentDataValidAt = DateTimeOffset.Now;
            }
        }
    public class DownloadedReportBaseVL : EDKMViewLogicBase
        {
        public string _currentReportData;
        public DateTimeOffset? _dataValidityTimestamp;
        public DownloadedReportBaseVL():base() { }

        /// <summary>
        /// Has no setter, so a subclass must override it to request a specific report type.
        /// </summary>
        protected virtual EnumBinaryDataType ReportBinType { get; }

        protected override void OnLocalBOListChanged(Type t)
            {
            base.OnLocalBOListChanged(t);
            // Any change to the BinaryDataBO list reloads without forcing, whichever report the
            // list change concerns.
            if (t == typeof(BinaryDataBO))
                RefreshReport(false);
            }

        protected override void OnLocalBOChanged(Object BO)
            {
            base.OnLocalBOChanged(BO);
            if (BO == null)
                return; 
            // Reloads only for a BinaryDataBO of the current Bewohner whose data type is this
            // view's report type.
            if (BO is BinaryDataBO bo && bo.GlobalID == EDKMApplicationSource.Application.CurrentBewohner.GlobalID && bo.BO.DataType == this.ReportBinType)
                RefreshReport(false);
            }
        protected override async Task OnLoadDataAsync()
            {
            // The tuple returned by LoadReport is deconstructed straight into both properties,
            // each raising its own change notification.
            await base.OnLoadDataAsync();
            (CurrentReportData, CurrentDataValidAt) = await LoadReport(EDKMApplicationSource.Application.CurrentBewohner.ID, false);
            }

        protected override async Task OnRefreshDataAsync()
            {
            await base.OnRefreshDataAsync();
            await RefreshReport(false);
            }
        /// <summary>
        /// Continues on the UI task scheduler so the property changes and EnableDisable run on the
        /// UI thread; the returned task completes after that continuation.
        /// </summary>
        protected Task RefreshReport(bool forcereload)
            {
            var t = LoadReport(EDKMApplicationSource.Application.CurrentBewohner.ID, forcereload);
            
            var ret= t.ContinueWith(task =>
            {
                // A failed load is dropped silently and leaves the shown report and timestamp
                // unchanged.
                if (task.IsFaulted) return;
                else
                    {
                    var r = task.Result;
                    // Only a changed validity timestamp replaces the shown report, so a reload
                    // that returns the same version raises no property change. A faulted or empty
                    // load leaves the current report in place. A report that arrives after the
                    // screen opened enables Open.
                    if (CurrentDataValidAt != r.DataValidAt)
                        {
                        CurrentReportData = r.Data;
                        CurrentDataValidAt = r.DataValidAt;
                        EnableDisable();
                        }
                    }
            }, EDKMApplicationSource.Application.UITaskScheduler);
            return ret;
            }
        

        /// <summary>
        /// forcereload is passed through to the backend; the refresh command sets it, while load,
        /// data refresh and BO changes do not.
        /// </summary>
        public async Task<(string Data, DateTimeOffset? DataValidAt)> LoadReport(Int32 bewohnerid, bool forcereload)
            {
            var rwds = await EDKMApplicationSource.Application.CoreBackend.GetDownloadableReport(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, bewohnerid, this.ReportBinType, forcereload);
            // A missing or failed response yields default, a tuple whose Data and DataValidAt are
            // both null.
            if (rwds == null || rwds.HasError)
                {
                return default;
                }
            return rwds.Payload;
            }

        protected override void OnInitializeParameters()
            {
            base.OnInitializeParameters();
            }

        #region Commands
        //############### InitializeCommands ################################################################
        protected override void OnInitializeCommands()
            {
            base.OnInitializeCommands();
            // Registered under the same key that the OpenCommand property searches for, so the
            // property returns null before initialization.
            Commands.Add(new PageCommand("OpenCommand", OnOpenCommand));
            }

        public PageCommand OpenCommand => (PageCommand)Commands.FirstOrDefault(x => x.Key == "OpenCommand");
        #endregion
        #region FeatureStates
        //############### InitializeFeatureStates ################################################################
        protected override void OnInitializeFeatureStates()
            {
            base.OnInitializeFeatureStates();
            FeatureStates.Add(new FeatureState("ImportNewMediaFS"));
            }
        public FeatureState ImportNewMediaFS => FeatureStates.FirstOrDefault(x => x.FeatureName == "ImportNewMediaFS");
        #endregion FeatureStates
        
        public string CurrentReportData
            {
            get => _currentReportData;
            set
                {
                // Setting an equal value raises no PropertyChanged, so repeated loads of the same
                // report do not rebind the view.
                if (value == CurrentReportData) return;
                _currentReportData = value;
                OnPropertyChanged("CurrentReportData");
                }
            }
        public DateTimeOffset? CurrentDataValidAt
            {
            get => _dataValidityTimestamp;
            set
                {
                if (value == CurrentDataValidAt) return;
                _dataValidityTimestamp = value;
                OnPropertyChanged("CurrentDataValidAt");
                }
            }

        /// <summary>
        /// The explicit refresh forces a backend reload, and the returned task is not awaited.
        /// </summary>
        protected override void OnRefreshCommand() { RefreshReport(true); }

        public async void OnOpenCommand()
            {
            var rpt = CurrentReportData;
            // Without report data there is nothing to decode, so Open does nothing.
            if (string.IsNullOrEmpty(rpt)) return;

            string bewname = new BewohnerNameConverter().Convert(EDKMApplicationSource.Application.CurrentBewohner,null,null);

            // The menu entry whose Name equals ViewID supplies the display title; if none matches
            // or it is not a PageMenuItem, the title is left out of the file name.
            var r = (await EDKMApplicationSource.Application.CoreBackend.GetMainMenu(EDKMApplicationSource.Application.CurrentAccount)).Payload.FirstOrDefault(x=> x.Name == this.ViewID);
            var title = r as PageMenuItem;

            using (var srcstream = new System.IO.MemoryStream(Zendanix.Belmerel.Shared.StringExtensions.FromBase64StringToByteArray(rpt)))
                {
                var filename = string.Empty;
                // The name has the form Bewohner name, title, date and time on a 12-hour clock,
                // then .pdf, for example Name_Title_yyyyMMdd_hhmm.pdf.
                if (title != null)
                    filename = bewname + "_" + title.DisplayName + "_" + DateTime.Now.ToString("yyyyMMdd_hhmm") + ".pdf";
                else
                    filename = bewname + "_" + DateTime.Now.ToString("yyyyMMdd_hhmm") + ".pdf";
                await LaunchFileAsync(filename, srcstream);
                }
            return;
            }


        protected override void OnEnableDisable()
            {
            base.OnEnableDisable();
            GoBackCommand.Enabled = false;
            // Open needs report data, the user's Show right for this view and the application
            // being outside emergency mode.
            OpenCommand.Enabled = !string.IsNullOrEmpty(CurrentReportData) && EDKMApplicationSource.Application.CurrentUser.GetAccessRight(ViewID).Show && !EDKMApplicationSource.Application.EmergencyMode;
            return;
            }
        }
    }
