/*
 * Carries one UsuarioVO on top of the shared base value-object fields.
 */
using Invite.VO.Base;
using Invite.VO.Usuario;

namespace Invite.VO
{
    public class SesionVO : BaseVO
    {
        public UsuarioVO Usuario { get; set; }
    }
}
