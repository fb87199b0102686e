/*
 * Lets the user send one stored recording, with its photos, as a job. The constructor gets
 * repositories and services from DependencyService. OnAppearing then loads the audio metadata by
 * id and fetches permissions and job types from the API, showing only the controls they allow; if
 * the metadata or permission lookup fails, it returns to the root page. Three switches that
 * exclude each other pick a job category, and the submit handler turns that choice into an offered
 * job type id. It then optionally compresses the audio, uploads the audio and photos, creates the
 * job and marks the metadata submitted. Two flags shared with timer callbacks drive the progress
 * label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;
using Mobile3.Interfaces;
using Mobile3.Models;
using Mobile3.Repositories;
using Mobile3.Services;

using System.IO;
using Mobile3.ViewModels;

namespace Mobile3
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobSubmitPage : ContentPage
    {
        AudioMetadataRepository _audioMetadataRepository;
        PhotoMetadataRepository _photoMetadataRepository;

        CachingService _cachingService;
        ApiService _apiService;
        IDeviceService _deviceService;

        /// <summary>
        /// Id given by the caller; OnAppearing reloads _audioMetadata from it each time the page
        /// appears.
        /// </summary>
        int _audioMetadataId;
        AudioMetadata _audioMetadata;
        string _appVersion;
        /// <summary>
        /// Set in OnAppearing and read by the toggle handlers, which therefore rely on it having
        /// loaded first.
        /// </summary>
        PermissionFullViewModel _permission;

        /// <summary>
        /// Ids of the job types the API offers, filled in OnAppearing; while empty, submission
        /// finds no job type and shows an error.
        /// </summary>
        List<int> _jobTypeIds = new List<int>();

        /// <summary>
        /// The progress timers return these flags, so setting one to false stops its 100 ms polling
        /// timer at its next tick.
        /// </summary>
        bool _isUploading;
        bool _isCompressing;

        public JobSubmitPage(int audioMetadataId)
        {
            InitializeComponent();

            _audioMetadataRepository = DependencyService.Get<AudioMetadataRepository>();
            _apiService = DependencyService.Get<ApiService>();
            _photoMetadataRepository = DependencyService.Get<PhotoMetadataRepository>();

            _cachingService = DependencyService.Get<CachingService>();
            _deviceService = DependencyService.Get<IDeviceService>();

            _audioMetadataId = audioMetadataId;

            // Read once per page and sent with every job as MobileVersion.
            _appVersion = _deviceService.GetVersion();
        }

        protected override async void OnAppearing()
        {
            // Runs on every appearance, so metadata, permissions and job types are fetched again
            // whenever the page comes back to the top.
            _audioMetadata = _audioMetadataRepository.GetById(_audioMetadataId);
            if (_audioMetadata == null)
            {
                await DisplayAlert("Error", "Unable to find audio metadata", "Ok");
                await Navigation.PopToRootAsync();
                return;
            }

            _permission = await _apiService.GetPermission();
            if (_permission == null)
            {
                await DisplayAlert("Error", "Unable to retrieve permission", "Ok");
                await Navigation.PopToRootAsync();
                return;
            }

            List<TemplateViewModel> templates = new List<TemplateViewModel>();

            if (_permission.IsTemplatesEnabled)
            {
                // Each template's Description becomes the Name the picker displays.
                templates = (await _apiService.GetTemplates()).Select(x => new TemplateViewModel()
                {
                    Id = x.Id,
                    Name = x.Description
                }).ToList();

                // The "None" entry sits at index 0 with the default Id of 0; submission reads the
                // template only when SelectedIndex is above 0, so "None" or no selection (-1)
                // sends no template.
                templates.Insert(0, new TemplateViewModel() { Name = "None" });
                templatePicker.ItemsSource = templates;

                templatesContainer.IsVisible = true;

            }

            // Prefilled with the stored name; the text here on success is written back as the
            // metadata's Filename.
            customFilenameEntry.Text = _audioMetadata.Filename;
            
            if (_permission.IsJobInstructionsEnabled)
            {
                jobInstructionsContainer.IsVisible = true;
            }
            if (_permission.IsUrgentJobsEnabled)
            {
                urgentContainer.IsVisible = true;
            }
            if (_permission.IsRequireReferenceNumberEnabled)
            {
                referenceNumberContainer.IsVisible = true;
            }

            // A switch and its label appear only if at least one id of their group is offered. For
            // example, if the list holds 3 and 4, both single and multi speaker are shown and
            // Spanish stays hidden.
            List<JobTypeFullViewModel> jobTypes = await _apiService.GetJobTypes();
            _jobTypeIds = jobTypes.Select(x => x.Id).ToList();

            // Groups are single speaker 1, 3 and 6, multi speaker 2, 4 and 7, and Spanish 5; the
            // submit handler uses the same groups.
            if (jobTypes.Any(x => x.Id == 1 || x.Id == 3 || x.Id == 6))
            {
                singleSpeakerLabel.IsVisible = true;
                singleSpeakerSwitch.IsVisible = true;
            }

            if (jobTypes.Any(x => x.Id == 2 || x.Id == 4 || x.Id == 7))
            {
                multiSpeakerLabel.IsVisible = true;
                multiSpeakerSwitch.IsVisible = true;
            }

            if (jobTypes.Any(x => x.Id == 5))
            {
                spanishLabel.IsVisible = true;
                spanishSwitch.IsVisible = true;
            }

            // Shown only at the end of this path, after both lookups have succeeded.
            submitButton.IsVisible = true;
        }

        /// <summary>
        /// Turning this on turns the other two off; their handlers then run with a false value, see
        /// this switch on and do nothing. Turning this off while neither other is on turns it back
        /// on, so once chosen, a category cannot be cleared.
        /// </summary>
        void OnSingleSpeakerToggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                multiSpeakerSwitch.IsToggled = false;
                spanishSwitch.IsToggled = false;

                // Urgent and templates are shown again because choosing multi speaker or Spanish
                // may have hidden them.
                if (_permission.IsUrgentJobsEnabled)
                {
                    urgentContainer.IsVisible = true;
                }

                if (_permission.IsTemplatesEnabled)
                {
                    templatesContainer.IsVisible = true;
                }
            }
            else
            {
                if (!multiSpeakerSwitch.IsToggled && !spanishSwitch.IsToggled)
                {
                    singleSpeakerSwitch.IsToggled = true;
                }
            }
        }

        void OnMultiSpeakerToggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                singleSpeakerSwitch.IsToggled = false;
                spanishSwitch.IsToggled = false;

                // Multi speaker clears and hides urgent but still allows templates.
                urgentSwitch.IsToggled = false;
                urgentContainer.IsVisible = false;

                if (_permission.IsTemplatesEnabled)
                {
                    templatesContainer.IsVisible = true;
                }
            }
            else
            {
                if (!singleSpeakerSwitch.IsToggled && !spanishSwitch.IsToggled)
                {
                    multiSpeakerSwitch.IsToggled = true;
                }
            }
        }

        void OnSpanishToggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                singleSpeakerSwitch.IsToggled = false;
                multiSpeakerSwitch.IsToggled = false;

                urgentSwitch.IsToggled = false;
                urgentContainer.IsVisible = false;

                // Spanish hides templates; submission also ignores any template for job type 5.
                templatesContainer.IsVisible = false;
            }
            else
            {
                if (!singleSpeakerSwitch.IsToggled && !multiSpeakerSwitch.IsToggled)
                {
                    spanishSwitch.IsToggled = true;
                }
            }
        }

        /// <summary>
        /// Checks for resubmission, picks the job type and uploads audio then photos. It then
        /// creates the job and saves the submitted state. Each failure path restores the button and
        /// indicator and stops early.
        /// </summary>
        async void JobSubmitButtonClicked(object sender, EventArgs e)
        {
            //This audio has already been submitted, make sure user wants to submit it again
            if (_audioMetadata.IsSubmitted)
            {
                bool response = await DisplayAlert("Submitted Job", "This job has already been submitted. Are you sure you want to submit it again?", "Yes", "No");
                if (!response)
                {
                    return;
                }
            }

            // Disabled so the user cannot start a second submission while the awaits below run.
            submitButton.IsEnabled = false;

            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;
            uploadProgressLabel.IsVisible = true;

            // Zero means no type was found. Within a group the lowest listed id wins: with single
            // speaker on and offered ids 3 and 6, the type is 3.
            int jobTypeId = 0;

            if (singleSpeakerSwitch.IsToggled)
            {
                if (_jobTypeIds.Any(x => x == 1))
                {
                    jobTypeId = 1;
                }
                else if (_jobTypeIds.Any(x => x == 3))
                {
                    jobTypeId = 3;
                }
                else if (_jobTypeIds.Any(x => x == 6))
                {
                    jobTypeId = 6;
                }
            }
            else if (multiSpeakerSwitch.IsToggled)
            {
                if (_jobTypeIds.Any(x => x == 2))
                {
                    jobTypeId = 2;
                }
                else if (_jobTypeIds.Any(x => x == 4))
                {
                    jobTypeId = 4;
                }
                else if (_jobTypeIds.Any(x => x == 7))
                {
                    jobTypeId = 7;
                }
            }
            else if (spanishSwitch.IsToggled)
            {
                if (_jobTypeIds.Any(x => x == 5))
                {
                    jobTypeId = 5;
                }
            }

            // Reached when no switch is on or the chosen group has no offered id.
            if (jobTypeId == 0)
            {
                submitButton.IsEnabled = true;

                activityIndicator.IsVisible = false;
                activityIndicator.IsRunning = false;
                uploadProgressLabel.IsVisible = false;

                await DisplayAlert("Error", "Unable to determine job type", "Ok");
                return;
            }

            string audioFilePath = _audioMetadata.Filepath;
            // On iOS only the stored path's file name is kept and joined to the current audio
            // folder path.
            if (Device.RuntimePlatform == Device.iOS)
            {
                audioFilePath = Path.Combine(Utility.GetAudioFolderPath(), Path.GetFileName(_audioMetadata.Filepath));
            }
            //Imported audio is uploaded as it is, recorded audio is compressed first
            if (!_audioMetadata.WasImported)
            {
                // The flag is set before the timer starts so the first tick keeps it running.
                _isCompressing = true;
                UpdateCompressionProgress();

                //Convert audio file to smaller size
                string convertedFile = await _deviceService.ConvertAudio(audioFilePath);
                _isCompressing = false;
                // A null or empty result falls back to uploading the uncompressed file.
                if (!String.IsNullOrEmpty(convertedFile))
                {
                    audioFilePath = convertedFile;
                }
            }

            // Same pattern as compression: flag first, then the polling timer.
            _isUploading = true;
            UpdateUploadProgress();

            FileUploadMetadata fileUploadMetadata = await _apiService.UploadFileToAzure(AppConstants.CustomerAudioContainerName, audioFilePath, false);            
            _isUploading = false;            

            // A failed audio upload stops submission before any photo is uploaded.
            if (fileUploadMetadata == null)
            {
                submitButton.IsEnabled = true;

                activityIndicator.IsVisible = false;
                activityIndicator.IsRunning = false;
                uploadProgressLabel.IsVisible = false;

                await DisplayAlert("Error", "Unable to upload audio", "Ok");
                return;
            }

            //Loop over photos
            List<PhotoMetadata> photoMetadatas = _photoMetadataRepository.GetByAudioMetadataId(_audioMetadataId);
            int index = 0;
            foreach (PhotoMetadata photoMetadata in photoMetadatas)
            {
                string filepath = photoMetadata.Filepath;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    filepath = Path.Combine(Utility.GetPhotoFolderPath(), Path.GetFileName(photoMetadata.Filepath));
                }

                //Upload photo
                FileUploadMetadata photoFileUploadMetadata = await _apiService.UploadFileToAzure(AppConstants.CustomerImagesContainerName, filepath, false);
                if (photoFileUploadMetadata != null)
                {
                    // The photo position is converted from milliseconds to seconds by dividing by
                    // 1000.
                    fileUploadMetadata.PhotoUploadMetaDatas.Add(new PhotoUploadMetadata()
                    {
                        AudioPositionInSecs = photoMetadata.PositionInAudioInMs / 1000,
                        Index = index,
                        FileUrl = photoFileUploadMetadata.FileUrl
                    });

                    index++;
                }
            }

            JobsCreateViewModel jobViewModel = new JobsCreateViewModel();
            jobViewModel.FileUploadMetadatas.Add(fileUploadMetadata);
            jobViewModel.JobTypeId = jobTypeId;

            
            // Mobile is the default, replaced on iOS, Android and UWP.
            jobViewModel.JobSource = JobSource.Mobile;
            if (Device.RuntimePlatform == Device.iOS)
            {
                jobViewModel.JobSource = JobSource.IPhone;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                jobViewModel.JobSource = JobSource.Android;
            }
            else if (Device.RuntimePlatform == Device.UWP)
            {
                jobViewModel.JobSource = JobSource.UWP;
            }

            jobViewModel.CustomFilename = customFilenameEntry.Text;
            jobViewModel.IsUrgent = urgentSwitch.IsToggled;
            jobViewModel.JobInstruction = jobInstructionsEditor.Text;
            jobViewModel.MobileVersion = _appVersion;
            jobViewModel.ReferenceNumber = referenceNumberEntry.Text;
            try
            {
                // Takes the first address resolved for the device's host name. Lookup errors are
                // swallowed so they cannot stop submission, and IpAddress is then left unset.
                IPAddress ipAddress = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault();
                if (ipAddress != null)
                {
                    jobViewModel.IpAddress = ipAddress.ToString();
                }
            }
            catch (Exception) { }

            // A template is sent only when a real entry is chosen and the job is not the Spanish
            // type.
            if (templatePicker.SelectedIndex > 0 && jobTypeId != 5)
            {
                TemplateViewModel template = (TemplateViewModel)templatePicker.SelectedItem;
                jobViewModel.TemplateId = template.Id;
            }


            ServiceResponse serviceResponse = await _apiService.CreateJob(jobViewModel);
            // Only an Error result counts as failure; any other result goes on to mark the
            // recording submitted.
            if (serviceResponse.Result == (int)ApiResultEnum.Error)
            {
                submitButton.IsEnabled = true;

                activityIndicator.IsVisible = false;
                uploadProgressLabel.IsVisible = false;

                //Track error
                Analytics.TrackEvent("Error Submitting Job", new Dictionary<string, string>
                {
                    {"Email", _cachingService.Email }
                });

                await DisplayAlert("Error Submitting Job", serviceResponse.Message, "Ok");

                return;
            }

            //Update metadata to store it has been uploaded
            _audioMetadata.IsSubmitted = true;
            // Setting IsSubmitted makes the next submit of this recording ask for confirmation
            // first.
            _audioMetadata.Filename = jobViewModel.CustomFilename;
            _audioMetadataRepository.Update(_audioMetadata);

            // Published through MessagingCenter under AppConstants.ResetRecorderMessage; this page
            // does not subscribe to it.
            MessagingCenter.Send<object>(this, AppConstants.ResetRecorderMessage);

            await DisplayAlert("Success", "Job submitted", "Ok");

            await Navigation.PopToRootAsync();
        }

        /// <summary>
        /// Every 100 ms, queues a main-thread label update with the service's upload percentage;
        /// the callback returns _isUploading, so the timer ends once that flag is false.
        /// </summary>
        void UpdateUploadProgress()
        {
            Device.StartTimer(new TimeSpan(0, 0, 0, 0, 100), () =>
            {                
                Device.BeginInvokeOnMainThread(() =>
                {
                    int progress = _apiService.GetUploadToAzureProgress();                    
                    uploadProgressLabel.Text = $"Uploading {progress}%";
                });

                return _isUploading;
            });
        }

        /// <summary>
        /// Works like UpdateUploadProgress, polling the device service's compression percentage
        /// while _isCompressing stays true.
        /// </summary>
        void UpdateCompressionProgress()
        {
            Device.StartTimer(new TimeSpan(0, 0, 0, 0, 100), () =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    int progress = _deviceService.GetCompressionProgress();
                    uploadProgressLabel.Text = $"Compressing {progress}%";
                });

                return _isCompressing;
            });
        }

        /// <summary>
        /// Picker item built from each API template; the "None" entry keeps the default Id of 0.
        /// </summary>
        class TemplateViewModel
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }
    }
}
