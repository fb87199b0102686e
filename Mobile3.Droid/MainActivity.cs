/*
 * Hosts the Xamarin.Forms app on Android and routes incoming intents into it. OnCreate sets up
 * Forms and telemetry, runs a one-time account encryption, binds the shared AndroidService
 * singleton to this activity, and builds App. It then opens either the upload page for a shared
 * file or the target list, and OnStart later passes deep links to App.
 * CreateFileInfoWrapperFactory turns a share or picker intent into an upload source, and
 * OnActivityResult broadcasts picker results through MessagingCenter.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Push;
using Mobile3.Droid.ContentResolvers;
using Mobile3.Droid.Library;
using Mobile3.Droid.Localization;
using Mobile3.Droid.Services;
using Mobile3.Droid.Util;
using Mobile3.EditConnection.View;
using Mobile3.ErrorHandling;
using Mobile3.Upload.Model;
using Mobile3.Viewer.View;
using PlatformConnectorExtension;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AlertDialog = Android.App.AlertDialog;
using Application = Android.App.Application;
using Environment = System.Environment;
using Uri = Android.Net.Uri;

namespace Mobile3.Droid
{
    [Activity(Theme = "@style/AppTheme", MainLauncher = true,
    ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    [IntentFilter(new[] { Intent.ActionSend }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataMimeType = "image/*")]
    [IntentFilter(new[] { Intent.ActionSend }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataMimeType = "application/*")]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryBrowsable, Intent.CategoryDefault }, DataScheme = "dwmobile")]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataSchemes = new[] { "https" }, DataHosts = new[] { "app-link.example", "group-link.example" })]
    public class MainActivity : FormsApplicationActivity, Java.Lang.IRunnable
    {
        #region Fields

        // Set by the first back press on the root page and cleared by Run two seconds later; while
        // it is set, the next back press exits.
        private bool doubleBackToExitPressedOnce;
        // Created in OnCreate before its first await; OnStart relies on it for deep links.
        private App app;
        // Request code for the document picker; OnActivityResult reacts only to results carrying
        // this code.
        public static readonly int Add_Document_Request = 1;

        #endregion

        #region Activity Events

        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Forms.Init(this, bundle);
            AppCenter.Start("APP_CENTER_SECRET_PLACEHOLDER", typeof(Analytics), typeof(Crashes), typeof(Push));

            // Records on the connection page whether the certificate just checked had any policy
            // error, and accepts a server only when there were none; ServicePointManager is
            // static, so this applies to every connection it manages.
            ServicePointManager.ServerCertificateValidationCallback +=
                (sender, certificate, chain, sslPolicyErrors) =>
                {
                    EditConnectionPage.CertificateErrorFound = sslPolicyErrors != SslPolicyErrors.None;
                    return sslPolicyErrors == SslPolicyErrors.None;
                };

            ActionBar.SetIcon(null);

            ISharedPreferences sp = PreferenceManager.GetDefaultSharedPreferences(this);
            // One-time migration: the persisted flag lets EncryptAccounts run only on a launch
            // where the flag is missing or false.
            if (!sp.GetBoolean("Encrypt_Update_Key", false))
            {
                ISharedPreferencesEditor editSP = sp.Edit();
                editSP.PutBoolean("Encrypt_Update_Key", true);
                editSP.Apply();
                DatabaseManager.Instance.EncryptAccounts();
            }
            // The shared service needs this activity before App is built, and UploadCanceled is
            // reset so a cancel left in the singleton by an earlier activity instance does not
            // carry over.
            AndroidService service = AndroidService.Instance;
            service.Activity = this;
            service.UploadCanceled = false;
            app = new App(service, PackageManager.GetPackageInfo(PackageName, 0).VersionName);
            LoadApplication(app);

            // Share intents open the upload page; LaunchedFromHistory excludes reopening from the
            // recent-apps list, which would otherwise replay the old share.
            if (Intent.Action != null && Intent.Action.Equals(Intent.ActionSend) && !Intent.Flags.HasFlag(ActivityFlags.LaunchedFromHistory))
            {
                // A failure while building the factory or navigating is kept, so the user still
                // lands on an empty upload page (null factory) before the error is handled.
                Exception notSupportException = null;
                try
                {
                    AbsFileInfoWrapperFactory fileInfoWrapperFactory = CreateFileInfoWrapperFactory(Intent);
                    await app.navigateToUploadPageAsync(fileInfoWrapperFactory);
                }
                catch (Exception e)
                {
                    notSupportException = e;
                }

                if (notSupportException != null)
                {
                    await app.navigateToUploadPageAsync(null);
                    ExceptionHelper.Handle(notSupportException);
                }
            }
            else
            {
                // All other launches start at the target list, including deep links, which OnStart
                // handles afterwards.
                app.navigateToTargetList();
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Deep links with an accepted scheme go to App, unless the activity was reopened from
            // history.
            if (Intent.Scheme != null && IsRightScheme(Intent.Scheme) && !Intent.Flags.HasFlag(ActivityFlags.LaunchedFromHistory))
            {
                // CallingActivity is set only when the caller started this activity for a result;
                // otherwise an empty package name is passed.
                String callingActivityPackage = CallingActivity != null ? CallingActivity.PackageName : "";
                String callingUrl = Intent.Data.ToString().Replace(Intent.Scheme + "://", "");
                app.OpenUrl(callingUrl, callingActivityPackage, Intent.Scheme);
            }
        }

        private bool IsRightScheme(String scheme)
        {
            // Case-insensitive through ToLower: "HTTPS" matches and "ftp" does not.
            return scheme.ToLower().Equals("dwmobile") || scheme.ToLower().Equals("http") || scheme.ToLower().Equals("https");
        }

        protected override void OnStop()
        {
            base.OnStop();
            // Hides the soft keyboard when the activity stops; this is skipped if no view has
            // focus.
            Android.Views.InputMethods.InputMethodManager imm = (Android.Views.InputMethods.InputMethodManager)GetSystemService(InputMethodService);
            var currentFocus = CurrentFocus;
            if (currentFocus != null)
            {
                imm.HideSoftInputFromWindow(currentFocus.WindowToken, 0);
            }
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            AndroidService.Instance.OnConfigurationChange(newConfig.ScreenWidthDp, newConfig.ScreenHeightDp);
        }

        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            AndroidService.Instance.OnClosePage();
            return base.OnMenuItemSelected(featureId, item);
        }

        public override void OnBackPressed()
        {
            // On a root page (at most one page on both the navigation and modal stacks), the first
            // press only warns and arms the flag. A second press within the window, or any press
            // deeper in the stack, closes the page.
            if (!doubleBackToExitPressedOnce && App.Current.MainPage.Navigation.NavigationStack.Count <= 1 && App.Current.MainPage.Navigation.ModalStack.Count <= 1)
            {
                doubleBackToExitPressedOnce = true;
                Toast.MakeText(this, DroidStrings.click_back_again, ToastLength.Short).Show();
                // Posts this activity as the runnable, so Run clears the flag after 2000 ms.
                new Handler().PostDelayed(this, 2000);
            }
            else
            {
                // The service is told about the closing page before the default back handling
                // runs.
                AndroidService.Instance.OnClosePage();
                base.OnBackPressed();
            }
        }

        public void Run()
        {
            doubleBackToExitPressedOnce = false;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Tells the viewer renderer it is back on screen when a document view is on top; the
            // cast requires that view's current page to be a ViewerPage.
            if (App.Current.GetTopPage().GetType() == typeof(DocumentViewPage))
            {
                ((App.Current.GetTopPage() as DocumentViewPage).CurrentPage as ViewerPage).NotifyRenderer(RendererEvents.ON_SCREEN_ONFOCUS);
            }
        }

        protected override void OnPause()
        {
            // Hides the keyboard of the focused view, if any, before the base pause runs.
            var view = Window.CurrentFocus;
            if (view != null)
            {
                Android.Views.InputMethods.InputMethodManager imm = (Android.Views.InputMethods.InputMethodManager)GetSystemService(InputMethodService);
                imm.HideSoftInputFromWindow(view.WindowToken, 0);
            }

            base.OnPause();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // For a picker result, the factory is stored on App and marked resumable, then
            // subscribers to "DocumentSelected" get the data string. When the data intent is null,
            // for example after a cancel, they get null instead.
            if (requestCode == Add_Document_Request)
            {
                if (data != null)
                {
                    App.FileInfoWrapperFactory = CreateFileInfoWrapperFactory(data);
                    App.FileInfoWrapperFactory.IsResumable = true;
                    MessagingCenter.Send(this as Object, "DocumentSelected", data.DataString);
                }
                else
                {
                    MessagingCenter.Send(this as Object, "DocumentSelected", null as string);
                }
            }
        }

        private AbsFileInfoWrapperFactory CreateFileInfoWrapperFactory(Intent intent)
        {
            // Share intents carry the file in EXTRA_STREAM as a parcelable Uri; otherwise
            // DataString is used, as picker and view intents carry it there.
            object path;
            if (intent.Extras != null && intent.Extras.GetParcelable(Intent.ExtraStream) != null)
            {
                path = intent.Extras.GetParcelable(Intent.ExtraStream);
            }
            else
            {
                path = intent.DataString;
            }

            if (path.ToString().StartsWith("content"))
            {
                Uri contentUri;
                if (path is string)
                {
                    contentUri = Uri.Parse(path as string);
                }
                else
                {
                    contentUri = path as Uri;
                }
                return new ContentUriWrapperFactory(path.ToString(), contentUri, ContentResolver);
            }
            else
            {
                return new FileInfoWrapperFactory(System.Uri.UnescapeDataString(new System.Uri(path.ToString()).AbsolutePath));
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Results go to both the ZXing scanner handler and PermissionHelper, so requests from
            // either side are answered; the base method is not called.
            ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionHelper.OnPermissionResult(requestCode, permissions, grantResults);
        }

        #endregion
    }
}
