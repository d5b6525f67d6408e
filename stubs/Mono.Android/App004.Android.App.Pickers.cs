// Stand-in for Mono.Android (Android.App.DatePickerDialog / TimePickerDialog, Android.Widget.TimePicker): the pickers are
// alert-style dialogs holding one text field with the date (yyyy-MM-dd) or time (HH:mm) to pick; the user types it there
// (id android.R.id.input) and confirms with the positive button (button1), which hands the value to the callback.
using System;
using System.Globalization;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public partial class DatePickerDialog : AlertDialog
    {
        readonly EditText _input;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            _input = new EditText(context) { Id = Android.Resource.Id.Input };
            UpdateDate(year, monthOfYear, dayOfMonth);
            PickerContent.Build(this, _input, () =>
            {
                if (!DateTime.TryParseExact(_input.Text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                    return false;
                callBack?.Invoke(this, new DateSetEventArgs(date.Year, date.Month - 1, date.Day));
                return true;
            });
        }

        /// <summary>Shows the date, month counted from 0 as Android does.</summary>
        public void UpdateDate(int year, int monthOfYear, int dayOfMonth)
        {
            _input.Text = new DateTime(year, monthOfYear + 1, dayOfMonth).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public partial class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth)
            {
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            public int Year { get; }

            /// <summary>0 = January.</summary>
            public int MonthOfYear { get; }

            public int DayOfMonth { get; }

            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }

    public partial class TimePickerDialog : AlertDialog
    {
        readonly EditText _input;

        /// <summary>
        /// is24HourView is ignored by both constructors in this stub, so the field always shows
        /// 24-hour HH:mm, whereas Android's dialog shows an AM/PM clock when it is false.
        /// </summary>
        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            _input = Build(context, hourOfDay, minute, (picker, h, m) => callBack?.Invoke(this, new TimeSetEventArgs(picker, h, m)));
        }

        public TimePickerDialog(Context context, ITimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            _input = Build(context, hourOfDay, minute, (picker, h, m) => listener?.OnTimeSet(picker, h, m));
        }

        EditText Build(Context context, int hourOfDay, int minute, Action<TimePicker, int, int> timeSet)
        {
            var input = new EditText(context) { Id = Android.Resource.Id.Input };
            input.Text = new TimeSpan(hourOfDay, minute, 0).ToString(@"hh\:mm", CultureInfo.InvariantCulture);
            PickerContent.Build(this, input, () =>
            {
                if (!TimeSpan.TryParseExact(input.Text, @"h\:mm", CultureInfo.InvariantCulture, out var time) || time.TotalHours >= 24)
                    return false;
                timeSet(new TimePicker(context) { Hour = time.Hours, Minute = time.Minutes }, time.Hours, time.Minutes);
                return true;
            });
            return input;
        }

        public void UpdateTime(int hourOfDay, int minuteOfHour)
        {
            _input.Text = new TimeSpan(hourOfDay, minuteOfHour, 0).ToString(@"hh\:mm", CultureInfo.InvariantCulture);
        }

        public partial class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(TimePicker view, int hourOfDay, int minute)
            {
                View = view;
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            public TimePicker View { get; }

            public int HourOfDay { get; }

            public int Minute { get; }
        }

        public partial interface ITimeSetListener : Android.Runtime.IJavaObject
        {
            void OnTimeSet(TimePicker view, int hourOfDay, int minute);
        }
    }

    /// <summary>A picker's views: the text field, then OK (button1; stays open while the text does not parse) and Cancel (button2).</summary>
    static class PickerContent
    {
        public static void Build(Dialog dialog, EditText input, Func<bool> accept)
        {
            var context = dialog.Context;
            var root = new LinearLayout(context) { Orientation = Orientation.Vertical };
            root.AddView(input);
            var ok = new Button(context) { Id = Android.Resource.Id.Button1, Text = "OK" };
            ok.Click += (s, e) =>
            {
                if (accept())
                    dialog.Dismiss();
            };
            root.AddView(ok);
            var cancel = new Button(context) { Id = Android.Resource.Id.Button2, Text = "Cancel" };
            cancel.Click += (s, e) => dialog.Cancel();
            root.AddView(cancel);
            dialog.SetContentView(root);
        }
    }
}

namespace Android.Widget
{
    /// <summary>The time a time picker holds.</summary>
    public partial class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context)
        {
        }

        public int Hour { get; set; }

        public int Minute { get; set; }
    }
}

namespace Android
{
    public sealed partial class Resource
    {
        public static partial class Id
        {
            public const int Input = 16908297;
        }
    }
}
