/*
 * Previews the selected document by inflating one layout that holds four panes (loading spinner,
 * zoomable list, legacy PDF view and a not-available message); each Show method makes one pane
 * visible and hides the other three. OnElementChanged works out the MIME type first.
 * Document-provider URIs are then copied by ShowRemoteFile and DownloadAsync into a local import
 * folder, and the copy is shown. Any other URI is shown directly with ShowPDF or ShowImage. The
 * fields mimeType, folderPath, fileOutputPath and interrupt carry state between these steps and
 * Dispose, and Common.ScreenWidth and ScreenHeight are shared with PreviewListAdapter for page
 * scaling.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Pdf;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using File = Java.IO.File;
using Mobile3.Droid.Localization;
using Mobile3.Droid.Services;
using Mobile3.Droid.Util;
using Mobile3.Droid.Views;
using Mobile3.ScanConnection.Model;
using Mobile3.SelectDocumentPreview.View;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Environment = Android.OS.Environment;
using Java.Util;
using Android.Content;

[assembly: ExportRenderer(typeof(Mobile3.SelectDocumentPreview.View.SelectDocumentPreviewView), typeof(Mobile3.Droid.Renders.PreviewViewRenderer))]
namespace Mobile3.Droid.Renders
{
    /// <summary>
    /// Previews an imported file: PDFs are rendered page by page, images are decoded, and
    /// document-provider URIs are first copied into a local import folder.
    /// </summary>
    public class PreviewViewRenderer : ViewRenderer
    {
        private static readonly string fileProviderPaperScan = "com.docuware.android.paperscan.fileprovider";

        private PDFPreview pdfLayout;
        private ZoomableListView imageLayout;
        private Android.Views.View loadingLayout;
        private LinearLayout noPreviewLayout;

        /// <summary>
        /// Set once in OnElementChanged and read again after the copy, so the local copy is routed
        /// by the original URI's type.
        /// </summary>
        private string mimeType;
        /// <summary>
        /// Stays null unless the document-URI branch ran; ShowImage and Dispose both check it.
        /// </summary>
        private string folderPath;
        private string fileOutputPath;
        /// <summary>
        /// Set by the PreviewLeft message and reset to false at the start of each DownloadAsync.
        /// </summary>
        private bool interrupt;
        private int version;
        
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            base.OnElementChanged(e);
            // A removed view has nothing to preview.
            if (e.NewElement == null)
                return;
            // Screen size is stored in Common for the page scaling in PreviewListAdapter and kept
            // current by OnOrientationChanged.
            version = (int)Build.VERSION.SdkInt;
            DisplayMetrics metrics = Resources.DisplayMetrics;
            Common.ScreenWidth = metrics.WidthPixels;
            Common.ScreenHeight = metrics.HeightPixels;

            SelectDocumentPreviewView view = e.NewElement as SelectDocumentPreviewView;
            // Inflated without a parent; SetNativeControl then makes it this renderer's native
            // control.
            Android.Views.View layout = LayoutInflater.From(Context).Inflate(Resource.Layout.layout_preview_rendering, null, false);
            loadingLayout = layout.FindViewById<Android.Views.View>(Resource.Id.layout_preview_rendering_loading);
            imageLayout = layout.FindViewById<ZoomableListView>(Resource.Id.layout_preview_rendering_image);
            pdfLayout = layout.FindViewById<PDFPreview>(Resource.Id.layout_preview_rendering_pdf);
            noPreviewLayout = layout.FindViewById<LinearLayout>(Resource.Id.layout_preview_file_not_available);
            
            SetNativeControl(layout);

            // A plain file path parses to a URI whose Path is that same path, which the extension
            // lookup and the legacy PDF view rely on.
            var uri = Android.Net.Uri.Parse(view.DocumentPath);

            TextView title = noPreviewLayout.FindViewById<TextView>(Resource.Id.layout_preview_file_not_available_title);
            TextView text = noPreviewLayout.FindViewById<TextView>(Resource.Id.layout_preview_file_not_available_text);
            title.Text = DroidStrings.preview_not_available;
            // The not-available text shows the file name, or the URI's last path segment if the
            // provider gives no name.
            text.Text = GetFilenameOrNullFromContentResolverWithUri(uri);

            // Content URIs get their MIME type from the resolver; other paths get it from the file
            // extension.
            if (view.DocumentPath.StartsWith("content", StringComparison.CurrentCultureIgnoreCase))
                mimeType = (App.Service as AndroidService).Activity.ContentResolver.GetType(uri);
            else
            {
                // The extension comes back without its dot and is lower-cased before lookup; for
                // example "scan.PDF" gives "PDF", then "pdf", then "application/pdf".
                var fileExt = MimeTypeMap.GetFileExtensionFromUrl(uri.ToString());
                mimeType = MimeTypeMap.Singleton.GetMimeTypeFromExtension(fileExt.ToLower());
            }

            // An unknown type shows the error pane straight away, before any import folder or copy
            // is made.
            if(string.IsNullOrEmpty(mimeType))
                ShowPreviewError();
            else if (version >= (int)BuildVersionCodes.Kitkat && DocumentsContract.IsDocumentUri(this.Context, uri))
            {
                var name = GetFilenameOrNullFromContentResolverWithUri(uri);
                // Only the last path part is kept so the copy stays inside dw_import.
                if (!string.IsNullOrEmpty(name))
                    name = System.IO.Path.GetFileName(name);
                // Dispose later deletes every file in this folder, not only the copy made here.
                folderPath = Environment.ExternalStorageDirectory + "/dw_import";
                File dir = new File(folderPath);
                if (!dir.Exists())
                    dir.Mkdirs();
                // Empty, "." or ".." names get a random UUID instead.
                if (string.IsNullOrEmpty(name) || name == "." || name == "..")
                    fileOutputPath = folderPath+"/"+UUID.RandomUUID();
                else
                    fileOutputPath = folderPath+"/"+name;

                // The copy runs asynchronously; the loading pane stays up until it ends.
                ShowRemoteFile(uri);
            }
            else
            {
                // An exact, case-sensitive match; image types such as image/png are caught by the
                // prefix test below.
                if (mimeType.Equals("application/pdf"))
                {
                    ShowPDF(uri);
                }
                else if (mimeType.StartsWith("image"))
                {
                    ShowImage(uri);
                }
                else
                {
                    ShowPreviewError();
                }
            }
        }

        /// <summary>
        /// The fallback means the result is null only when the provider gives no name and the URI
        /// has no path segments.
        /// </summary>
        protected string GetFilenameOrNullFromContentResolverWithUri(Android.Net.Uri uri)
        {
            var filename = GetFilenameByProjectionOrNull(uri);
            if (filename == null)
            {
                filename = uri.LastPathSegment;
            }
            return filename;
        }

        protected string GetFilenameByProjectionOrNull(Android.Net.Uri uri)
        {
			// Each column is queried in turn and the first cursor with a row ends the search.
			string[] projection = new[] { IOpenableColumns.DisplayName, MediaStore.IMediaColumns.Data, Android.Provider.OpenableColumns.DisplayName };

            foreach (var entry in projection)
            {
                AndroidService service = App.Service as AndroidService;
                // A null cursor is skipped and the next column is tried.
                ICursor cursorWithDisplayName = service.Activity.ContentResolver.Query(uri, new string[] { entry },
                                                    null, null, null);

                if (cursorWithDisplayName != null)
                {
                    // GetColumnIndex gives -1 when the provider lacks the column; the cursor is
                    // still closed and the loop goes on.
                    var columnIndex = cursorWithDisplayName.GetColumnIndex(entry);
                    try
                    {
                        // GetString is evaluated before the finally block closes the cursor, so
                        // the returned value is already read.
                        if (columnIndex >= 0 && cursorWithDisplayName.MoveToFirst())
                            return cursorWithDisplayName.GetString(columnIndex);
                    }
                    finally
                    {
                        cursorWithDisplayName.Close();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The awaiter continuation runs on the context that called this method, so the pane
        /// changes after the copy happen there without making the method async.
        /// </summary>
        public void ShowRemoteFile(Android.Net.Uri uri)
        {
            loadingLayout.Visibility = ViewStates.Visible;
            noPreviewLayout.Visibility = ViewStates.Gone;
            imageLayout.Visibility = ViewStates.Gone;
            pdfLayout.Visibility = ViewStates.Gone;
            var awaiter = DownloadAsync(uri).GetAwaiter();
            awaiter.OnCompleted(() =>
            {
                try
                {
                    // Rethrows any failure from the copy, such as an unreadable URI, and the catch
                    // below turns it into the error pane.
                    awaiter.GetResult();
                    // If the preview page was left during the copy, the partly written file is not
                    // shown or registered for upload.
                    if (!interrupt)
                    {
                        // The local copy becomes the file to upload, and the upload may be
                        // resumed.
                        App.FileInfoWrapperFactory = new PlatformConnectorExtension.FileInfoWrapperFactory(fileOutputPath);
                        App.FileInfoWrapperFactory.IsResumable = true;

                        // The stored type of the original URI decides the viewer, since the copy
                        // may have no extension.
                        if (mimeType.Equals("application/pdf"))
                        {
                            // The legacy PDF view reads uri.Path, so the copy is passed as a file
                            // URI.
                            ShowPDF(Android.Net.Uri.FromFile(new File(fileOutputPath)));
                        }
                        else if (mimeType.StartsWith("image", StringComparison.OrdinalIgnoreCase))
                        {
                            // Parsing the bare path gives a URI whose Path starts with folderPath,
                            // so ShowImage decodes the copy directly instead of through
                            // MediaStore.
                            ShowImage(Android.Net.Uri.Parse(fileOutputPath));
                        }                            
                        else
                            ShowPreviewError();
                    }
                }
                catch
                {
                    ShowPreviewError();
                }
            });
        }
        /// <summary>
        /// Runs only for previews that made a copy; any IO failure is swallowed so disposal still
        /// reaches the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (folderPath != null)
            {
                try
                {
                    File file = new File(folderPath);
                    // A folder is only deleted once it is empty.
                    foreach (var copy in Directory.GetFiles(folderPath))
                        System.IO.File.Delete(copy);
                    file.Delete();
                }
                catch
                {
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Copies the document-provider stream into fileOutputPath in 1024-byte chunks read through
        /// an 8192-byte buffer; for example a 3000-byte file may take reads of 1024, 1024 and 952
        /// bytes before Read returns -1. On interrupt the loop stops, but Flush and the closes
        /// still run and the partial file stays on disk until Dispose.
        /// </summary>
        private async Task DownloadAsync(Android.Net.Uri uri)
        {
            const int BUFFER_SIZE = 1024;
            interrupt = false;
            // The subscription removes itself after the first message; interrupt stops the copy
            // loop at the next chunk. It comes before the delay so a quick leave is not missed.
            MessagingCenter.Subscribe<SelectDocumentPreviewPage>(this, "PreviewLeft", (sender) =>
            {
                interrupt = true;
                MessagingCenter.Unsubscribe<SelectDocumentPreviewPage>(this, "PreviewLeft");
            });
            // Short delay before the copy starts.
            await Task.Delay(500);
            // Opened before the try block, so an open failure propagates straight to the awaiting
            // continuation in ShowRemoteFile.
            System.IO.Stream contentStream = (App.Service as AndroidService).Activity.ContentResolver.OpenInputStream(uri);
            Java.IO.BufferedInputStream input = new Java.IO.BufferedInputStream(contentStream, 8192);
            Java.IO.FileOutputStream output = null;
            // Both streams are closed however the copy ends.
            try
            {
                output = new Java.IO.FileOutputStream(fileOutputPath);

                byte[] data = new byte[BUFFER_SIZE];
                int count;
                // Read returns -1 only at end of stream; a zero-length read keeps looping.
                while ((count = input.Read(data)) != -1)
                {
                    if (interrupt)
                        break;
                    await output.WriteAsync(data, 0, count);
                }
                output.Flush();
            }
            finally
            {
                output?.Close();
                input.Close();
            }
        }

        /// <summary>
        /// Both routes end in one visible pane, either the list from ShowViewer or the legacy view
        /// here.
        /// </summary>
        public void ShowPDF(Android.Net.Uri uri)
        {
            // PdfRenderer, used by the list adapter, needs Lollipop or later; older versions use
            // the PDFPreview view.
            if (version >= (int)BuildVersionCodes.Lollipop)
                ShowViewer(uri);
            else
            {
                pdfLayout.Visibility = ViewStates.Visible;
                loadingLayout.Visibility = ViewStates.Gone;
                noPreviewLayout.Visibility = ViewStates.Gone;
                imageLayout.Visibility = ViewStates.Gone;
                try
                {
                    // The File is built from the URI's path, so this branch expects a file path or
                    // a file URI.
                    pdfLayout.FromFile(new File(uri.Path))
                             .DefaultPage(0)
                             .SwipeVertical(true)
                             .ShowMinimap(false)
                             .Load();
                }
                catch (Exception e)
                {
                    ShowPreviewError();
                }
            }
        }

        /// <summary>
        /// The bitmap is decoded at full size and handed to the list adapter in single-image mode.
        /// </summary>
        public void ShowImage(Android.Net.Uri uri)
        {
            imageLayout.Visibility = ViewStates.Visible;
            pdfLayout.Visibility = ViewStates.Gone;
            loadingLayout.Visibility = ViewStates.Gone;
            noPreviewLayout.Visibility = ViewStates.Gone;
            try
            {
                Bitmap image = null;
                // Files copied into the import folder are decoded directly; other URIs go through
                // MediaStore.
                if(folderPath != null && uri.Path.StartsWith(folderPath, StringComparison.OrdinalIgnoreCase))
                    image = BitmapFactory.DecodeFile(uri.Path);
                else
#pragma warning disable CS0618 // Type or member is obsolete
                    image = MediaStore.Images.Media.GetBitmap(this.Context.ContentResolver, uri);
#pragma warning restore CS0618 // Type or member is obsolete
                // A null bitmap counts as a failure so the error layout is shown.
                if (image == null)
                    throw new Exception();
                // Single-image mode gives the list exactly one row showing this bitmap.
                imageLayout.Adapter = new PreviewListAdapter(this.Context, image);
                // Removed again in OnDetachedFromWindow.
                AndroidService.Instance.orientationChangeHandler += OnOrientationChanged;
            }
            catch
            {
                ShowPreviewError();
            }
        }

        /// <summary>
        /// Unlike ShowImage, a PDF that cannot be opened does not reach ShowPreviewError; the
        /// adapter shows a toast and an empty list instead.
        /// </summary>
        public void ShowViewer(Android.Net.Uri uri)
        {
            imageLayout.Visibility = ViewStates.Visible;
            pdfLayout.Visibility = ViewStates.Gone;
            loadingLayout.Visibility = ViewStates.Gone;
            noPreviewLayout.Visibility = ViewStates.Gone;
            imageLayout.Adapter = new PreviewListAdapter(this.Context, uri);
            AndroidService.Instance.orientationChangeHandler += OnOrientationChanged;
        }

        /// <summary>
        /// The title and file name in this pane were filled in by OnElementChanged, so it can be
        /// shown from any later step.
        /// </summary>
        internal void ShowPreviewError()
        {
            noPreviewLayout.Visibility = ViewStates.Visible;
            imageLayout.Visibility = ViewStates.Gone;
            pdfLayout.Visibility = ViewStates.Gone;
            loadingLayout.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Keeps Common current so pages rendered after a rotation are scaled against the new
        /// width; if reading the metrics fails, the previous values stay.
        /// </summary>
        private void OnOrientationChanged(object sender, OrientationChangeEventArgs e)
        {
            try
            {
                DisplayMetrics metrics = Resources.DisplayMetrics;
                Common.ScreenWidth = metrics.WidthPixels;
                Common.ScreenHeight = metrics.HeightPixels;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes the handler added by ShowImage or ShowViewer so the shared service no longer
        /// calls this renderer.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            AndroidService.Instance.orientationChangeHandler -= OnOrientationChanged;
            base.OnDetachedFromWindow();
        }
    }
}
