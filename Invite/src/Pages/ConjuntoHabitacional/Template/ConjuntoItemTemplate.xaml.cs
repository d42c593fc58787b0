/*
 * Code-behind for a XAML ContentView; the constructor loads its markup through InitializeComponent
 * and adds no behavior.
 */
using Invite.Interfaces;
using Xamarin.Forms;

namespace Invite.Pages.ConjuntoHabitacional.Template
{
	public partial class ConjuntoItemTemplate : ContentView
    {
		public ConjuntoItemTemplate () {
			InitializeComponent();
		}
	}
}
