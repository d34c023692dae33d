/*
 * Shows the entries of the shared globalVars.ismetlodoErtesitesek collection whose tipus is 1, and
 * opens NewAlertActivity either empty from the new-entry button or with an "id" extra from a
 * tapped row. The button only opens the creation screen when the list is empty or
 * globalVars.megvasarolva is true; otherwise it shows a blocking dialog. OnCreate clears
 * globalVars.ertValt, and OnResume rebuilds the list only while that flag is set.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using amaster.dataLayer;
using amaster.ListAdapters;

namespace amaster
{
    [Activity(Label = "@string/MainAlerts", Icon = "@drawable/Icon", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AlertsActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.listalert);

            // Cleared so that OnResume keeps the adapter built below until other code sets the
            // flag again.
            globalVars.ertValt = false;

            ListView myList = FindViewById<ListView>(Resource.Id.list);
            // ToList takes a snapshot, so later changes to the shared collection show only once a
            // new adapter is built.
            myList.Adapter = new IsmetlodoErtListAdapter(this, globalVars.ismetlodoErtesitesek.Where(x => x.tipus == 1).ToList());

            FindViewById<Button>(Resource.Id.btnujErtesites).Click += delegate
            {
                // The limit counts the filtered rows: one tipus 1 entry with megvasarolva false
                // shows the dialog, while an empty list or megvasarolva true opens the creation
                // screen.
                if ((myList.Count > 0 && !globalVars.megvasarolva))
                {
                    this.RunOnUiThread(() =>
                    {
                        AlertDialog.Builder builder = new AlertDialog.Builder(this);
                        builder.SetMessage(this.Resources.GetString(Resource.String.BerlesreVarAKorlatozasra));
                        builder.SetCancelable(false);
                        // The dialog is not cancelable, so this button is the only way to close
                        // it.
                        builder.SetPositiveButton(this.Resources.GetString(Resource.String.MainIgen), delegate
                        {
                            builder.Dispose();
                        }
                        );
                        builder.Show();
                    });
                }
                else
                {
                    Intent newActivity = new Intent(this, typeof(NewAlertActivity));
                    this.StartActivity(newActivity);
                }
            };

            myList.ItemClick += (sender, e) =>
            {
                // The extra is the long that the adapter maps to this position, so the receiver
                // must read "id" as a long.
                var item = myList.Adapter.GetItemId(e.Position);
                Intent newActivity = new Intent(this, typeof(NewAlertActivity));
                newActivity.PutExtra("id", item);
                this.StartActivity(newActivity);
            };
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The flag is never reset here, so once it is set every later resume rebuilds the
            // adapter.
            if (globalVars.ertValt)
            {
                ListView myList = FindViewById<ListView>(Resource.Id.list);
                myList.Adapter = new IsmetlodoErtListAdapter(this, globalVars.ismetlodoErtesitesek.Where(x => x.tipus == 1).ToList());
            }
        }
    }
}
