/*
 * Code-behind for a reusable ContentView whose content comes wholly from its compiled XAML; the
 * constructor only loads it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.DeviceInfo;

namespace Invite.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BrandBlock : ContentView
    {
        public BrandBlock()
        {
            InitializeComponent();
        }
    }
}
