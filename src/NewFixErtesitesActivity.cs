using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Preferences;
using Android.Telephony;
using Android.Views;
using Android.Widget;
using amaster.dataLayer;
using amaster.AppCode;
using Java.Text;
using Plugin.InAppBilling;

namespace amaster
{
    [Activity(Label = "@string/ujFixActivityLabel", Icon = "@drawable/Icon", ScreenOrientation = ScreenOrientation.Portrait)]
    public class NewFixErtesitesActivity : Activity
    {
        private MediaRecorder _recorder;
        private MediaPlayer _player;
        private Button _start, _stop, _play, _save, _del;
        private bool voltEfelvetel;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            globalVars.fixErtesites fix = null;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.FixErtesitesNew);

            _play = FindViewById<Button>(Resource.Id.btn_ers);
            _start = FindViewById<Button>(Resource.Id.btn_rec);
            _stop = FindViewById<Button>(Resource.Id.btn_stop);
            _save = FindViewById<Button>(Resource.Id.btn_ren);
            _del = FindViewById<Button>(Resource.Id.btn_tor);
            TextView tvFixLeiras = FindViewById<TextView>(Resource.Id.fixLeiras);
            Button btnViszont = FindViewById<Button>(Resource.Id.btnViszontFix);

            _stop.Enabled = false;

            var id = Intent.GetLongExtra("id", 0);

            // Recording always goes to a per-id temp file, so an unsaved take never overwrites the
            // kept message; for id 7 this is "fix7temp.3gpp" beside the final "fix7.3gpp".
            string recPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), string.Format("{0}{1}{2}", "fix", id.ToString(), "temp.3gpp"));



            // Assumes the id matches an entry; a missing or zero id leaves fix null and the next
            // line throws.
            fix = globalVars.fixErtesitesek.Where(x => x.id_filenev == id).FirstOrDefault();

            tvFixLeiras.Text = fix.leiras;
            Title = fix.megnevezes;

            string recPathVegleges = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), string.Format("{0}{1}{2}", "fix", id.ToString(), ".3gpp"));



            // An existing saved message is copied into the temp file so play works on it, and a
            // later save without recording keeps the same audio.
            if (File.Exists(recPathVegleges))
            {
                File.Delete(recPath);
                File.Copy(recPathVegleges, recPath);
            }
            else
            {
                // With nothing saved there is nothing to replay until a recording is stopped, and a
                // temp file left from an earlier visit (a deleted or unsaved take) is not kept.
                File.Delete(recPath);
                _play.Enabled = false;
            }

            _start.Click += (e, i) =>
            {
                _stop.Enabled = true;
                _start.Enabled = false;

                // After the first take the recorder is replaced, since a released recorder cannot
                // be configured again.
                if (voltEfelvetel)
                {
                    _recorder.Release();
                    _recorder.Dispose();
                    _recorder = null;
                    _recorder = new MediaRecorder();
                }

                // MediaRecorder needs source, format, encoder and output file set before Prepare,
                // and Prepare before Start; changing this order throws.
                _recorder.SetAudioSource(AudioSource.Mic);
                _recorder.SetOutputFormat(OutputFormat.Mpeg4);
                _recorder.SetAudioEncoder(AudioEncoder.Aac);
                _recorder.SetAudioEncodingBitRate(96000);
                _recorder.SetAudioSamplingRate(44100);
                _recorder.SetOutputFile(recPath);
                _recorder.Prepare();
                _recorder.Start();
                voltEfelvetel = true;
            };
            _stop.Click += (e, i) =>
            {
                _stop.Enabled = false;
                _start.Enabled = true;
                _play.Enabled = true;
                // Reset returns the recorder to its initial state, so the next start sees
                // voltEfelvetel true and builds a fresh instance.
                _recorder.Stop();
                _recorder.Reset();
            };

            _play.Click += (e, i) =>
            {
                // Music stream volume is pushed to maximum before each replay and is not restored
                // afterwards.
                AudioManager am = (AudioManager)Application.Context.GetSystemService(Context.AudioService);
                int am_max_level = am.GetStreamMaxVolume(Android.Media.Stream.Music);
                am.SetStreamVolume(Android.Media.Stream.Music, am_max_level, VolumeNotificationFlags.ShowUi);

                // Record and play stay disabled until the Completion handler from OnResume, or a
                // pause, re-enables them.
                _start.Enabled = false;
                _play.Enabled = false;
                _player.SetDataSource(recPath);
                _player.SetVolume(1.0f, 1.0f);
                _player.Prepare();
                _player.Start();
            };

            _save.Click += delegate (object e, EventArgs i)
                {
                    // The old final file is removed first because File.Copy does not overwrite an
                    // existing target.
                    System.IO.File.Delete(recPathVegleges);

                    if (File.Exists(recPath))
                    {
                        System.IO.File.Copy(recPath, recPathVegleges);
                        System.IO.File.Delete(recPath);
                    }

                    globalVars.fixErtesitesek.Where(x => x.id_filenev == id).FirstOrDefault().vanfelvetel = File.Exists(recPathVegleges);
                    globalVars.ertValt = true;

                    Finish();
                };

            _del.Click += delegate (object e, EventArgs i)
            {
                if (File.Exists(recPathVegleges))
                {
                    System.IO.File.Delete(recPathVegleges);
                }
                globalVars.fixErtesitesek.Where(x => x.id_filenev == id).FirstOrDefault().vanfelvetel = true;

                globalVars.ertValt = true;
                // This later assignment wins, so after delete the entry always ends with
                // vanfelvetel false.
                globalVars.fixErtesitesek.Where(x => x.id_filenev == id).FirstOrDefault().vanfelvetel = false;
                Toast.MakeText(this, Resources.GetString(Resource.String.torolveWarningLabel), ToastLength.Long).Show();
                Finish();
            };

            btnViszont.Click += (e, i) =>
            {
                Finish();
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Recorder and player are recreated on every resume because OnPause releases and nulls
            // them; button handlers rely on them being present.
            _recorder = new MediaRecorder();
            _player = new MediaPlayer();
            _player.Completion += (sender, e) =>
            {
                _player.Reset();
                _start.Enabled = true;
                _play.Enabled = true;
            };
        }

        /// <summary>
        /// Releasing here frees the microphone and audio output while the screen is not in front.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            // A take or a replay still running ends here; the screen goes back to idle, the take kept.
            if (_stop.Enabled) _recorder.Stop();
            if (!_start.Enabled) _play.Enabled = true;
            _start.Enabled = true;
            _stop.Enabled = false;
            _player.Release();
            _recorder.Release();
            _player.Dispose();
            _recorder.Dispose();
            _player = null;
            _recorder = null;
        }
        
    }
}
