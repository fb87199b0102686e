/*
 * Supplies the Android native view for the carousel document page by laying an inflated toolbar
 * over it and passing taps on the previous, next, share and clip buttons to the page. The share
 * button starts a download: it shows a progress dialog, asks for storage write permission, streams
 * the document into the public Downloads folder under the name from the server, then offers the
 * file to other apps through a send intent and the app's FileProvider. A closing flag, set by the
 * service's close event, turns taps into no-ops until updateButtonsState clears it. The
 * cancellation source is shared by the share handler, the dialog click and the download.
 */
using System;
using System.IO;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using RalviVik.Services.Http;
using Java.IO;
using Mobile3.BpwViewer.View;
using Mobile3.Droid.Localization;
using Mobile3.Droid.Services;
using Mobile3.Droid.Util;
using Mobile3.Droid.Views;
using Mobile3.ErrorHandling;
using Mobile3.Generic.Model;
using Mobile3.Viewer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Path = System.IO.Path;
using File = Java.IO.File;
using ImageButton = Android.Widget.ImageButton;
using Environment = Android.OS.Environment;

[assembly: ExportRenderer(typeof(Mobile3.BpwViewer.View.BpwDocumentViewPage), typeof(Mobile3.Droid.Renders.BpwDocumentViewPageRenderer))]
namespace Mobile3.Droid.Renders
{
	/// <summary>
	/// Serves as the page's native toolbar through IToolbarDocument and as a dialog click listener
	/// whose click cancels the running download.
	/// </summary>
	public class BpwDocumentViewPageRenderer : CarouselPageRenderer, IToolbarDocument, IDialogInterfaceOnClickListener
	{
		Android.Views.View view;
		ImageButton buttonPrev, buttonNext, buttonShare, buttonClip;
		private DownloadDialogFragment downloadDialog;
		private CancellationTokenSource tokenSource;
		private BpwDocumentViewPage page;
		/// <summary>
		/// Set when the service reports the page is closing, and cleared again on element change
		/// and on every button state refresh.
		/// </summary>
		private bool isClosing;

		protected override void OnElementChanged(ElementChangedEventArgs<CarouselPage> e)
		{
			base.OnElementChanged(e);
			isClosing = false;

			page = Element as BpwDocumentViewPage;
			page.NativeToolbarDocument = this;

			Activity activity = Context as Activity;
			view = activity.LayoutInflater.Inflate(Resource.Layout.layout_toolbar_carousel_page, this, false);

			// Removed again in OnDetachedFromWindow; otherwise the singleton service's event would
			// keep referencing this renderer.
			AndroidService.Instance.closePageHandler += OnClosePage;

			buttonPrev = view.FindViewById<ImageButton>(Resource.Id.imageButtonPrev);
			buttonNext = view.FindViewById<ImageButton>(Resource.Id.imageButtonNext);
			buttonShare = view.FindViewById<ImageButton>(Resource.Id.imageButtonShare);
			buttonClip = view.FindViewById<ImageButton>(Resource.Id.imageButtonDocuments);

			buttonPrev.Click += (sender, args) =>
			{
				if(!isClosing)
					page.OnPrevButtonClicked();
			};
			buttonNext.Click += (sender, args) =>
			{
				if (!isClosing)
					page.OnNextButtonClicked();
			};
			buttonShare.Click += (sender, args) =>
			{
				if (isClosing)
					return;

				// A new dialog and cancellation source are made for each tap. The source must
				// exist before DownloadDocumentAsync runs, because that method reads its token.
				downloadDialog = new DownloadDialogFragment(this);
				try
				{
					tokenSource = new CancellationTokenSource();
					downloadDialog.Show(AndroidService.Instance.Activity.FragmentManager, "DownloadDialog");
					// OnCompleted keeps the handler synchronous. GetResult in the continuation
					// rethrows any exception from the download, so a PermissionException for
					// denied storage access reaches the catch below.
					var awaiter = DownloadDocumentAsync(page.Document.Id, page.Document.TargetId).GetAwaiter();
					awaiter.OnCompleted(() =>
					{
						try
						{
							File file = awaiter.GetResult();
							// Null means the copy was cancelled or failed and has already been
							// handled, so nothing is shared.
							if (file != null)
							{
								// The authority is the package name plus ".FileProvider". It has
								// to match the provider declared for the app, or GetUriForFile
								// throws.
								Android.Net.Uri fileURI = FileProvider.GetUriForFile(Context, AndroidService.Instance.Activity.PackageName + ".FileProvider", file);
								Intent intent = new Intent();
								intent.SetAction(Intent.ActionSend);
								intent.AddFlags(ActivityFlags.GrantReadUriPermission);
								intent.SetType("*/*");
								intent.PutExtra(Intent.ExtraStream, fileURI);
								AndroidService.Instance.Activity.StartActivity(intent);
							}
						}
						catch (Exception exce)
						{
							if(exce is PermissionException)
								AndroidService.Instance.ShowPermissionMissingDialog(DroidStrings.file_permission_missing);
							else
								ExceptionHelper.Handle(exce);
						}
						finally 
						{
							// Runs after success, failure or cancellation, so the progress dialog
							// closes however the download ends.
							downloadDialog.Dismiss();
						}
						
					});
				}
				catch (Exception exce)
				{
					// Handles failures that happen while showing the dialog or starting the
					// download, before the continuation is attached.
					ExceptionHelper.Handle(exce);
				}
			};
			buttonClip.Click += (sender, args) =>
			{
				if (!isClosing)
					page.OnClipButtonClicked();
			};

			AddView(view);
		}

		private void OnClosePage()
		{
			isClosing = true;
		}

		protected override void OnDetachedFromWindow()
		{
			AndroidService.Instance.closePageHandler -= OnClosePage;
			base.OnDetachedFromWindow();
		}

		/// <summary>
		/// Returns the saved file, or null on cancellation or a failed copy. Throws
		/// PermissionException when storage write permission is denied.
		/// </summary>
		private async Task<File> DownloadDocumentAsync(int documentId, string targetId)
		{
			if (await PermissionHelper.RequestPermissionAsync(Context as Activity, Android.Manifest.Permission.WriteExternalStorage))
			{
				var ct = tokenSource.Token;
				DeserializedHttpResponse<Stream> downloadResponse = await App.WebManager.GetFileDownloadStreamForDocumentAsync(App.CurrentAccount, documentId, targetId, ct);
				string filename = "dw_mobile3_file.zip";
				if (downloadResponse.ContentHeaders.Contains("Content-Disposition"))
				{
					var enumerator = downloadResponse.ContentHeaders.GetValues("Content-Disposition").GetEnumerator();
					enumerator.Reset();
					enumerator.MoveNext();
					string content = enumerator.Current;
					// Only the first header value is read; the name is what follows
					// "filename=" up to the next parameter, with quotes removed.
					int filenameLocation = content.IndexOf("filename=");
					if (filenameLocation >= 0)
					{
						// For example, `attachment; filename="report.pdf"` gives `"report.pdf"`
						// after the split and report.pdf once the quotes are removed. GetFileName
						// drops any directory part, so "../x.zip" becomes x.zip and stays inside
						// Downloads.
						filename = Path.GetFileName(content.Substring(filenameLocation + 9).Split(';')[0].Replace("\"", ""));
					}
				}
				// Catches names that come out empty, such as from `filename=""`, and names that
				// would point at a directory.
				if (string.IsNullOrWhiteSpace(filename) || filename == "." || filename == "..")
					filename = "dw_mobile3_file.zip";

				var downloadsDir = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads).ToString();
				var path = Path.Combine(downloadsDir, filename);

				if (System.IO.File.Exists(path))
					System.IO.File.Delete(path);

				// A cancel requested while the response was awaited is caught here, before any
				// file is created.
				if (ct.IsCancellationRequested)
				{
					tokenSource = null;
					downloadResponse.Content.Dispose();
					return null;
				}
				try
				{
					using (Stream file = System.IO.File.Create(path))
						await downloadResponse.Content.CopyToAsync(file, 4096, ct);
					return new File(path);
				}
				catch (Exception e)
				{
					// A cancelled or failed copy leaves no partial file behind.
					System.IO.File.Delete(path);
					// This compares exact types, so only a plain OperationCanceledException is
					// kept quiet and derived cancellation types go to the handler.
					if(e.GetType() != typeof(OperationCanceledException))
						ExceptionHelper.Handle(e);
					return null;
				}
				finally 
				{
					// Clearing the source turns a later dialog click into a no-op.
					tokenSource = null;
					downloadResponse.Content.Dispose();
				}
			}
			else
			{
				// Caught by the share handler's continuation, which shows the permission-missing
				// dialog.
				throw new PermissionException("");
			}
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			base.OnLayout(changed, l, t, r, b);
			// The toolbar overlay fills the renderer's own bounds. For example, l=20 and r=1100
			// give an exact width of 1080, laid out from 0.
			int measuredWidth = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
			int measuredHeight = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);
			view.Measure(measuredWidth, measuredHeight);
			view.Layout(0, 0, r - l, b - t);
		}

		/// <summary>
		/// Sets each button's icon and enabled state from the page's matching query, using the grey
		/// icon when the button is disabled. It also clears isClosing so a page shown again accepts
		/// taps.
		/// </summary>
		public void updateButtonsState(bool stampChanged = false)
		{
			isClosing = false;

			if (Element != null)
			{
				BpwDocumentViewPage page = Element as BpwDocumentViewPage;

				if (page.IsPrevButtonEnabled())
					buttonPrev.SetImageResource(Resource.Drawable.Left);
				else
					buttonPrev.SetImageResource(Resource.Drawable.Left_Grey_Tuned);
				buttonPrev.Enabled = page.IsPrevButtonEnabled();

				if (page.IsNextButtonEnabled())
					buttonNext.SetImageResource(Resource.Drawable.Right);
				else
					buttonNext.SetImageResource(Resource.Drawable.Right_Grey_Tuned);
				buttonNext.Enabled = page.IsNextButtonEnabled();

				if (page.IsShareButtonEnabled())
					buttonShare.SetImageResource(Resource.Drawable.Share);
				else
					buttonShare.SetImageResource(Resource.Drawable.Share_Grey_Tuned);
				buttonShare.Enabled = page.IsShareButtonEnabled();

				if (page.IsClipButtonEnabled())
					buttonClip.SetImageResource(Resource.Drawable.Clip);
				else
					buttonClip.SetImageResource(Resource.Drawable.Clip_Grey_Tuned);
				buttonClip.Enabled = page.IsClipButtonEnabled();

				// Up navigation in the action bar follows the next button's state.
				AndroidService.Instance.Activity.ActionBar.SetDisplayHomeAsUpEnabled(page.IsNextButtonEnabled());
			}
		}

		/// <summary>
		/// Any dialog button cancels the running download. After a download ends, tokenSource is
		/// null and the click does nothing.
		/// </summary>
		public void OnClick(IDialogInterface dialog, int which)
		{
			if(tokenSource != null)
				tokenSource.Cancel();
		}
	}
}
