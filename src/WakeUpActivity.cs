using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Media;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Plugin.InAppBilling;
using System;
using System.Threading;
using amaster.dataLayer;
using amaster.Dataconnection;
using amaster.AppCode;

namespace amaster
{
    [Activity(Label = "@string/ebredesActivityLabel", Icon = "@drawable/ebredesikon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class WakeUpActivity : Activity
    {
        Timer _timerAlert;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            globalVars.configSor conf = new globalVars.configSor();
            dataconn conn = new dataconn();

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.WakeUp);

            // These flags let the screen wake, stay on and show above the lock screen without
            // unlocking.
            Window.AddFlags(WindowManagerFlags.KeepScreenOn | WindowManagerFlags.ShowWhenLocked | WindowManagerFlags.TurnScreenOn | WindowManagerFlags.DismissKeyguard);

            // Without a purchase, wake-up monitoring is switched off both in memory and in the
            // database for later runs.
            if (!globalVars.megvasarolva)
            {
                conf.megnevezes = "EBREDESFIGYELES";
                conf.ertek = "N";

                // Throws if no EBREDESFIGYELES row is loaded in configSorok.
                globalVars.configSorok.Find(x => x.megnevezes == conf.megnevezes).ertek = conf.ertek;
                conn.insertWithDelConfigToDB(conf);
            }

            var autoEvent = new AutoResetEvent(true);

            // First fires after 50 s (50000 ms); the 10-minute period never matters because the
            // callback disposes the timer and closes the screen.
            _timerAlert = new System.Threading.Timer(OnTimedEvent, autoEvent, 50000, 600000);

            // Reaction alert only for wear status 2, using the configured sound length in seconds.
            if (globalVars.wearStatus == 2)
            {
                recReakcioClass _recReakcio = new recReakcioClass();
                _recReakcio.recReakcio(new globalVars.log { tipus = 7, megnevezes = this.Resources.GetString(Resource.String.riasztasEbrTv) }, globalVars.configSorok.Find(x => x.megnevezes == "REAKCIO_HANG_HOSSZ_MP").ertek);
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread, not the UI thread.
        /// </summary>
        private void OnTimedEvent(Object stateInfo)
        {
            _timerAlert.Dispose();
            Finish();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _timerAlert.Dispose();
        }
    }
}
