/*
 * Response envelope that carries a list of UnidadHabitacionalVO records.
 */
using System.Collections.Generic;
using Invite.VO.Base;

namespace Invite.VO.Catalogos
{
    public class UnidadHabitacionalResponseVO : ResponseVO
    {
        public List<UnidadHabitacionalVO> UnidadHabitacionalList { get; set; }
    }
}
