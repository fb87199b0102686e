/*
 * Launcher activity that shows the splash theme and immediately starts MainActivity; NoHistory
 * drops it from the back stack.
 */
using Android.App;
using Android.OS;

namespace Mobile3.Droid
{
    [Activity(Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            StartActivity(typeof(MainActivity));
        }
    }
}
