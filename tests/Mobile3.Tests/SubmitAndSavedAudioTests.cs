/*
 * Drives the submit page and the saved-audio list through the simulated phone, with the fixture's
 * servers behind the app. SavedAudio writes a steady-level WAV into the app's audio folder and
 * stores its metadata row on the main thread. OpenSubmitFor reaches the submit page by tapping a
 * row's action on the Saved Audio page. The tests cover a full submit, the job-type switches,
 * accounts with limited or no job types, a failed upload, a missing metadata row, list order and
 * deletion, and emailing a read link.
 */
using System;
using System.IO;
using System.Linq;
using Mobile3;
using Mobile3.Interfaces;
using Mobile3.Models;
using Mobile3.Repositories;
using Xamarin.Forms;
using Xunit;

namespace Mobile3.Tests
{
    public class SubmitAndSavedAudioTests : AppTest
    {
        public SubmitAndSavedAudioTests(ServersFixture servers) : base(servers) { }

        /// <summary>
        /// Looked up on each access rather than stored, so it follows whatever the app has
        /// registered at that moment.
        /// </summary>
        AudioMetadataRepository Audios => DependencyService.Get<AudioMetadataRepository>();

        AudioMetadata SavedAudio(string name, bool submitted = false, double seconds = 2)
        {
            // Level 900 at 8 kHz: with the default 2 seconds that is 16000 samples, or 32000 data
            // bytes after the 44-byte header.
            var path = TestFiles.Wave(Utility.GetAudioFolderPath(), Guid.NewGuid() + ".wav", seconds, 900);
            var audio = new AudioMetadata { Filename = name, Filepath = path, CreatedDateTime = DateTime.Now, IsSubmitted = submitted, DurationInMs = (long)(seconds * 1000), SizeInBytes = new FileInfo(path).Length };
            // Created on the main thread. The tests later look the row up by audio.Id, so Create
            // has to set it.
            Phone.OnMain(() => Audios.Create(audio));
            return audio;
        }

        void OpenSavedAudio()
        {
            OpenFromMenu("Saved Audio");
            Assert.True(Phone.WaitFor(() => Phone.Page is SavedAudioPage));
        }

        void OpenSubmitFor(string name)
        {
            OpenSavedAudio();
            // Column 2 of a row opens the submit page; other tests use 0 to check a row, 1 to
            // email and 3 to delete.
            Phone.TapInRow(name, 2);
            // Waits until the submit button is visible, not just until the page shows, and prints
            // the screen if that never happens.
            Assert.True(Phone.WaitFor(() => Phone.Page is JobSubmitPage && Field<Button>("submitButton").IsVisible), Phone.Show());
        }

        bool Visible(string name) => Field<VisualElement>(name).IsVisible;

        [Fact]
        public void SubmittingCompressesUploadsCreatesTheJobAndMarksTheAudio()
        {
            LogIn();
            var audio = SavedAudio("Night patrol");
            OpenSubmitFor("Night patrol");
            Assert.True(Visible("templatesContainer") && Visible("jobInstructionsContainer") && Visible("urgentContainer") && Visible("referenceNumberContainer"));
            Assert.True(Visible("singleSpeakerSwitch") && Visible("multiSpeakerSwitch") && Visible("spanishSwitch"));
            Assert.Equal("Night patrol", Text("customFilenameEntry"));

            Phone.Type("customFilenameEntry", "Night patrol 14");
            Phone.Type("jobInstructionsEditor", "Two officers speak");
            Phone.Type("referenceNumberEntry", "RPD-2024-0098");
            Phone.Toggle("urgentSwitch");
            Phone.Pick("templatePicker", 1);
            Phone.Tap("submitButton");

            // Compression and upload can take a while, hence the 30 second limit; on failure the
            // phone's event log is printed.
            Assert.True(Shows("alert", "Success: Job submitted", 30000), string.Join("\n", Phone.Events));
            Assert.True(Phone.WaitFor(() => Phone.Page is RecordPage));
            var submitted = Audios.GetById(audio.Id);
            Assert.True(submitted.IsSubmitted);
            Assert.Equal("Night patrol 14", submitted.Filename);
            // tempfile.mp4 in the audio folder is what the compressor left, and it must match the
            // source WAV byte for byte while progress reads 100.
            var compressed = Path.Combine(Utility.GetAudioFolderPath(), "tempfile.mp4");
            Assert.Equal(File.ReadAllBytes(audio.Filepath), File.ReadAllBytes(compressed));
            Assert.Equal(100, DependencyService.Get<IDeviceService>().GetCompressionProgress());

            OpenFromMenu("Job Status");
            Assert.True(Phone.WaitFor(() => Phone.Page is JobStatusPage));
            // The submitted job must appear under In Flight with its new name and a Yes.
            Phone.Tap("In Flight");
            Assert.True(Phone.WaitFor(() => Phone.Show().Contains("Night patrol 14")));
            Assert.Contains("Yes", Phone.Show());
        }

        [Fact]
        public void TheJobTypeSwitchesKeepExactlyOneOn()
        {
            LogIn();
            SavedAudio("Interview");
            OpenSubmitFor("Interview");
            bool On(string name) => Field<Switch>(name).IsToggled;

            // Turning one type on turns the others off. Multi-speaker hides the urgent section but
            // keeps the templates.
            Phone.Toggle("multiSpeakerSwitch");
            Assert.True(On("multiSpeakerSwitch") && !On("singleSpeakerSwitch") && !On("spanishSwitch"));
            Assert.False(Visible("urgentContainer"));
            Assert.True(Visible("templatesContainer"));

            // Spanish also hides the templates.
            Phone.Toggle("spanishSwitch");
            Assert.True(On("spanishSwitch") && !On("multiSpeakerSwitch"));
            Assert.False(Visible("templatesContainer"));

            // Toggling the switch that is already on leaves it on, so one type stays selected.
            Phone.Toggle("spanishSwitch");
            Assert.True(On("spanishSwitch"));

            Phone.Toggle("singleSpeakerSwitch");
            Assert.True(On("singleSpeakerSwitch") && !On("spanishSwitch"));
            Assert.True(Visible("urgentContainer") && Visible("templatesContainer"));
        }

        [Fact]
        public void WithoutPermissionsThePageIsPlainAndTheAccountsOwnJobTypeIsUsed()
        {
            // This account's permissions hide the optional sections and the other job types, and
            // its submitted job must carry JobTypeId 3.
            LogIn("clerk@example.com", "Minutes!7");
            SavedAudio("Council minutes");
            OpenSubmitFor("Council minutes");

            Assert.False(Visible("templatesContainer") || Visible("jobInstructionsContainer") || Visible("urgentContainer") || Visible("referenceNumberContainer"));
            Assert.True(Visible("singleSpeakerSwitch"));
            Assert.False(Visible("multiSpeakerSwitch") || Visible("spanishSwitch"));
            Phone.Tap("submitButton");

            Assert.True(Shows("alert", "Success: Job submitted", 30000));
            // Single also asserts that the account has exactly one active job after the submit.
            var job = DependencyService.Get<Mobile3.Services.ApiService>().GetActiveJobs().Result.Single();
            Assert.Equal(3, job.JobTypeId);
        }

        [Fact]
        public void AnAccountWithoutJobTypesCannotSubmit()
        {
            // With no job type to use, the submit ends in an error alert and the button stays
            // enabled.
            LogIn("intern@example.com", "Trainee#1");
            SavedAudio("Practice");
            OpenSubmitFor("Practice");

            Phone.Tap("submitButton");

            Assert.True(Shows("alert", "Error: Unable to determine job type"));
            Assert.True(Field<Button>("submitButton").IsEnabled);
        }

        [Fact]
        public void AFailedUploadStopsTheSubmit()
        {
            Environment.SetEnvironmentVariable("MOBILE3_BLOB_CONNECTION", "DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;AccountKey=Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==;BlobEndpoint=http://127.0.0.1:9/devstoreaccount1;");
            LogIn();
            var audio = SavedAudio("Unsent");
            OpenSubmitFor("Unsent");

            Phone.Tap("submitButton");

            Assert.True(Shows("alert", "Error: Unable to upload audio", 60000));
            // After a failed upload the row must still be unsubmitted, so the audio can be sent
            // again.
            Assert.False(Audios.GetById(audio.Id).IsSubmitted);
        }

        [Fact]
        public void AMissingAudioRowIsReported()
        {
            LogIn();
            // Pushes a submit page for id 999, which matches no row, straight onto the current
            // navigation stack.
            Phone.OnMain(() => Phone.Page.Navigation.PushAsync(new JobSubmitPage(999)));

            Assert.True(Shows("alert", "Error: Unable to find audio metadata"));
            Assert.True(Phone.WaitFor(() => Phone.Page is RecordPage));
        }

        [Fact]
        public void SavedAudioListsUnsubmittedFirstAndDeletesOneOrSeveral()
        {
            LogIn();
            // Created oldest first. The list must show unsubmitted rows newest first, with
            // submitted ones after them.
            var old = SavedAudio("Old report", submitted: true);
            var first = SavedAudio("First draft");
            var second = SavedAudio("Second draft");
            var third = SavedAudio("Third draft");
            OpenSavedAudio();
            var show = Phone.Show();
            Assert.True(show.IndexOf("Third draft") < show.IndexOf("Second draft") && show.IndexOf("First draft") < show.IndexOf("Old report"));
            Assert.Contains("Not Submitted", show);

            // The Yes reply is set before each tap that raises a confirmation.
            Answer("Yes");
            Phone.TapInRow("Old report", 3);
            Assert.True(Phone.WaitFor(() => !Phone.Show().Contains("Old report")));
            // Deleting a row also deletes its audio file.
            Assert.False(File.Exists(old.Filepath));

            // Column 0 checks a row, and any checked row makes the bulk delete button visible.
            Phone.TapInRow("First draft", 0);
            Phone.TapInRow("Third draft", 0);
            Assert.True(Field<Button>("bulkDeleteButton").IsVisible);
            Answer("Yes");
            Phone.Tap("bulkDeleteButton");

            Assert.True(Phone.WaitFor(() => !Phone.Show().Contains("Third draft")));
            Assert.Equal(new[] { second.Id }, Audios.GetAll().Select(a => a.Id));
            Assert.False(File.Exists(first.Filepath) || File.Exists(third.Filepath));

            // The rows come back unchecked from another page, and so does the selection.
            Phone.TapInRow("Second draft", 0);
            Phone.TapInRow("Second draft", 2);
            Assert.True(Phone.WaitFor(() => Phone.Page is JobSubmitPage));
            Phone.Back();
            Assert.True(Phone.WaitFor(() => Phone.Page is SavedAudioPage));
            Assert.False(Field<Button>("bulkDeleteButton").IsVisible);
        }

        [Fact]
        public void SavedAudioIsEmailedWithItsReadLink()
        {
            LogIn();
            var audio = SavedAudio("Statement");
            OpenSavedAudio();
            Answer("Yes");

            // Column 1 emails the audio; the resulting email event carries the subject and, at its
            // end, the read link.
            Phone.TapInRow("Statement", 1);

            Assert.True(Shows("email", "subject: Statement"));
            var email = Phone.Events.Last(e => e.StartsWith("email"));
            // Everything from the first "http" in the event is taken as the link, and downloading
            // it must return the file's bytes.
            Assert.Equal(File.ReadAllBytes(audio.Filepath), new System.Net.Http.HttpClient().GetByteArrayAsync(email.Substring(email.IndexOf("http"))).Result);
        }
    }
}
