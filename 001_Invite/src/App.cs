using Invite.VO.Base;
using Plugin.DeviceInfo;
using Plugin.PushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Invite
{
    public partial class App : Application
    {
        /// <summary>
        /// App-wide lower bound for dates, parsed once when the App type is first used.
        /// </summary>
        public static System.DateTime MinimumDate = System.DateTime.Parse("Jan 1 2000");
        /// <summary>
        /// Upper bound paired with MinimumDate.
        /// </summary>
        public static System.DateTime MaximumDate = System.DateTime.Parse("Dec 31 2050");
    }
}
