using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

using amaster.dataLayer;
using amaster.Dataconnection;

namespace amaster
{
    /// <summary>
    /// The settings the code reads; MEGVEVE is not one of them.
    /// </summary>
    [Activity(Label = "@string/MainConfig", Icon = "@drawable/Icon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ConfigActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Config);

            CheckBox lezaras = FindViewById<CheckBox>(Resource.Id.cbLezaras);
            CheckBox ebredes = FindViewById<CheckBox>(Resource.Id.cbEbredes);
            EditText ertesitesElott = FindViewById<EditText>(Resource.Id.etErtesitesElott);
            EditText reakcioHossz = FindViewById<EditText>(Resource.Id.etReakcioHossz);

            // Each name must already have a row in globalVars.configSorok (createDb seeds all
            // four). Otherwise Find gives null and reading .ertek throws.
            lezaras.Checked = configErtek("LEZARAS_HASZNALATA") == "I";
            ebredes.Checked = configErtek("EBREDESFIGYELES") == "I";
            ertesitesElott.Text = configErtek("ERTESITES_ELOTT");
            reakcioHossz.Text = configErtek("REAKCIO_HANG_HOSSZ_MP");

            FindViewById<Button>(Resource.Id.btnMentes).Click += delegate
            {
                dataconn conn = new dataconn();
                // Booleans are stored as "I" or "N", the same letters the checkboxes are read
                // against above. Each save deletes and re-inserts the row, so its id changes.
                conn.insertWithDelConfigToDB(new globalVars.configSor { megnevezes = "LEZARAS_HASZNALATA", ertek = lezaras.Checked ? "I" : "N" });
                conn.insertWithDelConfigToDB(new globalVars.configSor { megnevezes = "EBREDESFIGYELES", ertek = ebredes.Checked ? "I" : "N" });
                // This is stored exactly as typed. HivasActivity reads it with Int32.Parse as
                // whole seconds.
                conn.insertWithDelConfigToDB(new globalVars.configSor { megnevezes = "ERTESITES_ELOTT", ertek = ertesitesElott.Text });
                conn.insertWithDelConfigToDB(new globalVars.configSor { megnevezes = "REAKCIO_HANG_HOSSZ_MP", ertek = reakcioHossz.Text });

                // Readers use the cached list rather than the database, so it is reloaded before
                // the screen closes.
                globalVars.configSorok = conn.fillConfigFromDB();
                Finish();
            };
        }

        string configErtek(string megnevezes)
        {
            return globalVars.configSorok.Find(x => x.megnevezes == megnevezes).ertek;
        }
    }
}
