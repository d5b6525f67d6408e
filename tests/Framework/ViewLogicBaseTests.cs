/*
 * Drives ViewLogicBase without a real screen: requests go out through the ViewActionRequested
 * delegate, and the tests cover parameters, loading and saving, the save prompt on leaving with
 * changes, restoring marked state, and translation lookup. TestVL records what the base calls and
 * lets each test steer verification and change detection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Xunit;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Tests.Framework
{
    [Collection("BelmerelApplication")]
    public class ViewLogicBaseTests
    {
        class TestVL : ViewLogicBase
        {
            /// <summary>
            /// The marked fields are the ones OnSaveState writes and OnLoadState reads back.
            /// </summary>
            [ViewLogicState]
            private int _counter;
            [ViewLogicState]
            private ObservableCollection<string> _rows = new ObservableCollection<string>();

            public bool Valid = true, Saved, Changed;
            public int EnableDisableRuns;
            public EnumViewLogicState StatusWhileLoading;
            public bool LoadingFlagWhileLoading;

            public int Counter { get { return _counter; } set { _counter = value; } }

            public ObservableCollection<string> Rows { get { return _rows; } }

            protected override void OnInitializeParameters()
            {
                base.OnInitializeParameters();
                // A default of "0" that InitializeParameters with "EditMode=1" overrides, turning
                // on IsEditMode.
                Parameters.Add("EditMode", "0");
            }

            protected override async Task OnLoadDataAsync()
            {
                // Yielding first means the status and flag are read while the base still counts
                // the load as running.
                await Task.Yield();
                StatusWhileLoading = Status;
                LoadingFlagWhileLoading = AsyncLoadingInProgress;
            }

            protected override Task<bool> OnVerifyDataAsync() => Task.FromResult(Valid);

            protected override Task<bool> OnSaveDataAsync()
            {
                Saved = true;
                return Task.FromResult(true);
            }

            protected override bool OnHasChanges() => Changed;

            protected override void OnEnableDisable()
            {
                base.OnEnableDisable();
                EnableDisableRuns++;
            }
        }

        [Fact]
        public async Task RequestsReachTheHostingViewAndBringItsResultsBack()
        {
            var vl = new TestVL();
            // With no handler set, a message box request gives the default result.
            Assert.Equal(default(MessageResult), await vl.ShowMessageBoxAsync("no view yet"));

            var requests = new List<ViewRequestArgs>();
            vl.ViewActionRequested = e =>
            {
                requests.Add(e);
                // Answers Yes to a yes/no question and OK to anything else.
                if (e is MessageBoxRequestArgs m)
                    m.Result = m.Buttons == MessageButton.YesNo ? MessageResult.Yes : MessageResult.OK;
                if (e is PickFileRequestArgs p)
                {
                    p.Filename = "a.pdf";
                    p.Filecontent = new MemoryStream(new byte[] { 1 });
                }
                e.Handled = true;
                return Task.CompletedTask;
            };

            Assert.Equal(MessageResult.Yes, await vl.ShowMessageBoxAsync("sure?", "t", MessageButton.YesNo));
            Assert.Equal("a.pdf", (await vl.PickFileAsync(FileTypeEnum.Document)).Filename);
            // PrepareParams takes name-value pairs: 7 becomes "7" and null becomes an empty
            // string.
            await vl.NavigateToAsync("EDIT", vl.PrepareParams("ID", 7, "Note", null));
            vl.EnableDisable();
            // GoBackCommand sends a navigate-back request through the same handler.
            vl.GoBackCommand.Execute(null);

            // Requests arrive in call order: message box, file pick, navigation, going back;
            // EnableDisable sends none.
            var nav = Assert.IsType<NavigateToRequestArgs>(requests[2]);
            Assert.Equal("EDIT", nav.ViewID);
            Assert.Equal(new Dictionary<string, string> { { "ID", "7" }, { "Note", "" } }, nav.Parameters);
            Assert.IsType<NavigateBackRequestArgs>(requests[3]);
        }

        [Fact]
        public async Task HostLifecycle_TakesParametersLoadsAndSavesOnlyVerifiedData()
        {
            var vl = new TestVL();
            Assert.True(vl.IsReadOnlyMode);
            vl.InitializeParameters(new[] { "EditMode=1", "BewohnerID=3" });
            Assert.True(vl.IsEditMode);
            Assert.Equal("3", vl.Parameters["BewohnerID"]);

            // Status is Loading until the first load; during it the status is Refreshing with
            // AsyncLoadingInProgress set, and afterwards Idle with the flag cleared.
            Assert.Equal(EnumViewLogicState.Loading, vl.Status);
            await vl.LoadDataAsync();
            Assert.Equal(EnumViewLogicState.Refreshing, vl.StatusWhileLoading);
            Assert.True(vl.LoadingFlagWhileLoading);
            Assert.Equal(EnumViewLogicState.Idle, vl.Status);
            Assert.False(vl.AsyncLoadingInProgress);

            vl.Valid = false;
            // Failed verification makes SaveDataAsync return false without calling
            // OnSaveDataAsync.
            Assert.False(await vl.SaveDataAsync());
            Assert.False(vl.Saved);
            vl.Valid = true;
            Assert.True(await vl.SaveDataAsync());
            Assert.True(vl.Saved);
        }

        [Theory]
        [InlineData(MessageResult.No, true, false)]
        [InlineData(MessageResult.Cancel, false, false)]
        [InlineData(MessageResult.Yes, true, true)]
        public async Task GoingBackWithChanges_AsksWhetherToSave(MessageResult answer, bool leaves, bool saves)
        {
            TestApplication.Install();
            var vl = new TestVL { Changed = true };
            vl.ViewActionRequested = e => { ((MessageBoxRequestArgs)e).Result = answer; return Task.CompletedTask; };

            // With false the logic lets the view go despite Changed; with true the answer decides:
            // No leaves unsaved, Cancel stays, Yes saves and leaves.
            Assert.True(await vl.NavigatingFromAsync(false));
            Assert.Equal(leaves, await vl.NavigatingFromAsync(true));
            Assert.Equal(saves, vl.Saved);
        }

        [Fact]
        public void SavedStateRestoresTheMarkedFieldsAndTellsTheView()
        {
            var storage = new Dictionary<string, object>();
            var left = new TestVL { Counter = 5 };
            left.Rows.Add("old");
            // Writes the marked fields into storage while left's Rows holds only "old".
            left.OnSaveState(storage);

            // the list a screen shows (a view over it, as its bindings make) was loaded afresh before the state comes back
            var restored = new TestVL();
            var shown = new CollectionView<string>(restored.Rows);
            restored.Rows.Add("old");
            restored.Rows.Add("new");
            var heard = new List<string>();
            restored.PropertyChanged += (s, e) => heard.Add(e.PropertyName);
            restored.OnLoadState(storage);
            Assert.Equal(5, restored.Counter);
            // it stays: the saved copy is older, and the view and the logic share it
            Assert.Equal(new[] { "old", "new" }, shown);
            restored.Rows.Add("later");
            Assert.Equal(restored.Rows, shown);
            // the field _counter is told by its property's name, and the commands follow
            Assert.Equal(new[] { "Counter" }, heard);
            Assert.Equal(1, restored.EnableDisableRuns);
        }

        [Fact]
        public void GetStringTranslation_TriesTheClassKeysThenTheBareKey()
        {
            TestApplication.Install();
            // Strings is static, so these keys stay for later tests.
            TestApplication.Strings["TestVL_Title"] = "Titel";
            TestApplication.Strings["ViewLogicBase_Hint"] = "Hinweis";
            TestApplication.Strings["Global_Save"] = "Speichern";
            var vl = new TestVL();

            // The lookup tries the class's own name with the key, then ViewLogicBase's, then the
            // key itself; with no match the second argument, here also "Missing", comes back.
            Assert.Equal("Titel", vl.GetStringTranslation("Title", "Title"));
            Assert.Equal("Hinweis", vl.GetStringTranslation("Hint", "Hint"));
            Assert.Equal("Speichern", vl.GetStringTranslation("Global_Save", "Save"));
            Assert.Equal("Missing", vl.GetStringTranslation("Missing", "Missing"));
        }
    }
}
