using Android.App;
using Android.Content;
using Mobile3.ScanConnection.Model;
using Mobile3.Upload.Model;

namespace Mobile3.Droid.Services
{
    /// <summary>
    /// The app's Android platform service: the current activity and the page and orientation events
    /// that the renderers listen to.
    /// </summary>
    public class AndroidService : IDocumentSelector
    {
        public static AndroidService Instance { get; } = new AndroidService();

        public Activity Activity { get; set; }

        public bool UploadCanceled { get; set; }

        public event ClosePageEventHandler closePageHandler;

        public event OrientationChangeEventHandler orientationChangeHandler;

        public void OnClosePage()
        {
            closePageHandler?.Invoke();
        }

        public void OnConfigurationChange(int screenWidthDp, int screenHeightDp)
        {
            orientationChangeHandler?.Invoke(this, new OrientationChangeEventArgs(screenWidthDp, screenHeightDp));
        }

        /// <summary>
        /// Asks Android for a document; MainActivity.OnActivityResult gets the answer.
        /// </summary>
        public void SelectDocument()
        {
            var intent = new Intent(Intent.ActionGetContent);
            intent.SetType("*/*");
            intent.AddCategory(Intent.CategoryOpenable);
            Activity.StartActivityForResult(intent, MainActivity.Add_Document_Request);
        }

        public void ShowPermissionMissingDialog(string message)
        {
            new AlertDialog.Builder(Activity)
                .SetMessage(message)
                .SetPositiveButton(Android.Resource.String.Ok, (sender, e) => { })
                .Show();
        }
    }
}
