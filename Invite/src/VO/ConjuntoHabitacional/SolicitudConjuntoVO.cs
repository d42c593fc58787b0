/*
 * Request naming an optional ConjuntoHabitacional, the SocioMovil and UnidadSolicita strings and
 * free-text comments, plus the inherited credentials.
 */
using Invite.VO.Base;

namespace Invite.VO.ConjuntoHabitacional
{
    public class SolicitudConjuntoVO : RequestVO
    {
        #region Properties
        public int? ConjuntoHabitacional { get; set; }
        public string SocioMovil { get; set; } 
        public string UnidadSolicita { get; set; }
        public string Comentarios { get; set; }
        #endregion
    }
}
