/*
 * Handles what happens to a recording after capture on the record page. It trims the audio at the
 * slider position, resets the recorder, saves or renames the audio row, and attaches photos to
 * points in the audio. It also starts job submission, uploads and emails the audio, picks input
 * devices, and previews downloaded templates. The handlers share _audioMetadata, which is null
 * until a row is created and has Id > 0 once saved, and _photoMetadatas, which holds photos
 * whether or not they are stored yet. Submit and email call SaveAudio first whenever
 * _audioMetadata is null, so a row id exists before it is used.
 */
using Mobile3.Helpers;
using Mobile3.Interfaces;
using Mobile3.Models;
using Mobile3.Repositories;
using Mobile3.Services;
using Mobile3.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;

namespace Mobile3
{
    public partial class RecordPage : ContentPage
    {
        /// <summary>
        /// Keeps the audio before the slider position and discards the rest. With the slider at 25%
        /// of its maximum and 1000 bytes of data after the header, 250 bytes are kept and rewritten
        /// as the new recording.
        /// </summary>
        private async void EraseAudioButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // Imported audio is never trimmed; the check runs before the confirmation so the
                // user is not asked first.
                if (_audioMetadata != null && _audioMetadata.WasImported)
                {
                    await DisplayAlert("Warning", "Imported files cannot be modified.", "Ok");
                    return;
                }

                if (await DisplayAlert("Erase Audio", "Are you sure you want to erase a portion of the audio?", "Yes", "No") == false)
                {
                    return;
                }

                // A slider at zero would keep nothing, so the whole recording is discarded through
                // ResetRecorder instead. A slider at the maximum would keep everything, so nothing
                // is done.
                if (audioSlider.Value == 0)
                {
                    ResetRecorder();
                    return;
                }
                else if (audioSlider.Value == audioSlider.Maximum)
                {
                    return;
                }

                // Playback is stopped before the file it plays is read and replaced.
                _mediaPlayerService.Stop();

                var bytes = File.ReadAllBytes(_audioFilePath);

                List<byte> allAudioBytes = bytes.ToList();
                bytes = null;

                // The first 44 bytes are the size of a canonical WAV header, so what remains is
                // handled as raw sample data and the cut is measured only over that data.
                allAudioBytes.RemoveRange(0, 44);

                var percentage = audioSlider.Value / audioSlider.Maximum;
                // Despite its name, audioToRemove is the number of bytes kept from the start.
                int audioToRemove = (int)(allAudioBytes.Count * percentage);

                // An odd count is rounded down to an even one, so 251 kept bytes become 250.
                if (audioToRemove % 2 == 1) audioToRemove--;

                // Everything from audioToRemove to the end is dropped, leaving only the leading
                // part.
                allAudioBytes.RemoveRange(audioToRemove, allAudioBytes.Count - audioToRemove);

                bytes = allAudioBytes.ToArray();
                allAudioBytes = null;

                // The trimmed data is written to the PCM path, not the WAV path. The conversion
                // step below and the later deletion of the PCM file both come after this write.
                File.WriteAllBytes(_pcmFilePath, bytes);

                // Convert the PCM to WAV
                if (Utility.CreateWaveFile(_audioFilePath, 1) == false)
                {
                    // On failure the method returns before the player is prepared, so the PCM file
                    // is not deleted on this path.
                    await DisplayAlert("Error", "Unable to create audio file, make sure you have enough space available", "Ok");
                    return;
                }

                // The player is prepared again only after the file has been rewritten, so it reads
                // the shortened audio.
                await PrepareToPlayBackAudio();

                // Delete PCM file
                File.Delete(_pcmFilePath);

                UpdateAudioMetadata();
            }
            catch (Exception ex)
            {
                // Every caught error is reported with the user's email as a property and then
                // shown as an alert.
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "Email", _cachingService.Email }
                });

                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Returns the page to its state before recording: playback stopped, audio files deleted,
        /// playback and save controls hidden, timer and slider at zero. Errors are reported but not
        /// shown to the user.
        /// </summary>
        private void ResetRecorder()
        {
            try
            {
                _mediaPlayerService.Stop();

                DeleteAudioFiles();

                audioControlsContainer.IsVisible = false;
                saveSubmitAndOptionsContainer.IsVisible = false;

                audioLevelProgressBar.IsVisible = true;
                viewTemplatesButton.IsVisible = false;

                microphoneButton.Text = FontAwesomeIcons.MicrophoneAlt;
                microphoneButton.Margin = new Thickness
                {
                    Top = 10
                };

                _isRecording = false;
                _stopwatch.Reset();

                // Refreshes the elapsed-time display with the now-zero stopwatch value.
                UpdateElapsedTime(_stopwatch.ElapsedMilliseconds);

                audioLevelProgressBar.Progress = 0;
                audioSlider.Value = 0;

                durationTimeLabel.IsVisible = false;
                durationDividerLabel.IsVisible = false;

                emailAudioButton.IsVisible = false;
                insertPhotosButton.IsVisible = false;
                advancedOptionsButton.IsVisible = true;

                // Photo files are deleted only when the audio never got a saved row (null or Id
                // 0). Once the audio is saved, its photos have been stored against it and their
                // files stay.
                if (_audioMetadata == null || _audioMetadata.Id == 0)
                {
                    // Delete photos if all the new ones were deleted beause they weren't saved
                    foreach (var photoMetadata in _photoMetadatas)
                    {
                        File.Delete(photoMetadata.Filepath);
                    }
                }

                // reset
                _audioMetadata = null;
                // The list and the timeline markers are cleared together, so no marker remains
                // without a photo entry.
                _photoMetadatas.Clear();
                photoTimelineLayout.Children.Clear();
                editPhotoTimelineButton.IsVisible = false;
                // Removes the "(filename)" suffix that SaveAudio appends to this label.
                recordLabel.Text = ' ' + FontAwesomeIcons.MicrophoneAlt + " Record";
                // Undoes the switch to "Rename" and the edit glyph that SaveAudio makes after
                // creating a row.
                saveButton.Text = "Save";
                ((FontImageSource)saveButton.ImageSource).Glyph = FontAwesomeIcons.Save;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "Email", _cachingService.Email }
                });
            }
        }

        /// <summary>
        /// Reveals the extra actions and hides its own button. ResetRecorder hides the email and
        /// photo buttons again and shows this button.
        /// </summary>
        private void OnAdvancedOptionsButtonClicked(object sender, EventArgs e)
        {
            emailAudioButton.IsVisible = true;
            insertPhotosButton.IsVisible = true;
            insertOverwriteButton.IsVisible = true;
            eraseToEndButton.IsVisible = true;
            advancedOptionsButton.IsVisible = false;
        }

        private async void OnInsertOverwriteButtonClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SettingsPage(true));
        }

        private async void OnSaveAudioButtonClicked(object sender, EventArgs e)
        {
            await SaveAudio();
        }

        /// <summary>
        /// Returns false when nothing was saved: the audio length was zero, no row was created, or
        /// an exception was caught and shown.
        /// </summary>
        private async Task<bool> SaveAudio(bool promptForFilename = true)
        {
            // A new recording defaults to a random job filename. An already saved one defaults to
            // its current name, so leaving the prompt empty keeps that name.
            string defaultCustomFilename = Utility.GetRandomJobFilename();

            if (_audioMetadata?.Id > 0)
            {
                defaultCustomFilename = _audioMetadata.Filename;
            }

            // Get custom filename
            string customFilename = "";
            if (promptForFilename)
            {
                // The prompt allows up to 256 characters. Cancelling with "Default" returns null,
                // which the whitespace check below replaces with the default name.
                customFilename = await DisplayPromptAsync("Filename", "Enter your filename (optional)", "Ok", "Default", null, 256, null, "");
            }

            if (string.IsNullOrWhiteSpace(customFilename)) customFilename = defaultCustomFilename;

            try
            {
                // The null-conditional comparison is false when _audioMetadata is null, so unsaved
                // audio takes the create branch. Saved audio only has its filename updated.
                if (_audioMetadata?.Id > 0)
                {
                    _audioMetadata.Filename = customFilename;
                    _audioMetadataRepository.Update(_audioMetadata);
                }
                else
                {
                    var fileInfo = new FileInfo(_audioFilePath);
                    // A zero-length file is rejected before any row is created.
                    if(fileInfo.Length == 0)
                    {
                        await DisplayAlert("Error", "Audio length was zero, unable to save audio", "Ok");
                        return false;
                    }

                    var metadata = new AudioMetadata
                    {
                        CreatedDateTime = DateTime.Now,
                        DurationInMs = _mediaPlayerService.DurationInMs(),
                        Filepath = _audioFilePath,
                        Filename = customFilename,
                        SizeInBytes = fileInfo.Length
                    };

                    // The repository result of 0 is treated as failure, and photos are not stored
                    // in that case.
                    var audioId = _audioMetadataRepository.Create(metadata);

                    if(audioId == 0)
                    {
                        await DisplayAlert("Error", "Unable to save audio, please try again.", "Ok");
                        return false;
                    }

                    // Photos picked before the first save are stored here, each linked to the new
                    // audio row. Photos picked after saving are stored immediately by
                    // OnInsertPhotoButtonClicked.
                    foreach(var photo in _photoMetadatas)
                    {
                        photo.AudioMetadataId = metadata.Id;
                        _photoMetadataRepository.Create(photo);
                    }

                    // Setting _audioMetadata sends later saves to the rename branch, which is why
                    // the button becomes "Rename".
                    _audioMetadata = metadata;

                    saveButton.Text = "Rename";
                    ((FontImageSource)saveButton.ImageSource).Glyph = FontAwesomeIcons.Edit;
                }

                // Runs for both create and rename. A filename of "Visit" gives a label ending in
                // "Record(Visit)".
                recordLabel.Text = ' ' + FontAwesomeIcons.MicrophoneAlt + " Record" + '(' + customFilename + ')';
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "Email", _cachingService.Email }
                });

                await DisplayAlert("Error", ex.Message, "Ok");
                return false;
            }

            return true;
        }

        /// <summary>
        /// _isSubmittingJob ignores repeated taps while the save or navigation is still awaited. It
        /// is cleared on a failed save and after navigation.
        /// </summary>
        private async void OnSubmitButtonClicked(object sender, EventArgs e)
        {
            if (_isSubmittingJob == true) return;

            _isSubmittingJob = true;

            if (_audioMetadata == null)
            {
                // Unsaved audio is saved first because JobSubmitPage needs the audio row id.
                if(await SaveAudio(promptForFilename: true) == false)
                {
                    _isSubmittingJob = false;
                    return;
                }
            }

            int audioMetadataId = _audioMetadata.Id;

            await Navigation.PushAsync(new JobSubmitPage(audioMetadataId));

            _isSubmittingJob = false;
        }

        /// <summary>
        /// Asks for confirmation, disables the button against repeated sends, saves if needed,
        /// uploads the file, and emails a link built from the returned SAS token. The button and
        /// spinner are restored on every return after the confirmation.
        /// </summary>
        private async void EmailAudioButtonClicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Email Audio", "Are you sure you want to email this audio?", "Yes", "No") == false)
            {
                return;
            }
            emailAudioButton.IsEnabled = false;

            if (_audioMetadata == null)
            {
                var saveResult = await SaveAudio(promptForFilename: true);

                if (saveResult == false)
                {
                    emailAudioButton.IsEnabled = true;
                    return;
                }
            }

            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;

            var filepath = _audioMetadata.Filepath;
            // On iOS only the stored path's file name is kept and joined to the current audio
            // folder path; other platforms use the stored path as is.
            if(Device.RuntimePlatform == Device.iOS)
            {
                filepath = Path.Combine(Utility.GetAudioFolderPath(), Path.GetFileName(_audioMetadata.Filepath));
            }

            var result = await _apiService.UploadFileToAzure(AppConstants.CustomerAudioContainerName, filepath, true);

            // A null upload result is the failure signal; no email is attempted then.
            if (result == null)
            {
                emailAudioButton.IsEnabled = true;

                activityIndicator.IsVisible = false;
                activityIndicator.IsRunning = false;

                await DisplayAlert("Error", "Unable to upload audio", "Ok");

                return;
            }
            
            // A non-empty returned string is an error message to show. Null or empty means the
            // email step succeeded.
            var emailError = await Utility.SendEmail(_audioMetadata.Filename, result.SasToken);
            if (!string.IsNullOrEmpty(emailError))
            {
                await DisplayAlert("Error", emailError, "Ok");
            }

            emailAudioButton.IsEnabled = true;

            activityIndicator.IsVisible = false;
            activityIndicator.IsRunning = false;
        }

       

        /// <summary>
        /// Adds a picked photo at the current playback position and draws a marker for it on the
        /// timeline. If the audio is already saved the photo is stored at once; otherwise it waits
        /// in _photoMetadatas for SaveAudio.
        /// </summary>
        private async void OnInsertPhotoButtonClicked(object sender, EventArgs e)
        {
            try
            {
                var photoMetadata = await OpenAndCopyFile();
                if (photoMetadata == null) return;

                _photoMetadatas.Add(photoMetadata);

                if (_audioMetadata != null && _audioMetadata.Id > 0)
                {
                    photoMetadata.AudioMetadataId = _audioMetadata.Id;
                    _photoMetadataRepository.Create(photoMetadata);
                }

                var boxView = new BoxView
                {
                    BackgroundColor = Color.White
                };

                // X is the photo position as a fraction of the duration, so 15000 ms into 60000 ms
                // puts the marker at 0.25 of the width. Only X and Y are proportional, so the
                // marker is 1 unit wide and 10 high, at the top.
                AbsoluteLayout.SetLayoutBounds(boxView, new Rectangle((double)photoMetadata.PositionInAudioInMs / _mediaPlayerService.DurationInMs(), 0, 1, 10));
                AbsoluteLayout.SetLayoutFlags(boxView, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional);

                photoTimelineLayout.Children.Add(boxView);

                editPhotoTimelineButton.IsVisible = true;
            }
            catch (FeatureNotSupportedException)
            {
                await DisplayAlert("Error", "Camera feature is not supported", "Ok");
            }
            catch (PermissionException)
            {
                await DisplayAlert("Error", "Camera permission was not granted", "Ok");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "Email", _cachingService.Email }
                });

                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Copies a chosen image into the photo folder under a random job filename and builds its
        /// metadata. It returns null on cancel, an unsupported file, or a caught error, and shows
        /// the alert itself in each case except cancel.
        /// </summary>
        private async Task<PhotoMetadata> OpenAndCopyFile()
        {
            try
            {
                // UWP goes through the file picker service, which returns the file's bytes. Other
                // platforms use MediaPicker and copy from its stream.
                if (Device.RuntimePlatform == Device.UWP)
                {
                    var file = await _filePickerService.GetImageFile();

                    if (file == null) return null;

                    var randomFilename = Utility.GetRandomJobFilename();
                    var extension = Path.GetExtension(file.Filename);

                    // .heic files cannot be used on UWP, in any letter case.
                    if (extension.Equals(".heic", StringComparison.OrdinalIgnoreCase))
                    {
                        await DisplayAlert("Error", ".heic extension is not supported, please convert it to a .jpg image file", "Ok");
                        return null;
                    }

                    randomFilename += extension;

                    var filepath = Path.Combine(Utility.GetPhotoFolderPath(), randomFilename);

                    File.WriteAllBytes(filepath, file.Bytes);

                    return new PhotoMetadata
                    {
                        Filename = file.Filename,
                        Filepath = filepath,
                        CreatedDateTime = DateTime.Now,
                        PositionInAudioInMs = _mediaPlayerService.CurrentPositionInMs()
                    };
                }
                else
                {
                    var photo = await MediaPicker.PickPhotoAsync();
                    if (photo == null) return null;

                    var randomFilename = Utility.GetRandomJobFilename();

                    var extension = Path.GetExtension(photo.FileName);
                    var filePath = "";

                    if (extension.Equals(".heic", StringComparison.OrdinalIgnoreCase))
                    {
                        // Only iOS converts .heic, always saving the result with a .jpg extension.
                        // A failed conversion aborts the import.
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            randomFilename += ".jpg";

                            filePath = Path.Combine(Utility.GetPhotoFolderPath(), randomFilename);

                            if(_filePickerService.ConvertHeicToJpg(photo.FullPath, filePath) == false)
                            {
                                await DisplayAlert("Error", "Unable to import photo", "Ok");
                                return null;
                            }
                        }
                        else
                        {
                            await DisplayAlert("Error", ".heic extension is not supported, please convert it to a .jpg image file", "Ok");
                            return null;
                        }
                    }
                    else
                    {
                        // Non-.heic files keep their original extension after the random name.
                        randomFilename += Path.GetExtension(photo.FileName);

                        filePath = Path.Combine(Utility.GetPhotoFolderPath(), randomFilename);

                        using (var stream = await photo.OpenReadAsync())
                        using (var newStream = File.OpenWrite(filePath))
                            await stream.CopyToAsync(newStream);
                    }

                    // Filename keeps the picked name for display, while Filepath points to the
                    // copy in the photo folder. The position is read from the player when the pick
                    // finishes.
                    return new PhotoMetadata
                    {
                        Filename = photo.FileName,
                        Filepath = filePath,
                        CreatedDateTime = DateTime.Now,
                        PositionInAudioInMs = _mediaPlayerService.CurrentPositionInMs()
                    };
                }
            }
            catch (FeatureNotSupportedException)
            {
                await DisplayAlert("Error", "Camera feature is not supported", "Ok");
            }
            catch (PermissionException)
            {
                await DisplayAlert("Error", "Camera permission was not granted", "Ok");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "Email", _cachingService.Email }
                });

                await DisplayAlert("Error", ex.Message, "Ok");
            }

            return null;
        }

        private async void OnEditPhotoTimelineButtonClicked(object sender, EventArgs e)
        {
            // The editing page receives _photoMetadatas itself, the same list used for the
            // timeline.
            await Navigation.PushAsync(new EditPhotoTimelinePage(_photoMetadatas));
        }

        private async void OnRefreshButtonClicked(object sender, EventArgs e)
        {
            await ReloadAudioDevices();
        }

        /// <summary>
        /// The first recording device is always preselected after a reload.
        /// </summary>
        private async Task ReloadAudioDevices()
        {
            var audioDevices = await _deviceService.GetAllRecordingDevices();
            audioDevicePicker.ItemsSource = audioDevices;
            audioDevicePicker.SelectedIndex = 0;
        }

        /// <summary>
        /// Exactly one of the three layouts is visible at a time; this returns to the recording
        /// layout.
        /// </summary>
        private void OnBackToRecordingButtonClicked(object sender, EventArgs e)
        {
            mainLayout.IsVisible = true;
            templatesLayout.IsVisible = false;
            templateLayout.IsVisible = false;
        }

        private void OnBackToTemplatesButtonClicked(object sender, EventArgs e)
        {
            mainLayout.IsVisible = false;
            templatesLayout.IsVisible = true;
            templateLayout.IsVisible = false;
        }

        /// <summary>
        /// Templates are fetched only while _templates is null. An empty result is still kept, so
        /// it is not fetched again.
        /// </summary>
        private async void OnViewTemplatesButtonClicked(object sender, EventArgs e)
        {
            // Get templates
            if (_templates == null)
            {
                _templates = await _apiService.GetTemplates();
                if (_templates.Any())
                {
                    // A "None" entry goes at index 0, and OnViewTemplateButtonClicked treats that
                    // index as no selection.
                    var defaultTemplate = new TemplateFullViewModel
                    {
                        Description = "None"
                    };
                    _templates.Insert(0, defaultTemplate);

                    templatePicker.ItemsSource = _templates;
                }
            }

            mainLayout.IsVisible = false;
            templatesLayout.IsVisible = true;
            templateLayout.IsVisible = false;
        }

        /// <summary>
        /// Downloads the selected template, converts the Word document to HTML, and shows it in the
        /// web view. Any failure in download or conversion is reported and shown, and the page
        /// stays on the template list.
        /// </summary>
        private async void OnViewTemplateButtonClicked(object sender, EventArgs e)
        {
            if(templatePicker.SelectedIndex == 0)
            {
                return;
            }

            try
            {
                var template = (TemplateFullViewModel)templatePicker.SelectedItem;

                // The .doc check is case-sensitive and rejects only names ending exactly in
                // ".doc".
                if(template.FileName.EndsWith(".doc"))
                {
                    await DisplayAlert("Unsupported Filetype", ".doc format is not supported, please convert this template to the .docx format", "Close");
                    return;
                }

                var bytes = await _httpClient.GetByteArrayAsync(template.FileUrl);
                var stream = new MemoryStream(bytes);

                var converter = new Codeuctivity.OpenXmlToHtml.OpenXmlToHtml();
                var htmlStream = await converter.ConvertToHtmlAsync(stream);

                var htmlMemoryStream = new MemoryStream();
                htmlStream.CopyTo(htmlMemoryStream);
                // The HTML bytes are decoded with Encoding.Default before being handed to the web
                // view as a string.
                var rawHtml = System.Text.Encoding.Default.GetString(htmlMemoryStream.ToArray());

                templateWebView.Source = new HtmlWebViewSource
                {
                    Html = rawHtml
                };

                mainLayout.IsVisible = false;
                templatesLayout.IsVisible = false;
                templateLayout.IsVisible = true;
            }
            catch(Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "Email", _cachingService.Email }
                });

                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }
    }
}
