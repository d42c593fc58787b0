/*
 * List filter for one UnidadHabitacional, required as a plain int, with an optional IsSinCaducidad
 * flag.
 */
using Invite.VO.Base;
using Invite.VO.Catalogos;

namespace Invite.VO.Invitacion
{
    public class InvitacionListFilterVO : ListFilterVO
    {
        #region Properties
        public int UnidadHabitacional { get; set; }
        public bool? IsSinCaducidad { get; set; }
        #endregion
    }
}
