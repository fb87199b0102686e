using Android.App;
using Android.Content;
using Android.OS;

namespace Mobile3.Droid.Views
{
    /// <summary>
    /// Shown while a document downloads for sharing; its button cancels the download through the
    /// listener.
    /// </summary>
    public class DownloadDialogFragment : DialogFragment
    {
        readonly IDialogInterfaceOnClickListener listener;

        public DownloadDialogFragment(IDialogInterfaceOnClickListener listener)
        {
            this.listener = listener;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new AlertDialog.Builder(Activity)
                .SetMessage("Downloading the document…")
                .SetNegativeButton(Android.Resource.String.Cancel, listener)
                .Create();
        }
    }
}
