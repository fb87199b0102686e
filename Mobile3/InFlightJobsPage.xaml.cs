/*
 * Fetches active jobs from the API service each time the page appears, turns them into text rows
 * ordered newest first, and shows a label when none exist.
 */
using Mobile3.Services;
using Mobile3.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile3
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InFlightJobsPage : ContentPage
	{
		private ApiService _apiService;

		public InFlightJobsPage()
		{
			InitializeComponent();

			_apiService = DependencyService.Get<ApiService>();
		}

		/// <summary>
		/// Row type for the list view, with every value already formatted as a string.
		/// </summary>
		class InFlightJobsViewModel
		{
			public string Name { get; set; }
			public string Submitted { get; set; }
			public string Urgent { get; set; }
			public string JobId { get; set; }
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			// get jobs
			List<JobFullViewModel> jobsResult = await _apiService.GetActiveJobs();

			List<InFlightJobsViewModel> userJobs = new List<InFlightJobsViewModel>();

			foreach (var job in jobsResult.OrderByDescending(x => x.CreatedDateTime))
			{
				// "G" gives the current culture's short date with long time, in local time.
				userJobs.Add(new InFlightJobsViewModel{ 
					Name = job.CustomFilename, 
					Submitted = job.CreatedDateTime.ToLocalTime().ToString("G"), 
					Urgent = job.IsUrgent ? "Yes" : "No",
					JobId = job.JobIdentifier
				});
			}

			inFlightJobsListView.ItemsSource = userJobs;

			// This is set again on every appearance, so the label hides once jobs exist.
			noInflightJobsLabel.IsVisible = userJobs.Count == 0;
		}
	}
}
