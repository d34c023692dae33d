using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;

namespace amaster
{
    /// <summary>
    /// The due memory of tipus 4 shows its picture file.
    /// </summary>
    [Activity(Label = "@string/MainMemories", Icon = "@drawable/Icon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PlayPicActivity : AlertActivity
    {
        protected override void lejatszas(string url)
        {
            ImageView kep = FindViewById<ImageView>(Resource.Id.kep);
            // The picture view stays hidden in the shared layout until a picture memory shows it.
            kep.Visibility = ViewStates.Visible;
            kep.SetImageURI(Android.Net.Uri.Parse(url));
        }
    }
}
