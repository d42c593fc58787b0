/*
 * One time slot, with its start and end as TimeSpan values, their text forms and an availability
 * flag.
 */
using System;
using Invite.VO.Base;

namespace Invite.VO.Catalogos
{
	public class RecursoHorarioVO : BaseVO
	{
        #region Properties
        public TimeSpan HoraInicio { get; set; }
        public string HoraInicioDesc { get; set; }
        public TimeSpan HoraFin { get; set; }
        public string HoraFinDesc { get; set; }
        public bool IsDisponible { get; set; }
        #endregion
    }
}
