/*
 * Drives a recording screen that records raw audio into a temporary PCM file, merges each take
 * into a WAV file, and then plays that file back with a slider and a photo timeline. A take starts
 * and stops through OnMicrophoneButtonClicked. StopRecorder then appends, overwrites or inserts
 * the PCM data at the slider position, rewrites the 44-byte WAV header and hands the file to
 * PrepareToPlayBackAudio. Two 100 ms timers, one while recording and one while playing, keep the
 * labels, slider and level bar current, and share the _isRecording and _isPlayingAudio flags with
 * the button handlers. MessagingCenter messages let other pages reset, stop or load audio here,
 * refresh settings or prune photos, and caught exceptions are reported to App Center with the
 * cached email.
 */
using Microsoft.AppCenter.Crashes;
using Mobile3.Interfaces;
using Mobile3.Models;
using Mobile3.Repositories;
using Mobile3.Services;
using Mobile3.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Essentials.Permissions;

namespace Mobile3
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecordPage : ContentPage
    {
        /// <summary>
        /// True from a successful recorder start until StopRecorder or silence detection clears it.
        /// The recording timer keeps running only while it is true.
        /// </summary>
        bool _isRecording;
        /// <summary>
        /// True while playback runs. The playback timer stops once it turns false, and
        /// OnAudioSliderValueChanged only seeks while it is false.
        /// </summary>
        bool _isPlayingAudio;
        /// <summary>
        /// Measures only the current take. It is restarted for each recording, and its time is
        /// added to the slider position to show the elapsed time.
        /// </summary>
        Stopwatch _stopwatch;
        /// <summary>
        /// Fixed path of the raw take, reused for every recording. It is deleted before a take
        /// starts and after the take is merged.
        /// </summary>
        string _pcmFilePath;
        /// <summary>
        /// WAV file being built or played. An empty string means no file yet, so the next
        /// StopRecorder creates a new one.
        /// </summary>
        string _audioFilePath;
        IRecorderService _recorderService;
        IMediaPlayerService _mediaPlayerService;
        AudioMetadataRepository _audioMetadataRepository;
        PhotoMetadataRepository _photoMetadataRepository;
        UserMetadataRepository _userMetadataRepository;
        /// <summary>
        /// Kept in the same order as the photo timeline, because PhotoTimelineUpdatedMessage
        /// removes photos by their index in this list.
        /// </summary>
        List<PhotoMetadata> _photoMetadatas = new List<PhotoMetadata>();
        const string PAUSE_ICON = "\uf04c";
        const string PLAY_ICON = "\uf04b";
        const string MICROPHONE_ICON = "\uf3c9";
        const string RENAME_ICON = "\uf044";
        const string SAVE_ICON = "\uf0c7";
        CachingService _cachingService;
        /// <summary>
        /// Null until audio is loaded. A recording that has never been saved has no metadata, which
        /// HandleLeavingRecorderPage uses to decide on auto-saving.
        /// </summary>
        AudioMetadata _audioMetadata;
        /// <summary>
        /// Updated whenever the audio level reaches the threshold. Silence detection stops the take
        /// when this is more than 2 seconds old.
        /// </summary>
        DateTime _lastTimeVolumeAboveThreshold;
        /// <summary>
        /// Read once in the constructor and read again on SettingsUpdatedMessage. It supplies the
        /// recording mode and the silence detection settings.
        /// </summary>
        UserMetadata _userMetadata;
        IFilePickerService _filePickerService;
        ApiService _apiService;
        IDeviceService _deviceService;
        bool _isSubmittingJob;
        List<TemplateFullViewModel> _templates;
        /// <summary>
        /// Fetched once by OnAppearing. Null until then, which keeps the templates button hidden.
        /// </summary>
        PermissionFullViewModel _permission;
        HttpClient _httpClient = new HttpClient();

        public RecordPage()
        {
            InitializeComponent();
            
            // The page binds to itself, so XAML bindings resolve against its own members.
            BindingContext = this;

            _stopwatch = new Stopwatch();

            // CreateDirectory does nothing if the folder already exists, so it is safe to run on
            // every construction.
            var audioFolderPath = Utility.GetAudioFolderPath();
            Directory.CreateDirectory(audioFolderPath);
            _pcmFilePath = Path.Combine(audioFolderPath, "temp.pcm");

            _recorderService = DependencyService.Get<IRecorderService>();
            _mediaPlayerService = DependencyService.Get<IMediaPlayerService>();
            _filePickerService = DependencyService.Get<IFilePickerService>();

            _audioMetadataRepository = DependencyService.Get<AudioMetadataRepository>();
            _photoMetadataRepository = DependencyService.Get<PhotoMetadataRepository>();
            _userMetadataRepository = DependencyService.Get<UserMetadataRepository>();
            _cachingService = DependencyService.Get<CachingService>();
            _apiService = DependencyService.Get<ApiService>();
            _deviceService = DependencyService.Get<IDeviceService>();

            // Must run before the first recording, because the recording timer reads
            // SilenceDetectionEnabled and the threshold from this object.
            _userMetadata = _userMetadataRepository.Get();

            // Removes any leftover temp.pcm and clears _audioFilePath, so the page starts with no
            // audio. _cachingService is already set here, which the catch block needs.
            DeleteAudioFiles();

            SubscribeToMessageCenter();

            templateWebView.Source = "https://www.google.com/";
        }

        protected override async void OnAppearing()
        {
            // The permission is fetched only on the first appearance and then cached for later
            // visits.
            if (_permission == null)
            {
                _permission = await _apiService.GetPermission();
            }

            // On UWP the containers are widened and the buttons get text labels. The device list
            // is reloaded before its container is shown.
            if (Device.RuntimePlatform == AppConstants.UWP)
            {
                timeContainer.WidthRequest = 400;
                audioControlsContainer.WidthRequest = 600;
                saveSubmitAndOptionsContainer.WidthRequest = 600;
                playOrPauseButton.Text = "Play/Pause";
                playOrPauseButton.FontSize = 20;
                rewindButton.Text = "Rewind";
                rewindButton.FontSize = 20;
                await ReloadAudioDevices();
                audioDevicesContainer.IsVisible = true;
            }
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            await HandleLeavingRecorderPage();
        }

        /// <summary>
        /// Lets other pages control the recorder. Each subscription is tied to this page instance
        /// as the subscriber.
        /// </summary>
        void SubscribeToMessageCenter()
        {
            MessagingCenter.Subscribe<object>(this, AppConstants.ResetRecorderMessage, (sender) =>
            {
                ResetRecorder();
            });
            MessagingCenter.Subscribe<object>(this, AppConstants.SettingsUpdatedMessage, (sender) =>
            {
                _userMetadata = _userMetadataRepository.Get();
            });
            MessagingCenter.Subscribe<object, List<int>>(this, AppConstants.PhotoTimelineUpdatedMessage, (sender, arg) =>
            {
                UpdatePhotoMetadatas(arg);
            });   
            MessagingCenter.Subscribe<object, int>(this, AppConstants.LoadAudioMessage, async (sender, arg) =>
            {
                await LoadAudio(arg);
            });
            MessagingCenter.Subscribe<object>(this, AppConstants.StopRecorderMessage, async (sender) =>
            {
                await HandleLeavingRecorderPage();
            });
        }

        /// <summary>
        /// Shared by OnDisappearing, the menu button and StopRecorderMessage. Playback is paused
        /// first and any take is stopped and merged before the auto-save check runs.
        /// </summary>
        async Task HandleLeavingRecorderPage()
        {
            if (_isPlayingAudio)
            {
                PauseMediaPlayer();
            }
            if (_isRecording)
            {
                await StopRecorder();
            }
            // Unsaved audio, with no metadata, some recorded time and an existing file path, is
            // saved automatically when leaving, without the filename prompt.
            if (_audioMetadata == null && _stopwatch.ElapsedMilliseconds > 0 && !String.IsNullOrEmpty(_audioFilePath))
            {
                await SaveAudio(promptForFilename: false);
            }
        }

        /// <summary>
        /// Loads saved audio and its photos, then prepares playback. The save button switches to
        /// Rename, because the audio now has metadata.
        /// </summary>
        async Task LoadAudio(int audioMetadataId)
        {
            try
            {
                _audioMetadata = _audioMetadataRepository.GetById(audioMetadataId);
                _photoMetadatas = _photoMetadataRepository.GetByAudioMetadataId(audioMetadataId);

                string filePath = _audioMetadata.Filepath;
                // On iOS only the stored file name is kept and joined to the current audio folder;
                // other platforms use the stored path as is.
                if (Device.RuntimePlatform == AppConstants.iOS)
                {
                    filePath = Path.Combine(Utility.GetAudioFolderPath(), Path.GetFileName(_audioMetadata.Filepath));
                }
                _audioFilePath = filePath;

                await PrepareToPlayBackAudio();
                saveButton.Text = "Rename";
                ((FontImageSource)saveButton.ImageSource).Glyph = RENAME_ICON;
                recordLabel.Text = $" Record({_audioMetadata.Filename})";
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { AppConstants.Email, _cachingService.Email } });
                await DisplayAlert(AppConstants.Error, e.Message, AppConstants.Ok);
            }
        }

        /// <summary>
        /// File.Delete does not throw when the file is missing, so a first start with no temp.pcm
        /// still clears _audioFilePath.
        /// </summary>
        void DeleteAudioFiles()
        {
            try
            {
                File.Delete(_pcmFilePath);
                _audioFilePath = "";
            }
            catch(Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { AppConstants.Email, _cachingService.Email } });
            }
        }

        /// <summary>
        /// Receives indexes into _photoMetadatas. For example, with three photos and [1], photo 1's
        /// file is deleted and the list keeps photos 0 and 2. Duplicate indexes have no extra
        /// effect, because the check is Contains.
        /// </summary>
        void UpdatePhotoMetadatas(List<int> photoMetadataIndexesToDeleteList)
        {
            try
            {
                List<PhotoMetadata> newPhotoMetadatas = new List<PhotoMetadata>();
                int i = 0;
                foreach (var photoMetadata in _photoMetadatas)
                {
                    if (photoMetadataIndexesToDeleteList.Contains(i))
                    {
                        File.Delete(photoMetadata.Filepath);
                        // Only photos with a positive Id have a repository row; the others exist
                        // only in memory and on disk.
                        if (photoMetadata.Id > 0)
                        {
                            _photoMetadataRepository.Delete(photoMetadata.Id);
                        }
                        i++;
                    }
                    else
                    {
                        newPhotoMetadatas.Add(photoMetadata);
                        i++;
                    }
                }
                _photoMetadatas = newPhotoMetadatas;

                ResetPhotoTimeline();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> { { AppConstants.Email, _cachingService.Email } });
            }
        }

        /// <summary>
        /// The page is left in a settled state, with take stopped and audio saved, before the menu
        /// is pushed.
        /// </summary>
        async void OnMenuButtonClicked(object sender, EventArgs e)
        {
            await HandleLeavingRecorderPage();

            await Navigation.PushAsync(new MenuPage());
        }

        /// <summary>
        /// The timer repeats every 100 ms while the callback returns true. It stops once
        /// _isPlayingAudio is false, whether pause or the end check below set it.
        /// </summary>
        void UpdateAudioSlider()
        {
            Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    int currentPositionInMs = _mediaPlayerService.CurrentPositionInMs();

                    UpdateElapsedTime(currentPositionInMs);

                    audioSlider.Value = currentPositionInMs;

                    // Reaching the full duration ends playback. The icon returns to play, and the
                    // next timer tick returns false.
                    if (currentPositionInMs == _mediaPlayerService.DurationInMs())
                    {
                        _isPlayingAudio = false;
                        ((FontImageSource)playOrPauseButton.ImageSource).Glyph = PLAY_ICON;
                    }
                });

                return _isPlayingAudio;
            });
        }

        void OnPlayOrPauseClicked(object sender, EventArgs e)
        {
            _isPlayingAudio = !_isPlayingAudio;

            if (_isPlayingAudio)
            {
                ((FontImageSource)playOrPauseButton.ImageSource).Glyph = PAUSE_ICON;

                // With the slider at its end, as PrepareToPlayBackAudio leaves it, play restarts
                // from the beginning instead of finishing at once.
                if (audioSlider.Value == audioSlider.Maximum)
                {
                    _mediaPlayerService.SeekTo(0);
                }
                _mediaPlayerService.Play();
                UpdateAudioSlider();
            }
            else
            {
                PauseMediaPlayer();
            }
        }

        /// <summary>
        /// Clears the flag before pausing, so the playback timer ends on its next tick.
        /// </summary>
        void PauseMediaPlayer()
        {
            _isPlayingAudio = false;
            ((FontImageSource)playOrPauseButton.ImageSource).Glyph = PLAY_ICON;
            _mediaPlayerService.Pause();
        }

        async void OnMicrophoneButtonClicked(object sender, EventArgs e)
        {
            // Imported audio is blocked before any disk or permission checks run.
            if(_audioMetadata != null && _audioMetadata.WasImported)
            {
                await DisplayAlert(AppConstants.Warning, "Imported files cannot be modified.", AppConstants.Ok);
                return;
            }

            ulong bytesFree;
            // UWP uses the async disk query; the other platforms use the blocking one.
            if(Device.RuntimePlatform == AppConstants.UWP)
            {
                bytesFree = await _deviceService.GetRemainingDiskSpaceInBytesAsync();
            }
            else
            {
                bytesFree = _deviceService.GetRemainingDiskSpaceInBytes();
            }
            bool lowDiskSpace = bytesFree < AppConstants.LowDiskSpaceInBytes;
            if (lowDiskSpace)
            {
                await DisplayAlert(AppConstants.Warning, AppConstants.LowDiskSpaceWarningMessage, AppConstants.Ok);
                return;
            }

            // The flag is toggled, so the same button starts a take and stops it.
            _isRecording = !_isRecording;

            if (_isRecording)
            {
                PermissionStatus microPhonePermissionStatus = await CheckStatusAsync<Microphone>();
                if (microPhonePermissionStatus != PermissionStatus.Granted)
                {
                    var newMicrophoneStatus = await RequestAsync<Microphone>();
                    // A denied microphone permission undoes the toggle, so the page stays in
                    // playback mode.
                    if (newMicrophoneStatus != PermissionStatus.Granted)
                    {
                        _isRecording = false;
                        return;
                    }
                }

                // Each take starts from an empty PCM file, so StopRecorder merges only this take.
                File.Delete(_pcmFilePath);

                string exception;
                if (Device.RuntimePlatform == AppConstants.UWP)
                {
                    var deviceId = "";
                    // Both the first picker entry and no selection (index -1) leave deviceId as an
                    // empty string.
                    if (audioDevicePicker.SelectedIndex > 0)
                    {
                        deviceId = ((DeviceInformationModel)audioDevicePicker.SelectedItem).Id;
                    }
                    exception = await _recorderService.RecordAsync(_pcmFilePath, deviceId);
                }
                else
                {
                    exception = _recorderService.Record(_pcmFilePath);
                }

                // The recorder reports failure as a non-empty message rather than an exception.
                // The flag is reset so the timer is never started.
                if (!String.IsNullOrEmpty(exception))
                {
                    _isRecording = false;
                    await DisplayAlert(AppConstants.Error, exception, AppConstants.Ok);
                    return;
                }

                // Starts the silence countdown at the start of the take, so a quiet start gets the
                // full 2 seconds.
                _lastTimeVolumeAboveThreshold = DateTime.Now;

                _isPlayingAudio = false;
                ((FontImageSource)playOrPauseButton.ImageSource).Glyph = PLAY_ICON;
                microphoneButton.Text = PAUSE_ICON;
                microphoneButton.Margin = new Thickness { Top = 120 };
                _stopwatch.Restart();
                
                // Recording timer. Each tick updates the elapsed time, silence detection and the
                // level bar, and the timer ends once _isRecording is false.
                Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (_isRecording)
                        {
                            if (_userMetadata.SilenceDetectionEnabled)
                            {
                                // For example, a level last reached the threshold at 10.0 s and a
                                // tick comes at 12.1 s: 2.1 is greater than 2, so the take stops.
                                bool volumeBelowThresholdInLastXSeconds = (DateTime.Now - _lastTimeVolumeAboveThreshold).TotalSeconds > 2;
                                if (volumeBelowThresholdInLastXSeconds)
                                {
                                    // Cleared before the beep is awaited, so a tick that comes
                                    // meanwhile neither beeps nor stops the recorder again.
                                    _isRecording = false;
                                    if(Device.RuntimePlatform == AppConstants.UWP)
                                    {
                                        await _mediaPlayerService.PlayBeepAsync();
                                    }
                                    else
                                    {
                                        _mediaPlayerService.PlayBeep();
                                    }                                    
                                    await StopRecorder();
                                }
                            }
                            
                            // Adds the take's time to the slider position where it started. A take
                            // begun at 30 s shows 00:00:35 after 5 s.
                            UpdateElapsedTime(_stopwatch.ElapsedMilliseconds + (long)audioSlider.Value);
                        }
                        else 
                        {
                            // Runs on the tick after the take stops and shows the new total
                            // duration once the player has a non-zero one.
                            int durationInMs = _mediaPlayerService.DurationInMs();
                            if(durationInMs != 0)
                            {
                                UpdateElapsedTime(durationInMs);
                            }
                        }

                        // The level bar is updated in both branches. A level at or above the
                        // threshold resets the silence countdown.
                        var currentAudioLevel = _recorderService.GetCurrentAudioLevel();
                        audioLevelProgressBar.Progress = currentAudioLevel;
                        if(currentAudioLevel >= _userMetadata.SilenceDetectionThreshold)
                        {
                            _lastTimeVolumeAboveThreshold = DateTime.Now;
                        }
                    });

                    return _isRecording;
                });
                // While recording, playback controls, the duration and the device picker are
                // hidden. The templates button appears only if the permission allows it.
                audioControlsContainer.IsVisible = false;
                saveSubmitAndOptionsContainer.IsVisible = false;
                audioLevelProgressBar.IsVisible = true;
                if (_permission != null && _permission.IsTemplatesEnabled)
                {
                    viewTemplatesButton.IsVisible = true;
                }
                durationTimeLabel.IsVisible = false;
                durationDividerLabel.IsVisible = false;
                audioDevicesContainer.IsVisible = false;
            }
            else
            {
                await StopRecorder();
            }
        }

        /// <summary>
        /// Merges temp.pcm into the WAV file at the slider position, or creates a new WAV file when
        /// none exists. It then deletes the PCM file and prepares playback.
        /// </summary>
        async Task StopRecorder()
        {
            // Outside the try, so that a failed merge still closes both files.
            FileStream fs = null, recordFs = null;
            try
            {
                // Cleared first so the recording timer stops at its next tick even if the merge
                // fails.
                _isRecording = false;

                _recorderService.Stop();
                // A take that produced no PCM file leaves the WAV file untouched and playback is
                // not prepared.
                if (!File.Exists(_pcmFilePath))
                {
                    await DisplayAlert(AppConstants.Warning, "No audio was recorded", AppConstants.Ok);
                    return;
                }

                if (File.Exists(_audioFilePath))
                {                    
                    fs = new FileStream(_audioFilePath, FileMode.Open, FileAccess.ReadWrite);
                    recordFs = new FileStream(_pcmFilePath, FileMode.Open, FileAccess.Read);

                    // Maps the slider fraction onto the data bytes after the 44-byte header. With
                    // 1000 data bytes and 0.3331, startPos is 333, which is lowered to 332.
                    double percent = audioSlider.Value / audioSlider.Maximum;
                    int startPos = (int)((fs.Length - 44) * percent);
                    // Kept even so the position falls on a 2-byte sample boundary of 16-bit mono
                    // data.
                    if (startPos % 2 == 1)
                    {
                        startPos--;
                    }

                    // Slider at its end, which PrepareToPlayBackAudio sets by default, appends the
                    // take whatever the recording mode.
                    if (audioSlider.Value == audioSlider.Maximum)
                    {
                        fs.Position = fs.Length;
                        recordFs.CopyTo(fs);
                        fs.Close();
                    }
                    else if(_userMetadata.RecordingMode == RecordingMode.Overwrite)
                    {
                        // startPos counts data bytes, so the overwrite begins 44 bytes into the
                        // file, after the header.
                        fs.Position = startPos + 44;
                        recordFs.CopyTo(fs);
                        fs.Close();
                    }
                    else if(_userMetadata.RecordingMode == RecordingMode.Insert)
                    {
                        // Insert builds the result in a temporary WAV file and then moves it over
                        // the original.
                        var tempPath = Path.Combine(Utility.GetAudioFolderPath(), "tempfile.wav");
                        using (var stream = new FileStream(tempPath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                        {
                            // The header and the first startPos data bytes are copied; fs is then
                            // left there, so the later fs.CopyTo(stream) writes only the remainder.
                            // Head, new recording and tail end up in that order.
                            CopyStream(fs, stream, startPos + 44);
                            recordFs.CopyTo(stream);
                            fs.CopyTo(stream);
                            stream.Flush();
                        }
                        fs.Close();
                        File.Delete(_audioFilePath);
                        File.Move(tempPath, _audioFilePath);
                        File.Delete(tempPath);
                    }

                    // Reopened because every branch above closed fs. The header must be rewritten,
                    // since the data length changed.
                    fs = new FileStream(_audioFilePath, FileMode.Open, FileAccess.ReadWrite);
                    var sampleRate = AppConstants.SampleRateInHz;
                    var channels = 1;
                    // 16 bits per sample times rate times channels, divided by 8. At 16000 Hz mono
                    // this would be 32000 bytes per second.
                    var byteRate = 16 * sampleRate * channels / 8;
                    // Passes the data size and the RIFF chunk size. A 1044-byte file gives 1000
                    // and 1036.
                    Utility.WriteWaveFileHeader(fs, fs.Length - 44, fs.Length - 8, sampleRate, channels, byteRate);
                    fs.Close();
                    recordFs.Close();
                }
                else
                {
                    // No WAV file exists yet, so a new one with a random name is created in the
                    // audio folder.
                    _audioFilePath = Path.Combine(Utility.GetAudioFolderPath(), Utility.GetRandomJobFilename() + ".wav");
                    // On failure the method returns before temp.pcm is deleted or playback is
                    // prepared.
                    if (!Utility.CreateWaveFile(_audioFilePath, 1))
                    {
                        await DisplayAlert(AppConstants.Error, "Unable to create audio file, make sure you have enough space available", AppConstants.Ok);
                        return;
                    }
                }

                File.Delete(_pcmFilePath);

                // Reloads the player with the merged file, which resets the slider to the new end
                // and redraws the photo timeline.
                await PrepareToPlayBackAudio();

                // Runs after PrepareToPlayBackAudio, so the duration it stores comes from the
                // reloaded file.
                UpdateAudioMetadata();
            }
            catch (Exception e)
            {
                fs?.Dispose();
                recordFs?.Dispose();
                Crashes.TrackError(e, new Dictionary<string, string> { { AppConstants.Email, _cachingService.Email } });
                await DisplayAlert(AppConstants.Error, e.Message, AppConstants.Ok);
            }
        }

        /// <summary>
        /// Copies at most the given number of bytes, in chunks of up to 4096, and stops early at
        /// the end of the input. For 10000 bytes it reads 4096, 4096 and 1808.
        /// </summary>
        static void CopyStream(Stream input, Stream output, int bytes)
        {
            byte[] buffer = new byte[4096];
            int read;
            while (bytes > 0 && (read = input.Read(buffer, 0, Math.Min(buffer.Length, bytes))) > 0)
            {
                output.Write(buffer, 0, read);
                bytes -= read;
            }
        }

        /// <summary>
        /// Only saved audio, with a positive Id, is updated. A new recording has no metadata until
        /// it is saved.
        /// </summary>
        void UpdateAudioMetadata()
        {
            if (_audioMetadata != null && _audioMetadata.Id > 0)
            {
                _audioMetadata.DurationInMs = _mediaPlayerService.DurationInMs();
                string filePath = _audioMetadata.Filepath;
                if (Device.RuntimePlatform == AppConstants.iOS)
                {
                    filePath = Path.Combine(Utility.GetAudioFolderPath(), Path.GetFileName(_audioMetadata.Filepath));
                }
                FileInfo fi = new FileInfo(filePath);
                _audioMetadata.SizeInBytes = fi.Length;
                _audioMetadataRepository.Update(_audioMetadata);
            }
        }

        /// <summary>
        /// Switches the page to playback mode, loads _audioFilePath into the player and parks the
        /// slider at the end, so the next take appends by default.
        /// </summary>
        async Task PrepareToPlayBackAudio()
        {
            microphoneButton.Text = MICROPHONE_ICON;
            microphoneButton.Margin = new Thickness { Top = 10 };
            _stopwatch.Stop();
            audioControlsContainer.IsVisible = true;
            saveSubmitAndOptionsContainer.IsVisible = true;
            audioLevelProgressBar.IsVisible = false;
            viewTemplatesButton.IsVisible = false;

            string exception;
            if(Device.RuntimePlatform == AppConstants.UWP)
            {
                audioDevicesContainer.IsVisible = true;
                exception = await _mediaPlayerService.PrepareAudioAsync(_audioFilePath);
            }
            else
            {
                exception = _mediaPlayerService.PrepareAudio(_audioFilePath);
            }
            
            // A failed prepare leaves the slider and labels unchanged.
            if (!String.IsNullOrEmpty(exception))
            {
                await DisplayAlert(AppConstants.Error, exception, AppConstants.Ok);
                return;
            }

            // The player is started and paused before its duration is read.
            _mediaPlayerService.Play();
            _mediaPlayerService.Pause();
            int durationInMs = _mediaPlayerService.DurationInMs();
            // A zero duration stops setup before the slider maximum is set.
            if (durationInMs == 0)
            {
                await DisplayAlert(AppConstants.Error, "Invalid audio length", AppConstants.Ok);
                return;
            }
            audioSlider.Maximum = durationInMs;
            audioSlider.Minimum = 0;
            audioSlider.Value = durationInMs;
            durationTimeLabel.IsVisible = true;
            durationDividerLabel.IsVisible = true;

            TimeSpan t = TimeSpan.FromMilliseconds(durationInMs);
            durationTimeLabel.Text = t.ToString(@"hh\:mm\:ss");
            UpdateElapsedTime(durationInMs);
            ResetPhotoTimeline();
            // The player is moved to the end to match the slider, which sits at the full duration.
            _mediaPlayerService.SeekTo(durationInMs);
        }

        /// <summary>
        /// Redraws one white marker per photo. Its X position is the photo time divided by the
        /// audio duration: 15000 ms of 60000 ms gives 0.25. Only the position is proportional, so
        /// each marker is 1 by 10 units.
        /// </summary>
        void ResetPhotoTimeline()
        {
            photoTimelineLayout.Children.Clear();
            foreach (var photoMetadata in _photoMetadatas)
            {
                var boxView = new BoxView
                {
                    BackgroundColor = Color.White,
                };
                AbsoluteLayout.SetLayoutBounds(boxView, new Rectangle((double)photoMetadata.PositionInAudioInMs / _mediaPlayerService.DurationInMs(), 0, 1, 10));
                AbsoluteLayout.SetLayoutFlags(boxView, AbsoluteLayoutFlags.PositionProportional);
                photoTimelineLayout.Children.Add(boxView);
            }

            // The edit button is shown only when at least one marker exists.
            editPhotoTimelineButton.IsVisible = photoTimelineLayout.Children.Count > 0;
        }

        /// <summary>
        /// Formats as hours, minutes and seconds. For example, 3723000 ms gives 01:02:03.
        /// </summary>
        void UpdateElapsedTime(long elapsedMs)
        {
            TimeSpan t = TimeSpan.FromMilliseconds(elapsedMs);
            elapsedTimeLabel.Text = t.ToString(@"hh\:mm\:ss");
        }

        /// <summary>
        /// Pausing on drag start makes later slider changes seek the player.
        /// </summary>
        void OnAudioSliderDragStarted(object sender, EventArgs e)
        {
            if (_isPlayingAudio)
            {
                PauseMediaPlayer();
            }
        }

        void OnAudioSliderValueChanged(object sender, ValueChangedEventArgs e)
        {
            // While playing, the timer sets the slider value from the player, so seeking then
            // would only feed the player's own position back to it.
            if (!_isPlayingAudio)
            {
                _mediaPlayerService.SeekTo((int)e.NewValue);
            }
            int currentPositionInMs = _mediaPlayerService.CurrentPositionInMs();

            UpdateElapsedTime(currentPositionInMs);
        }

        /// <summary>
        /// Pauses first, so the slider value set below seeks the player instead of being ignored.
        /// </summary>
        void OnRewindButtonClicked(object sender, EventArgs e)
        {
            PauseMediaPlayer();
            _mediaPlayerService.Rewind();

            int currentPositionInMs = _mediaPlayerService.CurrentPositionInMs();

            UpdateElapsedTime(currentPositionInMs);
            audioSlider.Value = currentPositionInMs;
        }
    }
}
