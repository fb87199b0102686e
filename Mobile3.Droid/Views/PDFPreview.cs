/*
 * Reads a PDF file's page count with Android's PdfRenderer and picks the page to start on. The
 * settings are chained through builder methods that return the view itself. Load must come after
 * FromFile, since it opens the file given there.
 */
using Android.Content;
using Android.Graphics.Pdf;
using Android.OS;
using Android.Util;
using Android.Widget;
using File = Java.IO.File;

namespace Mobile3.Droid.Views
{
    /// <summary>
    /// The PDF view of Android versions without the list preview: it shows a PDF file from a page
    /// on, set up fluently and then loaded.
    /// </summary>
    public class PDFPreview : LinearLayout
    {
        File file;
        int defaultPage;

        public PDFPreview(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int PageCount { get; private set; }
        public int CurrentPage { get; private set; }
        public bool IsSwipeVertical { get; private set; }
        public bool IsMinimapShown { get; private set; }

        public PDFPreview FromFile(File file)
        {
            this.file = file;
            return this;
        }

        public PDFPreview DefaultPage(int page)
        {
            defaultPage = page;
            return this;
        }

        public PDFPreview SwipeVertical(bool vertical)
        {
            IsSwipeVertical = vertical;
            return this;
        }

        public PDFPreview ShowMinimap(bool show)
        {
            IsMinimapShown = show;
            return this;
        }

        public void Load()
        {
            var renderer = new PdfRenderer(ParcelFileDescriptor.Open(file, ParcelFileMode.ReadOnly));
            PageCount = renderer.PageCount;
            // Clamps the start page to the last page: page 7 of a 5-page file gives 4, and a file
            // with no pages gives -1.
            CurrentPage = System.Math.Min(defaultPage, PageCount - 1);
            // Only the page count is needed, so the renderer is closed before Load returns.
            renderer.Close();
        }
    }
}
