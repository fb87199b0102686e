/*
 * Drives the app's side menu and settings page on the simulated phone and checks the screen each
 * menu entry opens, the New File and Log Out flows, and what the settings page stores. Tests
 * subscribe to MessagingCenter on the main thread before acting and count each delivery, so the
 * count read afterwards is how many times the app sent that message. Saved settings are read back
 * through the UserMetadataRepository from DependencyService, so the assertions see what was
 * persisted as well as what the controls show.
 */
using System;
using System.Linq;
using Mobile3;
using Mobile3.Models;
using Mobile3.Repositories;
using Xamarin.Forms;
using Xunit;

namespace Mobile3.Tests
{
    public class MenuAndSettingsTests : AppTest
    {
        public MenuAndSettingsTests(ServersFixture servers) : base(servers) { }

        /// <summary>
        /// Each row pairs a menu caption with the exact page type it must open, and xUnit runs the
        /// body once per row.
        /// </summary>
        [Theory]
        [InlineData("Settings", typeof(SettingsPage))]
        [InlineData("Job Status", typeof(JobStatusPage))]
        [InlineData("Saved Audio", typeof(SavedAudioPage))]
        [InlineData("Import Audio", typeof(ImportAudioPage))]
        [InlineData("Account Info", typeof(AccountPage))]
        [InlineData("Support", typeof(SupportPage))]
        [InlineData("FAQ's", typeof(FaqPage))]
        [InlineData("Word List", typeof(WordlistPage))]
        public void EachMenuButtonOpensItsPage(string button, Type page)
        {
            LogIn();
            OpenFromMenu(button);

            // Compares exact types rather than using is, so a page derived from the expected one
            // fails; the text of Phone.Show() is the failure message.
            Assert.True(Phone.WaitFor(() => Phone.Page?.GetType() == page), Phone.Show());
            Phone.Back();
            Assert.True(Phone.WaitFor(() => Phone.Page is MenuPage));
        }

        [Fact]
        public void NewFileReturnsToTheResetRecorderAndLogOutToTheLoginPageWithoutLoggingIn()
        {
            // Remember me is turned on so that logging out can be checked to keep the email filled
            // in.
            LogIn(rememberMe: true);
            var resets = 0;
            // The subscription is made before the menu tap, so the reset sent while opening New
            // File is counted.
            Phone.OnMain(() => MessagingCenter.Subscribe<object>(this, AppConstants.ResetRecorderMessage, _ => resets++));

            OpenFromMenu("New File");
            Assert.True(Phone.WaitFor(() => Phone.Page is RecordPage));
            Assert.Equal(1, resets);
            // The navigation stack must hold only the record page, so New File replaces the stack
            // rather than pushing onto the menu.
            Assert.Single(Phone.OnMain(() => Phone.Page.Navigation.NavigationStack.ToList()));

            OpenFromMenu("Log Out");
            Assert.True(Phone.WaitFor(() => Phone.Page is LoginPage));
            // Settling and checking again fails if the login page is shown and then left on its
            // own.
            Phone.Settle(500);
            Assert.IsType<LoginPage>(Phone.Page);
            Assert.Equal(Officer, Text("emailEntry"));
        }

        [Fact]
        public void SettingsAreSavedAndTheRecorderIsTold()
        {
            LogIn();
            var updates = 0;
            Phone.OnMain(() => MessagingCenter.Subscribe<object>(this, AppConstants.SettingsUpdatedMessage, _ => updates++));
            OpenFromMenu("Settings");
            Assert.True(Phone.WaitFor(() => Phone.Page is SettingsPage));
            // Silence detection starts off, so the toggle below turns it on and reveals the
            // threshold controls at 0.15.
            Assert.False(Element<Switch>("silenceDetectionSwitch").IsToggled);

            Phone.Toggle("silenceDetectionSwitch");
            Assert.True(Element<StackLayout>("thresholdSettingsLayout").IsVisible);
            Assert.Equal("0.15", Text("thresholdValueLabel"));
            Phone.Slide("thresholdSlider", 0.4);
            // The label shows two decimals: a slider value of 0.4 reads 0.40.
            Assert.Equal("0.40", Text("thresholdValueLabel"));
            Phone.Tap("#2");
            Assert.True(Shows("alert", "Higher threshold values"));
            // Turning one recording mode on turns the other off, which leaves Overwrite as the
            // mode that is saved.
            Phone.Toggle("overwriteRecordingModeSwitch");
            Phone.Toggle("insertRecordingModeSwitch");
            Assert.False(Element<Switch>("overwriteRecordingModeSwitch").IsToggled);
            Phone.Toggle("overwriteRecordingModeSwitch");
            Assert.False(Element<Switch>("insertRecordingModeSwitch").IsToggled);
            Phone.Tap("Save");

            Assert.True(Phone.WaitFor(() => Phone.Page is MenuPage));
            // Save sends the settings-updated message exactly once.
            Assert.Equal(1, updates);
            var saved = DependencyService.Get<UserMetadataRepository>().Get();
            Assert.True(saved.SilenceDetectionEnabled);
            Assert.Equal(0.4, saved.SilenceDetectionThreshold, 3);
            Assert.Equal(RecordingMode.Overwrite, saved.RecordingMode);
        }

        [Fact]
        public void ResetPutsTheThresholdBackTo015()
        {
            LogIn();
            OpenFromMenu("Settings");
            Assert.True(Phone.WaitFor(() => Phone.Page is SettingsPage));
            Phone.Toggle("silenceDetectionSwitch");
            // Moves the threshold away from the default so that Reset has something to undo; the
            // label and the slider must both return to 0.15.
            Phone.Slide("thresholdSlider", 0.7);

            Phone.Tap("Reset");

            Assert.Equal("0.15", Text("thresholdValueLabel"));
            Assert.Equal(0.15, Element<Slider>("thresholdSlider").Value, 3);
        }
    }
}
