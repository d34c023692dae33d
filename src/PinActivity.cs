using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

using amaster.dataLayer;

namespace amaster
{
    /// <summary>
    /// Opens the lock with the PIN; a wrong PIN leaves it locked and the screen stays.
    /// </summary>
    [Activity(Label = "@string/pinLabel", Icon = "@drawable/Icon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PinActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Pin);

            FindViewById<Button>(Resource.Id.btnPinOk).Click += delegate
            {
                // The comparison is an exact, case-sensitive string match.
                if (FindViewById<EditText>(Resource.Id.pinText).Text == globalVars.pin)
                {
                    // The flag is set before Finish, so the screen that resumes next already sees
                    // the lock opened.
                    globalVars.PinFeloldva = true;
                    Finish();
                }
                else
                    Toast.MakeText(this, Resources.GetString(Resource.String.pinHibas), ToastLength.Short).Show();
            };
        }
    }
}
