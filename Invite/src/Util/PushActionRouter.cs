/*
 * Pairs a push action event value with an optional integer id, which is null when the action has
 * none.
 */
using Invite.VO;
using Invite.VO.Base;
using Invite.VO.Contacto;

namespace Invite.Util
{
    public class PushActionRouter
    {
        public PushActionRouterEvento Evento { get; set; }
        public int? Id { get; set; }
    }
}
