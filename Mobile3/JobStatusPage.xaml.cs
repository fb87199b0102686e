/*
 * Shows a three-row list of job categories and, when a row is tapped, pushes the page for that
 * row's position onto the navigation stack.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Mobile3 {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobStatusPage : ContentPage {
        public JobStatusPage() {
            InitializeComponent();
            List<JobStatusViewModel> jobStatus = new List<JobStatusViewModel> {
                new JobStatusViewModel { Icon = "\uF028", Text = "Audio Files"},
                new JobStatusViewModel { Icon = "\uF11C", Text = "In Flight" },
                new JobStatusViewModel { Icon = "\uF14A", Text = "Complete" } };
            jobCategoryListView.ItemsSource = jobStatus;
        }
        async void ItemTapped(object sender, ItemTappedEventArgs e) {
            // The page is chosen by the tapped row's position, not by the item itself, so the
            // order of the list built in the constructor must match these indexes. Any other index
            // does nothing.
            if (e.ItemIndex == 0)
                await Navigation.PushAsync(new SavedAudioPage());
            else if (e.ItemIndex == 1) 
                await Navigation.PushAsync(new InFlightJobsPage());
            else if (e.ItemIndex == 2)
                await Navigation.PushAsync(new CompletedJobsPage());
        }
        
        /// <summary>
        /// Holds one row's icon string and label for the list view.
        /// </summary>
        private class JobStatusViewModel {
            public string Icon {
                get; set;
            }
            public string Text {
                get; set;
            }

        }
    }
}
