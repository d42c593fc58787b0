/*
 * Gives lstViewTiposVisitas an item template that wraps each row in a ViewCell.
 */
using Xamarin.Forms;

using Invite.Pages.Invitacion.Template;

namespace Invite.Pages.Invitacion
{
    public partial class InvitacionPage : ContentPage
    {
        private void CargarTemplateTiposVisitas()
        {
            // The factory lambda runs for each cell, so every row gets its own
            // TipoVisitaItemTemplate.
            lstViewTiposVisitas.ItemTemplate = new DataTemplate(() => new ViewCell { View = new TipoVisitaItemTemplate() });
        }
    }
}
