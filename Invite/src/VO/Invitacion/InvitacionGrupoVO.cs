/*
 * Observable collection of InvitacionItem rows, grouped under a Responsable with its description
 * and a detail line; adding or removing rows raises change notifications.
 */
using System.Collections.ObjectModel;

namespace Invite.VO.Invitacion
{
    public class InvitacionGrupoVO : ObservableCollection<InvitacionItem>
    {
        public string Responsable { get; set; }
        public string ResponsableDesc { get; set; }
        public string Detalle { get; set; }
        
    }
}
