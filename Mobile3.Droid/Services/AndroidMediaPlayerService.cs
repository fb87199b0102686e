/*
 * Wraps one Android MediaPlayer behind the shared media-player interface for audio clips, plus a
 * separate fire-and-forget beep. PrepareAudio must come before Play, Pause, SeekTo or Rewind.
 * Until then, and after Stop, the _player field is null: those calls do nothing and the position
 * and duration queries return 0. Stop releases the native player, so a new PrepareAudio is needed
 * to play again. The async variants run synchronously and return already-completed tasks.
 */
using Android.Media;
using System;
using System.IO;
using Application = Android.App.Application;

using Mobile3.Interfaces;
using Android.Content;
using Xamarin.Forms;
using System.Collections.Generic;
using Mobile3.Services;
using Microsoft.AppCenter.Crashes;
using System.Threading.Tasks;

[assembly: Dependency(typeof(Mobile3.Droid.Services.AndroidMediaPlayerService))]
namespace Mobile3.Droid.Services
{
    public class AndroidMediaPlayerService : IMediaPlayerService
    {
        private static readonly string TAG = typeof(AndroidMediaPlayerService).FullName;
        /// <summary>
        /// Holds the prepared player between calls; it is replaced on each PrepareAudio and set to
        /// null by Stop.
        /// </summary>
        private MediaPlayer _player;

        public string PrepareAudio(string filePath)
        {
            // An earlier player is stopped and released first so its native resources are not left
            // behind.
            if(_player != null)
            {
                Stop();
            }

            _player = new MediaPlayer();
            try
            {
                _player.SetDataSource(filePath);
                _player.Prepare();
            }
            // The native player throws Java exceptions, which no System.IO.IOException catch matches.
            catch (Exception ex)
            {
                var cachingService = DependencyService.Get<CachingService>();
                var properties = new Dictionary<string, string>
                {
                    {"Email", cachingService.Email},
                };
                // The failure goes to App Center with the cached email attached, and the caller
                // gets a message instead of an exception.
                Crashes.TrackError(ex, properties);

                return "There was an error trying to prepare the MediaPlayer!";
            }

            // An empty string signals success.
            return "";
        }

        public Task<string> PrepareAudioAsync(string filePath)
        {
            return Task.FromResult(PrepareAudio(filePath));
        }

        public void Play()
        {
            if (_player == null)
                return;

            _player.Start();
        }

        public void Pause()
        {
            if (_player == null)
                return;

            _player.Pause();
        }

        public void Stop()
        {
            if (_player == null)
                return;

            _player.Stop();
            _player.Release();
            _player = null;
        }

        public int CurrentPositionInMs()
        {
            if (_player == null)
                return 0;
            
            return _player.CurrentPosition;
        }

        public int DurationInMs()
        {
            if (_player == null)
                return 0;
            
            return _player.Duration;
        }

        public void SeekTo(int msec)
        {
            if (_player == null)
                return;
            
            _player.SeekTo(msec);
        }

        public void Rewind()
        {
            if (_player == null)
                return;

            // Steps back five seconds, clamped at the start: at 3200 ms the target is -1800, so it
            // seeks to 0.
            var position = _player.CurrentPosition - 5000;
            _player.SeekTo(Math.Max(0, position));
        }

        public void PlayBeep()
        {
            // Uses its own player, so the beep does not touch a clip prepared in _player.
            var mediaPlayer = new MediaPlayer();
            var afd = Application.Context.Assets.OpenFd("Beep.wav");
            mediaPlayer.Prepared += (s, e) => mediaPlayer.Start();
            // The beep's player is released once it has played; its asset is closed once it is handed over.
            mediaPlayer.Completion += (s, e) => mediaPlayer.Release();
            mediaPlayer.SetDataSource(afd.FileDescriptor, afd.StartOffset, afd.Length);
            afd.Close();
            mediaPlayer.Prepare();
        }

        public Task PlayBeepAsync()
        {
            PlayBeep();
            return Task.CompletedTask;
        }
    }
}
