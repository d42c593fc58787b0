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
        /// App-wide lower bound for dates, the same under every culture and calendar.
        /// </summary>
        public static System.DateTime MinimumDate = new System.DateTime(2000, 1, 1);
        /// <summary>
        /// Upper bound paired with MinimumDate.
        /// </summary>
        public static System.DateTime MaximumDate = new System.DateTime(2050, 12, 31);
    }
}
