/*
 * Runs the sign-in screen. The constructor gets its services and repositories from
 * DependencyService, then fills the email, password and remember-me fields, either from the saved
 * user metadata or, when none exists, from an older SQLite database located by GetOldDbPath. Login
 * checks the entries, gets a token, saves the single user metadata record, looks up the customer
 * and then replaces the app's main page with the recording page. On the first sign-in with no
 * saved metadata, it also calls MigrateData, which copies audio and photo rows from the older
 * database into the current repositories.
 */
using Mobile3.Models;
using Mobile3.Models.Legacy;
using Mobile3.Repositories;
using Mobile3.Services;
using Mobile3.ViewModels;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Mobile3.Interfaces;



namespace Mobile3
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        ApiService _apiService;
        IDeviceService _deviceService;
        CachingService _cachingService;
        UserMetadataRepository _userMetadataRepository;
        AudioMetadataRepository _audioMetadataRepository;
        PhotoMetadataRepository _photoMetadataRepository;
        /// <summary>
        /// Counts taps on the version button; OnVersionButtonClicked sets it back to zero on the
        /// tenth tap.
        /// </summary>
        int _versionButtonClickedCount;
        /// <summary>
        /// When false, OnAppearing never signs in by itself, even with remember-me on.
        /// </summary>
        bool _autoLogin;

        public LoginPage(bool autoLogin = true)
        {
            InitializeComponent();

            _autoLogin = autoLogin;

            _apiService = DependencyService.Get<ApiService>();
            _cachingService = DependencyService.Get<CachingService>();
            _userMetadataRepository = DependencyService.Get<UserMetadataRepository>();
            _audioMetadataRepository = DependencyService.Get<AudioMetadataRepository>();
            _photoMetadataRepository = DependencyService.Get<PhotoMetadataRepository>();
            _deviceService = DependencyService.Get<IDeviceService>();

            versionButton.Text = "V" + _deviceService.GetVersion();

            // This must run after the repositories are resolved because it reads
            // _userMetadataRepository, and the switch state it sets decides whether OnAppearing
            // signs in.
            PrePopulateFields();
        }

        /// <summary>
        /// Runs each time the page appears, so coming back to it with the switch on and _autoLogin
        /// true starts another sign-in.
        /// </summary>
        protected async override void OnAppearing()
        {
            if (Device.RuntimePlatform == Device.UWP)
            {
                entryAndSwitchContainer.WidthRequest = 400;

                loginButton.WidthRequest = 150;
                signupButton.WidthRequest = 150;

                callUsButton.Text = "Call Us (800) 555-0100";
            }

            if (rememberMeSwitch.IsToggled && _autoLogin == true)
            {
                await Login();
            }
        }

        async void OnVersionButtonClicked(object sender, EventArgs e)
        {
            // Taps one to nine just return; the tenth resets the count and opens ServerSelectPage,
            // so the next ten taps are needed to open it again.
            _versionButtonClickedCount++;

            if (_versionButtonClickedCount < 10)
            {
                return;
            }

            _versionButtonClickedCount = 0;

            await Navigation.PushAsync(new ServerSelectPage());
        }

        async void OnLoginButtonClicked(object sender, EventArgs e)
        {
            await Login();
        }

        /// <summary>
        /// Keeps the login button disabled while it runs, to block repeated taps. Every failure
        /// path enables the button again and returns false; success returns true only after the
        /// main page has been replaced.
        /// </summary>
        async Task<bool> Login()
        {
            loginButton.IsEnabled = false;
            if (string.IsNullOrEmpty(emailEntry.Text) || string.IsNullOrEmpty(passwordEntry.Text))
            {
                await DisplayAlert("Invalid Entry", "Please enter a valid id or password", "Ok");
                loginButton.IsEnabled = true;
                return false;
            }

            activityIndicator.IsVisible = true;
            activityIndicator.IsRunning = true;

            //Get AuthToken from AuthServer
            AuthToken authToken = await _apiService.GetAuthToken(emailEntry.Text, passwordEntry.Text);

            //User error handling
            if (authToken == null)
            {
                // Hides the spinner before the alert so it does not keep spinning behind the
                // dialog.
                activityIndicator.IsRunning = false;
                activityIndicator.IsVisible = false;
                await DisplayAlert("Invalid Credentials", "Invalid id or password", "Ok");
                loginButton.IsEnabled = true;
                return false;
            }

            // The token stays cached even if the customer lookup below fails.
            _cachingService.AuthToken = authToken;
            
            //Save UserMetadata
            UserMetadata userMetadata = _userMetadataRepository.Get();
            
            // A null record means nothing has been saved yet, so this branch runs at most until
            // InsertOrUpdate succeeds; later sign-ins take the else branch and never migrate
            // again, even if this sign-in fails at the customer step.
            if (userMetadata == null)
            {
                MigrateData(emailEntry.Text);

                userMetadata = new UserMetadata{
                    Email = emailEntry.Text,
                    Password = passwordEntry.Text,
                    RememberMe = rememberMeSwitch.IsToggled,
                    SilenceDetectionThreshold = .15
                };
            }
            else{
                userMetadata.Email = emailEntry.Text;
                userMetadata.Password = passwordEntry.Text;
                userMetadata.RememberMe = rememberMeSwitch.IsToggled;
            }
            // Saved before the customer lookup, so the entered credentials and switch state
            // persist even when that lookup returns null.
            _userMetadataRepository.InsertOrUpdate(userMetadata);

            //Get CustomerId
            CustomerFullViewModel customer = await _apiService.GetCustomerByEmail(emailEntry.Text);

            // The spinner is hidden here so that both the error path and the success path below
            // leave it off.
            activityIndicator.IsRunning = false;
            activityIndicator.IsVisible = false;
            
            //Customer error handling
            if (customer == null)
            {
                await DisplayAlert("Error", "Unable to retrieve account info", "Ok");
                loginButton.IsEnabled = true;
                return false;
            }

            //Save necessary info to caching service
            _cachingService.CustomerId = customer.Id;
            _cachingService.Email = customer.User.EmailAddress;

            // Replacing MainPage instead of pushing means this page is not left on a navigation
            // stack to return to.
            Application.Current.MainPage = new NavigationPage(new RecordPage());

            return true;

        }

        async void OnSignupButtonClicked(object sender, EventArgs e)
        {
            await Launcher.OpenAsync("https://evlalin.example/signup/");
        }

        async void OnForgotPasswordButtonClicked(object sender, EventArgs e)
        {
            // The forgot-password address is made by appending a fixed path to AuthUrl and passing
            // MemberUrl as the returnUrl query value.
            await Launcher.OpenAsync(_cachingService.AuthUrl + "/Identity/Account/ForgotPassword?returnUrl=" + _cachingService.MemberUrl);
        }

        void OnCallUsButtonClicked(object sender, EventArgs e)
        {
            PhoneDialer.Open("8005550100");
        }



        /// <summary>
        /// Reads the current metadata first and uses the older database only when that metadata is
        /// absent. Without a saved record, RememberMe decides whether any field is filled.
        /// </summary>
        void PrePopulateFields()
        {
            UserMetadata userMetadata = _userMetadataRepository.Get();

            if (userMetadata == null)
            {
                // An empty path means no older database was found, so the fields stay blank.
                var dbPath = GetOldDbPath();

                if(string.IsNullOrEmpty(dbPath))
                {
                   return;
                }

                try
                {
                    using SQLite.SQLiteConnection connection = new SQLite.SQLiteConnection(dbPath, true);

                    // A missing row or a stored value of "0" returns early, which leaves the
                    // switch off and the fields empty.
                    APICache apiCache = connection.Find<APICache>("RememberMeDbKey");
                    if (apiCache == null || apiCache.Json == "0")
                    {
                        return;
                    }

                    // The switch is set before the email and password are read, so it stays on
                    // even if either row is missing.
                    rememberMeSwitch.IsToggled = true;

                    apiCache = connection.Find<APICache>("UserIdDbKey");
                    if(apiCache != null)
                    {
                        emailEntry.Text = apiCache.Json;
                    }

                    apiCache = connection.Find<APICache>("PasswordDbKey");
                    if(apiCache != null)
                    {
                        passwordEntry.Text = apiCache.Json;
                    }

                    // An exception before this line skips Close, but the using declaration still
                    // disposes the connection.
                    connection.Close();
                }
                catch (Exception e)
                {
                    // Errors are tracked and swallowed so that the page still opens with whatever
                    // fields were already filled.
                    Crashes.TrackError(e);
                }
            }
            else
            {
                // A saved record with RememberMe off leaves every field blank.
                if (!userMetadata.RememberMe)
                {
                    return;
                }

                emailEntry.Text = userMetadata.Email;
                passwordEntry.Text = userMetadata.Password;
                rememberMeSwitch.IsToggled = userMetadata.RememberMe;
            }
        }

        /// <summary>
        /// Returns an empty string when no older database file exists. On Android it tries three
        /// locations in order and returns the first one that exists. On iOS it checks one file
        /// under Library/Databases beside the sandbox folder. Other platforms return an empty
        /// string at once.
        /// </summary>
        string GetOldDbPath(){
            var dbPath = "";
                    
            if(Device.RuntimePlatform == Device.Android){
                dbPath = "/storage/emulated/0/Android/data/com.evlalin.mobile2/files/database/EvlaLin.db3";
                
                if (File.Exists(dbPath))
                {
                    return dbPath;
                }
                
                dbPath = "/storage/emulated/0/Android/data/com.evlalin.mobile2/database/EvlaLin.db3";
                
                if (File.Exists(dbPath))       
                {
                    return dbPath;
                }
               
                // This third candidate is not returned directly; it goes through the shared
                // File.Exists check below.
                dbPath = "/data/user/0/com.evlalin.mobile2/database/EvlaLin.db3";
            }
            else if(Device.RuntimePlatform == Device.iOS){
                dbPath = Path.Combine(AppConstants.AppSandboxFolder, "..", "Library", "Databases", "EvlaLin.db3");
            }
            else{
                return "";
            }
                   
            if (!File.Exists(dbPath))
            {
                return "";
            }

            return dbPath;
        }

        /// <summary>
        /// Copies each old audio row into AudioMetadata, and its photos into PhotoMetadata, while
        /// skipping filenames that are already stored. This makes a repeated run add only what is
        /// missing.
        /// </summary>
        void MigrateData(string email){
            try{

                var oldDbPath = GetOldDbPath();

                if(string.IsNullOrEmpty(oldDbPath)){
                    return;
                }

                using SQLite.SQLiteConnection connection = new SQLite.SQLiteConnection(oldDbPath, true);

                List<AudioFile> audioFiles = connection.Table<AudioFile>().ToList();  
                List<AudioPhoto> photos = connection.Table<AudioPhoto>().ToList();
                // Existing metadata is loaded once, before the loop, and is not refreshed as new
                // rows are created.
                List<AudioMetadata> metadata = _audioMetadataRepository.GetAll();

                foreach(var file in audioFiles){
                    try{
                        if(metadata.Any(x => x.Filename == file.AudioFilename)){
                            continue;
                        }
                       
                        List<AudioPhoto> photosForFile = photos.Where(x => x.AudioFileId == file.Id).ToList();

                        AudioMetadata newMetadata = new AudioMetadata();
                        newMetadata.CreatedDateTime = file.TimeStampUTC;
                        if(Device.RuntimePlatform == Device.iOS){
                            newMetadata.Filepath = Path.Combine(Utility.GetAudioFolderPath(), file.AudioFilename);
                        }
                        else if(Device.RuntimePlatform == Device.Android){
                            newMetadata.Filepath = Path.Combine("/storage/emulated/0/Android/data/com.evlalin.mobile2/files", file.AudioFilename);
                        }
                        newMetadata.Filename = file.AudioFilename;
                        newMetadata.IsSubmitted = file.IsSubmitted;
                        // FileInfo.Length throws if the audio file no longer exists on disk. The
                        // per-file catch then skips that file and all of its photos.
                        FileInfo fileInfo = new FileInfo(newMetadata.Filepath);
                        newMetadata.SizeInBytes = fileInfo.Length;

                        var result = _audioMetadataRepository.Create(newMetadata);

                        // A result of 0 is treated as not inserted. Photos are linked through
                        // newMetadata.Id, so they are written only after a non-zero result.
                        if(result == 0){
                            continue;
                        }

                        if(!photosForFile.Any()){
                            continue;
                        }

                        foreach(AudioPhoto photo in photosForFile){
                            // A null TimeStamp falls back to local now. AudioPosition is scaled by
                            // 1000 and truncated, so 2.3456 becomes 2345.
                            PhotoMetadata photoMetadata = new PhotoMetadata{
                                AudioMetadataId = newMetadata.Id,
                                Filename = photo.PhotoFilename,
                                CreatedDateTime = photo.TimeStamp ?? DateTime.Now,
                                PositionInAudioInMs = (int)(photo.AudioPosition * 1000)
                            };
                            if(Device.RuntimePlatform == Device.iOS){
                                photoMetadata.Filepath = Path.Combine(AppConstants.AppSandboxFolder, "images", photo.PhotoFilename);
                            }
                            else if (Device.RuntimePlatform == Device.Android){
                                photoMetadata.Filepath = Path.Combine("/storage/emulated/0/Android/data/com.evlalin.mobile2/files", "images", photo.PhotoFilename);
                            }
                            _photoMetadataRepository.Create(photoMetadata);
                        }
                    }catch(Exception e){
                        // One file's failure is logged with the email and filename, and the loop
                        // moves on to the next file.
                        Crashes.TrackError(e, new Dictionary<string, string> { { "Email", email }, { "AudioFilename", file.AudioFilename } });
                    }
                }

                connection.Close();

            }catch(Exception e){
                // Failures opening or reading the old database are logged as both a crash and an
                // analytics event. The exception is not rethrown, so Login continues and saves the
                // metadata anyway.
                Crashes.TrackError(e, new Dictionary<string, string> { { "Email", email } });
                Analytics.TrackEvent("Error Completing Migration", new Dictionary<string, string> { { "Email", email } });
            }

        }

    }
}
