/*
 * A password-change request with the previous password, the new one and its repeated confirmation.
 */
using Invite.VO.Base;

namespace Invite.VO.Usuario
{
    public class CambiarContraseniaMovilVO : RequestVO
    {
        public string ContraseniaAnterior { get; set; }
        public string NuevaContrasenia { get; set; }
        public string ConfirmarContrasenia { get; set; }
    }
}
