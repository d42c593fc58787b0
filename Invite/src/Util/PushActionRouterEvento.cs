namespace Invite.Util
{
    public enum PushActionRouterEvento
    {
        /// <summary>
        /// Events are identified by their number, so these values must stay fixed.
        /// </summary>
        SolicitudAutorizada = 1,        //El anfitrión autorizo mi solicitud de invitación
        SolicitudRechazada = 2,         //El anfitrión rechazó mi solicitud de invitación
        AccesoInvitacionGuardia = 3     //El guardia confirmó la entrada con el QR Code
    }
}
