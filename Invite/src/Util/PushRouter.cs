/*
 * Static slots that let any code reach the app's navigation page and main page once they are set.
 */
using Invite.Pages;
using Xamarin.Forms;

namespace Invite.Util
{
    public class PushRouter
    {
        public static NavigationPage NavigationPage { get; set; }

        public static MainPage Principal { get; set; }
    }
}
