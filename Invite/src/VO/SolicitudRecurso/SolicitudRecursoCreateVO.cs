/*
 * A request payload holding a resource key, a date, and start and end times of day, each left null
 * when unset.
 */
using System;
using Invite.VO.Base;

namespace Invite.VO.SolicitudRecurso
{
    public class SolicitudRecursoCreateVO : RequestVO
    {
        public int? Recurso { get; set; }
        public DateTime? FechaSolicitud { get; set; }
        public TimeSpan? HoraInicio { get; set; }
        public TimeSpan? HoraFin { get; set; }

    }
}
