using System;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using amaster.dataLayer;

namespace amaster
{
    /// <summary>
    /// Shows the due entry as an incoming call, then after ERTESITES_ELOTT seconds opens the
    /// screen for its tipus with the same extras.
    /// </summary>
    [Activity(Label = "@string/hivasLabel", Icon = "@drawable/Icon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class HivasActivity : Activity
    {
        Timer _timerHivas;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Hivas);
            // These flags let the call screen wake the display and show over the lock screen.
            Window.AddFlags(WindowManagerFlags.KeepScreenOn | WindowManagerFlags.ShowWhenLocked | WindowManagerFlags.TurnScreenOn | WindowManagerFlags.DismissKeyguard);

            FindViewById<TextView>(Resource.Id.hivoNev).Text = Intent.GetStringExtra("megn");

            // The value is in seconds: "10" gives a 10000 ms delay, and "0" fires at once.
            // Timeout.Infinite makes the timer fire only once.
            int hivas_elotti_szunet = Int32.Parse(globalVars.configSorok.Find(x => x.megnevezes == "ERTESITES_ELOTT").ertek);
            _timerHivas = new Timer(OnTimedEvent, null, hivas_elotti_szunet * 1000, Timeout.Infinite);
        }

        private void OnTimedEvent(Object stateInfo)
        {
            // The callback runs on a thread-pool thread, not the UI thread.
            _timerHivas.Dispose();

            Type[] kepernyok = { typeof(AlertActivity), typeof(PlayMusicActivity), typeof(VideoViewActivity), typeof(PlayPicActivity) };
            // tipus 1–4 maps to index 0–3, with 1 when the extra is missing. Any other tipus
            // throws IndexOutOfRangeException.
            Intent secondActivity = new Intent(this, kepernyok[Intent.GetIntExtra("tipus", 1) - 1]);
            // All extras are copied, so the next screen receives the same id, megn and tipus.
            secondActivity.PutExtras(Intent);
            StartActivity(secondActivity);
            Finish();
        }
    }
}
