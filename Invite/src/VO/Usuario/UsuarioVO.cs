/*
 * A user record sent as a request: integer key Clave, names, SocioMovil, CodigoArn and a
 * password-confirmation string.
 */
using Invite.VO.Base;

namespace Invite.VO.Usuario
{
    public class UsuarioVO : RequestVO
    {
        /// <summary>
        /// Clave is not nullable, so an unset key reads as 0 rather than null.
        /// </summary>
        public int Clave { get; set; }
        public string Nombre { get; set; }        
        public string Apellido { get; set; }      
        public string SocioMovil { get; set; }
        public string CodigoArn { get; set; }
        public string ContraseniaConfirmar { get; set; }
    }
}
