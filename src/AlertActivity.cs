using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using amaster.dataLayer;
using amaster.Dataconnection;

namespace amaster
{
    /// <summary>
    /// The due entry of tipus 1: its name and a button that closes it. Writes the log row when it
    /// opens; the memory screens add their music, video or picture from the url.
    /// </summary>
    [Activity(Label = "@string/MainAlerts", Icon = "@drawable/Icon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AlertActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Alert);
            Window.AddFlags(WindowManagerFlags.KeepScreenOn | WindowManagerFlags.ShowWhenLocked | WindowManagerFlags.TurnScreenOn | WindowManagerFlags.DismissKeyguard);

            FindViewById<TextView>(Resource.Id.riasztasMegn).Text = Intent.GetStringExtra("megn");
            new dataconn().insertLogToDB(new globalVars.log { megnevezes = Intent.GetStringExtra("megn"), tipus = Intent.GetIntExtra("tipus", 1), datum = DateTime.Now });

            FindViewById<Button>(Resource.Id.btnBezar).Click += delegate
            {
                leallitas();
                Finish();
            };

            lejatszas(Intent.GetStringExtra("url"));
        }

        protected virtual void lejatszas(string url)
        {
        }

        protected virtual void leallitas()
        {
        }
    }
}
