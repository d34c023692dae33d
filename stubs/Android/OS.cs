// Stand-in for the rest of the host: Android.OS (with the UI thread), Android.Runtime, Android.Util,
// Android.Net, Android.Manifest, AndroidX.Core and the Android part of Xamarin.Essentials.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Android.OS
{
    public class Bundle { }
    public interface IBinder { }
    public enum BuildVersionCodes { M = 23 }

    public static class Build
    {
        /// <summary>
        /// Fixed at 33 in this stub; Android reports the API level of the device.
        /// </summary>
        public static class VERSION { public static BuildVersionCodes SdkInt => (BuildVersionCodes)33; }
    }

    // The main looper: what other threads, async continuations and the activity manager post runs
    // on the UI thread when the device lets it, after the current call returns.
    public class Looper : SynchronizationContext
    {
        public static readonly Looper Main = new Looper();
        readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

        public void Post(Action action) => queue.Enqueue(action);
        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public void RunQueued()
        {
            SetSynchronizationContext(this);
            while (queue.TryDequeue(out Action action)) action();
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0 }
    public class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Util
{
    /// <summary>
    /// Writes nothing here; Android sends the message to logcat.
    /// </summary>
    public static class Log { public static void Debug(string tag, string msg) { } }
}

namespace Android.Net
{
    public class Uri
    {
        string text;

        public static Uri Parse(string uriString) => new Uri { text = uriString };
        public override string ToString() => text;
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string RecordAudio = "android.permission.RECORD_AUDIO";
            public const string ScheduleExactAlarm = "android.permission.SCHEDULE_EXACT_ALARM";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static readonly HashSet<string> Granted = new HashSet<string>();

        public static int CheckSelfPermission(Context context, string permission) =>
            (int)(Granted.Contains(permission) ? Permission.Granted : Permission.Denied);
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public interface IOnRequestPermissionsResultCallback
        {
            void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults);
        }

        // The user taps Allow.
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            // Grants everything and calls back before returning; Android shows the request and
            // answers later, after the user's choice, which may be a denial.
            foreach (string permission in permissions)
            {
                AndroidX.Core.Content.ContextCompat.Granted.Add(permission);
                Context.Shown.Add("permission asked and granted: " + permission);
            }
            activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray());
        }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Activity activity, Android.OS.Bundle bundle) { }
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }
}

// Namespaces the app names only in a using.
namespace Android.Database { class Cursor { } }
namespace Android.Graphics { class Color { } }
namespace Android.Graphics.Drawables { class Drawable { } }
namespace Android.Locations { class Location { } }
namespace Android.Net.Wifi { class WifiManager { } }
namespace Android.Preferences { class PreferenceManager { } }
namespace Android.Provider { class Settings { } }
namespace Android.Speech { class SpeechRecognizer { } }
namespace Android.Telephony { class TelephonyManager { } }
namespace Java.Text { class SimpleDateFormat { } }
