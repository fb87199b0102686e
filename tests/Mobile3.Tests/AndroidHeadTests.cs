/*
 * Drives the Android head through the Phone test double. The tests put files into the emulated
 * external storage and start the app with a shared path or content URI, or act on an app that is
 * already running. They then wait with Phone.WaitFor and check the page, the native views listed
 * by Phone.Show, the events the phone recorded, or static state such as App.FileInfoWrapperFactory
 * and Common. Put and Pdf make the files, and Native reads what the preview rendered.
 */
using System;
using System.IO;
using System.Linq;
using Android.Graphics.Drawables;
using Mobile3;
using Mobile3.BpwViewer.View;
using Mobile3.Droid.Services;
using Mobile3.Droid.Util;
using Mobile3.SelectDocumentPreview.View;
using Mobile3.Viewer.View;
using Xamarin.Forms;
using Xunit;
using Renderers = Xamarin.Forms.Platform.Android.Renderers;

namespace Mobile3.Tests
{
    /// <summary>
    /// The Android head's own jobs: shared files, links, back, picked documents, rotation, the viewer
    /// toolbars, the preview, switches and the time picker.
    /// </summary>
    public class AndroidHeadTests : AppTest
    {
        public AndroidHeadTests(ServersFixture servers) : base(servers) { }

        /// <summary>
        /// Root of the emulated external storage; ASharedContentUriIsPreviewedByItsType writes its
        /// file here and then names the same file through a content URI path under
        /// /storage/emulated/0.
        /// </summary>
        string Storage => AndroidHost.Device.ExternalStorage;

        /// <summary>
        /// Builds Storage/folder/name, creates the folder if it is missing, lets write create the
        /// file at that path and returns the full path; write must create the file itself, as
        /// File.Copy does in Pdf.
        /// </summary>
        string Put(string folder, string name, Action<string> write)
        {
            var path = Path.Combine(Storage, folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            write(path);
            return path;
        }

        /// <summary>
        /// Copies the seeded document into Download under the given name; the preview tests expect
        /// it to render as two native pages of 612x792.
        /// </summary>
        string Pdf(string name) => Put("Download", name, p => File.Copy(Path.Combine(ServersFixture.RepositoryRoot(), "stubs", "Server", "seed", "documents", "J1001 Traffic Stop.pdf"), p));

        /// <summary>
        /// Phone.Show gives the view tree as text, one view per line; only trimmed lines starting
        /// with native are kept, in order, so the seeded PDF yields two entries and a text file
        /// yields two text lines.
        /// </summary>
        string[] Native() => Phone.OnMain(() => Phone.Show().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("native")).ToArray());

        /// <summary>
        /// Runs an empty action on the main thread first, then starts the app with whichever of
        /// send and view is set, or with neither when both stay null.
        /// </summary>
        void StartWith(string send = null, string view = null)
        {
            Phone.OnMain(() => { });
            Phone.Start(send, view);
        }

        [Fact]
        public void ASharedPdfOpensTheUploadPageWithItsPages()
        {
            Phone.OnMain(() => { });
            var pdf = Pdf("report.pdf");
            Phone.Start(send: pdf);

            // The upload page can appear before its pages render, so the wait also requires both
            // native pages.
            Assert.True(Phone.WaitFor(() => Phone.Page is SelectDocumentPreviewPage && Native().Length == 2), Phone.Show());
            Assert.Equal("report.pdf", Text("nameLabel"));
            Assert.Equal(new[] { "native page 612x792", "native page 612x792" }, Native());
            // A plain file path is shared as is, so the factory keeps that exact path.
            Assert.Equal(pdf, App.FileInfoWrapperFactory.FilePath);
        }

        [Theory]
        [InlineData("DCIM", "scene.png", "native page 2x3")]
        [InlineData("Download", "notes.txt", "native text: Preview not available|native text: notes.txt")]
        public void ASharedContentUriIsPreviewedByItsType(string folder, string name, string shown)
        {
            Phone.OnMain(() => { });
            // PNG names go through TestFiles.Png; any other name gets a small text file, which is
            // shown as two native text lines instead of a page.
            if (name.EndsWith(".png")) TestFiles.Png(Path.Combine(Storage, folder), name);
            else Put(folder, name, p => File.WriteAllText(p, "hello"));

            Phone.Start(send: $"content://media/storage/emulated/0/{folder}/{name}");

            Assert.True(Phone.WaitFor(() => Native().Length > 0), Phone.Show());
            // Split on '|' turns the InlineData text into the expected list of native lines, in
            // order.
            Assert.Equal(shown.Split('|'), Native());
            Assert.Equal(name, Text("nameLabel"));
        }

        [Fact]
        public void ADocumentProviderFileIsCopiedIntoTheImportFolderFirst()
        {
            Phone.OnMain(() => { });
            Pdf("provided.pdf");

            // A downloads-provider URI is not read in place: the app copies the file to dw_import
            // under Storage and works on the copy, which the asserts below compare byte for byte
            // with the source.
            Phone.Start(send: "content://com.android.providers.downloads.documents/storage/emulated/0/Download/provided.pdf");

            Assert.True(Phone.WaitFor(() => Native().Length == 2 && Native()[0].StartsWith("native page")), Phone.Show());
            var copy = Path.Combine(Storage, "dw_import", "provided.pdf");
            Assert.Equal(File.ReadAllBytes(Path.Combine(Storage, "Download", "provided.pdf")), File.ReadAllBytes(copy));
            Assert.Equal(copy, App.FileInfoWrapperFactory.FilePath);
            // The copy in dw_import is marked resumable.
            Assert.True(App.FileInfoWrapperFactory.IsResumable);
        }

        [Fact]
        public void AnUnreadableFileOpensTheUploadPageEmptyAndReportsTheErrorAndAPickedDocumentFillsIt()
        {
            // The path names a file that was never written, so reading it fails.
            StartWith(send: "/storage/emulated/0/Download/missing.pdf");

            // The failure is reported first, and the upload page then opens with no file selected.
            Assert.True(Shows("alert", "Could not find file"));
            Assert.True(Phone.WaitFor(() => Phone.Page is SelectDocumentPreviewPage));
            Assert.Equal("No file selected", Text("nameLabel"));

            Pdf("picked.pdf");
            // Answer queues the result for the next picker the app opens, so it has to come before
            // the tap.
            Answer("content://media/storage/emulated/0/Download/picked.pdf");
            Phone.Tap("Select Document");

            // The document picker is asked for every MIME type.
            Assert.True(Shows("pick-document", "*/*"));
            Assert.True(Phone.WaitFor(() => Text("nameLabel") == "picked.pdf" && Native().Length == 2), Phone.Show());
            Assert.True(App.FileInfoWrapperFactory.IsResumable);
        }

        [Fact]
        public void RotationReachesThePreviewAndItsScreenSizeFollows()
        {
            Phone.OnMain(() => { });
            var pdf = Pdf("report.pdf");
            Phone.Start(send: pdf);
            Assert.True(Phone.WaitFor(() => Native().Length == 2));
            // The width is taken before the rotation. Afterwards the old width must equal the new
            // height and the width must have changed, so a 1080 by 2340 screen becomes 2340 by
            // 1080.
            var width = Common.ScreenWidth;
            var rotations = 0;
            OrientationChangeEventHandler counted = (sender, e) => rotations++;
            // The handler is attached only for the rotation and detached before the asserts, so it
            // counts exactly the one Rotate call.
            AndroidService.Instance.orientationChangeHandler += counted;

            Phone.Rotate();

            AndroidService.Instance.orientationChangeHandler -= counted;
            Assert.Equal(1, rotations);
            Assert.Equal(Common.ScreenHeight, width);
            Assert.NotEqual(width, Common.ScreenWidth);
        }

        [Fact]
        public void BackTwiceOnTheFirstPageLeavesAndLaterBacksAndUpCloseThePage()
        {
            LogIn();
            var closed = 0;
            // Up and the following Back each close one page, which gives the count of 2 checked
            // below.
            ClosePageEventHandler count = () => closed++;
            AndroidService.Instance.closePageHandler += count;
            try
            {
                OpenFromMenu("Settings");
                Assert.True(Phone.WaitFor(() => Phone.Page is SettingsPage));
                Phone.Up();
                Assert.True(Phone.WaitFor(() => Phone.Page is MenuPage));
                Phone.Back();
                Assert.True(Phone.WaitFor(() => Phone.Page is RecordPage));
                Assert.Equal(2, closed);

                // On RecordPage the first Back only shows the toast and keeps the app open; a
                // second Back straight after closes it.
                Phone.Back();
                Assert.True(Shows("toast", "Please click BACK again to exit"));
                Assert.False(Phone.IsClosed);
                Phone.Back();
                Assert.True(Phone.IsClosed);
            }
            finally
            {
                AndroidService.Instance.closePageHandler -= count;
            }
        }

        [Fact]
        public void ASecondBackAfterTwoSecondsOnlyWarnsAgain()
        {
            StartApp();
            Phone.Back();
            // 2300 ms is past the two-second window, so the second Back acts like a first Back
            // again and shows another toast instead of closing.
            System.Threading.Thread.Sleep(2300);
            Phone.Back();

            Assert.False(Phone.IsClosed);
            Assert.Equal(2, Phone.Events.Count(e => e.StartsWith("toast")));
        }

        [Fact]
        public void SwitchThumbsAreGreenWhenOnGrayWhenDisabledLightGrayOtherwise()
        {
            StartApp();
            // Reads the colour that the native switch's thumb drawable picks for its current
            // state: each state that is off is passed as 0 in the state array, and the matching
            // ColorDrawable's colour is returned as text.
            string Thumb() => Phone.OnMain(() =>
            {
                var control = (Android.Widget.Switch)((Xamarin.Forms.Platform.Android.SwitchRenderer)Renderers.Of(Element<Switch>("rememberMeSwitch"))).Control;
                var states = new[] { control.Checked ? Android.Resource.Attribute.StateChecked : 0, control.Enabled ? Android.Resource.Attribute.StateEnabled : 0 };
                return ((ColorDrawable)((StateListDrawable)control.ThumbDrawable).DrawableFor(states)).Color.ToString();
            });

            Assert.Equal("#D3D3D3", Thumb());
            Phone.Toggle("rememberMeSwitch");
            Assert.Equal("#368D2E", Thumb());
            Phone.Toggle("rememberMeSwitch");
            // The switch was toggled back off before it is disabled, so this is the colour for
            // unchecked and disabled.
            Phone.OnMain(() => Element<Switch>("rememberMeSwitch").IsEnabled = false);
            Assert.Equal("#808080", Thumb());
        }

        [Fact]
        public void TappingATimePickerOpensATwentyFourHourPickerAndShowsTheChosenTime()
        {
            StartApp();
            // 21:05 must reach the native picker in 24-hour form, as the time event below checks.
            var picker = new Mobile3.View.HubTimePicker { Time = new TimeSpan(21, 5, 0) };
            Phone.OnMain(() => Phone.Page.Navigation.PushAsync(new ContentPage { Content = picker }));
            Assert.True(Phone.WaitFor(() => Renderers.Of(picker) != null));
            // The queued answer becomes the time picked in the dialog; both picker.Text and
            // picker.Time must follow it.
            Answer("07:45");

            Phone.OnMain(() => ((Xamarin.Forms.Platform.Android.LabelRenderer)Renderers.Of(picker)).Control.PerformClick());

            Assert.True(Shows("time", "21:05 (24-hour)"));
            Assert.True(Phone.WaitFor(() => picker.Text == "07:45"));
            Assert.Equal(new TimeSpan(7, 45, 0), picker.Time);
        }
    }
}
