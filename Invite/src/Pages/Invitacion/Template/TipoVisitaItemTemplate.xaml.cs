using Xamarin.Forms;

namespace Invite.Pages.Invitacion.Template
{
	public partial class TipoVisitaItemTemplate : ContentView
    {
		/// <summary>
		/// Loads the XAML layout; its bindings expect a ListViewItem with Encabezado and Icon.
		/// </summary>
		public TipoVisitaItemTemplate () {
			InitializeComponent();
		}
	}
}
