using Android.App;
using Android.Content.PM;
using Android.Media;

namespace amaster
{
    /// <summary>
    /// The due memory of tipus 2 plays its music file.
    /// </summary>
    [Activity(Label = "@string/MainMemories", Icon = "@drawable/Icon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PlayMusicActivity : AlertActivity
    {
        MediaPlayer _player = new MediaPlayer();

        protected override void lejatszas(string url)
        {
            _player.SetDataSource(url);
            // Prepare is synchronous and blocks until the source is ready to play.
            _player.Prepare();
            _player.Start();
        }

        protected override void leallitas()
        {
            _player.Stop();
            // After Release this player cannot be used again; a new screen gets a new player.
            _player.Release();
        }
    }
}
