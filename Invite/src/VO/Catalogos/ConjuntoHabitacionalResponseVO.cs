/*
 * Response envelope that carries a list of ConjuntoHabitacionalVO records.
 */
using System.Collections.Generic;
using Invite.VO.Base;

namespace Invite.VO.Catalogos
{
	public class ConjuntoHabitacionalResponseVO : ResponseVO
    {
        public List<ConjuntoHabitacionalVO> ConjuntoHabitacionalList { get; set; }
    }
}
