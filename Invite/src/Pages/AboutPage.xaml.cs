/*
 * Code-behind for an informational page. It fills the version and service-address labels on
 * construction and closes itself when its accept button is pressed.
 */
using System;
using System.Linq;
using Invite.Util;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Invite.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
            lblVersion.Text = DeviceMovilInfo.getAppVersion();
            lblServicios.Text = "https://services.example/admin/rest/";
        }

        private async void OnAceptarClicked(object sender, EventArgs e)
        {
            // Pops only when the navigation stack holds at least one page.
            if (this.Navigation.NavigationStack.FirstOrDefault() != null)
            {
                await this.Navigation.PopAsync();
            }
        }
    }
}
