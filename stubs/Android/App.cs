// Stand-in for Mono.Android's Android.App: activities on one UI thread, the application, services,
// dialogs and alarms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class ActivityAttribute : Attribute
    {
        public string Label, Icon;
        public bool MainLauncher;
        public ScreenOrientation ScreenOrientation;
    }

    public class ApplicationAttribute : Attribute { public bool Debuggable; }
    public class ServiceAttribute : Attribute { }
    public enum Result { Canceled = 0, Ok = -1 }

    public class Activity : Context
    {
        public static readonly List<Activity> Stack = new List<Activity>();
        public readonly List<View> Views = new List<View>();
        bool resumed;

        public Intent Intent { get; set; }
        public string Title { get; set; }
        public Window Window { get; } = new Window();
        public FragmentManager FragmentManager => new FragmentManager { Activity = this };
        public LayoutInflater LayoutInflater { get; } = new LayoutInflater();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public void SetContentView(int layoutResID)
        {
            Views.Clear();
            foreach (var e in ResourceFiles.Load(ResourceFiles.Name("Layout", layoutResID) + ".axml").Descendants().Where(e => ResourceFiles.Attr(e, "id") != null))
            {
                var view = (View)Activator.CreateInstance(typeof(View).Assembly.GetType("Android.Widget." + e.Name.LocalName) ?? typeof(View));
                view.Name = ResourceFiles.Attr(e, "id").Substring(5);
                view.Id = ResourceFiles.Id(view.Name);
                if (ResourceFiles.Attr(e, "visibility") == "gone") view.Visibility = ViewStates.Gone;
                if (view is TextView text) text.Text = ResourceFiles.Text(ResourceFiles.Attr(e, "text"));
                if (view is EditText edit) edit.Number = ResourceFiles.Attr(e, "inputType")?.StartsWith("number") == true;
                Views.Add(view);
            }
        }

        public T FindViewById<T>(int id) where T : View => (T)Views.Find(v => v.Id == id);

        public void RunOnUiThread(Action action)
        {
            if (SynchronizationContext.Current == Looper.Main) action(); else Looper.Main.Post(action);
        }

        public void Finish() => Looper.Main.Post(() =>
        {
            if (!Stack.Contains(this)) return;
            Pause();
            Stack.Remove(this);
            OnDestroy();
            Stack.LastOrDefault()?.Resume();
        });

        void Pause() { if (resumed) { resumed = false; OnPause(); } }
        void Resume() { if (!resumed) { resumed = true; OnResume(); } }

        internal static void Launch(Intent intent)
        {
            Activity top = Stack.LastOrDefault();
            top?.Pause();
            if (top?.GetType() == intent.Component && intent.Flags.HasFlag(ActivityFlags.SingleTop))
            {
                top.OnNewIntent(intent);
                top.Resume();
                return;
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            activity.Title = ResourceFiles.Text(intent.Component.GetCustomAttribute<ActivityAttribute>().Label);
            Stack.Add(activity);
            // OnCreate always gets null in this stub; Android passes the saved state when it
            // recreates an activity.
            activity.OnCreate(null);
            activity.Resume();
        }
    }

    public class Application : Context
    {
        public static Context Context { get; private set; }

        public Application(IntPtr javaReference, JniHandleOwnership transfer) { Context = this; }

        public virtual void OnCreate() { }
    }

    public enum StartCommandFlags { }
    public enum StartCommandResult { Sticky = 1 }

    public abstract class Service : Context
    {
        public static readonly Dictionary<Type, Service> Running = new Dictionary<Type, Service>();

        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
    }

    public class Dialog
    {
        public static Dialog Open;

        public void Show() => Open = this;
        public void Dismiss() => Open = null;
    }

    public class AlertDialog : Dialog
    {
        public string Message;
        public EventHandler Positive;

        public class Builder : IDisposable
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context) { }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            /// <summary>
            /// The flag is ignored here; in Android it decides whether back or a tap outside
            /// dismisses the dialog.
            /// </summary>
            public Builder SetCancelable(bool cancelable) => this;
            public Builder SetPositiveButton(string text, EventHandler handler) { dialog.Positive = handler; return this; }
            public AlertDialog Show() { dialog.Show(); return dialog; }
            public void Dispose() { }
        }
    }

    public class TimePickerDialog : Dialog
    {
        public interface IOnTimeSetListener { void OnTimeSet(TimePicker view, int hourOfDay, int minute); }

        public readonly IOnTimeSetListener Listener;
        public readonly int Hour, Minute;

        /// <summary>
        /// is24HourView is ignored here; Android uses it to choose the picker's clock format.
        /// </summary>
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView)
        {
            Listener = listener;
            Hour = hourOfDay;
            Minute = minute;
        }
    }

    public class FragmentManager { public Activity Activity; }

    public class DialogFragment
    {
        public Activity Activity { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => null;

        public void Show(FragmentManager manager, string tag)
        {
            Activity = manager.Activity;
            OnCreateDialog(null).Show();
        }
    }

    public enum AlarmType { RtcWakeup = 0 }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 0x8000000, Immutable = 0x4000000 }

    public class PendingIntent
    {
        public int RequestCode;
        public Intent Intent;

        /// <summary>
        /// Flags are ignored and each call makes a new object. In Android, equal intents with the
        /// same request code share one token, and UpdateCurrent replaces its extras.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent { RequestCode = requestCode, Intent = intent };

        public void Send() => Application.Context.StartActivity(Intent);
    }

    public class AlarmManager
    {
        // Trigger time in Java epoch milliseconds, and what to send then.
        public static readonly List<(long Time, PendingIntent Operation)> Alarms = new List<(long, PendingIntent)>();

        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Cancel(operation);
            Alarms.Add((triggerAtMillis, operation));
        }

        public void Cancel(PendingIntent operation) =>
            Alarms.RemoveAll(a => a.Operation.RequestCode == operation.RequestCode && a.Operation.Intent.Component == operation.Intent.Component);

        public static void FireDue(long now)
        {
            foreach (var alarm in Alarms.Where(a => a.Time <= now).ToList())
            {
                Alarms.Remove(alarm);
                alarm.Operation.Send();
            }
        }
    }
}
