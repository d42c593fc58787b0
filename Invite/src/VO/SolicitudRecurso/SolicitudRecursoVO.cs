/*
 * A flat record of a resource request. The keys for the resource and the ConjuntoHabitacional are
 * each paired with a text description. It also holds dates, a time window, a status and a comment,
 * all nullable.
 */
using Invite.VO.Base;
using System;

namespace Invite.VO.SolicitudRecurso
{
    public class SolicitudRecursoVO : BaseVO
    {
        public int? Clave { get; set; }
        public int? Recurso { get; set; }
        public string RecursoDesc { get; set; }
        public int? ConjuntoHabitacional { get; set; }
        public string ConjuntoHabitacionalDesc { get; set; }

        public int? Autorizador { get; set; }
        public DateTime? FechaCreacion { get; set; }
        public DateTime? FechaSolicitud { get; set; }
        /// <summary>
        /// Times of day are TimeSpan values, kept apart from the DateTime date in FechaSolicitud.
        /// </summary>
        public TimeSpan? HoraInicio { get; set; }
        public TimeSpan? HoraFin { get; set; }
        public SolicitudRecursoEstatus? Estatus { get; set; }
        public DateTime? FechaAutorizacion { get; set; }
        public string Comentario { get; set; }
    }
}
