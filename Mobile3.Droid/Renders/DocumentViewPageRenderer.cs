/*
 * Android renderer for a document carousel page that inflates a toolbar of previous, next, share
 * and clip buttons and lays it over the whole page. Button clicks are passed to the
 * DocumentViewPage unless AndroidService has raised its close signal, which sets isClosing.
 * updateButtonsState clears that flag and syncs each button's icon, its enabled state and the
 * toolbar's visibility. Share asks for storage permission, streams the document into the public
 * Downloads folder while a download dialog is shown, then offers the file to other apps through a
 * send intent. The renderer passes itself to that dialog and, as its click listener, cancels the
 * shared tokenSource that the download reads.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Mobile3.Droid.Renders;
using Mobile3.Viewer.View;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using ImageButton = Android.Widget.ImageButton;
using Java.IO;
using Android.OS;
using System.Threading;
using RalviVik.Services.Http;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Mobile3.Droid.Services;
using Mobile3.Droid.Views;
using Mobile3.Viewer.Model;
using Mobile3.ErrorHandling;
using static Android.Content.PM.PackageManager;
using Android;
using Android.Support.V4.Content;
using Android.App;
using Microsoft.AppCenter.Analytics;
using Mobile3.Droid.Util;
using Mobile3.Droid.Localization;
using Mobile3.Generic.Model;

[assembly: ExportRenderer(typeof(DocumentViewPage), typeof(DocumentViewPageRenderer))]
namespace Mobile3.Droid.Renders
{
    public class DocumentViewPageRenderer : CarouselPageRenderer, IToolbarDocument, IDialogInterfaceOnClickListener
	{
		AView view;

		ImageButton buttonPrev, buttonNext, buttonShare, buttonClip;

        DownloadDialogFragment downloadDialog;

        CancellationTokenSource tokenSource;

        DocumentViewPage page;

        /// <summary>
        /// Set by OnClosePage when the close signal fires; all four click handlers ignore clicks
        /// while it is true, until updateButtonsState or a new element resets it.
        /// </summary>
        bool isClosing;

        protected override void OnElementChanged(ElementChangedEventArgs<CarouselPage> e)
		{
			base.OnElementChanged(e);

            isClosing = false;
            page = Element as DocumentViewPage;
            page.NativeToolbarDocument = this;
            // The toolbar is inflated without attaching to this view, so it is added by AddView at
            // the end and sized by hand in OnLayout.
            view = ((Activity)Context).LayoutInflater.Inflate(Resource.Layout.toolbar_view, this, false);

            // Unsubscribed in OnDetachedFromWindow.
            AndroidService.Instance.closePageHandler += OnClosePage;

			buttonPrev = view.FindViewById<ImageButton>(Resource.Id.button_prev);
			buttonNext = view.FindViewById<ImageButton>(Resource.Id.button_next);
			buttonShare = view.FindViewById<ImageButton>(Resource.Id.button_share);
			buttonClip = view.FindViewById<ImageButton>(Resource.Id.button_clip);

			buttonPrev.Click += delegate (object sender, EventArgs args) {
                if (!isClosing)
                    page.OnPrevButtonClicked();
			};
			buttonNext.Click += delegate (object sender, EventArgs args) {
                if (!isClosing)
                    page.OnNextButtonClicked();
			};
			buttonShare.Click += delegate (object sender, EventArgs args) {
                if (isClosing)
                    return;
                Analytics.TrackEvent("Viewer - Share", null);
                downloadDialog = new DownloadDialogFragment(this);
				try {
                    // Must exist before DownloadDocumentAsync starts, because that method reads
                    // tokenSource.Token and OnClick cancels through this same field.
                    tokenSource = new CancellationTokenSource();
                    downloadDialog.Show(AndroidService.Instance.Activity.FragmentManager, "DownloadDialog");

                    var task = DownloadDocumentAsync(page.Document.Id, page.Document.TargetId);
                    // The continuation runs once the download task finishes. GetResult rethrows
                    // any exception from the task, including PermissionException, so the inner
                    // catch handles it, and the finally dismisses the dialog on every outcome.
                    task.GetAwaiter().OnCompleted(
                        () =>
                        {

                            try
                            {
                                var file = task.GetAwaiter().GetResult();

                                // Null means the download was cancelled or the copy failed, so
                                // nothing is shared.
                                if (file != null)
                                {
                                    // The authority is the package name plus ".FileProvider" and
                                    // must match a FileProvider declared for the app, or
                                    // GetUriForFile throws.
                                    Android.Net.Uri path = FileProvider.GetUriForFile(Context, AndroidService.Instance.Activity.PackageName + ".FileProvider", file);

                                    var shareIntent = new Intent();
                                    shareIntent.SetAction(Intent.ActionSend);
                                    // Lets the receiving app read the content URI without holding
                                    // storage permission itself.
                                    shareIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
                                    shareIntent.SetType("*/*");
                                    shareIntent.PutExtra(Intent.ExtraStream, path);
                                    AndroidService.Instance.Activity.StartActivity(shareIntent);
                                }
                            }
                            catch (Exception ex)
                            {
                                if (ex is PermissionException)
                                {
                                    AndroidService.Instance.ShowPermissionMissingDialog(DroidStrings.file_permission_missing);
                                }
                                else
                                {
                                    ExceptionHelper.Handle(ex);
                                }

                            }
                            finally
                            {
                                downloadDialog.Dismiss();
                            }
                        });

                }
				catch (Exception ex)
                {
                    // Catches failures raised before the task completes, such as showing the
                    // dialog or starting the download.
                    ExceptionHelper.Handle(ex);
                }
			};
			buttonClip.Click += delegate (object sender, EventArgs args) {
                if (!isClosing)
                    page.OnClipButtonClicked();
            };

			AddView(view);
		}

        void OnClosePage()
        {
            isClosing = true;
        }

        protected override void OnDetachedFromWindow() {
            AndroidService.Instance.closePageHandler -= OnClosePage;
            base.OnDetachedFromWindow();
        }


        /// <summary>
        /// Returns the saved file in Downloads, or null when cancelled or when the copy fails. It
        /// throws PermissionException when write permission is refused.
        /// </summary>
        async Task<Java.IO.File> DownloadDocumentAsync(int documentId, string targetId)
        {
            if (await PermissionHelper.RequestPermissionAsync(Context as Activity, Manifest.Permission.WriteExternalStorage))
            {
                CancellationToken ct = tokenSource.Token;

                var resultWeb = await App.WebManager.GetFileDownloadStreamForDocumentAsync(App.CurrentAccount, documentId, targetId, ct);
                // Fallback name, used when there is no Content-Disposition header or its name is
                // unusable.
                string fileName = "dw_mobile3_file.zip";

                //Get file name
                if (resultWeb.ContentHeaders.Contains("Content-Disposition"))
                {
                    // Only the first Content-Disposition value is read; MoveNext positions the
                    // enumerator on it.
                    var enumerator = resultWeb.ContentHeaders.GetValues("Content-Disposition").GetEnumerator();
                    enumerator.Reset();
                    enumerator.MoveNext();
                    var result = enumerator.Current;
                    int pos = result.IndexOf("filename=");
                    if (pos >= 0)
                    {
                        //Content-Disposition: attachment; filename=Ed_fm-3_03.2019.pdf; size=10 => Ed_fm-3_03.2019.pdf
                        fileName = result.Substring(pos + 9).Split(';')[0].Replace("\"", "");
                    }
                    else
                    {
                        // Reached only when plain "filename=" is absent. "filename*=" does not
                        // contain that text because of the asterisk. The 17 skips the marker, and
                        // the rest of the value is URL-decoded, so filename*=UTF-8''a%20b.pdf
                        // gives "a b.pdf".
                        pos = result.IndexOf("filename*=UTF-8''");
                        if (pos >= 0)
                            fileName = WebUtility.UrlDecode(result.Substring(pos + 17));
                    }

                    // GetFileName drops any directory part, so the path stays inside Downloads. A
                    // blank name, "." or ".." falls back to the default.
                    fileName = System.IO.Path.GetFileName(fileName);
                    if (string.IsNullOrWhiteSpace(fileName) || fileName == "." || fileName == "..")
                        fileName = "dw_mobile3_file.zip";
                }

                //Get targeted dir
                string downloadsPath = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).ToString();
                // A file with the same name is deleted first, so a new download replaces it.
                string path = System.IO.Path.Combine(downloadsPath, fileName);

                //Delete old file
                if (System.IO.File.Exists(path))
                    System.IO.File.Delete(path);

                //Create new file
                if (ct.IsCancellationRequested)
                {
                    // A cancel that arrived during the header step stops the download here. No
                    // file is created, and the response content is still disposed.
                    tokenSource = null;
                    resultWeb.Content.Dispose();
                    return null;
                }
                try
                {
                    using (var file = System.IO.File.Create(path))
                    {            
                        // A cancel raised during the copy throws OperationCanceledException. That
                        // exception is not reported, and the partly written file is deleted.
                        await resultWeb.Content.CopyToAsync(file, 4096, ct);
                    }
                    return new Java.IO.File(path);
                }
                catch (Exception e)
                {
                    // The partial file is always removed. Only an exception whose exact type is
                    // OperationCanceledException goes unreported; derived types are passed to
                    // ExceptionHelper.
                    System.IO.File.Delete(path);
                    if (e.GetType() != typeof(OperationCanceledException))
                        ExceptionHelper.Handle(e);
                    return null;
                }
                finally
                {
                    // Clearing the field makes a later OnClick do nothing, and the response stream
                    // is disposed on every path through the try.
                    tokenSource = null;
                    resultWeb.Content.Dispose();
                }
            }
            else
            {
                // Caught by the continuation in the share handler, which shows the
                // missing-permission dialog.
                throw new PermissionException("");
            }

        }


		/// <summary>The layout of the view page needs to be explicitly updated.</summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			base.OnLayout(changed, l, t, r, b);
			// The toolbar is measured to exactly this view's size, e.g. r=1080 and l=0 give 1080,
			// and is laid out from its own origin so it covers the full page.
			var width = AView.MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
			var height = AView.MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);
			view.Measure(width, height);
			view.Layout(0, 0, r - l, b - t);
		}

		public void updateButtonsState(bool stampChanged = false)
		{
            // It is strange that buttons can be clicked during the change of tab, but the activated buttons during the change of tab are not removed
            isClosing = false;
            // Element can be null when no page is attached, and then the buttons are left
            // unchanged.
            if (Element != null)
			{
				var page = Element as DocumentViewPage;

                // Previous
				if (page.IsPrevButtonEnabled())
					buttonPrev.SetImageResource(Resource.Drawable.ic_arrow_back_pagination);
				else
					buttonPrev.SetImageResource(Resource.Drawable.ic_arrow_back_pagination_inactive);
				// The icon and Enabled follow the same page predicate, so an inactive icon always
				// goes with a disabled button.
				buttonPrev.Enabled = page.IsPrevButtonEnabled();

                // Next
				if (page.IsNextButtonEnabled())
					buttonNext.SetImageResource(Resource.Drawable.ic_arrow_fwd_pagination);
				else
					buttonNext.SetImageResource(Resource.Drawable.ic_arrow_fwd_pagination_inactive);
				buttonNext.Enabled = page.IsNextButtonEnabled();

                // Share
				if (page.IsShareButtonEnabled())
					buttonShare.SetImageResource(Resource.Drawable.ic_send);
				else
                    buttonShare.SetImageResource(Resource.Drawable.ic_send_inactive);
				buttonShare.Enabled = page.IsShareButtonEnabled();

                // Clip
                if (page.IsClipButtonEnabled())
					buttonClip.SetImageResource(Resource.Drawable.ic_clip);
				else
					buttonClip.SetImageResource(Resource.Drawable.ic_clip_inactive);
                buttonClip.Enabled = page.IsClipButtonEnabled();

                // Hide toolbar if there are no buttons active
                if (!page.IsPrevButtonEnabled() && !page.IsNextButtonEnabled() && !page.IsShareButtonEnabled() && !page.IsClipButtonEnabled())
					view.Visibility = ViewStates.Gone;
				else
					view.Visibility = ViewStates.Visible;
			}
		}

		#region IDialogInterfaceOnClickListener implementation

		public void OnClick(IDialogInterface dialog, int which)
		{
			// Any dialog button cancels the running download. It does nothing when no download is
			// in progress, because the field is null then.
			if (tokenSource != null)
				tokenSource.Cancel();
		}

		#endregion
	}
}
