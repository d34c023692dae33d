using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;

namespace amaster
{
    /// <summary>
    /// The due memory of tipus 3 plays its video file.
    /// </summary>
    [Activity(Label = "@string/MainMemories", Icon = "@drawable/Icon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class VideoViewActivity : AlertActivity
    {
        protected override void lejatszas(string url)
        {
            VideoView video = FindViewById<VideoView>(Resource.Id.video);
            // The video view stays hidden in the shared layout until a video memory shows it.
            video.Visibility = ViewStates.Visible;
            video.SetVideoPath(url);
            video.Start();
        }

        protected override void leallitas()
        {
            // Only playback is stopped; VideoView owns its player.
            FindViewById<VideoView>(Resource.Id.video).StopPlayback();
        }
    }
}
