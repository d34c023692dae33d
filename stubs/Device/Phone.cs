// The start: plays the phone. Boots the app in the stand-in host, prints the screen, and takes one
// command a line (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;

namespace Device
{
    public static class Phone
    {
        static Dictionary<FieldInfo, object> firstValues;

        static void Main(string[] args)
        {
            Boot(args.Length > 0 ? args[0] : "amaster-data");
            Console.Write(Screen());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                Console.Write(Do(line) + Screen());
        }

        // A new process of the app on the data folder, as after the phone starts it.
        public static void Boot(string dataFolder)
        {
            Directory.CreateDirectory(dataFolder);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Path.GetFullPath(dataFolder));
            Activity.Stack.Clear();
            Service.Running.Clear();
            AlarmManager.Alarms.Clear();
            ContextCompat.Granted.Clear();
            Context.Shown.Clear();
            Dialog.Open = null;

            Context.App = Assembly.Load("amaster");
            // The app's statics start again from the values they had before its first start.
            firstValues ??= Context.App.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
            foreach (var first in firstValues)
                first.Key.SetValue(null, first.Value);

            var app = (Application)Activator.CreateInstance(Context.App.GetTypes().Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null), IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            app.OnCreate();
            app.StartActivity(new Intent(app, Context.App.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)));
            Wait(0);
        }

        // Runs one command; answers an error line, or nothing.
        public static string Do(string line)
        {
            string[] words = line.Trim().Split(' ', 3);
            View view = Activity.Stack.LastOrDefault()?.Views.Find(v => v.Name == words.ElementAtOrDefault(1));
            try
            {
                switch (words[0])
                {
                    case "tap":
                    case "type":
                    case "row":
                        if (view == null || view.Visibility == ViewStates.Gone) return "error: no view " + words.ElementAtOrDefault(1) + "\n";
                        if (!view.Enabled) return "error: " + view.Name + " is disabled\n";
                        if (words[0] == "row") ((ListView)view).PerformItemClick(int.Parse(words[2]));
                        else if (words[0] == "tap" && view is CheckBox box) box.Checked = !box.Checked;
                        if (words[0] == "tap") view.PerformClick();
                        if (words[0] == "type" && view is EditText edit)
                        {
                            string text = words.ElementAtOrDefault(2) ?? "";
                            if (edit.Number && !text.All(char.IsDigit)) return "error: " + view.Name + " takes numbers only\n";
                            edit.Text = text;
                        }
                        break;
                    case "ok":
                        var dialog = (AlertDialog)Dialog.Open;
                        dialog.Dismiss();
                        dialog.Positive?.Invoke(dialog, EventArgs.Empty);
                        break;
                    case "time":
                        var picker = (TimePickerDialog)Dialog.Open;
                        picker.Dismiss();
                        picker.Listener.OnTimeSet(null, int.Parse(words[1].Split(':')[0]), int.Parse(words[1].Split(':')[1]));
                        break;
                    case "back":
                        Activity.Stack.Last().Finish();
                        break;
                    case "start":
                        Application.Context.StartActivity(new Intent(Application.Context, Context.App.GetTypes().Single(t => t.Name == words[1] && typeof(Activity).IsAssignableFrom(t))));
                        break;
                    case "wait":
                        Wait(double.Parse(words[1]));
                        return "";
                    default:
                        return "error: unknown command " + words[0] + "\n";
                }
                Wait(0);
                return "";
            }
            catch (Exception e)
            {
                return "error: " + (e.InnerException ?? e).Message + "\n";
            }
        }

        // Lets time pass: the UI thread runs what was posted to it, and due alarms fire.
        public static void Wait(double seconds)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            do
            {
                Looper.Main.RunQueued();
                AlarmManager.FireDue(DateTimeOffset.Now.ToUnixTimeMilliseconds());
                Looper.Main.RunQueued();
                if (seconds > 0) Thread.Sleep(50);
            }
            while (DateTime.Now < until);
        }

        public static string Screen()
        {
            var screen = new StringBuilder();
            Activity top = Activity.Stack.LastOrDefault();
            screen.AppendLine(top == null ? "== the app is closed" : "== " + top.GetType().Name + ": " + top.Title + (top.Window.Flags != 0 ? " [" + top.Window.Flags + "]" : ""));
            foreach (View view in top?.Views ?? Enumerable.Empty<View>())
            {
                string content = view switch
                {
                    TextView text => "\"" + text.Text + "\"" + (view is CheckBox { Checked: true } ? " (checked)" : ""),
                    ImageView image => "" + image.Image,
                    VideoView video => video.Path + (video.IsPlaying ? " (playing)" : ""),
                    _ => ""
                };
                screen.AppendLine("  " + view.Name + " " + view.GetType().Name + " " + content + (view.Enabled ? "" : " (disabled)") + (view.Visibility == ViewStates.Gone ? " (gone)" : ""));
                if (view is ListView list)
                    for (int i = 0; i < list.Count; i++)
                        screen.AppendLine("    " + i + ": " + ((TextView)list.Adapter.GetView(i, null, list)).Text);
            }
            if (Dialog.Open is AlertDialog dialog) screen.AppendLine("dialog: " + dialog.Message + " [ok]");
            if (Dialog.Open is TimePickerDialog picker) screen.AppendLine("time picker: " + picker.Hour.ToString("00") + ":" + picker.Minute.ToString("00"));
            foreach (string shown in Context.Shown) screen.AppendLine(shown);
            Context.Shown.Clear();
            foreach (Type service in Service.Running.Keys) screen.AppendLine("service running: " + service.Name);
            foreach (var alarm in AlarmManager.Alarms)
                screen.AppendLine("alarm " + DateTimeOffset.FromUnixTimeMilliseconds(alarm.Time).LocalDateTime.ToString("yyyy-MM-dd HH:mm") + ": " + alarm.Operation.Intent.GetStringExtra("megn"));
            return screen.ToString();
        }
    }
}
