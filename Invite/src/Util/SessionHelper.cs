/*
 * Logs a message, checks the credentials through RestService and wraps the returned user in a new
 * session.
 */
using System;
using System.Threading.Tasks;
using Invite.VO;
using Invite.VO.Usuario;

namespace Invite.Util
{
    public class SessionHelper
    {
        public async static Task<SesionVO> CreateSession(UsuarioVO miVO)
        {
            RestService service = new RestService();

            "Autenticando.".WriteLine();

            var usuarioVO = await service.CheckLoginAsync(miVO);
            // The entered password is copied onto the returned user so that the session keeps it.
            usuarioVO.Contrasenia = miVO.Contrasenia;

            return new SesionVO() { Usuario = usuarioVO };
        }
    }
}
