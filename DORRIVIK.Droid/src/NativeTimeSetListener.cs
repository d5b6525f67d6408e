using System;
using Android.App;
using Android.Widget;

namespace DORRIVIK.Droid
{
    /// <summary>
    /// A time picker listener that hands the picked time (picker, hour, minute) to a delegate.
    /// </summary>
    public class NativeTimeSetListener : Java.Lang.Object, TimePickerDialog.ITimeSetListener
    {
        private readonly Action<TimePicker, int, int> _onTimeSet;

        public NativeTimeSetListener(Action<TimePicker, int, int> onTimeSet)
        {
            _onTimeSet = onTimeSet;
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            _onTimeSet?.Invoke(view, hourOfDay, minute);
        }
    }
}
