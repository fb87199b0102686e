/*
 * Covers login outcomes and what the app keeps on disk for them: the SQLite database in the app's
 * user data folder, its shared preferences file, and the earlier app's data. Tests write that data
 * with SQLiteConnection before Phone.Start, or read it after Phone.Dispose, and compare it with
 * what the app shows through its DependencyService repositories.
 */
using System;
using System.IO;
using System.Linq;
using Mobile3;
using Mobile3.Models;
using Mobile3.Models.Legacy;
using Mobile3.Repositories;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace Mobile3.Tests
{
    public class LoginTests : AppTest
    {
        public LoginTests(ServersFixture servers) : base(servers) { }

        /// <summary>
        /// The app's database file, which the tests open directly with SQLiteConnection.
        /// </summary>
        string Database => Path.Combine(AndroidHost.Device.UserData, "com.evlalin.mobile3", "files", "database", "EvlaLin.db3");

        [Fact]
        public void GoodCredentialsReachTheRecorder()
        {
            LogIn();

            Assert.Equal(101, Phone.OnMain(() => DependencyService.Get<Mobile3.Services.CachingService>().CustomerId));
        }

        [Theory]
        [InlineData("", OfficerPassword, "Invalid Entry: Please enter a valid id or password")]
        [InlineData(Officer, "wrong", "Invalid Credentials: Invalid id or password")]
        [InlineData("former@example.com", "Closed#2023", "Error: Unable to retrieve account info")]
        public void BadEntriesShowTheirAlertAndStayOnTheLoginPage(string email, string password, string alert)
        {
            StartApp();
            Phone.Type("emailEntry", email);
            Phone.Type("passwordEntry", password);
            Phone.Tap("loginButton");

            // Each failure leaves the app on LoginPage with the login button enabled again.
            Assert.True(Shows("alert", alert));
            Assert.IsType<LoginPage>(Phone.Page);
            Assert.True(Element<Button>("loginButton").IsEnabled);
        }

        [Fact]
        public void RememberMeStoresThePasswordEncryptedAndLogsInByItselfNextTime()
        {
            LogIn(rememberMe: true);
            // The phone is disposed before the database is read, and a second Phone on the same
            // DataFolder then starts as a relaunch.
            Phone.Dispose();

            var stored = new SQLiteConnection(Database).Table<UserMetadata>().Single();
            Assert.Equal(Officer, stored.Email);
            // The stored password is not the plain text that was typed.
            Assert.NotEqual(OfficerPassword, stored.Password);

            var again = new Phone.Phone(DataFolder);
            again.Start();
            // No typing happens here, so reaching RecordPage shows that the remembered login ran
            // by itself.
            Assert.True(again.WaitFor(() => again.Page is RecordPage), again.Show());
            again.Dispose();
        }

        [Fact]
        public void TheStartEncryptsAPlainSavedPasswordOnceAndTheLoginStillWorks()
        {
            Phone.OnMain(() => { });
            Directory.CreateDirectory(Path.GetDirectoryName(Database));
            using (var connection = new SQLiteConnection(Database))
            {
                connection.CreateTable<UserMetadata>();
                // A remembered row with a plain-text password is written before the app ever
                // starts.
                connection.Insert(new UserMetadata { Email = Officer, Password = OfficerPassword, RememberMe = true, SilenceDetectionThreshold = .15 });
            }

            Phone.Start();

            Assert.True(Phone.WaitFor(() => Phone.Page is RecordPage), Phone.Show());
            var stored = new SQLiteConnection(Database).Table<UserMetadata>().Single();
            // After the start the password carries the enc: prefix and decrypts back to the
            // original.
            Assert.StartsWith("enc:", stored.Password);
            Assert.Equal(OfficerPassword, UserMetadataRepository.DecryptPassword(stored.Password));
            var preferences = Path.Combine(AndroidHost.Device.UserData, "com.evlalin.mobile3", "shared_prefs", "com.evlalin.mobile3_preferences.xml");
            // The preference flag set to true marks the conversion as done, which keeps it to
            // once.
            Assert.Contains("name=\"Encrypt_Update_Key\" value=\"true\"", File.ReadAllText(preferences));
        }

        [Fact]
        public void TheEarlierAppsSavedAudioIsMovedOverOnTheFirstLogin()
        {
            Phone.OnMain(() => { });
            // The earlier app's files folder gets a 4044-byte audio file and legacy rows for one
            // audio and one photo.
            var legacyFiles = "/storage/emulated/0/Android/data/com.evlalin.mobile2/files";
            Directory.CreateDirectory(Path.Combine(legacyFiles, "database"));
            Directory.CreateDirectory(Path.Combine(legacyFiles, "images"));
            File.WriteAllBytes(Path.Combine(legacyFiles, "old-take.wav"), new byte[4044]);
            using (var legacy = new SQLiteConnection(Path.Combine(legacyFiles, "database", "EvlaLin.db3")))
            {
                legacy.CreateTable<AudioFile>();
                legacy.CreateTable<AudioPhoto>();
                legacy.CreateTable<APICache>();
                legacy.Insert(new AudioFile { AudioFilename = "old-take.wav", TimeStampUTC = new DateTime(2023, 5, 1), IsSubmitted = true });
                legacy.Insert(new AudioPhoto { AudioFileId = 1, PhotoFilename = "scene.jpg", AudioPosition = 2 });
            }

            LogIn();

            var audio = DependencyService.Get<AudioMetadataRepository>().GetAll().Single();
            Assert.Equal("old-take.wav", audio.Filename);
            // The size comes from the moved file itself: 4044 bytes.
            Assert.Equal(4044, audio.SizeInBytes);
            Assert.True(audio.IsSubmitted);
            var photo = DependencyService.Get<PhotoMetadataRepository>().GetByAudioMetadataId(audio.Id).Single();
            // The legacy AudioPosition of 2 becomes 2000 ms.
            Assert.Equal(2000, photo.PositionInAudioInMs);
            // The photo path points into the earlier app's images folder.
            Assert.Equal(Path.Combine(legacyFiles, "images", "scene.jpg"), photo.Filepath);
        }
    }
}
