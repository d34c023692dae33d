using Android.App;
using Android.Content.PM;

namespace amaster
{
    /// <summary>
    /// The entry editor for memories (tipus 2 music, 3 video, 4 picture), with the file's path as url.
    /// </summary>
    [Activity(Label = "@string/MainMemories", Icon = "@drawable/Icon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class NewMemoriesActivity : NewAlertActivity
    {
    }
}
