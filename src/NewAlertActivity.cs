using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using amaster.dataLayer;
using amaster.Dataconnection;
using amaster.Services;

namespace amaster
{
    /// <summary>
    /// Editor of one entry: new with the "tipus" extra (1 when none is sent), or the entry of the
    /// "id" extra. The url field is shown for memories only.
    /// </summary>
    [Activity(Label = "@string/MainAlerts", Icon = "@drawable/Icon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class NewAlertActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.NewAlert);

            // The id is read as a long and is 0 when absent. AUTOINCREMENT never assigns 0, so
            // Find then gives null.
            int id = (int)Intent.GetLongExtra("id", 0);
            // A new entry keeps id 0, which tells the save handler to insert rather than update.
            globalVars.ismetlodoErtesites ert = globalVars.ismetlodoErtesitesek.Find(x => x.id == id) ?? new globalVars.ismetlodoErtesites { tipus = Intent.GetIntExtra("tipus", 1), datum = DateTime.Now };
            // The picked time stays in this local until Save, so leaving without saving leaves ert
            // unchanged.
            DateTime datum = ert.datum;

            EditText megn = FindViewById<EditText>(Resource.Id.etMegnevezes);
            EditText url = FindViewById<EditText>(Resource.Id.etUrl);
            TextView ido = FindViewById<TextView>(Resource.Id.tvIdo);
            // The boxes are ordered Sunday first, matching hetNapjai's indexes and the assignments
            // in the save handler.
            CheckBox[] napok = { FindViewById<CheckBox>(Resource.Id.vasarnap), FindViewById<CheckBox>(Resource.Id.hetfo), FindViewById<CheckBox>(Resource.Id.kedd), FindViewById<CheckBox>(Resource.Id.szerda), FindViewById<CheckBox>(Resource.Id.csutortok), FindViewById<CheckBox>(Resource.Id.pentek), FindViewById<CheckBox>(Resource.Id.szombat) };

            megn.Text = ert.megnevezes;
            url.Text = ert.url;
            ido.Text = datum.ToString("HH:mm");
            for (int i = 0; i < 7; i++)
                napok[i].Checked = AlertsService.hetNapjai(ert)[i];

            // tipus 2–4 are music, video and picture memories, which need a file path; tipus 1
            // keeps the url field hidden.
            if (ert.tipus > 1)
                url.Visibility = ViewStates.Visible;

            FindViewById<Button>(Resource.Id.btnIdo).Click += delegate
            {
                TimePickerFragment frag = TimePickerFragment.NewInstance(delegate (DateTime time)
                {
                    datum = time;
                    ido.Text = time.ToString("HH:mm");
                }, datum);
                frag.Show(FragmentManager, TimePickerFragment.TAG);
            };

            FindViewById<Button>(Resource.Id.btnMentes).Click += delegate
            {
                // For an existing entry, ert is the very object in
                // globalVars.ismetlodoErtesitesek, so the list changes here, before the database
                // does.
                ert.megnevezes = megn.Text;
                ert.url = url.Text;
                ert.datum = datum;
                ert.vasarnap = napok[0].Checked;
                ert.hetfo = napok[1].Checked;
                ert.kedd = napok[2].Checked;
                ert.szerda = napok[3].Checked;
                ert.csutortok = napok[4].Checked;
                ert.pentek = napok[5].Checked;
                ert.szombat = napok[6].Checked;

                dataconn conn = new dataconn();
                if (ert.id == 0)
                {
                    // The database id is set before the entry joins the list, so the list never
                    // holds a new entry with id 0.
                    ert.id = conn.insertErtesitesToDB(ert);
                    globalVars.ismetlodoErtesitesek.Add(ert);
                }
                else
                    conn.updateErtesitesToDB(ert);

                bezaras();
            };

            FindViewById<Button>(Resource.Id.btnTorles).Click += delegate
            {
                new dataconn().deleteErtesitesFromDB(ert.id);
                // For an entry never saved (id 0), no row is deleted and Remove finds nothing. The
                // alarm is cancelled through the same intent riasztasIntent builds, so it matches
                // the one scheduled for this entry.
                globalVars.ismetlodoErtesitesek.Remove(ert);
                ((AlarmManager)GetSystemService(AlarmService)).Cancel(AlertsService.riasztasIntent(this, ert));

                bezaras();
            };
        }

        // The list is rebuilt on return, and MainActivity restarts AlertsService so the change is scheduled.
        void bezaras()
        {
            globalVars.ertValt = true;
            globalVars.AlertsFress = false;
            Finish();
        }
    }
}
