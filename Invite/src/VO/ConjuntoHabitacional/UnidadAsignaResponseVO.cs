/*
 * Response that can return UnidadAsignaVO records, UnidadAsignaGrupoVO links and a nullable
 * IsUnidadHija flag in one envelope.
 */
using System.Collections.Generic;
using Invite.VO.Base;

namespace Invite.VO.ConjuntoHabitacional
{
    public class UnidadAsignaResponseVO : ResponseVO
    {
        public List<UnidadAsignaVO> UnidadAsignaList { get; set; }
        public List<UnidadAsignaGrupoVO> UnidadAsignaGrupoList { get; set; }
        public bool? IsUnidadHija { get; set; }
    }
}
