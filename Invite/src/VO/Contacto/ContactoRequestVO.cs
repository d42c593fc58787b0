/*
 * Request that carries a list of ContactoVO records with the credentials.
 */
using System.Collections.Generic;
using Invite.VO.Base;

namespace Invite.VO.Contacto
{
	public class ContactoRequestVO : RequestVO
	{
		public List<ContactoVO> ContactoList { get; set; }
	}
}
