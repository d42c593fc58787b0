namespace Invite.VO.SolicitudRecurso
{
    /// <summary>
    /// Una enumeración que contiene los estatus de permiso para solicitudes de recurso
    /// </summary>
    public enum SolicitudRecursoEstatus : byte
    {
        /// <summary>
        /// Same codes as EstatusInvitacion, including 9 for cancelled, but stored as a byte.
        /// </summary>
        Pendiente   = 0,
        Autorizada  = 1,
        Rechazada   = 2,
        Cancelada   = 9
    }
}
