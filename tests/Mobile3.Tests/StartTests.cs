/*
 * Checks the launch: Phone.Start must show the login page with the manifest's version and a
 * MainActivity, write the AppCenter start line to standard error, and install a certificate
 * callback that refuses errors and records them.
 */
using System.Linq;
using Mobile3;
using Xunit;

namespace Mobile3.Tests
{
    public class StartTests : PhoneTest
    {
        [Fact]
        public void TheLauncherOpensTheLoginPageWithTheManifestsVersionAndStartsTelemetry()
        {
            var telemetry = new System.IO.StringWriter();
            var standardError = System.Console.Error;
            // Standard error is captured only around Start and restored in finally, so a failed
            // start cannot leave the console redirected for later tests.
            System.Console.SetError(telemetry);
            try
            {
                Phone.Start();
            }
            finally
            {
                System.Console.SetError(standardError);
            }

            Assert.True(Phone.WaitFor(() => Phone.Page is LoginPage));
            Assert.Equal("V3.0.0", Phone.OnMain(() => ((Xamarin.Forms.Button)Phone.Find("versionButton")).Text));
            Assert.IsType<Mobile3.Droid.MainActivity>(Phone.Activity);
            Assert.Contains("AppCenter.Start: Analytics, Crashes, Push", telemetry.ToString());
            // The start's certificate check refuses a server certificate with errors.
            Assert.False(System.Net.ServicePointManager.ServerCertificateValidationCallback(null, null, null, System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch));
            // Checked right after the refused call, which the test expects to set this flag; the
            // next call passes no errors and must be accepted.
            Assert.True(Mobile3.EditConnection.View.EditConnectionPage.CertificateErrorFound);
            Assert.True(System.Net.ServicePointManager.ServerCertificateValidationCallback(null, null, null, System.Net.Security.SslPolicyErrors.None));
        }
    }
}
