using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using amaster.dataLayer;
using amaster.Services;

namespace amaster.ListAdapters
{
    /// <summary>
    /// One row per entry: its time, its name and its ticked weekdays; the item id is the entry's id.
    /// </summary>
    public class IsmetlodoErtListAdapter : BaseAdapter<globalVars.ismetlodoErtesites>
    {
        readonly Activity context;
        readonly List<globalVars.ismetlodoErtesites> items;

        public IsmetlodoErtListAdapter(Activity context, List<globalVars.ismetlodoErtesites> items)
        {
            this.context = context;
            this.items = items;
        }

        public override globalVars.ismetlodoErtesites this[int position] => items[position];

        public override int Count => items.Count;

        /// <summary>
        /// The item id is the database id, not the position.
        /// </summary>
        public override long GetItemId(int position) => items[position].id;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled row is reused when one is given; otherwise a new row is inflated.
            TextView view = (TextView)(convertView ?? context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, null));
            // Index 0 is Sunday, the same order hetNapjai returns and NewAlertActivity's
            // checkboxes use.
            int[] napNevek = { Resource.String.vasarnap, Resource.String.hetfo, Resource.String.kedd, Resource.String.szerda, Resource.String.csutortok, Resource.String.pentek, Resource.String.szombat };
            bool[] napok = AlertsService.hetNapjai(items[position]);

            // The loop below starts at i = 1, and i % 7 turns 7 into 0 (Sunday), so Sunday is
            // appended last.
            view.Text = items[position].datum.ToString("HH:mm") + " " + items[position].megnevezes;

            // Hétfőtől vasárnapig
            for (int i = 1; i <= 7; i++)
                if (napok[i % 7])
                    view.Text += " " + context.Resources.GetString(napNevek[i % 7]);

            return view;
        }
    }
}
