/*
 * Launcher activity that opens MainActivity at once and passes on any extras from the intent that
 * started it; NoHistory keeps it out of the back stack.
 */
using Android.App;
using Android.Content;
using Android.OS;


namespace Invite.Droid
{
    [Activity(Label = "I-invite", Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Intent i = new Intent(Application.Context, typeof(MainActivity));
            if (Intent.Extras != null)
            {
                i.PutExtras(Intent.Extras);
            }
            // SingleTop reuses MainActivity if it is already at the top of its task, instead of
            // creating another one.
            i.SetFlags(ActivityFlags.SingleTop);
            StartActivity(i);
        }

        protected override void OnResume()
        {
            base.OnResume();
        }
    }
}
