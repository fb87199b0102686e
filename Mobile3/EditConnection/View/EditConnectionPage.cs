using Xamarin.Forms;

namespace Mobile3.EditConnection.View
{
    public class EditConnectionPage : ContentPage
    {
        /// <summary>
        /// Set by the platform's certificate check: true when the last server certificate had errors.
        /// </summary>
        public static bool CertificateErrorFound { get; set; }
    }
}
