/*
 * Each time the page appears, it looks up the customer by the cached email through the API
 * service, showing a spinner during the call, then fills the name, phone, industry and email
 * labels.
 */
using Mobile3.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile3
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AccountPage : ContentPage
	{
		ApiService _apiService;
		CachingService _cachingService;
        public AccountPage()
		{
			InitializeComponent();
			// Both services are resolved once here and reused on every appearance.
			_apiService = DependencyService.Get<ApiService>();
			_cachingService = DependencyService.Get<CachingService>();
        }

		protected override async void OnAppearing() 
		{
			base.OnAppearing();

			await PopulateAccountInfo();
		}

		async Task PopulateAccountInfo()
		{
			activityIndicator.IsVisible = true;
			activityIndicator.IsRunning = true;

			var customer = await _apiService.GetCustomerByEmail(_cachingService.Email);

			activityIndicator.IsVisible = false;
			activityIndicator.IsRunning = false;

			// A null customer leaves the labels holding their previous text.
			if (customer == null) return;

			nameLabel.Text = customer.User.FirstName + " " + customer.User.LastName;
			phoneNumberLabel.Text = customer.User.PhoneNumber;
			industryLabel.Text = customer.Industry.ToString();
			emailLabel.Text = customer.User.EmailAddress;
        }
	}
}
