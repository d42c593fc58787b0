/*
 * Contact record with a key, name, email and phone, plus the inherited request credential fields.
 */
using Invite.VO.Base;

namespace Invite.VO.Contacto
{
    public class ContactoVO : RequestVO
    {
        public int Clave { get; set; }
        public string Nombre { get; set; }
        public string Correo { get; set; }
        public string Telefono { get; set; }
    }
}
