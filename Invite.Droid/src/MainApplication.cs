using System;
using Android.App;
using Android.Runtime;
using Plugin.PushNotification;

namespace Invite.Droid
{
    /// <summary>
    /// The app's process: sets up the push plug-in before any activity starts, so the token arrives and
    /// App.OnTokenRefresh registers the device.
    /// </summary>
    [Application]
    public class MainApplication : Application
    {
        public MainApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
#if DEBUG
            PushNotificationManager.Initialize(this, true);
#else
            PushNotificationManager.Initialize(this, false);
#endif
        }
    }
}
