using Mobile3.Repositories;
using Mobile3.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Mobile3.SelectDocumentPreview.View;
using Mobile3.Upload.Model;
using System.Threading.Tasks;
using System.Linq;
using System.Text.RegularExpressions;
using Mobile3.BpwViewer.View;
using Mobile3.Viewer.View;

namespace Mobile3
{
	public partial class App : Application
	{
		/// <summary>
		/// Registers the shared repositories and services once at startup, before any page is
		/// built, so pages created afterwards can resolve them.
		/// </summary>
		public App(object service, string version)
		{
			Service = service;

			InitializeComponent();

			// The caching service comes first: the repositories take it when they are made.
			DependencyService.RegisterSingleton(new CachingService());

			DependencyService.RegisterSingleton(new AudioMetadataRepository());
			DependencyService.RegisterSingleton(new PhotoMetadataRepository());
			DependencyService.RegisterSingleton(new UserMetadataRepository());

			DependencyService.RegisterSingleton(new ApiService());
		}

		/// <summary>
		/// The platform's own service (on Android, the AndroidService).
		/// </summary>
		public static object Service { get; private set; }

		/// <summary>
		/// The file handed to the app to upload.
		/// </summary>
		public static AbsFileInfoWrapperFactory FileInfoWrapperFactory { get; set; }

		public void navigateToTargetList()
		{
			// Starts on the login page wrapped in a navigation page so later pages can be pushed
			// on top of it.
			MainPage = new NavigationPage(new LoginPage(true));
		}

		public async Task navigateToUploadPageAsync(AbsFileInfoWrapperFactory fileInfoWrapperFactory)
		{
			FileInfoWrapperFactory = fileInfoWrapperFactory;
			if (MainPage == null)
			{
				navigateToTargetList();
			}
			await MainPage.Navigation.PushAsync(new SelectDocumentPreviewPage(fileInfoWrapperFactory));
		}

		/// <summary>
		/// The app's ApiService.
		/// </summary>
		public static ApiService WebManager => DependencyService.Get<ApiService>();

		/// <summary>
		/// The logged-in account's session: its token, customer and email.
		/// </summary>
		public static CachingService CurrentAccount => DependencyService.Get<CachingService>();

		/// <summary>
		/// A link to a job (the member site's "jobs/{id}" address) shows that job's document once
		/// the user is logged in; links from the group-link host open the other viewer.
		/// </summary>
		public void OpenUrl(string url, string callingPackage, string scheme)
		{
			var match = Regex.Match(url, @"jobs/(\d+)/?$");
			if (!match.Success)
			{
				return;
			}

			var jobId = int.Parse(match.Groups[1].Value);
			var fromGroupLink = url.StartsWith("group-link.example");
			Device.StartTimer(TimeSpan.FromMilliseconds(200), () =>
			{
				if (CurrentAccount.CustomerId == 0)
				{
					return true;
				}
				ShowDocument(jobId, fromGroupLink);
				return false;
			});
		}

		async void ShowDocument(int jobId, bool fromGroupLink)
		{
			var jobs = await WebManager.GetCompletedJobs();
			if (!jobs.Any(job => job.Id == jobId))
			{
				await MainPage.DisplayAlert(AppConstants.Error, "This job has no document to show", AppConstants.Ok);
				return;
			}
			var viewer = fromGroupLink ? new BpwDocumentViewPage(jobs, jobId) : new DocumentViewPage(jobs, jobId);
			await MainPage.Navigation.PushAsync(viewer);
		}

		protected override void OnStart()
		{
			// Handle when your app starts
			AppCenter.Start("uwp={uwp-app-secret};" +
				"android={android-app-secret};" + 
				"ios={ios-app-secret};",
				typeof(Analytics), typeof(Crashes));
			
			base.OnStart();
			
			DeviceDisplay.KeepScreenOn = true;
		}

		/// <summary>
		/// Tells any open recorder to stop, because recording should not continue in the
		/// background.
		/// </summary>
		protected override void OnSleep()
		{
			// Handle when your app sleeps
			MessagingCenter.Send<object>(this, AppConstants.StopRecorderMessage);
			// Lets the device sleep again while the app is in the background; resuming turns this
			// back on.
			DeviceDisplay.KeepScreenOn = false;
		}

		protected override void OnResume()
		{
			DeviceDisplay.KeepScreenOn = true;
		}
	}
}
