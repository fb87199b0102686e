/*
 * Records through the app's microphone button against a fake microphone. Each take reads a
 * generated wave of constant level set on AndroidHost.Device.MicrophoneFile, so a sample's value
 * shows which take it came from. Record times a take from the start tap and waits for the
 * recorder's temporary PCM file before sleeping, then stops it and waits for the save options.
 * Results are read back from the single non-temporary .wav in the audio folder, skipping its
 * 44-byte header, to check the header sizes, appending, overwriting, inserting, the silence stop,
 * refused permission, low storage and submitting.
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
    public class RecorderTests : AppTest
    {
        public RecorderTests(ServersFixture servers) : base(servers) { }

        /// <summary>
        /// Writes the generated wave under the test's own mic folder, stores its path as the device
        /// microphone and returns that path.
        /// </summary>
        string Microphone(string name, double seconds, short level) =>
            AndroidHost.Device.MicrophoneFile = TestFiles.Wave(Path.Combine(DataFolder, "mic"), name, seconds, level);

        void Record(int milliseconds)
        {
            // The take's length counts from the tap that starts it; the tap itself waits for the phone to settle.
            var take = System.Diagnostics.Stopwatch.StartNew();
            Phone.Tap("microphoneButton");
            // The take has begun once the recorder's writer has opened the take's PCM file; under load that can come after the tap settles.
            Assert.True(Phone.WaitFor(() => Field<ProgressBar>("audioLevelProgressBar").IsVisible && !Field<StackLayout>("saveSubmitAndOptionsContainer").IsVisible
                && File.Exists(Path.Combine(Utility.GetAudioFolderPath(), "temp.pcm"))));
            // Sleeps only for what is left of the requested length after the tap and the wait. If
            // those took longer, Math.Max keeps the value at zero, because Thread.Sleep rejects
            // negative values other than -1 and waits forever on -1.
            Thread.Sleep(Math.Max(0, milliseconds - (int)take.ElapsedMilliseconds));
            Phone.Tap("microphoneButton");
            // The save options appearing marks the take as stopped.
            Assert.True(Phone.WaitFor(() => Field<StackLayout>("saveSubmitAndOptionsContainer").IsVisible), Phone.Show());
        }

        /// <summary>
        /// Single throws when there are no recordings or more than one, so each test here expects
        /// one recording apart from tempfile.wav.
        /// </summary>
        static string RecordedFile() =>
            Directory.GetFiles(Utility.GetAudioFolderPath(), "*.wav").Single(f => Path.GetFileName(f) != "tempfile.wav");

        /// <summary>
        /// Reads everything after a fixed 44-byte header as 16-bit samples in the machine's byte
        /// order, and the integer division drops an odd trailing byte: 16044 bytes give 8000
        /// samples.
        /// </summary>
        static short[] Samples(string wav)
        {
            var bytes = File.ReadAllBytes(wav);
            var samples = new short[(bytes.Length - 44) / 2];
            Buffer.BlockCopy(bytes, 44, samples, 0, samples.Length * 2);
            return samples;
        }

        /// <summary>
        /// Checks the RIFF size at offset 4 (file length minus 8), the sample rate at offset 24
        /// (8000) and the data size at offset 40 (file length minus 44). These values must match
        /// the file after every take.
        /// </summary>
        static void AssertHeaderFits(string wav)
        {
            var bytes = File.ReadAllBytes(wav);
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
            Assert.Equal(bytes.Length - 8, BitConverter.ToInt32(bytes, 4));
            Assert.Equal(8000, BitConverter.ToInt32(bytes, 24));
            Assert.Equal(bytes.Length - 44, BitConverter.ToInt32(bytes, 40));
        }

        /// <summary>
        /// Stores the recording mode on the user and sends the same settings-updated message that
        /// Save on the settings page sends, without going through that page.
        /// </summary>
        void LogInWithMode(RecordingMode mode)
        {
            LogIn();
            Phone.OnMain(() =>
            {
                var users = DependencyService.Get<UserMetadataRepository>();
                var user = users.Get();
                user.RecordingMode = mode;
                users.InsertOrUpdate(user);
                MessagingCenter.Send<object>(this, AppConstants.SettingsUpdatedMessage);
            });
        }

        [Fact]
        public void TheFirstTakeBecomesAWaveAndATakeAtTheEndAppends()
        {
            LogIn();
            Microphone("first.wav", 10, 1000);
            // The y reply is set up before the first tap, for the microphone permission question
            // that the refused case below shows being asked.
            Answer("y");
            Record(1000);

            // The level meter shows the microphone's level: samples of 1000 are 1000/32768 of full scale.
            Assert.Equal(1000 / 32768.0, Field<ProgressBar>("audioLevelProgressBar").Progress, 4);
            var wav = RecordedFile();
            AssertHeaderFits(wav);
            var first = Samples(wav);
            // About 8000 samples; what the recorder had not yet written when it stopped is lost.
            Assert.InRange(first.Length, 3000, 12000);
            // Only the first 2000 samples are checked against the level, because the end of a take
            // can be cut short.
            Assert.All(first.Take(2000), s => Assert.Equal(1000, s));
            // At 8000 samples a second, samples divided by 8 gives milliseconds: 8000 samples give
            // a slider maximum of 1000 and a duration of 00:00:01.
            Assert.Equal(first.Length / 8, (int)Element<Slider>("audioSlider").Maximum);
            Assert.Equal(TimeSpan.FromMilliseconds(first.Length / 8).ToString(@"hh\:mm\:ss"), Text("durationTimeLabel"));

            Microphone("second.wav", 10, 2000);
            // The slider is not moved, so the second take goes at the end: the first take stays
            // unchanged and the next sample is 2000.
            Record(600);

            AssertHeaderFits(wav);
            var both = Samples(wav);
            Assert.Equal(first, both.Take(first.Length));
            Assert.Equal(2000, both[first.Length]);
            Assert.Equal(both.Length / 8, (int)Element<Slider>("audioSlider").Maximum);
        }

        [Theory]
        [InlineData(RecordingMode.Overwrite)]
        [InlineData(RecordingMode.Insert)]
        public void ATakeInTheMiddleOverwritesOrInsertsAtTheSlider(RecordingMode mode)
        {
            LogInWithMode(mode);
            Microphone("first.wav", 10, 1000);
            Answer("y");
            Record(1200);
            var first = Samples(RecordedFile());
            var half = Element<Slider>("audioSlider").Maximum / 2;
            Phone.Slide("audioSlider", half);
            // Turns the slider's midpoint back into a sample index: with 9600 samples and a
            // maximum of 1200, half is 600 and cut is 4800.
            var cut = (int)(first.Length * (half / Element<Slider>("audioSlider").Maximum));

            Microphone("second.wav", 10, 2000);
            Record(700);

            var after = Samples(RecordedFile());
            AssertHeaderFits(RecordedFile());
            Assert.All(after.Take(cut), s => Assert.Equal(1000, s));
            // added counts the run of 2000-level samples that starts at cut, which is where the
            // second take must land.
            var added = after.Skip(cut).TakeWhile(s => s == 2000).Count();
            Assert.True(added > 0);
            if (mode == RecordingMode.Insert)
            {
                // Insert keeps every first-take sample, so the file grows by exactly added and the
                // first take's remainder follows the new samples.
                Assert.Equal(first.Length + added, after.Length);
                Assert.Equal(first.Length - cut, after.Length - cut - added);
            }
            else
            {
                // Overwrite replaces audio from cut onwards, so the file grows only if the new
                // take runs past the old end.
                Assert.Equal(Math.Max(first.Length, cut + added), after.Length);
            }
            Assert.All(after.Skip(cut + added), s => Assert.Equal(1000, s));
        }

        [Fact]
        public void NoMicrophonePermissionNoRecording()
        {
            LogIn();
            Answer("n");
            Phone.Tap("microphoneButton");

            Assert.True(Shows("permission", "Microphone"));
            Phone.Settle(300);
            // After refusal and a settle, the save options stay hidden and no PCM file exists.
            Assert.False(Field<StackLayout>("saveSubmitAndOptionsContainer").IsVisible);
            Assert.Empty(Directory.GetFiles(Utility.GetAudioFolderPath(), "*.pcm"));
        }

        [Fact]
        public void SilenceStopsTheRecordingWithABeep()
        {
            LogIn();
            OpenFromMenu("Settings");
            Assert.True(Phone.WaitFor(() => Phone.Page is SettingsPage));
            // Silence detection is turned on and saved at the default threshold before returning
            // to the recorder.
            Phone.Toggle("silenceDetectionSwitch");
            Phone.Tap("Save");
            Phone.Back();
            Assert.True(Phone.WaitFor(() => Phone.Page is RecordPage));
            // A second of sound, so a writer that starts late still reads some of it at its pace.
            Microphone("short.wav", 1, 12000);
            Answer("y");

            Phone.Tap("microphoneButton");

            // The third argument gives the beep a longer wait, because the stop only comes after
            // the silence that follows the sound.
            Assert.True(Shows("sound", "playing Beep.wav", 8000));
            Assert.True(Phone.WaitFor(() => Field<StackLayout>("saveSubmitAndOptionsContainer").IsVisible));
            // At 8 samples per millisecond, the take must last between 2 and 4 seconds, which is
            // longer than its one second of sound.
            Assert.InRange(Samples(RecordedFile()).Length / 8, 2000, 4000);
        }
    
        [Fact]
        public void SubmitSavesTheTakeFirstAndTheRecorderIsResetAfterTheJob()
        {
            LogIn();
            Microphone("take.wav", 10, 1000);
            Answer("y");
            Record(800);
            // The name is set up for the naming prompt that Submit raises, and it must then appear
            // in the job page's filename entry.
            Answer("Street interview");

            Phone.Tap("Submit");

            Assert.True(Phone.WaitFor(() => Phone.Page is JobSubmitPage && Field<Button>("submitButton").IsVisible));
            Assert.Equal("Street interview", Text("customFilenameEntry"));
            Phone.Tap("submitButton");
            Assert.True(Shows("alert", "Success: Job submitted", 30000));
            Assert.True(Phone.WaitFor(() => Phone.Page is RecordPage && !Field<StackLayout>("saveSubmitAndOptionsContainer").IsVisible));
            // After the job the recorder is reset: the save options are hidden and the button
            // reads Save instead of Rename.
            Assert.Equal("Save", Field<Button>("saveButton").Text);
        }

        [Fact]
        public void ATakeThatCannotBeSavedIsNotSubmitted()
        {
            LogIn();
            Microphone("take.wav", 10, 1000);
            Answer("y");
            Record(800);
            // Deleting the wave makes the save that comes before submitting fail, so the app must
            // stay on the record page.
            File.Delete(RecordedFile());
            Answer("Street interview");

            Phone.Tap("Submit");

            Assert.True(Shows("alert", "Error: Could not find file"));
            Phone.Settle(300);
            Assert.IsType<RecordPage>(Phone.Page);
        }

        [Fact]
        public void LowSpaceWarnsAndDoesNotRecord()
        {
            // The device's storage is a small file system of its own, nearly full.
            Directory.CreateDirectory(DataFolder);
            // Mounts a 64 MB tmpfs over the data folder so the app sees little free space. The
            // exit code must be 0, or the test ends before the try block.
            var mount = System.Diagnostics.Process.Start("mount", $"-t tmpfs -o size=64m tmpfs {DataFolder}");
            mount.WaitForExit();
            Assert.Equal(0, mount.ExitCode);
            try
            {
                LogIn();
                Phone.Tap("microphoneButton");

                Assert.True(Shows("alert", "Warning: " + AppConstants.LowDiskSpaceWarningMessage));
                // The space check comes before the permission question, so no permission event is
                // logged.
                Assert.DoesNotContain(Phone.Events, e => e.StartsWith("permission"));
                Assert.False(Field<StackLayout>("saveSubmitAndOptionsContainer").IsVisible);
            }
            finally
            {
                // The phone is disposed before the lazy unmount (-l) detaches the mount, even if
                // it is still busy.
                Phone.Dispose();
                System.Diagnostics.Process.Start("umount", $"-l {DataFolder}").WaitForExit();
            }
        }
    }
}
