using Xamarin.Forms;

namespace Mobile3.SelectDocumentPreview.View
{
    /// <summary>
    /// Previews the file to upload; the platform renderer draws it from DocumentPath (a path or a
    /// content URI).
    /// </summary>
    public class SelectDocumentPreviewView : Xamarin.Forms.View
    {
        public string DocumentPath { get; set; }
    }
}
