using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

using amaster.Dataconnection;

namespace amaster
{
    /// <summary>
    /// The log rows, newest first.
    /// </summary>
    [Activity(Label = "@string/MainLog", Icon = "@drawable/Icon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LogsActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.listonly);

            // Newest first comes from the query's datum DESC. Each row shows only the 24-hour
            // timestamp and megnevezes, not leiras.
            FindViewById<ListView>(Resource.Id.list).Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, new dataconn().fillLogokFromDB().Select(x => x.datum.ToString("yyyy.MM.dd HH:mm") + " " + x.megnevezes).ToList());
        }
    }
}
