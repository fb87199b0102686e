/*
 * Records mono 16-bit PCM from the microphone at AppConstants.SampleRateInHz and appends the raw
 * samples to a file on a background task. Record starts the native recorder and returns at once
 * with an empty string. The task keeps reading while the recorder reports Recording, so Stop,
 * which releases and clears _recorder, ends the loop. Each chunk read also updates
 * _currentAudioLevel, which GetCurrentAudioLevel hands back on the calling thread.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Media;
using Microsoft.AppCenter.Crashes;
using Mobile3.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(Mobile3.Droid.Services.AndroidRecorderService))]
namespace Mobile3.Droid.Services
{
    public class AndroidRecorderService : IRecorderService
    {
        private static readonly string TAG = typeof(AndroidRecorderService).FullName;
        private AudioRecord _recorder;
        private int _bufferSize;
        private string _filePath;
        private int _sampleRateInHz = AppConstants.SampleRateInHz;
        private float _currentAudioLevel;

        public string Record(string filePath)
        {
            _filePath = filePath;
           
            var audioEncoding = Encoding.Pcm16bit;
            // The buffer is eight times the platform minimum for these settings, and the same size
            // is used for each read.
            _bufferSize = AudioRecord.GetMinBufferSize(_sampleRateInHz, ChannelIn.Mono, audioEncoding) * 8;
            _recorder = new AudioRecord(AudioSource.Mic, _sampleRateInHz, ChannelIn.Mono, audioEncoding, _bufferSize);

            _recorder.StartRecording();

            Task.Run(() =>
            {
                WriteAudioDataToFile();
            });

            return "";
        }

        public Task<string> RecordAsync(string filePath, string audioDeviceId)
        {
            return Task.FromResult(Record(filePath));
        }

        public void Stop()
        {
            if (_recorder == null)
                return;

            _recorder.Stop();
            _recorder.Release();
            _recorder = null;
        }

        public double GetCurrentAudioLevel()
        {
            return _currentAudioLevel;
        }

        private void WriteAudioDataToFile()
        {
            var data = new byte[_bufferSize];
            // Stop nulls the field on the other thread, so this take keeps its own recorder.
            var recorder = _recorder;
            // Append mode keeps anything already in the file; only raw samples are written, with
            // no header.
            using (var fileStream = new FileStream(_filePath, FileMode.Append))
            {
                while(recorder?.RecordingState == RecordState.Recording)
                {
                    // A failing read or write is swallowed and the loop checks the recording state
                    // again.
                    try
                    {
                        var bytesRead = recorder.Read(data, 0, _bufferSize);
                        // Only the bytes read are written; an error code (below zero) writes none.
                        if (bytesRead <= 0)
                            continue;
                        fileStream.Write(data, 0, bytesRead);

                        _currentAudioLevel = Utility.CalculateLevel(data, 0, data.Length - bytesRead, true, true, false);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
}
