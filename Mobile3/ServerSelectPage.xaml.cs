/*
 * Lets the user pick a server name that sets the shared API service's environment, then confirms
 * with an alert and returns to the previous page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Mobile3.Services;
namespace Mobile3
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServerSelectPage : ContentPage
    {
        ApiService _apiService;
        public ServerSelectPage()
        {
            InitializeComponent();
            _apiService = DependencyService.Get<ApiService>();
        }

        async void ServerPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            // Any value other than "prod" or "dev", including null, leaves the environment and
            // page unchanged.
            var serverName = (string)serverPicker.SelectedItem;

            if (serverName == "prod")
            {
                _apiService.SetEnviroment(EvlaLinEnvironment.Prod);
                await DisplayAlert("Info", "Environment set to prod", "Ok");
                // Awaiting the alert first means the page is popped only after the user dismisses
                // the confirmation.
                await Navigation.PopAsync();
            }
            else if (serverName == "dev")
            {
                _apiService.SetEnviroment(EvlaLinEnvironment.Dev);
                await DisplayAlert("Info", "Environment set to dev", "Ok");
                await Navigation.PopAsync();
            }
        }
    }
}
