/*
 * Filter criteria extending FiltroVO: a ConjuntoHabitacional key and three nullable flags for
 * authorized, pending and rejected requests.
 */
using Invite.VO.Base;

namespace Invite.VO.SolicitudRecurso
{
    public class SolicitudRecursoFilterVO : FiltroVO
    {
        public int? ConjuntoHabitacional { get; set; }
        public bool? IsAutorizadas { get; set; }
        public bool? IsPendientes { get; set; }
        public bool? IsRechazadas { get; set; }
    }
}
