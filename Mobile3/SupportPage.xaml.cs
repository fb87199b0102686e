/*
 * Lets the user reach support either by composing an email in the device's mail app or by opening
 * the phone dialer. The caching service resolved in the constructor supplies the user's email,
 * which is attached to crash reports when composing fails.
 */
using Microsoft.AppCenter.Crashes;
using Mobile3.Services;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile3
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupportPage : ContentPage
    {
        CachingService _cachingService;

        public SupportPage()
        {
            InitializeComponent();
            // Resolved once here because the email handler's catch block reads its Email property
            // when reporting a failure.
            _cachingService = DependencyService.Get<CachingService>();
        }

        async void OnSendEmailButtonClicked(object sender, EventArgs e)
        {
            try
            {
                var message = new EmailMessage
                {
                    Subject = "",
                    Body = "",
                    To = new List<string>() { "support@company.example" }
                };
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                // A device without mail support gets an alert rather than a crash report.
                await DisplayAlert("Error", "Your device does not support email functionality, make sure you have a valid email app installed and you are signed into it.", "Ok");
            }
            catch (Exception ex)
            {
                // Any other failure is sent to App Center with the cached email as a property, and
                // the user sees no message.
                Crashes.TrackError(ex, new Dictionary<string, string> {
                        {
                            "Email",_cachingService.Email
                        }
                    }
                );
                // Some other exception occurred
            }
        }

        void OnCallSupportButtonClicked(object sender, EventArgs e)
        {
            // Opens the dialer with the number filled in, and the user still has to place the
            // call.
            PhoneDialer.Open("8005550100");
        }
    }
}
