/*
 * Builds the re-login screen from compiled XAML, hides its navigation bar and keeps a new
 * WaitViewModel in a field.
 */
using Invite.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Invite.Pages.Login
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReLoginPage : ContentPage
	{
		private WaitViewModel aWaiting;

		public ReLoginPage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);

			aWaiting = new WaitViewModel();
		}
	}
}
