/*
 * Loads completed jobs from ApiService each time the page appears, newest first, and binds them to
 * a list view with an empty-state label. Each row's buttons carry the job's numeric Id in
 * AutomationId. The two click handlers parse that Id back: one asks the API to email the job, the
 * other opens the job's page built from the cached MemberUrl.
 */
using System;
using System.Collections.Generic;
using Mobile3.Models;
using Xamarin.Forms;
using Mobile3.Services;
using Mobile3.ViewModels;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;

namespace Mobile3
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompletedJobsPage : ContentPage
    {
        private ApiService _apiService;
        private CachingService _cachingService;

        /// <summary>
        /// Row shape bound by the list view. Dates are preformatted local-time strings, and
        /// Completed stays null when the job has no completion time.
        /// </summary>
        private class CompletedJobsViewModel
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string Submitted { get; set; }
            public string Completed { get; set; }
            public string Urgent { get; set; }
            public string JobId { get; set; }
        }

        public CompletedJobsPage()
        {
            InitializeComponent();
            _apiService = DependencyService.Get<ApiService>();
            _cachingService = DependencyService.Get<CachingService>();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var jobs = await _apiService.GetCompletedJobs();
            var vmList = new List<CompletedJobsViewModel>();
            foreach(var job in jobs.OrderByDescending(x => x.CreatedDateTime))
            {
                vmList.Add(new CompletedJobsViewModel
                {
                    Name = job.CustomFilename,
                    Submitted = job.CreatedDateTime.ToLocalTime().ToString("G"),
                    Completed = job.CompletedDateTime?.ToLocalTime().ToString("G"),
                    Urgent = job.IsUrgent ? "Yes" : "No",
                    JobId = job.JobIdentifier,
                    Id = job.Id
                });
            }

            completedJobsListView.ItemsSource = vmList;
            // The empty-state label is visible only when the API returned no jobs.
            noCompletedJobsLabel.IsVisible = vmList.Count == 0;
        }

        private async void EmailJobButtonClicked(object sender, EventArgs e)
        {
            var shouldEmail = await DisplayAlert("Email Audio", "Are you sure you want to email this job?", "Yes", "No");

            if (!shouldEmail)
                return;

            // The indicator runs only while the email request is awaited, and is hidden before any
            // result alert appears.
            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;

            // AutomationId must hold the row's numeric Id; a non-numeric value makes int.Parse
            // throw here.
            var id = int.Parse(((Button)sender).AutomationId);
            var response = await _apiService.SendCompletedJobEmail(id);

            activityIndicator.IsVisible = false;
            activityIndicator.IsRunning = false;

            // Only an Error result counts as failure; any other result value reaches the success
            // alert.
            if(response.Result == (int)ApiResultEnum.Error)
            {
                await DisplayAlert("Error", $"Unable to email job because: {response.Message}", "Ok");
                return;
            }

            await DisplayAlert("Success", "Email sent", "Ok");
        }

        private async void OnViewJobButtonClicked(object sender, EventArgs e)
        {
            var id = int.Parse(((Button)sender).AutomationId);

            // For id 42 this opens MemberUrl followed by /jobs/42.
            await Launcher.OpenAsync(string.Format("{0}/jobs/{1}", _cachingService.MemberUrl, id));
        }
    }
}
