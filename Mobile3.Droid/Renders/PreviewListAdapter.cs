/*
 * A list adapter that shows preview pages, either from one bitmap or from each page of a PDF
 * opened through the content resolver and drawn with PdfRenderer. In PDF mode, rows are recycled
 * through a holder stored in the view tag. Each page is rendered on the calling thread to a
 * full-size bitmap and scaled down when it is wider than the screen. The renderer is closed when
 * the adapter is disposed. Rows use their position as id and cannot be selected.
 */
using System;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Pdf;
using Android.Net;
using Android.Views;
using Android.Widget;
using Mobile3.Droid.Services;
using Mobile3.Droid.Util;
using Mobile3.Droid.Views;
using Java.Lang;
using Math = System.Math;
using Mobile3.Viewer.Model;

namespace Mobile3.Droid.Renders
{
    /// <summary>
    /// Holds either a bitmap or a PDF renderer. A non-null bitmap selects single-image mode in
    /// GetView.
    /// </summary>
    public class PreviewListAdapter : BaseAdapter
    {

        Context context;
        Bitmap bitmap;
        /// <summary>
        /// The page count: 1 in bitmap mode, or 0 when the PDF could not be opened.
        /// </summary>
        int count;
        PdfRenderer pdfRenderer;

        public PreviewListAdapter(Context context, Android.Net.Uri uri)
        {
            this.context = context;
            Android.OS.ParcelFileDescriptor parcelFileDescriptor = null;
            try
            {
                // Any failure, such as a file that is not a valid PDF, leaves an empty list, closes
                // the file and shows the error text in a toast.
                parcelFileDescriptor =
                    AndroidService.Instance.Activity.ContentResolver.OpenFileDescriptor(uri, "r");
                this.pdfRenderer = new PdfRenderer(parcelFileDescriptor);
                this.bitmap = null;
                count = pdfRenderer.PageCount;
            }
            catch (System.Exception e)
            {
                count = 0;
                // The descriptor is closed only on failure, and is null when OpenFileDescriptor
                // itself threw.
                parcelFileDescriptor?.Close();
                Toast.MakeText(context, e.Message, ToastLength.Short).Show();
            }
        }

        public PreviewListAdapter(Context context, Bitmap bitmap)
        {
            this.context = context;
            this.bitmap = bitmap;
            this.pdfRenderer = null;
            count = 1;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            if (bitmap != null)
            {
                // Bitmap mode inflates a fresh view on every call. The ratio is height over width,
                // so an 800x1200 bitmap gives 1.5.
                Android.Views.View view = LayoutInflater.From(this.context).Inflate(Resource.Layout.layout_preview_pdf_adapter, parent, false);
                PageImageView img = view.FindViewById<PageImageView>(Resource.Id.layout_pdf_adapter_image);
                float ratio = (float)bitmap.Height / bitmap.Width;
                img.Load(bitmap, ratio);
                return view;
            }

            // Reuses DocumentListAdapter's holder type, read from the recycled view's tag.
            DocumentListAdapter.ViewHolder holder = null;
            if (convertView != null)
            {
                holder = convertView.Tag as DocumentListAdapter.ViewHolder;
            }

            if (holder == null)
            {
                holder = new DocumentListAdapter.ViewHolder();
                convertView = LayoutInflater.From(this.context).Inflate(Resource.Layout.layout_preview_pdf_adapter, parent, false);
                holder.Image = convertView.FindViewById<PageImageView>(Resource.Id.layout_pdf_adapter_image);
                convertView.Tag = holder;
            }
            else
            {
                // Skips rendering when the recycled view already shows this position at Preview
                // resolution.
                if (holder.Image.Index == position && holder.Image.Resolution == ImageResolution.Preview)
                    return convertView;
            }

            holder.Image.Index = position;
            holder.CancellationTokenSource = new CancellationTokenSource();
            holder.Image.Resolution = ImageResolution.Placeholder;

            // PdfRenderer allows only one open page at a time, so the page is closed before
            // returning.
            PdfRenderer.Page page = pdfRenderer.OpenPage(position);

            float imageRatio = (float)page.Height / page.Width;

            // Shows a placeholder with the page ratio first, so the view is sized before the
            // render finishes.
            holder.Image.Load(null, imageRatio);

            // Renders at the page's own size. For example, a 595x842 page gives a ratio of about
            // 1.415.
            Bitmap pageBitmap = Bitmap.CreateBitmap(page.Width, page.Height, Bitmap.Config.Argb8888);
            // Null clip and transform draw the whole page across the bitmap.
            page.Render(pageBitmap, null, null, PdfRenderMode.ForDisplay);

            // Only pages wider than the screen are scaled, with size[0] as width and size[1] as
            // height.
            if (page.Width > Common.ScreenWidth)
            {
                int[] size = Common.GetMaxScaledSizeForScreen(imageRatio, holder.Image.ScreenArea);
                pageBitmap = Bitmap.CreateScaledBitmap(pageBitmap, size[0], size[1], true);
            }

            page.Close();

            // Finds the same image view the holder references and loads the rendered page into it.
            convertView.FindViewById<PageImageView>(Resource.Id.layout_pdf_adapter_image).Load(pageBitmap, imageRatio);

            return convertView;
        }

        protected override void Dispose(bool disposing)
        {
            // Only PDF mode has a renderer to close.
            if (pdfRenderer != null)
                pdfRenderer.Close();
            base.Dispose(disposing);
        }

        public override bool HasStableIds
        {
            get
            {
                return true;
            }
        }

        public override int Count
        {
            get
            {
                return count;
            }
        }

        public override bool IsEnabled(int position)
        {
            // Every row is disabled, so taps do not select items.
            return false;
        }

    }
}
