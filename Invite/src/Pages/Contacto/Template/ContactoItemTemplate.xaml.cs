/*
 * Code-behind for a Xamarin.Forms view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Invite.Pages.Contacto.Template
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactoItemTemplate : ContentView
    {
        public ContactoItemTemplate()
        {
            // Builds the XAML-declared child views; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
