/*
 * Shows a recording's photos sorted by their position in the audio, lets the user tick the ones to
 * remove, and reports the choice back. The constructor builds one row per photo with a time label,
 * an image read from file and the photo's index in the caller's list. Checkbox changes collect
 * those indices in a shared list. The delete button broadcasts that list through MessagingCenter,
 * then leaves the page.
 */
using Mobile3.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile3
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditPhotoTimelinePage : ContentPage
    {
        /// <summary>
        /// Holds indices into the constructor's unsorted list, not row positions; the checkbox
        /// handler fills it and the delete handler sends it.
        /// </summary>
        List<int> _deletedPhotosIndexList = new List<int>();

        public EditPhotoTimelinePage(List<PhotoMetadata> photoMetadatas)
        {
            InitializeComponent();

            List<PhotoTimelineViewModel> photoTimelineViewModels = new List<PhotoTimelineViewModel>();

            // A null list leaves the view empty instead of failing.
            if (photoMetadatas != null)
            {
                // Sort photos by their position in the audio.
                var photoTimelines =  from photo in photoMetadatas
                         orderby photo.PositionInAudioInMs
                         select photo;

                foreach (var item in photoTimelines)
                {
                    // For example, 75000 ms becomes 00:01:15; hh shows only the hours within a
                    // day.
                    var timespan = TimeSpan.FromMilliseconds(item.PositionInAudioInMs);

                    var filepath = item.Filepath;

                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        // Only the file name from the stored path is kept, joined to the photo
                        // folder.
                        filepath = System.IO.Path.Combine(Utility.GetPhotoFolderPath(),  System.IO.Path.GetFileName(item.Filepath));
                    }

                    photoTimelineViewModels.Add(new PhotoTimelineViewModel
                    {
                        PositionInAudio = timespan.ToString(@"hh\:mm\:ss"),
                        ImageSource = ImageSource.FromStream(() =>  new System.IO.MemoryStream(System.IO.File.ReadAllBytes(filepath))),
                         // The recorder deletes by the photo's place in its own list, which is not
                         // sorted by position.
                         Index = photoMetadatas.IndexOf(item),
                    });
                }
            }

            photosListView.ItemsSource = photoTimelineViewModels;
        }

        protected override void OnAppearing()
        {
            if (Device.RuntimePlatform == Device.UWP)
            {
                deleteButton.WidthRequest = 150;
            }
        }

        void OnCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var checkBox = (CheckBox)sender;

            // The id must hold an integer, or int.Parse throws.
            int index = int.Parse(checkBox.AutomationId);

            if (e.Value && !_deletedPhotosIndexList.Contains(index))
            {
                _deletedPhotosIndexList.Add(index);
            }
            else
            {
                _deletedPhotosIndexList.Remove(index);
            }
        }

        async void OnDeleteButtonClicked(object sender, EventArgs e)
        {
            if (_deletedPhotosIndexList.Count == 0)
            {
                await DisplayAlert("Error", "Please select at least one photo to delete", "Ok");
                return;
            }

            // The list itself is sent, with indices in the order they were ticked.
            MessagingCenter.Send<object, List<int>>(this, AppConstants.PhotoTimelineUpdatedMessage, _deletedPhotosIndexList);
            await Navigation.PopAsync();
        }

        #region Model

        class PhotoTimelineViewModel
        {
            public int Index { get; set; }
            public string PositionInAudio { get; set; }
            public string ImageFilepath { get; set; }
            public ImageSource ImageSource { get; set; }
        }

        #endregion
    }
}
