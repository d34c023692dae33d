using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

using amaster.dataLayer;

namespace amaster
{
    /// <summary>
    /// The fixed voice messages and whether each is recorded; a row opens its recording screen.
    /// </summary>
    [Activity(Label = "@string/MainFix", Icon = "@drawable/Icon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class FixErtesitesekActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.listonly);

            // The flag is cleared on entry, so OnResume rebuilds the list only if a recording
            // screen changed something after this screen opened.
            globalVars.ertValt = false;

            ListView myList = FindViewById<ListView>(Resource.Id.list);
            myList.Adapter = fixAdapter();

            myList.ItemClick += (sender, e) =>
            {
                Intent newActivity = new Intent(this, typeof(NewFixErtesitesActivity));
                // e.Position indexes fixErtesitesek because the adapter lists it in the same
                // order. The id is boxed as long, since an int extra is not returned by
                // GetLongExtra.
                newActivity.PutExtra("id", (long)globalVars.fixErtesitesek[e.Position].id_filenev);
                this.StartActivity(newActivity);
            };
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The adapter is rebuilt only after a change, so the list is not rebuilt on every
            // return.
            if (globalVars.ertValt)
                FindViewById<ListView>(Resource.Id.list).Adapter = fixAdapter();
        }

        ArrayAdapter<string> fixAdapter()
        {
            return new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, globalVars.fixErtesitesek.Select(x => x.megnevezes + " (" + Resources.GetString(x.vanfelvetel ? Resource.String.vanFelvetel : Resource.String.nincsFelvetel) + ")").ToList());
        }
    }
}
