/*
 * Serves as the launcher screen. On creation it prepares the local database, loads reminder and
 * config rows into shared globals, asks for permissions, and wires each menu button to open
 * another screen once checkPin allows it. An intent with a positive "tipus" extra, at creation or
 * through OnNewIntent, is forwarded by riasztasActivityInditas to a screen chosen by type or by
 * the pre-call delay setting. OnResume starts AlertsService only while the shared AlertsFress flag
 * is false, and forwarding clears that flag. The billing methods query and buy product "am3",
 * store ownership as a MEGVEVE config row, and reload configSorok so later checks see it.
 */
using System;

using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling;
using Android.Content;

using Android.Graphics;
using Android.Views;
using Android.Util;
using Android.Speech;
using Android;
using AndroidX.Core.Content;
using AndroidX.Core.App;
using Android.Widget;
using Android.OS;

using Android.Media;

using Android.Database;
using System.IO;
using Android.Runtime;
using Android.Net;
using amaster.Dataconnection;
using amaster.dataLayer;
using static amaster.dataLayer.globalVars;
using Android.App;
using Android.Content.PM;
using Xamarin.Essentials;
using Android.Provider;

namespace amaster
{
    [Activity(Label = "@string/ApplicationName", MainLauncher = true, Icon = "@drawable/icon", ScreenOrientation =ScreenOrientation.Portrait)]
    public class MainActivity : Activity,ActivityCompat.IOnRequestPermissionsResultCallback
    {
        /// <summary>
        /// Alert type read from the "tipus" extra; 0 means the intent carries no alert and nothing
        /// is forwarded.
        /// </summary>
        int RIASZTAS_TIPUS_ID;

        /// <summary>
        /// Kept as a field so the async price query can write onto the button after its awaits
        /// complete.
        /// </summary>
        Button buyButton;
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            // Initializes the Xamarin Essentials
            // Note: This must happen in Activity.OnCreate before calling AndroidX.Core.Content.ContextCompat.CheckSelfPermission.
            Xamarin.Essentials.Platform.Init(this, bundle);

            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.Main);

            // The default of 0 makes a plain launch from the home screen skip forwarding.
            RIASZTAS_TIPUS_ID = Intent.GetIntExtra("tipus",0);

            if (RIASZTAS_TIPUS_ID > 0)
            {
                riasztasActivityInditas(Intent, RIASZTAS_TIPUS_ID);
            }

            var conn = new dataconn();
            // The database must exist before the fill calls below read their tables.
            conn.createDb();

            // These lists go into globalVars (imported with using static), so every other activity
            // reads the same instances.
            ismetlodoErtesitesek = conn.fillErtesitesekFromDB();
            configSorok = conn.fillConfigFromDB();

            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.RecordAudio) != (int)Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(this, new String[] { Android.Manifest.Permission.RecordAudio }, 10);
            }

            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ScheduleExactAlarm) != (int)Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(this, new String[] { Android.Manifest.Permission.ScheduleExactAlarm }, 10);
            }

            // The first MEGVEVE value keeps the button visible and starts the price and ownership
            // query without awaiting it. The false set just below can therefore be overwritten
            // when MegvetteLekerdezes later finishes. If neither value matches, megvasarolva is
            // left as it was and the button stays visible.
            if (configSorok.Find(x => x.megnevezes == "MEGVEVE").ertek == "w39gm23fk7dLkzhf")
            {
                VasarlasGombBeallitasa();

                globalVars.megvasarolva = false;
                
            }

            // This is the value that Vasarlas and MegvetteLekerdezes write, so once stored, later
            // launches hide the buy button.
            if (configSorok.Find(x => x.megnevezes == "MEGVEVE").ertek == "w39gm33fk7dLkzhf")
            {
                FindViewById<Button>(Resource.Id.buyBtn).Visibility = ViewStates.Gone;
                globalVars.megvasarolva = true;
            }

            // Deletes sensor rows older than a rolling 30-day cutoff; a launch at noon removes
            // rows older than noon thirty days earlier.
            conn.deleteSensorAdatokFromDB(DateTime.Now.AddDays(-30));

            // With the lock enabled ("I"), PinFeloldva starts false, so the first guarded button
            // press goes to PinActivity.
            if (configSorok.Find(x => x.megnevezes == "LEZARAS_HASZNALATA").ertek == "I")
                PinFeloldva = false;
            else
                PinFeloldva = true;


            fillFixErtesitesek();

            var alertsBtn = FindViewById<Button>(Resource.Id.alertsBtn);
            var memoBtn = FindViewById<Button>(Resource.Id.memoBtn);
            var fixBtn = FindViewById<Button>(Resource.Id.fixBtn);
            var ConfigBtn = FindViewById<Button>(Resource.Id.configBtn);
            var logBtn = FindViewById<Button>(Resource.Id.logBtn);
            var newsBtn = FindViewById<Button>(Resource.Id.newsBtn);
            buyButton = FindViewById<Button>(Resource.Id.buyBtn);
            
            // Vasarlas is async and not awaited here; its returned Task is dropped and the click
            // handler returns at once.
            buyButton.Click +=  (sender, args) =>
           {
                if (checkPin())
                    Vasarlas();
                
            };

            // Every menu button follows the same pattern: the target screen opens only when
            // checkPin returns true.
            alertsBtn.Click += (sender, args) =>
            {
                 if (checkPin())
                {
                    var secondActivity = new Intent(this, typeof(AlertsActivity));
                    StartActivity(secondActivity);
                }
            };

            memoBtn.Click += (sender, args) =>
            {
                if (checkPin())
                {
                    var secondActivity = new Intent(this, typeof(MemoriesActivity));
                    StartActivity(secondActivity);
                }
            };

            fixBtn.Click += (sender, args) =>
            {
                 if (checkPin())
                {
                    var secondActivity = new Intent(this, typeof(FixErtesitesekActivity));
                    StartActivity(secondActivity);
                }
            };


            ConfigBtn.Click += (sender, args) =>
            {
                 if (checkPin())
                {
                    var secondActivity = new Intent(this, typeof(ConfigActivity));
                    StartActivity(secondActivity);
                }
            };

            logBtn.Click += (sender, args) =>
            {
                 if (checkPin())
                {
                    var secondActivity = new Intent(this, typeof(LogsActivity));
                    StartActivity(secondActivity);
                }
            };

            newsBtn.Click += (sender, args) =>
           {
               if (checkPin())

               {
                   // Opens the news page in whichever installed app handles ACTION_VIEW for that
                   // URI.
                   Android.Net.Uri uri = Android.Net.Uri.Parse("https://memory-news.example/");
                   Intent i = new Intent(Intent.ActionView, uri);
                   StartActivity(i);
               }
           };


            // Runs after the RecordAudio request above, so the same permission can be requested a
            // second time under a different request code.
            checkPermissions();
            
           

        }

        /// <summary>
        /// Rebuilds the fixed-notification list from scratch; clearing first keeps a repeated
        /// OnCreate from adding the two entries twice.
        /// </summary>
        void fillFixErtesitesek()
        {
            fixErtesitesek.Clear();

            fixErtesitesek.Add(new fixErtesites() { id_filenev = 2, megnevezes = Resources.GetString(Resource.String.fix_ocsutbul), leiras = Resources.GetString(Resource.String.fix_ocsutbul_leiras), vanfelvetel = false });

            fixErtesitesek.Add(new fixErtesites() { id_filenev = 4, megnevezes = Resources.GetString(Resource.String.fix_mosnemjottek), leiras = Resources.GetString(Resource.String.fix_mosnemjottek_leiras), vanfelvetel = false });


            foreach (fixErtesites item in fixErtesitesek)
            {
                // Each entry counts as recorded when a file named after its id exists in
                // MyDocuments, e.g. id 2 looks for fix2.3gpp.
                if (File.Exists(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), string.Format("fix{0}.3gpp", item.id_filenev.ToString()))))
                {
                    // The ids 2 and 4 are distinct, so Find returns the same object as item and
                    // the flag lands on the current entry.
                    fixErtesitesek.Find(x => x.id_filenev == item.id_filenev).vanfelvetel = true;
                }
            }
        }


        /// <summary>
        /// Returns true when the lock is off or already unlocked. Otherwise it opens PinActivity
        /// and returns false, so the caller skips its action and the user must tap again after
        /// unlocking.
        /// </summary>
        bool checkPin()
        {
            if (configSorok.Find(x => x.megnevezes == "LEZARAS_HASZNALATA").ertek == "I")
            {
                if (PinFeloldva == false)
                {
                    var secondActivity = new Intent(this, typeof(PinActivity));
                    StartActivity(secondActivity);
                }
                else
                    return true;
            }
            else
                return true;

            // Reached only on the branch that launched PinActivity.
            return false;
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // Replacing Intent makes later reads of this.Intent see the new extras rather than the
            // ones the activity was created with.
            this.Intent = intent;

            RIASZTAS_TIPUS_ID = Intent.GetIntExtra("tipus", 0);
            if (RIASZTAS_TIPUS_ID > 0)
            {
                riasztasActivityInditas(Intent, RIASZTAS_TIPUS_ID);
            }

        }

        /// <summary>
        /// The Intent parameter hides the activity's Intent property, so every extra below is read
        /// from the passed-in intent.
        /// </summary>
        void riasztasActivityInditas(Intent Intent,int tipus)
        {
            // ERTESITES_ELOTT is stored as text; Int32.Parse throws if it is not a whole number.
            int hivas_elotti_szunet = Int32.Parse(configSorok.Find(x => x.megnevezes == "ERTESITES_ELOTT").ertek);

            Intent secondActivity = null;

            if (tipus == 1) secondActivity = new Intent(this, typeof(AlertActivity));
            if (tipus == 2) secondActivity = new Intent(this, typeof(PlayMusicActivity));
            if (tipus == 3) secondActivity = new Intent(this, typeof(VideoViewActivity));
            if (tipus == 4) secondActivity = new Intent(this, typeof(PlayPicActivity));

            // Any positive pre-call delay overrides the type choice above. HivasActivity then
            // receives the same extras, tipus included.
            if (hivas_elotti_szunet > 0) secondActivity = new Intent(this, typeof(HivasActivity));


            // Copies the alert extras across; an absent int arrives as 0 and an absent string as
            // null.
            secondActivity.PutExtra("id", Intent.GetIntExtra("id", 0));
            secondActivity.PutExtra("megn", Intent.GetStringExtra("megn"));
            secondActivity.PutExtra("tipus", tipus);
            secondActivity.PutExtra("pi_id", Intent.GetIntExtra("pi_id", 0));
            secondActivity.PutExtra("url", Intent.GetStringExtra("url"));
            secondActivity.PutExtra("honnan", Intent.GetStringExtra("honnan"));
            StartActivity(secondActivity);

            // Clearing the shared flag makes the next OnResume start AlertsService again.
            AlertsFress = false;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The status text is refreshed on every resume, so it reflects an unlock made in
            // PinActivity.
            TextView lezaroStatusz = FindViewById<TextView>(Resource.Id.lezaroStautsz);

            if (PinFeloldva)
                lezaroStatusz.Text = Resources.GetString(Resource.String.lezaroStatusz_fel);
            else
                lezaroStatusz.Text = Resources.GetString(Resource.String.lezaroStatusz_le);


            // AlertsFress is shared through globalVars. Setting it after the start stops repeated
            // resumes from restarting the service until riasztasActivityInditas clears it.
            if (!AlertsFress)
            {

                Intent intent = new Intent(this, typeof(amaster.Services.AlertsService));
                // SetPackage restricts the intent to this app's package.
                intent.SetPackage(PackageName);
                StartService(intent);

                AlertsFress = true;
            }

        }

        private string nyilvanosKlcs = "YOUR_PLAY_STORE_LICENSE_PUBLIC_KEY";
        /// <summary>
        /// Connects to billing, looks up product "am3", shows its localized price on buyButton,
        /// then asks MegvetteLekerdezes for ownership. The finally block disconnects even on the
        /// early false returns.
        /// </summary>
        public async Task<bool> VasarlasGombBeallitasa()
        {
            if (!CrossInAppBilling.IsSupported)
                return false;

            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync(true);
                if (!connected)
                    return false;

                var product = await CrossInAppBilling.Current.GetProductInfoAsync(ItemType.InAppPurchase, "am3");
                if (product == null)
                    return false;
               
                
                // The loop breaks after the first product, so only that price is shown; an empty
                // result leaves the button text unchanged.
                foreach (var item in product)
                {
                    buyButton.Text = Resources.GetString(Resource.String.vasarlas) + "  " + item.LocalizedPrice;
                    break;
                }

                // MegvetteLekerdezes opens and closes its own billing connection.
                globalVars.megvasarolva = await MegvetteLekerdezes();

            }
            finally
            {
                await billing.DisconnectAsync();
            }

            return false;
        }

        /// <summary>
        /// Starts the purchase flow for "am3" and, on success, finalizes it and records ownership
        /// in the config table.
        /// </summary>
        public async Task<bool> Vasarlas()
        {
            if (!CrossInAppBilling.IsSupported)
                return false;

            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync(true);
                if (!connected)
                    return false;

                //try to purchase item
                var purchase = await billing.PurchaseAsync("am3",ItemType.InAppPurchaseConsumable);

                //possibility that a null came through.
                if (purchase != null)
                {
                    // Only the Purchased state is finalized and stored; any other state leaves the
                    // config untouched.
                    if (purchase.State == PurchaseState.Purchased)
                    {
                        //Consume the purchase code
                        await CrossInAppBilling.Current.FinalizePurchaseAsync(purchase.TransactionIdentifier);

                        dataconn conn22 = new dataconn();
                        configSor cfg = new configSor();
                        cfg.megnevezes = "MEGVEVE";
                        cfg.ertek = "w39gm33fk7dLkzhf";
                        // Writes the same MEGVEVE value that OnCreate tests to hide the buy button
                        // on later launches.
                        conn22.insertWithDelConfigToDB(cfg);

                        // Reloading the shared list lets code that reads configSorok see the new
                        // row without a restart.
                        configSorok = conn22.fillConfigFromDB();
                    }
                }
            }
            catch (InAppBillingPurchaseException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                await billing.DisconnectAsync();
            }

            return false;
        }

        /// <summary>
        /// On API 23 and above, requests storage and microphone access under request codes from
        /// globalVars, which OnRequestPermissionsResult compares against. Older versions grant
        /// these at install time, so nothing is asked.
        /// </summary>
        private bool checkPermissions()
        {

            //Android 6.0用 パーミッションが必要なバージョンの場合はアクセス許可のメッセージを表示
            //6.0以下の場合は標準でアクセス許可を求めないので、パーミッションを確認する必要なし
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                //    パーミッションが許可されているか確認している

                // ①Android 6.0用。パーミッションが許可されていない時の処理

                if (
                     ContextCompat.CheckSelfPermission(this, globalVars.permission_doc)
                     != (int)Android.Content.PM.Permission.Granted)
                {
                    //パーミッションが許可されていない場合、許可するようメッセージ表示
                    ActivityCompat.RequestPermissions(this, new String[] { Android.Manifest.Permission.ReadExternalStorage }, globalVars.MY_PERMISSIONS_REQUEST_ManageDocuments);

                }

                if (
                     ContextCompat.CheckSelfPermission(this, globalVars.permission)
                     != (int)Android.Content.PM.Permission.Granted)
                {
                    //パーミッションが許可されていない場合、許可するようメッセージ表示
                    ActivityCompat.RequestPermissions(this, new String[] { Android.Manifest.Permission.RecordAudio }, globalVars.MY_PERMISSIONS_REQUEST_RecordAudio);

                }

            

            }
            // The result is the same whichever branch runs, and OnCreate does not read it.
            return true;
        }

       

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Any returning activity result, including one from the billing flow, re-runs the price
        /// and ownership query without awaiting it.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            VasarlasGombBeallitasa();
        }

        /// <summary>
        /// Returns true only when the purchase list is non-null and contains a Purchased item. A
        /// refunded item wins: for the states [Purchased, Refunded] it returns false before storing
        /// anything.
        /// </summary>
        async Task<bool> MegvetteLekerdezes()
        {
            var conn = new dataconn();
            configSor cfg = new configSor();

            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync(true);
                if (!connected)
                    return false;

                var purchases = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase);

                if (purchases != null)
                {
                    if (purchases.Any(p => p.State == PurchaseState.Refunded))
                    {
                        return false;
                    }

                    // A Purchased entry writes MEGVEVE and reloads configSorok before the method
                    // returns.
                    if (purchases.Any(p => p.State == PurchaseState.Purchased))
                    {
                        cfg.megnevezes = "MEGVEVE";
                        cfg.ertek = "w39gm33fk7dLkzhf";
                        conn.insertWithDelConfigToDB(cfg);

                        configSorok = conn.fillConfigFromDB();

                    }
                }

                await CrossInAppBilling.Current.DisconnectAsync();

                return purchases != null && purchases.Any(p => p.State == PurchaseState.Purchased);
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Forwards the results to Xamarin.Essentials first, as that library needs for its own
        /// permission requests. Both switches take no action for either outcome.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            if (requestCode == MY_PERMISSIONS_REQUEST_RecordAudio && grantResults.Length == 1)
            {
                switch (grantResults[0])
                {
                    case Android.Content.PM.Permission.Granted:
                        break;
                    default:
                        break;
                }
            }

            if (requestCode == MY_PERMISSIONS_REQUEST_ManageDocuments && grantResults.Length == 1)
            {
                switch (grantResults[0])
                {
                    case Android.Content.PM.Permission.Granted:
                        break;
                    default:
                        break;
                }
            }

            
        }

    }

}
