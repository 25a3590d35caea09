/*
 * Launcher entry that shows the splash theme and immediately starts MainActivity; NoHistory keeps
 * it off the back stack.
 */
using Android.App;
using Android.OS;

namespace TalveDex.Droid
{
    [Activity(Label = "BL Skaner 2.0", Icon = "@drawable/logo_original", Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            StartActivity(typeof(MainActivity));
        }
    }
}
