/*
 * A response wrapper that can carry a single UsuarioVO, a list of them, or both, beside the base
 * response fields.
 */
using Invite.VO.Base;
using System.Collections.Generic;

namespace Invite.VO.Usuario
{
    public class UsuarioResponseVO : ResponseVO
    {
        public UsuarioVO Usuario { get; set; }
        public List<UsuarioVO> UsuarioList { get; set; }


    }
}
