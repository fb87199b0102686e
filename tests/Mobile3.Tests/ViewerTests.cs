/*
 * Tests document links. Each test logs in with remember-me, disposes the shared phone, and starts
 * a new Phone on the same data folder with the link as its view, then waits for the viewer.
 * Toolbar reads the native image buttons as id=image, adding /off for disabled ones, so one
 * assertion pins their order, icons and state together. The tests cover both viewers, paging and
 * clipping, sharing a downloaded file through the file provider, a fallback file name, and
 * refusing or cancelling the storage permission.
 */
using System.IO;
using System.Linq;
using Mobile3;
using Mobile3.BpwViewer.View;
using Mobile3.Viewer.View;
using Xamarin.Forms;
using Xunit;
using PhoneDevice = Phone.Phone;

namespace Mobile3.Tests
{
    /// <summary>
    /// Links to a job open its document in the viewer, whose native toolbar moves, clips and shares.
    /// </summary>
    public class ViewerTests : AppTest
    {
        public ViewerTests(ServersFixture servers) : base(servers) { }

        /// <summary>A remembered login, then the app started by the link.</summary>
        Phone.Phone OpenLink(string link, string email = Officer, string password = OfficerPassword, System.Func<string, string, string> deviceUi = null)
        {
            // Only one phone is used at a time: the shared one is disposed before the new one
            // starts. The caller owns the returned phone and disposes it in finally.
            LogIn(email, password, rememberMe: true);
            Phone.Dispose();
            // deviceUi answers device prompts by kind; the tests here return y or n for permission
            // prompts and null for anything else.
            var phone = new Phone.Phone(DataFolder, deviceUi: deviceUi);
            phone.Start(view: link);
            // If the viewer never shows, the phone's screen is printed with the failure.
            Assert.True(phone.WaitFor(() => phone.Page is ViewerPage), phone.Show());
            return phone;
        }

        /// <summary>
        /// Read on the main thread because these are native Android widgets.
        /// </summary>
        static string[] Toolbar(Phone.Phone phone) => phone.OnMain(() => phone.NativeViews().OfType<Android.Widget.ImageButton>()
            .Select(b => $"{PhoneDevice.IdName(b)}={b.ImageName}{(b.Enabled ? "" : "/off")}").ToArray());

        [Fact]
        public void AnAppLinkOpensTheJobAndTheToolbarMovesAndClips()
        {
            var phone = OpenLink("https://app-link.example/jobs/1002");
            try
            {
                // The app link ends on a DocumentViewPage on top of the navigation stack.
                Assert.Equal(typeof(DocumentViewPage), phone.OnMain(() => Application.Current.GetTopPage().GetType()));
                Assert.Contains("J1002", phone.Show());
                // On job 1002 next and clip are off. After moving back to 1001 prev is off and
                // clip is on, so each button follows the job shown.
                Assert.Equal(new[] { "button_prev=ic_arrow_back_pagination", "button_next=ic_arrow_fwd_pagination_inactive/off", "button_share=ic_send", "button_clip=ic_clip_inactive/off" }, Toolbar(phone));

                phone.Tap("button_prev");
                Assert.Contains("J1001", phone.Show());
                Assert.Equal(new[] { "button_prev=ic_arrow_back_pagination_inactive/off", "button_next=ic_arrow_fwd_pagination", "button_share=ic_send", "button_clip=ic_clip" }, Toolbar(phone));

                phone.Tap("button_clip");
                // Clip opens the job's audio file in the browser.
                Assert.Contains(phone.Events, e => e == "browser: https://storage.example/customeraudio/j1001.mp4");
                phone.Tap("button_next");
                Assert.Contains("J1002", phone.Show());
            }
            finally
            {
                phone.Dispose();
            }
        }

        [Fact]
        public void AGroupLinkOpensTheOtherViewerWithTheUpArrowFollowingNextAndShares()
        {
            // A group link opens BpwDocumentViewPage, with its own button names and images. The
            // action bar's Up arrow shows while prev is off and is gone after Next.
            var phone = OpenLink("https://group-link.example/jobs/1001", deviceUi: (kind, detail) => kind == "permission" ? "y" : null);
            try
            {
                Assert.IsType<BpwDocumentViewPage>(phone.OnMain(() => Application.Current.GetTopPage()));
                Assert.Equal(new[] { "imageButtonPrev=Left_Grey_Tuned/off", "imageButtonNext=Right", "imageButtonShare=Share", "imageButtonDocuments=Clip" }, Toolbar(phone));
                Assert.True(phone.Activity.ActionBar.DisplayHomeAsUp);

                phone.Tap("imageButtonNext");
                Assert.Equal(new[] { "imageButtonPrev=Left", "imageButtonNext=Right_Grey_Tuned/off", "imageButtonShare=Share", "imageButtonDocuments=Clip_Grey_Tuned/off" }, Toolbar(phone));
                Assert.False(phone.Activity.ActionBar.DisplayHomeAsUp);

                phone.Tap("imageButtonShare");
                Assert.True(phone.WaitFor(() => phone.Events.Any(e => e.StartsWith("share"))), string.Join("\n", phone.Events));
                Assert.Contains("share: */* content://com.evlalin.mobile3.FileProvider/downloads/J1002%20Witness%20Statement.pdf", phone.Events);
            }
            finally
            {
                phone.Dispose();
            }
        }

        [Fact]
        public void ShareDownloadsTheDocumentUnderItsNameAndSharesItThroughTheFileProvider()
        {
            var phone = OpenLink("dwmobile://jobs/1002", deviceUi: (kind, detail) => kind == "permission" ? "y" : null);
            try
            {
                phone.Tap("button_share");

                Assert.True(phone.WaitFor(() => phone.Events.Any(e => e.StartsWith("share"))), string.Join("\n", phone.Events));
                // The document is saved in the device's Download folder under its own name and
                // must match the seed copy byte for byte.
                var downloaded = Path.Combine(AndroidHost.Device.ExternalStorage, "Download", "J1002 Witness Statement.pdf");
                Assert.Equal(File.ReadAllBytes(Path.Combine(ServersFixture.RepositoryRoot(), "stubs", "Server", "seed", "documents", "J1002 Witness Statement.pdf")), File.ReadAllBytes(downloaded));
                Assert.Contains("share: */* content://com.evlalin.mobile3.FileProvider/downloads/J1002%20Witness%20Statement.pdf", phone.Events);
                // Sharing asks for the write-storage permission and leaves no dialog open.
                Assert.Contains(phone.Events, e => e == "permission: android.permission.WRITE_EXTERNAL_STORAGE");
                Assert.Empty(AndroidHost.Device.OpenDialogs);
            }
            finally
            {
                phone.Dispose();
            }
        }

        [Fact]
        public void ADotDotNameFallsBackToTheDefaultName()
        {
            // For this account's job 2001 the download is saved under the default name
            // dw_mobile3_file.zip rather than the document's own name.
            var phone = OpenLink("dwmobile://jobs/2001", "clerk@example.com", "Minutes!7", (kind, detail) => kind == "permission" ? "y" : null);
            try
            {
                phone.Tap("button_share");

                Assert.True(phone.WaitFor(() => phone.Events.Any(e => e.StartsWith("share"))));
                Assert.True(File.Exists(Path.Combine(AndroidHost.Device.ExternalStorage, "Download", "dw_mobile3_file.zip")));
            }
            finally
            {
                phone.Dispose();
            }
        }

        [Fact]
        public void RefusingStorageShowsThePermissionMissingDialog()
        {
            // Refusing the permission shows a dialog instead of sharing, and OK must close it.
            var phone = OpenLink("dwmobile://jobs/1002", deviceUi: (kind, detail) => kind == "permission" ? "n" : null);
            try
            {
                phone.Tap("button_share");

                Assert.True(phone.WaitFor(() => phone.Events.Any(e => e.Contains("The app needs permission to store files"))), string.Join("\n", phone.Events));
                Assert.DoesNotContain(phone.Events, e => e.StartsWith("share"));
                phone.Tap("OK");
                Assert.Empty(AndroidHost.Device.OpenDialogs);
            }
            finally
            {
                phone.Dispose();
            }
        }

        [Fact]
        public void TheDialogsCancelStopsTheDownload()
        {
            Phone.Phone phone = null;
            phone = OpenLink("dwmobile://jobs/1002", deviceUi: (kind, detail) =>
            {
                // The user cancels while the download waits for the storage permission.
                if (kind == "permission") AndroidHost.Device.OpenDialogs.Single().Press("Cancel");
                // Permission is still granted after the cancel, so only the dialog's Cancel can be
                // what stops the download.
                return kind == "permission" ? "y" : null;
            });
            try
            {
                phone.Tap("button_share");
                // Settle leaves time for any download to finish before the test checks that
                // neither the share nor the file happened.
                phone.Settle(500);

                Assert.DoesNotContain(phone.Events, e => e.StartsWith("share"));
                Assert.False(File.Exists(Path.Combine(AndroidHost.Device.ExternalStorage, "Download", "J1002 Witness Statement.pdf")));
            }
            finally
            {
                phone.Dispose();
            }
        }
    }
}
