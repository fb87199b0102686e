/*
 * Runs the Import Audio page end to end. Each test logs in, opens the page from the menu and
 * imports wave files that TestFiles.Wave writes to Download, feeding the pickers and prompts
 * through queued answers. The page works on a temporary copy in the audio folder. The tests follow
 * that copy through playback, rename, save, photo insertion, email, submit and leaving the page,
 * then check the rows in AudioMetadataRepository and PhotoMetadataRepository and the files left on
 * disk.
 */
using System;
using System.IO;
using System.Linq;
using Mobile3;
using Mobile3.Repositories;
using Xamarin.Forms;
using Xunit;

namespace Mobile3.Tests
{
    public class ImportAudioTests : AppTest
    {
        public ImportAudioTests(ServersFixture servers) : base(servers) { }

        string Downloads => Path.Combine(AndroidHost.Device.ExternalStorage, "Download");
        /// <summary>
        /// The temporary copy the page plays from; the tests compare it with the source and the
        /// saved file, and check that it is deleted.
        /// </summary>
        string TempCopy => Path.Combine(Utility.GetAudioFolderPath(), "import_temp.wav");
        AudioMetadataRepository Audios => DependencyService.Get<AudioMetadataRepository>();

        /// <summary>
        /// Queues the path of a new wave file for the file picker, taps Import and waits until the
        /// name label shows that name.
        /// </summary>
        void Import(string name, double seconds)
        {
            Answer(TestFiles.Wave(Downloads, name, seconds, 1200));
            Phone.Tap("Import");
            Assert.True(Phone.WaitFor(() => Text("nameLabel") == name), Phone.Show());
        }

        void OpenImport()
        {
            LogIn();
            OpenFromMenu("Import Audio");
            Assert.True(Phone.WaitFor(() => Phone.Page is ImportAudioPage));
        }

        [Fact]
        public void APickedFileShowsItsNameLengthAndSizeAndPlays()
        {
            OpenImport();
            Import("Witness call.wav", 4);

            Assert.True(Shows("pick-file", "Select An Audio File (audio/* video/*)"));
            Assert.Equal("00:00:04", Text("lengthLabel"));
            // 62KB is the copy's size truncated to whole kilobytes, as the converter tests show.
            Assert.Equal("62KB", Text("sizeLabel"));
            Assert.Equal(File.ReadAllBytes(Path.Combine(Downloads, "Witness call.wav")), File.ReadAllBytes(TempCopy));

            Phone.Tap("playOrPauseButton");
            Assert.True(Phone.WaitFor(() => Element<Slider>("audioSlider").Value > 0));
            Phone.Tap("playOrPauseButton");
            Assert.Equal("\uF04B", Text("playOrPauseButton"));
            // Sliding to 3500 ms shows 00:00:03 because elapsed time is shown in whole seconds.
            Phone.Slide("audioSlider", 3500);
            Assert.Equal("00:00:03", Text("elapsedTimeLabel"));
            Phone.Tap("rewindButton");
            Assert.Equal(0, Element<Slider>("audioSlider").Value);

            // A cancelled import leaves nothing to rename.
            Answer("");
            Phone.Tap("Import");
            // Cancelling deletes the temporary copy from the earlier import.
            Assert.True(Phone.WaitFor(() => !File.Exists(TempCopy)));
            Answer("Renamed");
            Phone.Tap("Rename");
            // Settle gives the tap time to raise a prompt before the check that none appeared.
            Phone.Settle(300);
            Assert.DoesNotContain(Phone.Events, e => e.StartsWith("prompt"));
        }

        [Fact]
        public void AFileThePlayerCannotOpenShowsThePlayersError()
        {
            OpenImport();
            Directory.CreateDirectory(Downloads);
            File.WriteAllText(Path.Combine(Downloads, "notes.mp3"), "not audio");
            Answer(Path.Combine(Downloads, "notes.mp3"));

            Phone.Tap("Import");

            Assert.True(Shows("alert", "Error: There was an error trying to prepare the MediaPlayer!"), string.Join("\n", Phone.Events));
        }

        [Fact]
        public void RenameAndSaveCopyTheFileUnderAJobNameMarkedImported()
        {
            OpenImport();
            Import("Witness call.wav", 2);
            // A name of only spaces is ignored, and the label keeps the old name.
            Answer("  ");
            Phone.Tap("Rename");
            Assert.Equal("Witness call.wav", Text("nameLabel"));
            Answer("Witness call, corner of 5th");
            Phone.Tap("Rename");
            Assert.Equal("Witness call, corner of 5th", Text("nameLabel"));

            Phone.Tap("Save");

            Assert.True(Phone.WaitFor(() => Audios.GetAll().Count == 1));
            var saved = Audios.GetAll().Single();
            Assert.True(saved.WasImported);
            Assert.Equal("Witness call, corner of 5th", saved.Filename);
            Assert.Equal(2000, saved.DurationInMs);
            // The saved file is named from a timestamp and six hex digits, not from the display
            // name, which is kept only in Filename.
            Assert.Matches(@"^\d{8}-\d{6}-[0-9a-f]{6}\.wav$", Path.GetFileName(saved.Filepath));
            Assert.Equal(File.ReadAllBytes(TempCopy), File.ReadAllBytes(saved.Filepath));

            // A photo inserted after the save is stored with the audio; a second save stores the new
            // name on the same row and copy.
            Answer(TestFiles.Png(Path.Combine(DataFolder, "camera"), "scene.png"));
            Phone.Tap("Insert Photos");
            // The wait is on the repository, because the photo is stored against the saved audio
            // row.
            Assert.True(Phone.WaitFor(() => DependencyService.Get<PhotoMetadataRepository>().GetByAudioMetadataId(saved.Id).Count == 1), Phone.Show());
            Answer("Corner of 5th");
            Phone.Tap("Rename");
            Phone.Tap("Save");
            Assert.True(Phone.WaitFor(() => Audios.GetAll().Single().Filename == "Corner of 5th"));
            Assert.Equal(saved.Id, Audios.GetAll().Single().Id);
            // The folder holds the temporary copy and the one saved copy, so the second save added
            // no third file.
            Assert.Equal(2, Directory.GetFiles(Utility.GetAudioFolderPath()).Length);
        }

        [Fact]
        public void ASecondImportReplacesTheFirstAndLeavingDeletesTheCopyAndUnsavedPhotos()
        {
            OpenImport();
            Import("First.wav", 2);
            Answer(TestFiles.Png(Path.Combine(DataFolder, "camera"), "scene.png"));
            Phone.Tap("Insert Photos");
            // Field reads the timeline layout by reflection, so markers are counted even when the
            // layout is not shown.
            Assert.True(Phone.WaitFor(() => Field<AbsoluteLayout>("photoTimelineLayout").Children.Count == 1));

            Import("Second.wav", 3);
            Assert.Equal("00:00:03", Text("lengthLabel"));
            // The second import clears the first import's photo markers.
            Assert.Empty(Field<AbsoluteLayout>("photoTimelineLayout").Children);
            Answer(TestFiles.Png(Path.Combine(DataFolder, "camera"), "scene.png"));
            Phone.Tap("Insert Photos");
            // The photo's file exists before the page holds the photo: wait for its marker too.
            Assert.True(Phone.WaitFor(() => Field<AbsoluteLayout>("photoTimelineLayout").Children.Count == 1 && Directory.GetFiles(Utility.GetPhotoFolderPath()).Length == 1));

            Phone.Back();

            Assert.True(Phone.WaitFor(() => Phone.Page is MenuPage));
            Assert.True(Phone.WaitFor(() => !File.Exists(TempCopy)));
            // Leaving removes the temporary copy and the unsaved photo's file, which leaves the
            // photo folder empty.
            Assert.True(Phone.WaitFor(() => Directory.GetFiles(Utility.GetPhotoFolderPath()).Length == 0));
        }

        [Fact]
        public void ImportedAudioIsEmailedAndSubmittedAsItIsAndCannotBeRecordedOver()
        {
            OpenImport();
            Import("Call.wav", 2);
            // The Yes answers the prompt that Email Audio raises; the single saved row found
            // afterwards shows that emailing saved the import first.
            Answer("Yes");
            Phone.Tap("Email Audio");
            Assert.True(Shows("email", "subject: Call.wav"));
            var saved = Audios.GetAll().Single();
            var email = Phone.Events.Last(e => e.StartsWith("email"));
            // The email event ends with a download link; everything from its first http is fetched
            // and must equal the saved file byte for byte.
            Assert.Equal(File.ReadAllBytes(saved.Filepath), new System.Net.Http.HttpClient().GetByteArrayAsync(email.Substring(email.IndexOf("http"))).Result);

            Phone.Tap("Submit");
            Assert.True(Phone.WaitFor(() => Phone.Page is JobSubmitPage && Field<Button>("submitButton").IsVisible));
            Phone.Tap("submitButton");
            Assert.True(Shows("alert", "Success: Job submitted", 30000));
            // Submitting leaves no tempfile.mp4 in the audio folder and adds no second row.
            Assert.False(File.Exists(Path.Combine(Utility.GetAudioFolderPath(), "tempfile.mp4")));
            Assert.Single(Audios.GetAll());

            OpenFromMenu("Saved Audio");
            Assert.True(Phone.WaitFor(() => Phone.Show().Contains("Call.wav")));
            Phone.Tap("Call.wav");
            // Opening the saved import lands on RecordPage with its save and submit options; the
            // microphone then only warns.
            Assert.True(Phone.WaitFor(() => Phone.Page is RecordPage && Field<StackLayout>("saveSubmitAndOptionsContainer").IsVisible));
            Phone.Tap("microphoneButton");
            Assert.True(Shows("alert", "Warning: Imported files cannot be modified."));
        }
    }
}
