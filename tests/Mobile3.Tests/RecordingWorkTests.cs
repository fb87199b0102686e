/*
 * Exercises the record page once it holds audio: playing and seeking, saving and renaming, saving
 * on leaving the page, erasing to the end, photos on the timeline, emailing an uploaded copy and
 * viewing templates. Audio comes from one of two helpers. LoadSavedAudio writes a 12-second wave,
 * registers it through AudioMetadataRepository and opens it from the Saved Audio page, while
 * RecordShortTake records about 0.8 seconds from a generated microphone file. Results are checked
 * against the repositories from DependencyService, the sizes of files on disk, control values and
 * the events the phone logs.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Mobile3;
using Mobile3.Models;
using Mobile3.Repositories;
using Xamarin.Forms;
using Xunit;

namespace Mobile3.Tests
{
    /// <summary>
    /// What the recorder does with audio once it has some: playback, save, erase, photos, email, templates.
    /// </summary>
    public class RecordingWorkTests : AppTest
    {
        public RecordingWorkTests(ServersFixture servers) : base(servers) { }

        /// <summary>
        /// The play/pause button's glyph equals Pause while playback runs and Play otherwise.
        /// </summary>
        const string Pause = "\uf04c";
        const string Play = "\uf04b";

        /// <summary>
        /// The button's image is read on the main thread and cast to FontImageSource to get its
        /// glyph.
        /// </summary>
        string Glyph(string button) => Phone.OnMain(() => ((FontImageSource)Field<Button>(button).ImageSource).Glyph);
        double SliderValue => Element<Slider>("audioSlider").Value;

        /// <summary>A saved 12 s recording, loaded into the recorder from the saved audio page.</summary>
        AudioMetadata LoadSavedAudio(string name = "Twelve seconds", short level = 1000)
        {
            var path = TestFiles.Wave(Utility.GetAudioFolderPath(), name + ".wav", 12, level);
            // The metadata is written by hand to match the file, with 12000 ms and the real size
            // on disk.
            var audio = new AudioMetadata { Filename = name, Filepath = path, CreatedDateTime = DateTime.Now, DurationInMs = 12000, SizeInBytes = new FileInfo(path).Length };
            Phone.OnMain(() => DependencyService.Get<AudioMetadataRepository>().Create(audio));
            OpenFromMenu("Saved Audio");
            Assert.True(Phone.WaitFor(() => Phone.Show().Contains(name)));
            Phone.Tap(name);
            // The save button reading Rename marks audio that is already saved.
            Assert.True(Phone.WaitFor(() => Phone.Page is RecordPage && Text("saveButton") == "Rename"), Phone.Show());
            return audio;
        }

        void RecordShortTake()
        {
            // Each call uses a fresh file name, so a second take in the same test gets its own
            // microphone file.
            AndroidHost.Device.MicrophoneFile = TestFiles.Wave(Path.Combine(DataFolder, "mic"), Guid.NewGuid() + ".wav", 5, 1500);
            // The permission reply is set up only while Microphone has not been granted, so a
            // second take in the same test adds no unused reply.
            if (!Xamarin.Essentials.DeviceRequests.GrantedPermissions.Contains("Microphone")) Answer("y");
            Phone.Tap("microphoneButton");
            Thread.Sleep(800);
            Phone.Tap("microphoneButton");
            Assert.True(Phone.WaitFor(() => Field<StackLayout>("saveSubmitAndOptionsContainer").IsVisible));
        }

        [Fact]
        public void PlayPauseSeekAndRewind()
        {
            LogIn();
            LoadSavedAudio();
            // The slider counts milliseconds, so 12 seconds gives 12000.
            Assert.Equal(12000, Element<Slider>("audioSlider").Maximum);
            Assert.Equal("00:00:12", Text("durationTimeLabel"));

            Phone.Slide("audioSlider", 8000);
            Assert.Equal("00:00:08", Text("elapsedTimeLabel"));
            // Rewind steps back 5000 ms and stops at zero: 8000 goes to 3000, then 3000 goes to 0.
            Phone.Tap("rewindButton");
            Assert.Equal(3000, SliderValue);
            Phone.Tap("rewindButton");
            Assert.Equal(0, SliderValue);

            Phone.Tap("playOrPauseButton");
            Assert.Equal(Pause, Glyph("playOrPauseButton"));
            Assert.True(Phone.WaitFor(() => SliderValue >= 300));
            Phone.Tap("playOrPauseButton");
            Assert.Equal(Play, Glyph("playOrPauseButton"));
            // Once paused, the slider must not move during 300 ms.
            var paused = SliderValue;
            Thread.Sleep(300);
            Assert.Equal(paused, SliderValue);

            // Starting 300 ms from the end, playback must reach 12000 and switch the icon back to
            // Play by itself.
            Phone.Slide("audioSlider", 11700);
            Phone.Tap("playOrPauseButton");
            Assert.True(Phone.WaitFor(() => SliderValue == 12000 && Glyph("playOrPauseButton") == Play), Phone.Show());
        }

        [Fact]
        public void SaveAsksForANameRenameKeepsTheRowAndDefaultGivesAJobName()
        {
            LogIn();
            RecordShortTake();
            // The name is set up before the tap for the prompt that Save raises.
            Answer("Traffic stop");
            Phone.Tap("saveButton");

            Assert.True(Phone.WaitFor(() => Text("saveButton") == "Rename"));
            var repository = DependencyService.Get<AudioMetadataRepository>();
            var saved = repository.GetAll().Single();
            Assert.Equal("Traffic stop", saved.Filename);
            // The stored size is the file's real length, and the stored duration is the slider
            // maximum in milliseconds.
            Assert.Equal(new FileInfo(saved.Filepath).Length, saved.SizeInBytes);
            Assert.Equal((long)Element<Slider>("audioSlider").Maximum, saved.DurationInMs);
            // The saved name appears in the record label as Record(name).
            Assert.Contains("Record(Traffic stop)", Text("recordLabel"));

            Answer("Traffic stop 2");
            Phone.Tap("saveButton");
            // Renaming updates the same row, found by Id, and adds no second row.
            Assert.True(Phone.WaitFor(() => repository.GetById(saved.Id).Filename == "Traffic stop 2"));
            Assert.Single(repository.GetAll());

            OpenFromMenu("New File");
            Assert.True(Phone.WaitFor(() => Phone.Page is RecordPage && !Field<StackLayout>("saveSubmitAndOptionsContainer").IsVisible));
            RecordShortTake();
            // The prompt gets no name: the user takes Default.
            Phone.Tap("saveButton");
            Assert.True(Phone.WaitFor(() => repository.GetAll().Count == 2));
            // The default name is eight digits, six digits and six hex digits, joined by dashes.
            Assert.Matches(@"^\d{8}-\d{6}-[0-9a-f]{6}$", repository.GetAll().Single(a => a.Id != saved.Id).Filename);
        }

        [Fact]
        public void LeavingTheRecorderSavesUnsavedAudioWithoutAsking()
        {
            LogIn();
            RecordShortTake();
            // Comparing the prompt count before and after shows that leaving by Menu saved the
            // audio without asking for a name.
            var prompts = Phone.Events.Count(e => e.StartsWith("prompt"));

            Phone.Tap("Menu");

            Assert.True(Phone.WaitFor(() => DependencyService.Get<AudioMetadataRepository>().GetAll().Count == 1));
            Assert.Equal(prompts, Phone.Events.Count(e => e.StartsWith("prompt")));
        }

        [Fact]
        public void EraseKeepsTheAudioBeforeTheSliderAndAtTheStartResetsTheRecorder()
        {
            LogIn();
            var audio = LoadSavedAudio();
            // Opens the advanced options, where the erase, photo and email buttons are tapped.
            Phone.Tap("advancedOptionsButton");

            Phone.Slide("audioSlider", 12000);
            Answer("Yes");
            Phone.Tap("eraseToEndButton");
            // Erasing at the very end keeps all 12 seconds: 8000 samples of 2 bytes make 16000
            // bytes a second, plus 44 header bytes, giving 192044.
            Assert.Equal(12 * 16000 + 44, new FileInfo(audio.Filepath).Length);

            Phone.Slide("audioSlider", 3000);
            Answer("Yes");
            Phone.Tap("eraseToEndButton");
            Assert.True(Phone.WaitFor(() => Element<Slider>("audioSlider").Maximum == 3000));
            Assert.Equal(3 * 16000 + 44, new FileInfo(audio.Filepath).Length);
            // Erasing from 3000 ms cuts the file to 48044 bytes, and the stored size follows the
            // file.
            Assert.Equal(3 * 16000 + 44, DependencyService.Get<AudioMetadataRepository>().GetById(audio.Id).SizeInBytes);

            Phone.Slide("audioSlider", 0);
            Answer("Yes");
            Phone.Tap("eraseToEndButton");
            // Erasing from zero resets the recorder rather than keeping an empty take.
            Assert.True(Phone.WaitFor(() => !Field<StackLayout>("saveSubmitAndOptionsContainer").IsVisible));
            Assert.Equal("00:00:00", Text("elapsedTimeLabel"));
        }

        [Fact]
        public void PhotosGoOnTheTimelineAndChosenOnesAreDeleted()
        {
            LogIn();
            var audio = LoadSavedAudio();
            Phone.Tap("advancedOptionsButton");
            var picture = TestFiles.Png(Path.Combine(DataFolder, "camera"), "scene.png");
            var photos = DependencyService.Get<PhotoMetadataRepository>();

            Phone.Slide("audioSlider", 8000);
            // The picture path is set up as the reply to the choice that the insert button raises.
            Answer(picture);
            Phone.Tap("insertPhotosButton");
            // The photo takes the player's position once its copy is done.
            Assert.True(Phone.WaitFor(() => photos.GetByAudioMetadataId(audio.Id).Count == 1));
            Phone.Slide("audioSlider", 2000);
            Answer(picture);
            Phone.Tap("insertPhotosButton");

            Assert.True(Phone.WaitFor(() => photos.GetByAudioMetadataId(audio.Id).Count == 2));
            Assert.Equal(2, Phone.OnMain(() => Field<AbsoluteLayout>("photoTimelineLayout").Children.Count));
            // Positions are sorted before comparing, because photos were inserted in the order
            // 8000 then 2000.
            Assert.Equal(new[] { 2000, 8000 }, photos.GetByAudioMetadataId(audio.Id).Select(p => p.PositionInAudioInMs).OrderBy(p => p));

            Phone.Tap("editPhotoTimelineButton");
            Assert.True(Phone.WaitFor(() => Phone.Page is EditPhotoTimelinePage));
            Phone.Tap("deleteButton");
            // Deleting with nothing selected only raises an alert.
            Assert.True(Shows("alert", "Please select at least one photo to delete"));
            // Selects the photo at 2000 ms by tapping the first control in its row.
            Phone.TapInRow("00:00:02", 0);
            Phone.Tap("deleteButton");

            Assert.True(Phone.WaitFor(() => Phone.Page is RecordPage));
            var left = photos.GetByAudioMetadataId(audio.Id).Single();
            Assert.Equal(8000, left.PositionInAudioInMs);
            // The photo file is removed along with its row, so one file is left in the photo
            // folder.
            Assert.Single(Directory.GetFiles(Utility.GetPhotoFolderPath()));
            Assert.Equal(1, Phone.OnMain(() => Field<AbsoluteLayout>("photoTimelineLayout").Children.Count));
        }

        [Fact]
        public void PhotosOfUnsavedAudioAreStoredWhenItIsSaved()
        {
            LogIn();
            RecordShortTake();
            Phone.Tap("advancedOptionsButton");
            Answer(TestFiles.Png(Path.Combine(DataFolder, "camera"), "scene.png"));
            Phone.Tap("insertPhotosButton");
            // The edit button becoming visible marks the photo as added to the unsaved audio.
            Assert.True(Phone.WaitFor(() => Field<Button>("editPhotoTimelineButton").IsVisible));
            var photos = DependencyService.Get<PhotoMetadataRepository>();

            Answer("With photo");
            Phone.Tap("saveButton");

            Assert.True(Phone.WaitFor(() => Text("saveButton") == "Rename"));
            var audio = DependencyService.Get<AudioMetadataRepository>().GetAll().Single();
            // After the save, the photo belongs to the new audio row.
            Assert.Single(photos.GetByAudioMetadataId(audio.Id));
        }

        [Fact]
        public void EmailSavesUploadsAndComposesTheReadLink()
        {
            LogIn();
            RecordShortTake();
            Phone.Tap("advancedOptionsButton");
            // Two replies are set up, Yes and then Evidence, which must appear as the email
            // subject.
            Answer("Yes", "Evidence");

            Phone.Tap("emailAudioButton");

            Assert.True(Shows("email", "subject: Evidence"));
            var email = Phone.Events.Last(e => e.StartsWith("email"));
            // The link runs from the first http in the logged email event. Downloading it must
            // return the saved file's exact bytes, so emailing both saved and uploaded the audio.
            var link = email.Substring(email.IndexOf("http"));
            var audio = DependencyService.Get<AudioMetadataRepository>().GetAll().Single();
            Assert.Equal(File.ReadAllBytes(audio.Filepath), new System.Net.Http.HttpClient().GetByteArrayAsync(link).Result);
            // The email button is enabled again afterwards.
            Assert.True(Field<Button>("emailAudioButton").IsEnabled);
        }

        [Fact]
        public void AFailedUploadShowsItsAlert()
        {
            // Points blob uploads at an endpoint where this test expects the upload to fail.
            Environment.SetEnvironmentVariable("MOBILE3_BLOB_CONNECTION", "DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;AccountKey=Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==;BlobEndpoint=http://127.0.0.1:9/devstoreaccount1;");
            LogIn();
            LoadSavedAudio();
            Phone.Tap("advancedOptionsButton");
            Answer("Yes");

            Phone.Tap("emailAudioButton");

            // The alert gets a longer wait, because the failing upload takes time to give up.
            Assert.True(Shows("alert", "Error: Unable to upload audio", 60000));
            // A failed upload composes no email.
            Assert.DoesNotContain(Phone.Events, e => e.StartsWith("email"));
        }

        [Fact]
        public void TemplatesAreListedWhileRecordingAndADocxTemplateIsShown()
        {
            LogIn();
            AndroidHost.Device.MicrophoneFile = TestFiles.Wave(Path.Combine(DataFolder, "mic"), "mic.wav", 30, 1500);
            Answer("y");
            Phone.Tap("microphoneButton");
            // The templates button only needs recording to be in progress to appear.
            Assert.True(Phone.WaitFor(() => Field<Button>("viewTemplatesButton").IsVisible));

            Phone.Tap("viewTemplatesButton");
            Assert.True(Phone.WaitFor(() => Field<StackLayout>("templatesLayout").IsVisible && Phone.Show().Contains("Incident Report")));
            // The third entry is a .doc template and gets the unsupported-type alert, while the
            // second entry is shown as HTML in the web view.
            Phone.Pick("templatePicker", 2);
            Phone.Tap("View Template");
            Assert.True(Shows("alert", "Unsupported Filetype: .doc format is not supported"));

            Phone.Pick("templatePicker", 1);
            Phone.Tap("View Template");
            Assert.True(Phone.WaitFor(() => Field<StackLayout>("templateLayout").IsVisible));
            var html = Phone.OnMain(() => ((HtmlWebViewSource)Field<WebView>("templateWebView").Source).Html);
            Assert.Contains("<p>Incident Report</p>", html);
            Assert.Contains("<p>Narrative:</p>", html);

            // Two back steps return to the main recording layout, and the last tap stops the
            // recording that is still running.
            Phone.Tap("Back To Templates");
            Phone.Tap("Back To Recording");
            Assert.True(Field<StackLayout>("mainLayout").IsVisible);
            Phone.Tap("microphoneButton");
        }
    }
}
