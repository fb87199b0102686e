/*
 * A Xamarin.Forms page that lets the user pick an audio file, copies it into the app's audio
 * folder under a temporary "import_temp" name, and plays it through the injected media player
 * service. Photos can be attached at the current playback position, and each one adds a tick to a
 * timeline. Saving copies the temp file to a randomly named job file, creates the audio row and
 * then the photo rows linked to its Id; an Id of 0 means the audio has not been saved yet. Email
 * and submit both save first when needed, then either upload the file and send a link or open the
 * job submit page. The temp copy, and the photo files of audio that was never saved, are deleted
 * on a new import or when the page disappears, except while a submit is in progress.
 */
using Microsoft.AppCenter.Crashes;
using Mobile3.Interfaces;
using Mobile3.Models;
using Mobile3.Repositories;
using Mobile3.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile3
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImportAudioPage : ContentPage
    {
        IMediaPlayerService _mediaPlayerService;
        IFilePickerService _filePickerService;
        CachingService _cachingService;

        /// <summary>
        /// Folder that receives the temp import copy; read once in the constructor.
        /// </summary>
        string _audioFolderPath;
        /// <summary>
        /// Path of the temp copy, made of "import_temp" plus the source extension; null until the
        /// first pick, then reused by every later import.
        /// </summary>
        string _tempAudioFilePath;
        /// <summary>
        /// Null until an import is prepared, and reset to null when a new import starts; an Id of 0
        /// means no repository row exists yet.
        /// </summary>
        AudioMetadata _audioMetadata;
        /// <summary>
        /// Set by play/pause and read as the continue flag of the polling timer in
        /// UpdateAudioSlider, so setting it to false stops the timer at its next tick.
        /// </summary>
        bool _isPlayingAudio;

        AudioMetadataRepository _audioMetadataRepository;
        PhotoMetadataRepository _photoMetadataRepository;
        /// <summary>
        /// Photos picked for the current audio, in pick order; cleared on every new import.
        /// </summary>
        List<PhotoMetadata> _photoMetadatas = new List<PhotoMetadata>();

        ApiService _apiService;

        IDeviceService _deviceService;

        /// <summary>
        /// Text for playOrPauseButton, swapped whenever the playing state changes.
        /// </summary>
        private const string PAUSE_ICON = "\uF04C";
        private const string PLAY_ICON = "\uF04B";

        /// <summary>
        /// All collaborators are resolved from DependencyService, so they must be registered before
        /// this page is constructed.
        /// </summary>
        public ImportAudioPage()
        {
            InitializeComponent();

            _mediaPlayerService = DependencyService.Get<IMediaPlayerService>();
            _filePickerService = DependencyService.Get<IFilePickerService>();
            _apiService = DependencyService.Get<ApiService>();
            _audioFolderPath = Utility.GetAudioFolderPath();
            _audioMetadataRepository = DependencyService.Get<AudioMetadataRepository>();
            _photoMetadataRepository = DependencyService.Get<PhotoMetadataRepository>();

            _cachingService = DependencyService.Get<CachingService>();

            _deviceService = DependencyService.Get<IDeviceService>();
        }

        protected override void OnAppearing()
        {
            // Runs each time the page appears, including on return from the submit page; only UWP
            // and Android change widths, and other platforms keep the XAML sizes.
            if (Device.RuntimePlatform == Device.UWP)
            {
                // Change width of frame
                audioInfoContainer.WidthRequest = 600;
                audioOptionsContainer.WidthRequest = 600;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                rewindButton.WidthRequest = 75;
                playOrPauseButton.WidthRequest = 75;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // The submit page is pushed over this one, which comes back to the same audio: it is
            // only paused, and the temp copy stays for playing it.
            if (_isSubmittingJob)
            {
                PauseMediaPlayer();
                return;
            }

            // Runs only when no submit is under way, so leaving the page any other way discards
            // the temp copy.
            if (!String.IsNullOrEmpty(_tempAudioFilePath))
            {
                System.IO.File.Delete(_tempAudioFilePath);
            }

            _mediaPlayerService.Stop();

            // Photo files are removed only while the audio has no saved row; after saving, the
            // photo rows point at these files, so they are kept.
            if (_audioMetadata == null || _audioMetadata.Id == 0)
            {
                foreach (PhotoMetadata photo in _photoMetadatas)
                {
                    System.IO.File.Delete(photo.Filepath);
                }
            }
        }

        private async void OnImportAudioButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // Warn when free disk space on the device is low
                ulong remainingSpace;
                // UWP reads the free space through the async variant and the other platforms
                // through the synchronous one.
                if (Device.RuntimePlatform == Device.UWP)
                {
                    remainingSpace = await _deviceService.GetRemainingDiskSpaceInBytesAsync();
                }
                else
                {
                    remainingSpace = _deviceService.GetRemainingDiskSpaceInBytes();
                }
                // Low space only raises a warning; the import carries on after the alert is
                // dismissed.
                if (remainingSpace < AppConstants.LowDiskSpaceInBytes)
                {
                    await DisplayAlert("Warning", AppConstants.LowDiskSpaceWarningMessage, "Ok");
                }

                // Playback is stopped before the old copy is deleted and the temp name is written
                // again.
                _mediaPlayerService.Stop();

                // Clear any previous audio
                if (!String.IsNullOrEmpty(_tempAudioFilePath))
                {
                    System.IO.File.Delete(_tempAudioFilePath);
                }
                // Markers and photo positions belong to the previous audio's timeline, so they are
                // dropped with it, and so are the files of photos that were never saved.
                if (_audioMetadata == null || _audioMetadata.Id == 0)
                {
                    foreach (PhotoMetadata photo in _photoMetadatas)
                    {
                        System.IO.File.Delete(photo.Filepath);
                    }
                }
                _photoMetadatas.Clear();
                photoTimelineLayout.Children.Clear();
                // With the metadata cleared, a cancelled pick leaves no current audio, and the
                // rename handler then does nothing.
                _audioMetadata = null;

                // Returns the picked display name, or null on cancel or error, and sets
                // _tempAudioFilePath as a side effect.
                string filename = await OpenAndCopyAudioFile();
                if (String.IsNullOrEmpty(filename))
                {
                    return;
                }

                String errorMessage = "";

                // Prepare Audio
                if (Device.RuntimePlatform == Device.UWP)
                {
                    // Preparation returns an error message; an empty or null result means the
                    // audio is ready.
                    errorMessage = await _mediaPlayerService.PrepareAudioAsync(_tempAudioFilePath);
                }
                else
                {
                    errorMessage = _mediaPlayerService.PrepareAudio(_tempAudioFilePath);
                }

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    await DisplayAlert("Error", errorMessage, "Ok");
                    return;
                }

                audioContainer.IsVisible = true;

                // Setup initial display values
                int durationInMs = _mediaPlayerService.DurationInMs();
                var duration = TimeSpan.FromMilliseconds(durationInMs);
                string durationString = duration.ToString(@"hh\:mm\:ss");
                durationTimeLabel.Text = durationString ?? "";

                _audioMetadata = new AudioMetadata();
                _audioMetadata.Filename = filename;
                _audioMetadata.DurationInMs = durationInMs;
                _audioMetadata.CreatedDateTime = DateTime.Now;
                _audioMetadata.WasImported = true;

                System.IO.FileInfo fileInfo = new System.IO.FileInfo(_tempAudioFilePath);
                _audioMetadata.SizeInBytes = fileInfo.Length;

                nameLabel.Text = _audioMetadata.Filename;
                // Integer division rounds down: 500,000 bytes shows 488KB, 5,000,000 bytes shows
                // 4MB, and files under 1024 bytes show 0KB.
                sizeLabel.Text = _audioMetadata.SizeInBytes < 1024 * 1024 ? string.Format("{0}KB", _audioMetadata.SizeInBytes / 1024) : string.Format("{0}MB", _audioMetadata.SizeInBytes / (1024 * 1024));
                durationTimeLabel.Text = durationString;
                lengthLabel.Text = durationString;
                // The slider runs in milliseconds, so its value can be passed straight to SeekTo.
                audioSlider.Maximum = durationInMs;
                audioSlider.Minimum = 0;
            }
            catch (Exception ex)
            {
                // Errors here are only reported to App Center along with the cached email; the
                // user sees no alert.
                Crashes.TrackError(ex, new Dictionary<string, string> {
                        { "Email", _cachingService.Email } });
            }
        }

        private async Task<string> OpenAndCopyAudioFile()
        {
            try
            {
                // UWP and iOS pick through the custom picker service, which returns bytes; Android
                // uses the Xamarin.Essentials picker. Any other platform falls through and returns
                // null.
                if (Device.RuntimePlatform == Device.UWP || Device.RuntimePlatform == Device.iOS)
                {
                    FilePickerModel fileModel = await _filePickerService.GetAudioFile();
                    if (fileModel == null)
                    {
                        return null;
                    }

                    // Example: picking "talk.mp3" writes the audio folder's import_temp.mp3,
                    // replacing any earlier temp file with the same extension.
                    _tempAudioFilePath = System.IO.Path.Combine(_audioFolderPath, "import_temp" + System.IO.Path.GetExtension(fileModel.Filename));

                    System.IO.File.WriteAllBytes(_tempAudioFilePath, fileModel.Bytes);

                    return fileModel.Filename;
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    // On Android the picker also accepts video MIME types as well as audio.
                    var customFileType = new FilePickerFileType(
                    new Dictionary<DevicePlatform, IEnumerable<string>>
                    {
                        { DevicePlatform.iOS, new[] { "public.audio" } }, // or general UTType values
                        { DevicePlatform.Android, new[] { "audio/*", "video/*" } },
                    });

                    var file = await FilePicker.PickAsync(new PickOptions
                    {
                        PickerTitle = "Select An Audio File",
                        FileTypes = customFileType
                    });
                    if (file == null)
                    {
                        return null;
                    }

                    _tempAudioFilePath = System.IO.Path.Combine(_audioFolderPath, "import_temp" + System.IO.Path.GetExtension(file.FileName));

                    // Overwrite is allowed because an earlier temp copy with the same extension
                    // may still exist.
                    System.IO.File.Copy(file.FullPath, _tempAudioFilePath, true);
                    return file.FileName;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> {
                        { "Email", _cachingService.Email } });
            }

            return null;
        }

        private void OnRewindButtonClicked(object sender, EventArgs e)
        {
            // The player is paused first, and the position is then read back so the label and
            // slider show where the service actually moved.
            PauseMediaPlayer();

            _mediaPlayerService.Rewind();
            int position = _mediaPlayerService.CurrentPositionInMs();
            UpdateElapsedTime(position);
            audioSlider.Value = position;
        }

        private void OnPlayOrPauseClicked(object sender, EventArgs e)
        {
            // The flag is flipped before Play so that the timer started by UpdateAudioSlider sees
            // true on its first tick.
            _isPlayingAudio = !_isPlayingAudio;

            if (_isPlayingAudio)
            {
                playOrPauseButton.Text = PAUSE_ICON;
                _mediaPlayerService.Play();
                UpdateAudioSlider();
            }
            else
            {
                PauseMediaPlayer();
            }
        }

        private async void OnSaveAudioButtonClicked(object sender, EventArgs e)
        {
            await SaveAudio();
        }

        /// <summary>
        /// Returns true once a row exists. A successful import must have set _audioMetadata and
        /// _tempAudioFilePath before this runs.
        /// </summary>
        private async Task<bool> SaveAudio()
        {
            string audioFilePath = "";
            try
            {
                // Audio that is already saved keeps its copy and rows; only its name is stored again.
                if (_audioMetadata != null && _audioMetadata.Id != 0)
                {
                    _audioMetadataRepository.Update(_audioMetadata);
                    return true;
                }

                // Copy file to audio folder
                string jobFileName = Utility.GetRandomJobFilename();
                // The temp file is copied under a random job name that keeps its extension; the
                // temp copy stays for playback until the page is left.
                audioFilePath = System.IO.Path.Combine(Utility.GetAudioFolderPath(), jobFileName + System.IO.Path.GetExtension(_tempAudioFilePath));
                System.IO.File.Copy(_tempAudioFilePath, audioFilePath);

                _audioMetadata.Filepath = audioFilePath;

                // Save audio metadata
                int audioMetadataInsertCode = _audioMetadataRepository.Create(_audioMetadata);
                // A result of 0 means the insert failed, and the copy is removed so no file is
                // left without a row. The photo loop reads _audioMetadata.Id, so Create must fill
                // in the Id.
                if (audioMetadataInsertCode == 0)
                {
                    await DisplayAlert("Error", "Unable to save audio, please try again.", "Ok");
                    System.IO.File.Delete(audioFilePath);
                    return false;
                }

                // Save Photos
                foreach (PhotoMetadata photo in _photoMetadatas)
                {
                    // Photos picked before the save are linked to the new audio row here.
                    photo.AudioMetadataId = _audioMetadata.Id;
                    _photoMetadataRepository.Create(photo);
                }

                return true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> {
                        { "Email", _cachingService.Email } });
                await DisplayAlert("Error", ex.Message, "Ok");

                System.IO.File.Delete(audioFilePath);
            }
            return false;
        }

        private void OnAudioSliderDragCompleted(object sender, EventArgs e)
        {
            // The player is paused before seeking, and the slider value in milliseconds is passed
            // as the target.
            PauseMediaPlayer();

            _mediaPlayerService.SeekTo((int)audioSlider.Value);
            int position = _mediaPlayerService.CurrentPositionInMs();
            UpdateElapsedTime(position);
        }

        private async void OnRenameFileButtonClicked(object sender, EventArgs e)
        {
            // A cancelled re-import leaves no audio to rename.
            if (_audioMetadata == null)
            {
                return;
            }

            // The prompt allows at most 256 characters; cancel, empty or whitespace input leaves
            // the name unchanged.
            string result = await DisplayPromptAsync("Filename", "Enter your filename", "Ok", "Cancel", null, 256, null, "");
            if (String.IsNullOrWhiteSpace(result))
            {
                return;
            }
            // The new name is held only in memory; SaveAudio writes it through Update for saved
            // audio, or with the first insert otherwise.
            _audioMetadata.Filename = result;
            nameLabel.Text = _audioMetadata.Filename;

        }

        private void UpdateAudioSlider()
        {
            // The timer fires every 100 ms. The UI work is posted to the main thread, but the
            // return value is read as soon as it is queued, so a stop found inside the posted
            // action ends the timer on the following tick.
            Device.StartTimer(new TimeSpan(0, 0, 0, 0, 100), () =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    int position = _mediaPlayerService.CurrentPositionInMs();
                    UpdateElapsedTime(position);
                    audioSlider.Value = position;

                    // audio complete
                    if (position == _mediaPlayerService.DurationInMs())
                    {
                        _isPlayingAudio = false;
                        playOrPauseButton.Text = PLAY_ICON;
                    }
                });

                return _isPlayingAudio;
            });
        }

        private void UpdateElapsedTime(long elapsedMs)
        {
            // Example: 65,000 ms is shown as 00:01:05.
            var elapsed = TimeSpan.FromMilliseconds(elapsedMs);
            string elapsedTime = elapsed.ToString(@"hh\:mm\:ss");
            elapsedTimeLabel.Text = elapsedTime;
        }

        private void PauseMediaPlayer()
        {
            // Clearing the flag also stops the slider timer; rewind, slider drags, pause and the
            // submit path all pause through here.
            _isPlayingAudio = false;
            playOrPauseButton.Text = PLAY_ICON;
            _mediaPlayerService.Pause();
        }

        private async void OnEmailAudioButtonClicked(object sender, EventArgs e)
        {
            // The email flow runs only after the user confirms.
            bool answer = await DisplayAlert("Email Audio", "Are you sure you want to email this audio?", "Yes", "No");
            if (answer == false)
            {
                return;
            }

            // The button stays disabled during the save and upload to block repeated taps, and it
            // is re-enabled on every return after the save.
            emailAudioButton.IsEnabled = false;

            // Save to have a file path
            if (_audioMetadata == null || _audioMetadata.Id == 0)
            {
                // Unsaved audio has no job file path yet, so it is saved first.
                bool result = await SaveAudio();
                if (!result)
                {
                    emailAudioButton.IsEnabled = true;
                    return;
                }
            }
            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;

            string audioFilePath = _audioMetadata.Filepath;

            if (Device.RuntimePlatform == Device.iOS)
            {
                // prepend application path
                audioFilePath = System.IO.Path.Combine(Utility.GetAudioFolderPath(), System.IO.Path.GetFileName(_audioMetadata.Filepath));
            }

            // Upload file
            FileUploadMetadata metadata = await _apiService.UploadFileToAzure(AppConstants.CustomerAudioContainerName, audioFilePath, true);

            if (metadata == null)
            {
                emailAudioButton.IsEnabled = true;
                activityIndicator.IsVisible = false;
                activityIndicator.IsRunning = false;

                await DisplayAlert("Error", "Unable to upload audio", "Ok");
                return;
            }

            // Send email
            string errorMessage = await Utility.SendEmail(_audioMetadata.Filename, metadata.SasToken);
            if (!String.IsNullOrEmpty(errorMessage))
            {
                await DisplayAlert("Error", errorMessage, "Ok");
            }

            emailAudioButton.IsEnabled = true;
            activityIndicator.IsVisible = false;
            activityIndicator.IsRunning = false;

        }

        /// <summary>
        /// Guards against double taps and tells OnDisappearing that the page is only covered by the
        /// submit page, not left.
        /// </summary>
        private bool _isSubmittingJob;
        private async void OnSubmitButtonClicked(object sender, EventArgs e)
        {
            if (_isSubmittingJob)
            {
                return;
            }
            _isSubmittingJob = true;


            // Save to have a file path
            if (_audioMetadata == null || _audioMetadata.Id == 0)
            {
                bool result = await SaveAudio();
                if (!result)
                {
                    _isSubmittingJob = false;
                    return;
                }
            }

            int id = _audioMetadata.Id;
            // The flag is cleared only once the push task finishes, so OnDisappearing during the
            // push sees it set and only pauses.
            await Navigation.PushAsync(new JobSubmitPage(id));

            _isSubmittingJob = false;
        }

        private async void OnInsertPhotoButtonClicked(object sender, EventArgs e)
        {
            // Pick photo
            try
            {
                PhotoMetadata photo = await OpenAndCopyImageFile();
                if (photo == null)
                {
                    return;
                }

                // Photos of unsaved audio stay in this list and are stored later by SaveAudio.
                _photoMetadatas.Add(photo);

                // Once the audio is saved, a new photo is stored with it at once.
                if (_audioMetadata != null && _audioMetadata.Id != 0)
                {
                    photo.AudioMetadataId = _audioMetadata.Id;
                    _photoMetadataRepository.Create(photo);
                }

                // Create timeline marker
                BoxView tickBox = new BoxView();
                tickBox.BackgroundColor = Color.White;
                // The x position is the photo's share of the duration, for example 30,000 of
                // 120,000 ms gives 0.25. Width 1 and height 10 stay absolute because only the X
                // and Y flags are proportional.
                AbsoluteLayout.SetLayoutBounds(tickBox, new Rectangle((double)photo.PositionInAudioInMs / _mediaPlayerService.DurationInMs(), 0, 1, 10));
                AbsoluteLayout.SetLayoutFlags(tickBox, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);
                photoTimelineLayout.Children.Add(tickBox);
            }
            catch (FeatureNotSupportedException)
            {
                await DisplayAlert("Error", "Camera feature is not supported", "Ok");
            }
            catch (PermissionException)
            {
                await DisplayAlert("Error", "Camera permission was not granted", "Ok");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> {
                        { "Email", _cachingService.Email } });
                await DisplayAlert("Error", ex.Message, "Ok");
            }

        }

        /// <summary>
        /// UWP picks through the custom picker service and writes its bytes; every other platform
        /// uses MediaPicker and copies the stream. Each photo gets a random job name with its
        /// original extension in the photo folder, while Filename keeps the name that was picked.
        /// </summary>
        private async Task<PhotoMetadata> OpenAndCopyImageFile()
        {
            try
            {
                if (Device.RuntimePlatform == Device.UWP)
                {
                    FilePickerModel fileModel = await _filePickerService.GetImageFile();
                    if (fileModel == null)
                    {
                        return null;
                    }

                    string fileName = Utility.GetRandomJobFilename();
                    fileName += System.IO.Path.GetExtension(fileModel.Filename);
                    string filePath = System.IO.Path.Combine(Utility.GetPhotoFolderPath(), fileName);

                    System.IO.File.WriteAllBytes(filePath, fileModel.Bytes);

                    PhotoMetadata photo = new PhotoMetadata();
                    photo.Filename = fileModel.Filename;
                    photo.Filepath = filePath;
                    photo.CreatedDateTime = DateTime.Now;
                    // The photo's timeline position is the playback position at the moment the
                    // pick returns.
                    photo.PositionInAudioInMs = _mediaPlayerService.CurrentPositionInMs();
                    return photo;
                }

                var photoFile = await MediaPicker.PickPhotoAsync();
                if (photoFile == null)
                {
                    return null;
                }
                string jobFileName = Utility.GetRandomJobFilename();
                jobFileName += System.IO.Path.GetExtension(photoFile.FileName);
                string photoFilePath = System.IO.Path.Combine(Utility.GetPhotoFolderPath(), jobFileName);
                // Both streams are disposed by the using blocks once the copy has completed.
                using (var stream = await photoFile.OpenReadAsync())
                using (var newStream = System.IO.File.OpenWrite(photoFilePath))
                    await stream.CopyToAsync(newStream);

                PhotoMetadata photoMetadata = new PhotoMetadata();
                photoMetadata.Filename = photoFile.FileName;
                photoMetadata.Filepath = photoFilePath;
                photoMetadata.CreatedDateTime = DateTime.Now;
                photoMetadata.PositionInAudioInMs = _mediaPlayerService.CurrentPositionInMs();

                return photoMetadata;

            }
            catch (FeatureNotSupportedException)
            {
                // Errors are shown here and null is returned, so the caller treats them like a
                // cancelled pick.
                await DisplayAlert("Error", "Camera feature is not supported", "Ok");
            }
            catch (PermissionException)
            {
                await DisplayAlert("Error", "Camera permission was not granted", "Ok");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> {
                        { "Email", _cachingService.Email } });
                await DisplayAlert("Error", ex.Message, "Ok");
            }

            return null;
        }
    }
}
