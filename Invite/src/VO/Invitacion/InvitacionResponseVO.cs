/*
 * Response envelope that carries a list of InvitacionVO records.
 */
using System.Collections.Generic;
using Invite.VO.Base;

namespace Invite.VO.Invitacion
{
    public class InvitacionResponseVO : ResponseVO
    {
        public List<InvitacionVO> InvitacionList { get; set; }
    }
}
