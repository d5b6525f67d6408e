/*
 * These tests show a form dialog bound to a Person and check every widget binding in both
 * directions. Property changes on the person update the views, and typing, taps and item picks
 * write back to the person. A bound Active flag enables or disables the checkbox. FormDialog wires
 * its layout in OnCreateBindings. Its OK command sets the result and dismisses, which completes
 * the ShowDialogAsync task with the same Person and removes all bindings, so later changes no
 * longer reach the views.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Xunit;
using Zendanix.Belmerel.Android;
using Zendanix.Belmerel.Shared;

namespace DORRIVIK.Tests.DroidFramework
{
    public class Person : INotifyPropertyChanged
    {
        string _name, _choice, _picked;
        bool _active, _checked;
        public string Name { get => _name; set => Set(ref _name, value); }
        public bool Active { get => _active; set => Set(ref _active, value); }
        public bool Checked { get => _checked; set => Set(ref _checked, value); }
        public string Choice { get => _choice; set => Set(ref _choice, value); }
        public string Picked { get => _picked; set => Set(ref _picked, value); }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// PropertyChanged is raised on every set, even when the value is unchanged, so bindings
        /// are notified for each assignment.
        /// </summary>
        void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>The form layout bound through DialogBase's Setup*Binding family; OK closes it.</summary>
    public class FormDialog : DialogBase<Person>
    {
        public FormDialog(FragmentActivity activity) : base(activity) { }

        protected override int ContentViewID => TestResource.Layout.form;

        protected override void OnCreateBindings()
        {
            var p = DataContext.Data;
            SetupEditTextBinding(FindViewById<EditText>(TestResource.Id.name), p, "Name");
            SetupTextViewBinding(FindViewById<TextView>(TestResource.Id.label), p, "Name");
            SetupSwitchBinding(FindViewById<Switch>(TestResource.Id.active), p, "Active");
            SetupCheckBoxBinding(FindViewById<CheckBox>(TestResource.Id.check), p, "Checked");
            // The checkbox's Enabled follows Active, so turning the switch off makes the checkbox
            // untappable.
            SetupViewEnabledBinding(FindViewById<CheckBox>(TestResource.Id.check), p, "Active");
            // The spinner selects the position of the item equal to Choice, so "y" gives position
            // 1. Picking an item writes its string back to Choice.
            SetupSpinnerBinding(FindViewById<Spinner>(TestResource.Id.choice), new[] { "x", "y", "z" }, Render, p, "Choice");
            SetupListViewBinding(FindViewById<ListView>(TestResource.Id.list), new[] { "a", "b", "c" }, Render, p, "Picked");
            SetupButtonBinding(FindViewById<Button>(TestResource.Id.ok), new PageCommand("ok", () =>
            {
                DataContext.Result = DialogResultEnum.Ok;
                Dismiss();
            }) { Enabled = true });
        }

        /// <summary>
        /// An existing TextView passed as convertView is reused. Otherwise a new one is created,
        /// and its text is set to the item either way.
        /// </summary>
        View Render(string item, int position, IEnumerable<string> items, View convertView, ViewGroup parent)
        {
            var tv = convertView as TextView ?? new TextView(Context);
            tv.Text = item;
            return tv;
        }

        /// <summary>
        /// Both binding collections are counted, so the test can prove that dismissal empties them,
        /// which gives 0.
        /// </summary>
        public int BindingCount => Bindings.Count + BindingUpdaters.Count;
    }

    [Collection("BelmerelApplication")]
    public class BindingTests : DroidTest
    {
        [Fact]
        public void DialogBindsEachWidgetBothWaysAndReturnsItsDataWhenDismissed()
        {
            DroidTestApp.Start();
            var person = new Person { Name = "Anna", Choice = "y", Picked = "b" };
            var dialog = new FormDialog(new FragmentActivity());
            Task<DialogData<Person>> shown = dialog.ShowDialogAsync(person);
            AndroidHost.RunPending();
            Assert.Same(dialog, AndroidHost.Dialogs.Single());

            var name = dialog.FindViewById<EditText>(TestResource.Id.name);
            var label = dialog.FindViewById<TextView>(TestResource.Id.label);
            var active = dialog.FindViewById<Switch>(TestResource.Id.active);
            var check = dialog.FindViewById<CheckBox>(TestResource.Id.check);
            var choice = dialog.FindViewById<Spinner>(TestResource.Id.choice);
            var list = dialog.FindViewById<ListView>(TestResource.Id.list);
            var ok = dialog.FindViewById<Button>(TestResource.Id.ok);

            // data -> views
            Assert.Equal("Anna", name.Text);
            Assert.Equal("Anna", label.Text);
            Assert.Equal("Fine", ok.Text);
            Assert.Equal(1, choice.SelectedItemPosition);
            Assert.True(list.IsItemChecked(1));
            // Active starts false, so the checkbox bound to it starts disabled.
            Assert.False(check.Enabled);
            person.Active = true;
            person.Picked = "c";
            person.Choice = "x";
            Assert.True(active.Checked);
            Assert.True(check.Enabled);
            // Picked moving from "b" to "c" must uncheck position 1 and check position 2, not add
            // a second checked item.
            Assert.True(list.IsItemChecked(2) && !list.IsItemChecked(1));
            Assert.Equal(0, choice.SelectedItemPosition);

            // views -> data
            Assert.True(AndroidHost.Type(name, "Berta"));
            Assert.Equal("Berta", person.Name);
            Assert.Equal("Berta", label.Text);
            AndroidHost.Tap(check);
            Assert.True(person.Checked);
            Assert.True(AndroidHost.TapItem(choice, 2));
            Assert.Equal("z", person.Choice);
            // There is one child row per list item: a, b and c.
            Assert.Equal(3, list.ChildCount);
            Assert.True(AndroidHost.TapItem(list, 0));
            Assert.Equal("a", person.Picked);

            // OK dismisses: the awaited data come back and the bindings are gone
            Assert.True(AndroidHost.Tap(ok));
            // Tapping OK runs the command, which sets Ok and dismisses, so the awaited task
            // completes with that result.
            Assert.True(shown.Wait(5000));
            Assert.Equal(DialogResultEnum.Ok, shown.Result.Result);
            Assert.Same(person, shown.Result.Data);
            Assert.Empty(AndroidHost.Dialogs);
            Assert.Equal(0, dialog.BindingCount);
            // After dismissal, the EditText no longer listens to the person, so it keeps "Berta".
            person.Name = "Carl";
            Assert.Equal("Berta", name.Text);
        }

        [Fact]
        public void SwitchTurnedOffWritesFalseAndDisablesTheBoundView()
        {
            DroidTestApp.Start();
            var person = new Person { Active = true };
            var dialog = new FormDialog(new FragmentActivity());
            // No RunPending runs here, so this test relies on the bindings being in place as soon
            // as ShowDialogAsync returns.
            var shown = dialog.ShowDialogAsync(person);
            var check = dialog.FindViewById<CheckBox>(TestResource.Id.check);
            Assert.True(check.Enabled);
            Assert.True(AndroidHost.Tap(dialog.FindViewById<Switch>(TestResource.Id.active)));
            Assert.False(person.Active);
            Assert.False(check.Enabled);
            // A tap on the disabled checkbox reports false and leaves Checked unchanged.
            Assert.False(AndroidHost.Tap(check));
            Assert.False(person.Checked);
            // Back closes the dialog without OK, and the shown task must still complete.
            AndroidHost.Back();
            Assert.True(shown.Wait(5000));
            Assert.Empty(AndroidHost.Dialogs);
        }
    }
}
