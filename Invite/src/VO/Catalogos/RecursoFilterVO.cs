/*
 * Paged filter that can also narrow by ConjuntoHabitacional and active state; both are nullable,
 * so either can be omitted.
 */
using Invite.VO.Base;

namespace Invite.VO.Catalogos
{
    public class RecursoFilterVO : FiltroVO
    {
        #region Properties
        public int? ConjuntoHabitacional { get; set; }
        public bool? IsActive { get; set; }
        #endregion
    }
}
