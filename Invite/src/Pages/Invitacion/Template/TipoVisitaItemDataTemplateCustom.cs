using Xamarin.Forms;

namespace Invite.Pages.Invitacion.Template
{
    /// <summary>
    /// Row of the visit types list: a ViewCell holding a TipoVisitaItemTemplate.
    /// </summary>
    public class TipoVisitaItemDataTemplateCustom : ViewCell
    {
        public TipoVisitaItemDataTemplateCustom()
        {
            View = new TipoVisitaItemTemplate();
        }
    }
}
