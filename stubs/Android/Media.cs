// Stand-in for Mono.Android's Android.Media: the recorder writes its file when stopped, the player
// needs an existing file and reports completion a second after it starts, unless released.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;

namespace Android.Media
{
    public enum AudioSource { Mic = 1 }
    public enum OutputFormat { Mpeg4 = 2 }
    public enum AudioEncoder { Aac = 3 }
    public enum Stream { Music = 3 }
    [Flags] public enum VolumeNotificationFlags { ShowUi = 1 }

    public class MediaRecorder : IDisposable
    {
        string file;
        bool started;

        public void SetAudioSource(AudioSource audioSource) { }
        public void SetOutputFormat(OutputFormat outputFormat) { }
        public void SetAudioEncoder(AudioEncoder audioEncoder) { }
        public void SetAudioEncodingBitRate(int bitRate) { }
        public void SetAudioSamplingRate(int samplingRate) { }
        public void SetOutputFile(string path) => file = path;
        public void Prepare() { }
        public void Start() { started = true; Context.Shown.Add("recording " + file); }

        public void Stop()
        {
            if (!started) throw new InvalidOperationException("not recording");
            started = false;
            File.WriteAllText(file, "recorded " + DateTime.Now);
        }

        public void Reset() { }
        public void Release() { }
        public void Dispose() { }
    }

    public class MediaPlayer : IDisposable
    {
        string source;
        public event EventHandler Completion;

        public void SetDataSource(string path)
        {
            if (!File.Exists(path)) throw new FileNotFoundException(path);
            source = path;
        }

        /// <summary>
        /// Ignored in this stub; Android's MediaPlayer applies these gains to playback.
        /// </summary>
        public void SetVolume(float leftVolume, float rightVolume) { }
        public void Prepare() { }

        public void Start()
        {
            Context.Shown.Add("playing " + source);
            Task.Delay(1000).ContinueWith(t => Looper.Main.Post(() => { if (source != null) Completion?.Invoke(this, EventArgs.Empty); }));
        }

        public void Stop() { }
        public void Reset() { }
        public void Release() => source = null;
        public void Dispose() { }
    }

    public class AudioManager
    {
        /// <summary>
        /// Always 15 here, for every stream; Android gives the device's own maximum.
        /// </summary>
        public int GetStreamMaxVolume(Stream streamType) => 15;

        public void SetStreamVolume(Stream streamType, int index, VolumeNotificationFlags flags) => Context.Shown.Add("volume " + streamType + " " + index);
    }
}
