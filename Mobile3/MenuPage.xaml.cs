/*
 * Menu page whose button handlers move the user around the app. Most handlers push a new page onto
 * the current navigation stack. The record button resets the recorder through a message and
 * returns to the root page, and logout replaces the application's main page entirely.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile3
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        public MenuPage()
        {
            InitializeComponent();
        }

        private async void OnSavedAudioButtonClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SavedAudioPage());
        }

        private async void OnAccountInfoButtonClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new AccountPage());
        }

        private async void OnFaqButtonClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FaqPage());
        }

        private async void OnSupportButtonClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SupportPage());
        }

        private async void OnRecordButtonClicked(object sender, EventArgs e)
        {
            // Casting to object makes the generic sender type object, so only subscribers
            // registered with that sender type receive the message; it is sent before the pop so
            // they react first.
            MessagingCenter.Send((object)this, AppConstants.ResetRecorderMessage);

            await Navigation.PopToRootAsync();
        }

        private async void OnImportAudioButtonClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ImportAudioPage());
        }

        private async void OnJobStatusButtonClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new JobStatusPage());
        }

        private async void OnSettingsButtonClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SettingsPage(false));
        }

        private void OnLogoutButtonClicked(object sender, EventArgs e)
        {
            // Assigning MainPage discards the whole current navigation stack instead of pushing,
            // so Back cannot return to this menu; nothing is awaited, hence no async.
            Application.Current.MainPage = new NavigationPage(new LoginPage(false));
        }

        private async void OnWordListButtonClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new WordlistPage());
        }
    }
}
