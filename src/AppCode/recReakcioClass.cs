using System;
using System.IO;
using System.Threading.Tasks;
using Android.Media;
using amaster.dataLayer;
using amaster.Dataconnection;

namespace amaster.AppCode
{
    /// <summary>
    /// Records the reaction from the microphone for the given seconds into the data folder, then
    /// writes the log row with the recording's file name.
    /// </summary>
    public class recReakcioClass
    {
        public async void recReakcio(globalVars.log log, string masodperc)
        {
            string fajlnev = string.Format("reakcio{0}.3gpp", DateTime.Now.ToString("yyyyMMddHHmmss"));

            MediaRecorder _recorder = new MediaRecorder();
            _recorder.SetAudioSource(AudioSource.Mic);
            _recorder.SetOutputFormat(OutputFormat.Mpeg4);
            _recorder.SetAudioEncoder(AudioEncoder.Aac);
            _recorder.SetOutputFile(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), fajlnev));
            _recorder.Prepare();
            _recorder.Start();
            globalVars.reakcioFelvetelMegy = true;

            await Task.Delay(Int32.Parse(masodperc) * 1000);

            _recorder.Stop();
            _recorder.Release();
            globalVars.reakcioFelvetelMegy = false;

            log.datum = DateTime.Now;
            log.leiras = fajlnev;
            new dataconn().insertLogToDB(log);
        }
    }
}
