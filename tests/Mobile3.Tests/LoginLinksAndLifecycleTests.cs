/*
 * Checks what the login page opens outside the app, the hidden server page reached through the
 * version button, and sleep and resume handling. All of it is read from the phone's recorded
 * events and from static app state.
 */
using System.Linq;
using Mobile3;
using Mobile3.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Mobile3.Tests
{
    public class LoginLinksAndLifecycleTests : AppTest
    {
        public LoginLinksAndLifecycleTests(ServersFixture servers) : base(servers) { }

        [Fact]
        public void SignUpAndForgotPasswordOpenTheBrowserAndCallUsDials()
        {
            StartApp();

            Phone.Tap("signupButton");
            Phone.Tap("forgotPasswordButton");
            Phone.Tap("callUsButton");

            Assert.True(Shows("browser", "https://evlalin.example/signup/"));
            Assert.True(Shows("browser", $"{Servers.ApiUrl}/Identity/Account/ForgotPassword?returnUrl={Servers.ApiUrl}/member"));
            Assert.True(Shows("dialer", "8005550100"));
        }

        [Fact]
        public void TenTapsOnTheVersionOpenTheServerPageWhichSwitchesTheEnvironment()
        {
            StartApp();
            // Nine taps leave the login page in place; the tenth opens ServerSelectPage.
            for (int i = 0; i < 9; i++) Phone.Tap("versionButton");
            Assert.IsType<LoginPage>(Phone.Page);

            Phone.Tap("versionButton");
            Assert.True(Phone.WaitFor(() => Phone.Page is ServerSelectPage));
            // Picking item 1 selects dev, which switches the cached member and auth URLs to the
            // dev constants and returns to the login page.
            Phone.Pick("serverPicker", 1);

            Assert.True(Shows("alert", "Environment set to dev"));
            Assert.True(Phone.WaitFor(() => Phone.Page is LoginPage));
            var caching = DependencyService.Get<CachingService>();
            Assert.Equal(AppConstants.MemberDevUrl, caching.MemberUrl);
            Assert.Equal(AppConstants.AuthApiDevServiceUrl, caching.AuthUrl);

            Phone.Type("emailEntry", Officer);
            Phone.Type("passwordEntry", OfficerPassword);
            Phone.Tap("loginButton");
            Assert.True(Shows("alert", "Invalid Credentials"));
        }

        [Fact]
        public void SleepStopsTheRecorderAndLetsTheScreenSleepResumeKeepsItOn()
        {
            LogIn();
            var stopped = 0;
            // The subscription counts StopRecorderMessage sends; going home must send exactly one.
            Phone.OnMain(() => MessagingCenter.Subscribe<object>(this, AppConstants.StopRecorderMessage, _ => stopped++));
            Assert.True(DeviceDisplay.KeepScreenOn);

            Phone.Home();
            Assert.Equal(1, stopped);
            Assert.False(DeviceDisplay.KeepScreenOn);

            // Resuming returns to the same RecordPage without a new login.
            Phone.Open();
            Assert.True(DeviceDisplay.KeepScreenOn);
            Assert.IsType<RecordPage>(Phone.Page);
        }
    }
}
