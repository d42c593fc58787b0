/*
 * Response envelope that carries a list of ContactoVO records.
 */
using System.Collections.Generic;
using Invite.VO.Base;

namespace Invite.VO.Contacto
{
    public class ContactoResponseVO : ResponseVO
    {
        public List<ContactoVO> ContactoList { get; set; }
    }
}
