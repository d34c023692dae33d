/*
 * Lists the shared globalVars.ismetlodoErtesitesek entries whose tipus is greater than 1 and
 * offers three buttons that open NewMemoriesActivity with a "tipus" extra of 2, 3 or 4. A tapped
 * row opens the same activity with that row's adapter id as "id". All three buttons share one
 * limit check: when the list has any entry and globalVars.megvasarolva is false, showDialog
 * replaces navigation. globalVars.ertValt is cleared in OnCreate and checked in OnResume to decide
 * whether to rebuild the list. The window is set to wake the screen and show over the lock screen.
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
    [Activity(Label = "@string/MainMemories", Icon = "@drawable/Icon", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MemoriesActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.list);
            // These flags let the activity turn the screen on, show above the lock screen, dismiss
            // the keyguard and keep the display on while it is visible.
            Window.AddFlags(WindowManagerFlags.KeepScreenOn | WindowManagerFlags.ShowWhenLocked | WindowManagerFlags.TurnScreenOn | WindowManagerFlags.DismissKeyguard);

            globalVars.ertValt = false;

            ListView myList = FindViewById<ListView>(Resource.Id.list);
            // The filter tipus > 1 takes in all three values the buttons below send (2, 3, 4), so
            // one list mixes them. The ToList snapshot stays fixed until OnResume replaces it.
            myList.Adapter = new IsmetlodoErtListAdapter(this, globalVars.ismetlodoErtesitesek.Where(x => x.tipus > 1).ToList());

            Button emlekU = FindViewById<Button>(Resource.Id.btnujEmlek);
            Button ismU = FindViewById<Button>(Resource.Id.btnujIsmetles);
            Button hetiU = FindViewById<Button>(Resource.Id.btnujHeti);

            emlekU.Click += delegate
            {
                // The count covers every listed kind together, so with megvasarolva false, one
                // entry of tipus 4 also blocks creating one of tipus 2.
                if ((myList.Count > 0 && !globalVars.megvasarolva))
                {
                    showDialog();
                }
                else
                {
                    Intent newActivity = new Intent(this, typeof(NewMemoriesActivity));
                    // The extra is an int. Its values match the ones the list filter above
                    // accepts.
                    newActivity.PutExtra("tipus", 2);
                    this.StartActivity(newActivity);
                }
            };

            ismU.Click += delegate
            {
                if ((myList.Count > 0 && !globalVars.megvasarolva))
                {
                    showDialog();
                }
                else
                {
                    Intent newActivity = new Intent(this, typeof(NewMemoriesActivity));
                    // Same check and target as the first button, differing only in the tipus value
                    // 3.
                    newActivity.PutExtra("tipus", 3);
                    this.StartActivity(newActivity);
                }
            };

            hetiU.Click += delegate
            {
                if ((myList.Count > 0 && !globalVars.megvasarolva))
                {
                    showDialog();
                }
                else
                {
                    Intent newActivity = new Intent(this, typeof(NewMemoriesActivity));
                    // Same again, with tipus 4.
                    newActivity.PutExtra("tipus", 4);
                    this.StartActivity(newActivity);
                }
            };

            myList.ItemClick += (sender, e) =>
            {
                // Edits pass the adapter's long id under "id" instead of a "tipus" extra, so the
                // two paths send different extras.
                var item = myList.Adapter.GetItemId(e.Position);
                Intent newActivity = new Intent(this, typeof(NewMemoriesActivity));
                newActivity.PutExtra("id", item);
                this.StartActivity(newActivity);
            };
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The flag is not cleared here, so once set it triggers a rebuild on every resume
            // until OnCreate runs again.
            if (globalVars.ertValt)
            {
                ListView myList = FindViewById<ListView>(Resource.Id.list);
                myList.Adapter = new IsmetlodoErtListAdapter(this, globalVars.ismetlodoErtesitesek.Where(x => x.tipus > 1).ToList());
            }
        }

        /// <summary>
        /// Shared by all three creation buttons. It builds a non-cancelable dialog with a single
        /// positive button, so that button is the only way to close it.
        /// </summary>
        private void showDialog()
        {
            this.RunOnUiThread(() =>
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                builder.SetMessage(this.Resources.GetString(Resource.String.BerlesreVarAKorlatozasra));
                builder.SetCancelable(false);
                builder.SetPositiveButton(this.Resources.GetString(Resource.String.MainIgen), delegate
                {
                    // Disposing here releases the builder's wrapper, and Android dismisses the
                    // dialog itself on the button press.
                    builder.Dispose();
                }
                );
                builder.Show();
            });
        }
    }
}
