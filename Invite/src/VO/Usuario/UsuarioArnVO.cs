/*
 * A request carrying a platform number, a registration id string and an event description.
 */
using Invite.VO.Base;

namespace Invite.VO.Usuario
{
    public class UsuarioArnVO : RequestVO
    {
        public int? Plataforma { get; set; }
        public string RegistrationId { get; set; }
        public string EventoDesc { get; set; }
    }
}
