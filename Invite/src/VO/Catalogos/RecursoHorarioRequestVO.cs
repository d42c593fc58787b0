/*
 * Request that carries a Clave and a Fecha along with the inherited credentials.
 */
using System;
using Invite.VO.Base;

namespace Invite.VO.Catalogos
{
	public class RecursoHorarioRequestVO : RequestVO
	{
		#region Properties
		public int Clave { get; set; }
		public DateTime Fecha { get; set; }
		#endregion
	}
}
