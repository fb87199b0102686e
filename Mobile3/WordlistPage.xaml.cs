/*
 * Shows the user's personal words from an API service and lets them add or delete words. Each time
 * the page appears, and after each successful add or delete, RefreshWords fetches the whole list
 * again and swaps it into the list view. When the add or delete call returns an error result, its
 * message is shown in an alert and no refresh happens.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Mobile3.Services;
using Mobile3.Models;
using Mobile3.ViewModels;

namespace Mobile3
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WordlistPage : ContentPage
    {
        private ApiService _apiService;

        public WordlistPage()
        {
            InitializeComponent();

            _apiService = DependencyService.Get<ApiService>();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await RefreshWords();
        }

        private async void OnAddWordButtonClicked(object sender, EventArgs e)
        {
            // The last two arguments give no initial value and cap the input at 256 characters.
            var wordInput = await DisplayPromptAsync("Word", "Enter word", "Ok", "Cancel", null, 256);

            // A cancelled prompt returns null, so Cancel also lands here and shows the error
            // alert.
            if (String.IsNullOrWhiteSpace(wordInput))
            {
                await DisplayAlert("Error", "Invalid word", "Ok");
                return;
            }

            ServiceResponse response = await _apiService.CreatePersonalWord(wordInput);

            if (response.Result == (int)ApiResultEnum.Error)
            {
                await DisplayAlert("Error", response.Message, "Ok");
                return;
            }

            await RefreshWords();
        }

        private async void OnDeleteWordButtonClicked(object sender, EventArgs e)
        {
            var confirm = await DisplayAlert("Erase Word", "Are you sure you want to delete this word?", "Yes", "No");

            if (!confirm)
            {
                return;
            }

            // The word id is carried in the pressed button's AutomationId, and Int32.Parse throws
            // unless it holds an integer string.
            var id = Int32.Parse(((Button)sender).AutomationId);

            ServiceResponse response = await _apiService.DeletePersonalWord(id);

            if (response.Result == (int)ApiResultEnum.Error)
            {
                await DisplayAlert("Error", response.Message, "Ok");
                return;
            }

            await RefreshWords();
        }

        private async Task RefreshWords()
        {
            List<PersonalWordViewModel> personalWords = await _apiService.GetPersonalWords();

            // Setting a new list replaces all items rather than merging with the old ones.
            wordListView.ItemsSource = personalWords;
        }
    }
}
