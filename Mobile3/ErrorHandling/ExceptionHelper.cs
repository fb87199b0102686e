using System;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace Mobile3.ErrorHandling
{
    public static class ExceptionHelper
    {
        /// <summary>
        /// Reports the error and tells the user on the page that is shown.
        /// </summary>
        public static void Handle(Exception exception)
        {
            Crashes.TrackError(exception);
            Application.Current?.GetTopPage()?.DisplayAlert(AppConstants.Error, exception.Message, AppConstants.Ok);
        }
    }
}
