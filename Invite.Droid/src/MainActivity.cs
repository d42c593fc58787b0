using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Plugin.PushNotification;

namespace Invite.Droid
{
    /// <summary>
    /// The app's Android start: SplashActivity starts it with the launch extras, which reach App as its data
    /// dictionary (a notification tapped while the app was closed carries its payload there).
    /// </summary>
    [Activity(Label = "I-invite", Theme = "@style/MainTheme", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The permission prompt (Plugin.Permissions, also used by the Geolocator) needs the current activity.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, bundle);
            Xamarin.Forms.Forms.Init(this, bundle);
            PushNotificationManager.ProcessIntent(this, Intent);

            var data = new Dictionary<string, object>();
            if (Intent.Extras != null)
            {
                foreach (string key in Intent.Extras.KeySet())
                {
                    data[key] = Intent.Extras.Get(key)?.ToString();
                }
            }
            LoadApplication(new App(data));
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            PushNotificationManager.ProcessIntent(this, intent);
        }
    }
}
