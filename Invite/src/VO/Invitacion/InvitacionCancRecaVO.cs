/*
 * Request targeting invitation Clave, with flags for all invitees, all future dates and no expiry,
 * plus an optional date and time window.
 */
using System;
using Invite.VO.Base;

namespace Invite.VO.Invitacion
{
    public class InvitacionCancRecaVO : RequestVO
    {
        public int Clave { get; set; }
        public bool IsTodosInvitados { get; set; }
        public bool IsTodasFuturas { get; set; }
        public DateTime? Fecha { get; set; }
        public DateTime? HoraInicio { get; set; }
        public DateTime? HoraFin { get; set; }
        public bool IsSinCaducidad { get; set; }
    }
}
