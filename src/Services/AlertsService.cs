using System;
using Android.App;
using Android.Content;
using Android.OS;
using amaster.dataLayer;

namespace amaster.Services
{
    /// <summary>
    /// Sets an exact alarm for the next occurrence of each entry. The alarm brings MainActivity
    /// the entry's data, and MainActivity opens the screen for its tipus.
    /// </summary>
    [Service]
    public class AlertsService : Service
    {
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            AlarmManager am = (AlarmManager)GetSystemService(AlarmService);

            foreach (globalVars.ismetlodoErtesites ert in globalVars.ismetlodoErtesitesek)
            {
                DateTime? kovetkezo = kovetkezoRiasztas(ert, DateTime.Now);

                if (kovetkezo.HasValue)
                    am.SetExactAndAllowWhileIdle(AlarmType.RtcWakeup, new DateTimeOffset(kovetkezo.Value).ToUnixTimeMilliseconds(), riasztasIntent(this, ert));
                else
                    am.Cancel(riasztasIntent(this, ert));
            }

            return StartCommandResult.Sticky;
        }

        // A bejelölt napok a DayOfWeek sorrendjében, vasárnappal kezdve.
        public static bool[] hetNapjai(globalVars.ismetlodoErtesites ert)
        {
            return new bool[] { ert.vasarnap, ert.hetfo, ert.kedd, ert.szerda, ert.csutortok, ert.pentek, ert.szombat };
        }

        // A következő bejelölt napon az értesítés időpontja (ma, ha még előttünk van);
        // nap nélkül a datum, ha még nem múlt el, különben soha.
        public static DateTime? kovetkezoRiasztas(globalVars.ismetlodoErtesites ert, DateTime most)
        {
            bool[] napok = hetNapjai(ert);

            if (Array.IndexOf(napok, true) < 0)
                return ert.datum > most ? ert.datum : (DateTime?)null;

            for (int i = 0; i <= 7; i++)
            {
                DateTime nap = most.Date.AddDays(i) + ert.datum.TimeOfDay;
                if (napok[(int)nap.DayOfWeek] && nap > most)
                    return nap;
            }

            return null;
        }

        // A kérés kódja az értesítés azonosítója, így a törlés ugyanezzel vonja vissza.
        public static PendingIntent riasztasIntent(Context context, globalVars.ismetlodoErtesites ert)
        {
            Intent intent = new Intent(context, typeof(MainActivity));
            intent.SetFlags(ActivityFlags.SingleTop);
            intent.PutExtra("tipus", ert.tipus);
            intent.PutExtra("id", ert.id);
            intent.PutExtra("megn", ert.megnevezes);
            intent.PutExtra("url", ert.url);
            intent.PutExtra("pi_id", ert.id);
            intent.PutExtra("honnan", "AlertsService");

            return PendingIntent.GetActivity(context, ert.id, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
        }
    }
}
