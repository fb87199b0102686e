/*
 * Settings screen that loads the stored user metadata once, copies its silence-detection and
 * recording-mode values into the controls, and writes them back only when save is pressed. The
 * switch handlers keep the two recording-mode switches from both being on, and show the threshold
 * controls only while silence detection is enabled. After saving, it broadcasts a settings-updated
 * message and pops itself off the navigation stack.
 */
using System;
using Mobile3.Models;
using Mobile3.Repositories;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Mobile3
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        private UserMetadataRepository _userMetadataRepository;
        /// <summary>
        /// The single loaded instance, edited in place on save; changing a control does not touch
        /// it before then.
        /// </summary>
        private UserMetadata _userMetadata;

        public SettingsPage(bool showOnlyRecordingModeSetting)
        {
            InitializeComponent();
            _userMetadataRepository = DependencyService.Get<UserMetadataRepository>();
            _userMetadata = _userMetadataRepository.Get();

            // Two-decimal format, the same one SliderValueChanged uses, so 0.15 shows as "0.15".
            thresholdValueLabel.Text = _userMetadata.SilenceDetectionThreshold.ToString("0.00");
            thresholdSlider.Value = _userMetadata.SilenceDetectionThreshold;
            silenceDetectionSwitch.IsToggled = _userMetadata.SilenceDetectionEnabled;

            if (_userMetadata.SilenceDetectionEnabled)
            {
                thresholdSettingsLayout.IsVisible = true;
            }
            
            // If the stored mode is neither value, both switches stay off.
            if (_userMetadata.RecordingMode == RecordingMode.Overwrite)
            {
                overwriteRecordingModeSwitch.IsToggled = true;
            }
            else if (_userMetadata.RecordingMode == RecordingMode.Insert)
            {
                insertRecordingModeSwitch.IsToggled = true;
            }

            // The flag only hides the silence frame; its values are still loaded and saved
            // unchanged.
            silenceDetectionFrame.IsVisible = !showOnlyRecordingModeSetting;
        }

        private void OnSilenceDetectionSwitchToggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                thresholdSettingsLayout.IsVisible = true;
            }
            else
            {
                thresholdSettingsLayout.IsVisible = false;
            }
        }
        
        private void OnInsertRecordingModeSwitchToggled(object sender, ToggledEventArgs e)
        {
            // Only switching on clears the other switch; switching off can leave both off.
            if (e.Value)
            {
                overwriteRecordingModeSwitch.IsToggled = false;
            }
        }
        
        private void OnOverwriteRecordingModeSwitchToggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                insertRecordingModeSwitch.IsToggled = false;
            }
        }

        private void SliderValueChanged(object sender, ValueChangedEventArgs e)
        {
            thresholdValueLabel.Text = e.NewValue.ToString("0.00");
        }
        
        private async void OnQuestionButtonClicked(object sender, EventArgs e)
        {
            await DisplayAlert("Info", "Higher threshold values makes it more likely for the recorder to auto stop and vice versa", "Ok");
        }

        private void OnResetButtonClicked(object sender, EventArgs e)
        {
            // Changes only the controls; nothing is persisted until save.
            thresholdValueLabel.Text = "0.15";
            thresholdSlider.Value = 0.15;
        }

        private async void OnSaveAudioButtonClicked(object sender, EventArgs e)
        {
            _userMetadata.SilenceDetectionEnabled = silenceDetectionSwitch.IsToggled;
            _userMetadata.SilenceDetectionThreshold = thresholdSlider.Value;
            
            // Insert is checked first; with both switches off, the loaded RecordingMode is kept.
            if (insertRecordingModeSwitch.IsToggled)
            {
                _userMetadata.RecordingMode = RecordingMode.Insert;
            }
            else if (overwriteRecordingModeSwitch.IsToggled)
            {
                _userMetadata.RecordingMode = RecordingMode.Overwrite;
            }
            
            _userMetadataRepository.InsertOrUpdate(_userMetadata);
            
            // Sent after InsertOrUpdate, so subscribers that re-read the repository see the new
            // values.
            MessagingCenter.Send<object>(this, AppConstants.SettingsUpdatedMessage);

            await Navigation.PopAsync();
        }
    }
}
