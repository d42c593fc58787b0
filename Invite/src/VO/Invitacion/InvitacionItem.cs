/*
 * Display wrapper around one InvitacionVO. Read-only properties pull contact fields from the
 * wrapped entity and format its dates. The icon, colors, abbreviation and editability are set from
 * outside. The entity's Estatus decides which icon and which authorization date appear.
 */
using Invite.Util;
using Xamarin.Forms;

namespace Invite.VO.Invitacion
{
    public class InvitacionItem
    {
        /// <summary>
        /// Entidad must not be null, because every computed property dereferences it.
        /// </summary>
        public InvitacionItem(InvitacionVO invitacion)
        {
            Entidad = invitacion;
        }

        public InvitacionVO Entidad { get; private set; }
        public char? IconoEstatus { get; set; }

        public string Nombre => Entidad.ContactoNombre;

	    /// <summary>
	    /// Date only, as dd/MM/yyyy; null when Fecha is null.
	    /// </summary>
	    public string FechaDesc => Entidad.Fecha == null ? null : Entidad.Fecha.Value.ToString("dd/MM/yyyy");

        public string Correo => Entidad.ContactoCorreo;

	    public string Telefono => Entidad.ContactoTelefono;

	    public Color ColorEstatus { get; set; }

        /// <summary>
        /// The user icon appears only for Autorizado; every other status gives null.
        /// </summary>
        public char? IconoAutoriza => Entidad.Estatus == EstatusInvitacion.Autorizado ? Icons.UNICODE_USER : (char?)null;

	    /// <summary>
	    /// Both Autorizado and Rechazada show FechaAutoriza with the time, using H so hours have no
	    /// leading zero. Any other status, or a missing date, gives null.
	    /// </summary>
	    public string FechaAutorizaDesc
        {
            get
            {
                switch (Entidad.Estatus)
                {
                    case EstatusInvitacion.Autorizado:
                        return Entidad.FechaAutoriza == null ? null : Entidad.FechaAutoriza.Value.ToString("dd/MM/yyyy H:mm:ss");
                    case EstatusInvitacion.Rechazada:
                        return Entidad.FechaAutoriza == null ? null : Entidad.FechaAutoriza.Value.ToString("dd/MM/yyyy H:mm:ss");
                    default:
                        return null;
                }
            }
        }
        public Color ColorFechaAutoriza
        {
            get
            {
                // Pairs with FechaAutorizaDesc, so a rejection date shows in red and an
                // authorization date in black.
                return Entidad.Estatus == EstatusInvitacion.Rechazada ? Color.Red : Color.Black;
            }
        }
        public char? IconoAccion => Icons.UNICODE_ELLIPSIS;

	    public string Abrev { get; set; }
        public Color ColorAbrev { get; set; }
        public bool Editable { get; set; }
	}
}
