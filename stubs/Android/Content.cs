// Stand-in for Mono.Android's Android.Content: contexts, intents, resources and permissions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;

namespace Android.Content
{
    public class Context
    {
        public const string AudioService = "audio", AlarmService = "alarm";

        // What the device shows once: toasts, pages opened outside, permissions, media.
        public static readonly List<string> Shown = new List<string>();
        public static Assembly App;

        public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();
        public string PackageName => (string)ResourceFiles.Load("AndroidManifest.xml").Root.Attribute("package");

        /// <summary>
        /// Any name other than audio gives an AlarmManager here; Android returns null for a name
        /// that is not a system service.
        /// </summary>
        public object GetSystemService(string name) => name == AudioService ? new Android.Media.AudioManager() : new AlarmManager();

        public void StartActivity(Intent intent)
        {
            if (intent.Component == null)
                Shown.Add("opened outside the app: " + intent.Data);
            else
                Android.OS.Looper.Main.Post(() => Activity.Launch(intent));
        }

        public void StartService(Intent intent)
        {
            if (!Service.Running.TryGetValue(intent.Component, out Service service))
            {
                Service.Running[intent.Component] = service = (Service)Activator.CreateInstance(intent.Component);
                service.OnCreate();
            }
            // startId here is the count of running services; Android gives each start of a service
            // a new, increasing id.
            service.OnStartCommand(intent, 0, Service.Running.Count);
        }
    }

    [Flags]
    public enum ActivityFlags { SingleTop = 0x20000000 }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();
        public Type Component;
        public Android.Net.Uri Data;
        public ActivityFlags Flags;

        public Intent(Context context, Type type) { Component = type; }
        public Intent(string action, Android.Net.Uri uri) { Data = uri; }

        // The boxed value keeps its type: an int extra is not a long one.
        public Intent PutExtra(string name, object value) { extras[name] = value; return this; }
        public Intent PutExtras(Intent src) { foreach (var e in src.extras) extras[e.Key] = e.Value; return this; }
        public int GetIntExtra(string name, int defaultValue) => extras.GetValueOrDefault(name) is int i ? i : defaultValue;
        public long GetLongExtra(string name, long defaultValue) => extras.GetValueOrDefault(name) is long l ? l : defaultValue;
        public string GetStringExtra(string name) => extras.GetValueOrDefault(name) as string;
        /// <summary>
        /// The package is ignored here; in Android it limits which app may receive the intent.
        /// </summary>
        public Intent SetPackage(string packageName) => this;
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
    }

    // Reads the app's embedded resources and the Resource class its build made.
    static class ResourceFiles
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        public static XDocument Load(string file) =>
            XDocument.Load(Context.App.GetManifestResourceStream(Context.App.GetManifestResourceNames().Single(n => n.EndsWith("." + file))));

        public static string Name(string kind, int id) =>
            Context.App.GetTypes().Single(t => t.FullName.EndsWith("Resource+" + kind)).GetFields().Single(f => (int)f.GetValue(null) == id).Name;

        public static int Id(string name) =>
            (int)Context.App.GetTypes().Single(t => t.FullName.EndsWith("Resource+Id")).GetField(name).GetValue(null);

        public static string Text(string text) =>
            text != null && text.StartsWith("@string/")
                ? Load("Strings.xml").Root.Elements().Single(e => (string)e.Attribute("name") == text.Substring(8)).Value
                : text;

        public static string Attr(XElement e, string name) => (string)e.Attribute(android + name);
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public string GetString(int id) => ResourceFiles.Text("@string/" + ResourceFiles.Name("String", id));
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }
    public enum ScreenOrientation { Portrait = 1 }
}
