/*
 * Contact list filter by Nombre, with nullable Posicion and Total counters.
 */
using Invite.VO.Base;

namespace Invite.VO.Contacto
{
    public class ContactoFilterVO : RequestVO
    {
        #region Properties
        public int? Posicion { get; set; }
        public string Nombre { get; set; }
        public int? Total { get; set; }
        #endregion
    }
}
