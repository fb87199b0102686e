using Android.App;

namespace Mobile3.Droid.Localization
{
    /// <summary>
    /// The Android head's own texts, from its string resources.
    /// </summary>
    public static class DroidStrings
    {
        public static string click_back_again => Application.Context.GetString(Resource.String.click_back_again);
        public static string file_permission_missing => Application.Context.GetString(Resource.String.file_permission_missing);
        public static string preview_not_available => Application.Context.GetString(Resource.String.preview_not_available);
    }
}
