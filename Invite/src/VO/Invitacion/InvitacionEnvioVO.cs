/*
 * Request naming an invitation Clave and an optional IsSinCaducidad flag.
 */
using Invite.VO.Base;

namespace Invite.VO.Invitacion
{
    public class InvitacionEnvioVO : RequestVO
    {
        #region Properties
        public int Clave { get; set; }
        public bool? IsSinCaducidad { get; set; }
        #endregion
    }
}
