using System;
using Android.App;
using Android.OS;
using Android.Util;
using Android.Widget;

namespace amaster
{
    /// <summary>
    /// Dialog for picking a time of day in 24-hour form; the result is handed to the callback as a
    /// full DateTime.
    /// </summary>
    public class TimePickerFragment : DialogFragment, TimePickerDialog.IOnTimeSetListener
    {

        public static readonly string TAG = "MyTimePickerFragment";
        Action<DateTime> timeSelectedHandler = delegate { };
        /// <summary>
        /// Static, so the starting time is shared by all instances and the latest NewInstance call
        /// sets it.
        /// </summary>
        public static DateTime currentTime = DateTime.Now;

        public static TimePickerFragment NewInstance(Action<DateTime> onTimeSelected, DateTime currentTimeInput) {
            currentTime = currentTimeInput;
            TimePickerFragment frag = new TimePickerFragment();
            frag.timeSelectedHandler = onTimeSelected;
            return frag;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            TimePickerDialog dialog = new TimePickerDialog(Activity, this,
                                                     currentTime.Hour, currentTime.Minute, true);
            return dialog;
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            // The picked time is placed on today's date, so 23:30 chosen just after midnight still
            // falls on the new day.
            DateTime now = DateTime.Now;
            DateTime selectedTime = new DateTime(now.Year, now.Month, now.Day, hourOfDay, minute, 0);
            Log.Debug(TAG, selectedTime.ToLongTimeString());
            timeSelectedHandler(selectedTime);
        }
    }
}
