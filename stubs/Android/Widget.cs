// Stand-in for Mono.Android's Android.Views and Android.Widget: the views a layout makes, lists and toasts.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Gone = 8 }

    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 0x80, ShowWhenLocked = 0x80000, TurnScreenOn = 0x200000, DismissKeyguard = 0x400000 }

    public class Window
    {
        public WindowManagerFlags Flags;

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
    }

    public class View
    {
        public int Id;
        public string Name;
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public event EventHandler Click;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }
    }

    public class ViewGroup : View { }

    public class LayoutInflater
    {
        // Only Android.Resource.Layout.SimpleListItem1 is asked for: a row that is one TextView.
        public View Inflate(int resource, ViewGroup root) => new Android.Widget.TextView();
    }
}

namespace Android
{
    public class Resource
    {
        public class Layout { public const int SimpleListItem1 = 0x1090003; }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View { public string Text { get; set; } }

    public class EditText : TextView { public bool Number; }

    public class Button : TextView { }

    /// <summary>
    /// Checked does not toggle on PerformClick in this stub, unlike Android's CheckBox, which
    /// toggles itself when clicked.
    /// </summary>
    public class CheckBox : Button { public bool Checked { get; set; } }

    public class TimePicker : View { }

    public class ImageView : View
    {
        public Android.Net.Uri Image;

        public void SetImageURI(Android.Net.Uri uri) => Image = uri;
    }

    public class VideoView : View
    {
        public string Path;
        public bool IsPlaying;

        public void SetVideoPath(string path)
        {
            // Throws at once on a missing file here; Android's VideoView does not check the path
            // and reports a failure later through its error listener.
            if (!System.IO.File.Exists(path)) throw new System.IO.FileNotFoundException(path);
            Path = path;
        }

        public void Start() => IsPlaying = true;
        public void StopPlayback() => IsPlaying = false;
    }

    public abstract class BaseAdapter
    {
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public class ArrayAdapter<T> : BaseAdapter<T>
    {
        readonly List<T> items;

        public ArrayAdapter(Context context, int textViewResourceId, List<T> objects) { items = objects; }

        public override int Count => items.Count;
        public override T this[int position] => items[position];
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent) => new TextView { Text = items[position].ToString() };
    }

    public class AdapterView : ViewGroup
    {
        public class ItemClickEventArgs : EventArgs { public int Position; }

        public BaseAdapter Adapter { get; set; }
        public int Count => Adapter?.Count ?? 0;
        public event EventHandler<ItemClickEventArgs> ItemClick;

        public void PerformItemClick(int position) => ItemClick?.Invoke(this, new ItemClickEventArgs { Position = position });
    }

    public class ListView : AdapterView { }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast
    {
        string text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show() => Context.Shown.Add("toast: " + text);
    }
}
