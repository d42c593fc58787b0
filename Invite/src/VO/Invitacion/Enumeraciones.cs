/*
 * Invitation statuses and kinds; Cancelado is 9, so values are not contiguous.
 */
namespace Invite.VO.Invitacion
{
    public enum EstatusInvitacion
    {
        Pendiente = 0,
        Autorizado = 1,
        Rechazada = 2,
        Cancelado = 9
    }

    public enum TipoInvitacion
    {
        Visita = 1,
        Servicio = 2
    }
}
