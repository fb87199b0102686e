/*
 * Lists saved audio recordings and lets the user delete them, email them or pick one to load. The
 * list is built from the audio and photo metadata repositories into display rows, and it is
 * rebuilt after every delete. Deleting a recording removes its audio file, the file and record of
 * each linked photo, and then its own record. Checked rows collect in a shared id list that the
 * bulk delete uses up. Emailing uploads the file to blob storage and then mails a link built from
 * the returned SAS token.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Microsoft.Azure.Storage.Blob;
using Mobile3.Models;
using Mobile3.Repositories;
using Mobile3.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile3
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SavedAudioPage : ContentPage
    {
        /// <summary>
        /// These three services are resolved from the DependencyService once, in the constructor,
        /// and shared by every handler.
        /// </summary>
        private AudioMetadataRepository _audioMetadataRepository;
        private PhotoMetadataRepository _photoMetadataRepository;
        private ApiService _apiService;

        /// <summary>
        /// Holds the ids of rows whose checkbox is checked. Nothing is deleted until the bulk
        /// delete button is confirmed.
        /// </summary>
        private List<int> _deletedAudiosIdList = new List<int>();
        /// <summary>
        /// Set on the first row tap so that further taps are ignored while the page pops back to
        /// the root.
        /// </summary>
        private bool _itemTapped;
        /// <summary>
        /// Stops a second tap from pushing another submit page while the first push is still in
        /// progress.
        /// </summary>
        private bool _isSubmittingJob = false;

        public SavedAudioPage()
        {
            InitializeComponent();

            _audioMetadataRepository = DependencyService.Get<AudioMetadataRepository>();
            _photoMetadataRepository = DependencyService.Get<PhotoMetadataRepository>();
            _apiService = DependencyService.Get<ApiService>();
        }

        /// <summary>
        /// The list is reloaded each time the page appears, so changes made on other pages show up
        /// here. Its rows come back unchecked, so the selection starts empty too.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _deletedAudiosIdList.Clear();
            bulkDeleteButton.IsVisible = false;
            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;
            var savedAudioViewModels = GetSaveAudioViewModels();
            savedAudioListView.ItemsSource = savedAudioViewModels;
            noAudioLabel.IsVisible = savedAudioViewModels.Count == 0;
            activityIndicator.IsVisible = false;
            activityIndicator.IsRunning = false;
        }

        private void OnCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Each checkbox's AutomationId holds the row's metadata Id as text. int.Parse throws
            // if the text is not a number.
            var id = int.Parse((sender as CheckBox).AutomationId);

            // A checked box adds its id only if the id is absent, so checking id 5 twice leaves
            // one entry. Every other case removes the id, and Remove does nothing when the id is
            // not there.
            if (e.Value == true && !_deletedAudiosIdList.Contains(id))
                _deletedAudiosIdList.Add(id);
            else
            {
                _deletedAudiosIdList.Remove(id);
            }

            bulkDeleteButton.IsVisible = _deletedAudiosIdList.Any();
        }

        private async void OnBulkDeleteAudioButtonClicked(object sender, EventArgs e)
        {
            if (_deletedAudiosIdList.Count == 0)
            {
                await DisplayAlert("Error", "Please select at least one audio to delete", "Ok");
                return;
            }

            var answer = await DisplayAlert("Erase Audios", "Are you sure you want to delete the selected audio files?", "Yes", "No");
            if (!answer)
                return;

            // The list is cleared only after the loop, because changing a List while a foreach
            // walks it would throw.
            foreach (var id in _deletedAudiosIdList)
            {
                DeleteAudioMetadata(id);
            }

            _deletedAudiosIdList.Clear();

            bulkDeleteButton.IsVisible = false;
            // Rebuilding the rows drops the deleted recordings and leaves every checkbox
            // unchecked, which matches the emptied id list.
            var savedAudioViewModels = GetSaveAudioViewModels();
            savedAudioListView.ItemsSource = savedAudioViewModels;
            noAudioLabel.IsVisible = savedAudioViewModels.Count == 0;
        }

        private async void OnDeleteAudioButtonClicked(object sender, EventArgs e)
        {
            var answer = await DisplayAlert("Erase Audio", "Are you sure you want to delete this audio file?", "Yes", "No");
            if (!answer)
                return;

            var id = int.Parse((sender as Button).AutomationId);
            DeleteAudioMetadata(id);

            var savedAudioViewModels = GetSaveAudioViewModels();

            savedAudioListView.ItemsSource = savedAudioViewModels;
            noAudioLabel.IsVisible = savedAudioViewModels.Count == 0;
        }

        /// <summary>
        /// An unknown id returns without doing anything. Photos are found through the audio id, so
        /// they are removed before the audio record itself.
        /// </summary>
        private void DeleteAudioMetadata(int audioMetadataId)
        {
            var audioMetadata = _audioMetadataRepository.GetById(audioMetadataId);
            if (audioMetadata == null)
                return;

            var filepath = audioMetadata.Filepath;
            // On iOS only the file name is kept from the stored path, and it is joined to the
            // current audio folder from Utility.
            if (Device.RuntimePlatform == Device.iOS)
            {
                var filename = Path.GetFileName(audioMetadata.Filepath);
                filepath = Path.Combine(Utility.GetAudioFolderPath(), filename);
            }

            // File.Delete does not throw when the file is already missing.
            File.Delete(filepath);

            var photos = _photoMetadataRepository.GetByAudioMetadataId(audioMetadata.Id);
            foreach (var photo in photos)
            {
                File.Delete(photo.Filepath);
                _photoMetadataRepository.Delete(photo.Id);
            }

            _audioMetadataRepository.Delete(audioMetadataId);
        }

        private List<SaveAudioViewModel> GetSaveAudioViewModels()
        {
            var audioMetadatas = _audioMetadataRepository.GetAll();
            var savedAudioViewModels = new List<SaveAudioViewModel>();
            
            // Rows that are not submitted come first, because false sorts before true, and the
            // newest Id comes first within each group. For example, ids 3 (not submitted), 7
            // (submitted) and 5 (not submitted) come out as 5, 3, 7.
            var audios = audioMetadatas.OrderBy(x => x.IsSubmitted)
                .ThenByDescending(x => x.Id);

            foreach (var audioMetadata in audios)
            {
                var photoMetadatas = _photoMetadataRepository.GetByAudioMetadataId(audioMetadata.Id);

                // Every field is turned into display text. A duration of 3,725,000 ms shows as
                // 01:02:05. Sizes use integer division, so 500,000 bytes shows as 488KB and
                // 1,572,864 bytes as 1MB. Submitted rows get the orange status colour, and the
                // others get white.
                var savedAudioViewModel = new SaveAudioViewModel
                {
                    CreatedDateTime = audioMetadata.CreatedDateTime.ToString("G"),
                    DurationInMs = TimeSpan.FromMilliseconds(audioMetadata.DurationInMs).ToString(@"hh\:mm\:ss"),
                    Filename = audioMetadata.Filename,
                    HasPhotos = photoMetadatas.Count > 0,
                    PhotoCount = photoMetadatas.Count.ToString(),
                    StatusColor = audioMetadata.IsSubmitted ? "#FFFF8F1B" : "#FFFFFF",
                    IsSubmitted = audioMetadata.IsSubmitted ? "Submitted" : "Not Submitted",
                    SizeInBytes = audioMetadata.SizeInBytes < 1024 * 1024 ? $"{audioMetadata.SizeInBytes / 1024}KB" : $"{audioMetadata.SizeInBytes / 1024 / 1024}MB",
                    Id = audioMetadata.Id
                };

                savedAudioViewModels.Add(savedAudioViewModel);
            }

            return savedAudioViewModels;
        }

        private async void OnJobSubmitButtonClicked(object sender, EventArgs e)
        {
            if (_isSubmittingJob)
                return;

            _isSubmittingJob = true;

            var id = int.Parse((sender as Button).AutomationId);
            // The flag is reset once the push completes, which is not when the submit page is
            // closed.
            await Navigation.PushAsync(new JobSubmitPage(id));

            _isSubmittingJob = false;
        }

        private async void EmailAudioButtonClicked(object sender, EventArgs e)
        {
            var answer = await DisplayAlert("Email Audio", "Are you sure you want to email this audio?", "Yes", "No");
            if (!answer)
                return;

            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;

            var audioId = int.Parse((sender as Button).AutomationId);
            var audioMetadata = _audioMetadataRepository.GetById(audioId);
            var filepath = audioMetadata.Filepath;
            // The same iOS path rebuild as in DeleteAudioMetadata, so the upload reads the file
            // from the current audio folder.
            if (Device.RuntimePlatform == Device.iOS)
            {
                var filename = Path.GetFileName(audioMetadata.Filepath);
                filepath = Path.Combine(Utility.GetAudioFolderPath(), filename);
            }


            // A null result means the upload failed. The indicator is hidden before the alert, and
            // no email is sent.
            var uploadMetadata = await _apiService.UploadFileToAzure(AppConstants.CustomerAudioContainerName, filepath, true);
            if (uploadMetadata == null)
            {
                activityIndicator.IsVisible = false;
                activityIndicator.IsRunning = false;

                await DisplayAlert("Error", "Unable to upload audio", "Ok");
                return;
            }

            // Send email
            var message = await Utility.SendEmail(audioMetadata.Filename, uploadMetadata.SasToken);
            // A non-empty message from SendEmail is shown as an error, while null or empty means
            // the mail went out.
            if (!String.IsNullOrEmpty(message))
                await DisplayAlert("Error", message, "Ok");

            activityIndicator.IsVisible = false;
            activityIndicator.IsRunning = false;
        }

        private async void SavedAudioListViewItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (_itemTapped)
                return;

            _itemTapped = true;

            var viewModel = (SaveAudioViewModel)e.Item;
            // Subscribers to LoadAudioMessage receive the tapped row's metadata Id, and then the
            // stack returns to its root page.
            MessagingCenter.Send<object, int>(this, AppConstants.LoadAudioMessage, viewModel.Id);
            await Navigation.PopToRootAsync();
        }

        /// <summary>
        /// A row model that holds formatted strings. DurationInMs and SizeInBytes carry display
        /// text, not raw numbers.
        /// </summary>
        private class SaveAudioViewModel
        {
            public int Id { get; set; }
            public string Filename { get; set; }
            public string CreatedDateTime { get; set; }
            public string DurationInMs { get; set; }
            public string SizeInBytes { get; set; }
            public string IsSubmitted { get; set; }
            public string PhotoCount { get; set; }
            public bool HasPhotos { get; set; }
            public string StatusColor { get; set; }
        }
    }
}
