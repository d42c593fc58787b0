/*
 * Repeat settings for an invitation: int flags for multi-user and repetition, a repetition type, a
 * days string, an optional date range, and lists of day numbers and dates.
 */
using System;
using System.Collections.Generic;
using Invite.VO.Base;

namespace Invite.VO.Invitacion
{
    public class InvitacionEncabezadoVO : BaseVO
	{
		#region Properties
		public int EsMultiusuario { get; set; }
		public int SeRepite { get; set; }
		public int TipoRepeticion { get; set; }
		public string Dias { get; set; }
		public DateTime? FechaDesde { get; set; }
		public DateTime? FechaHasta { get; set; }
		public List<int> Dia { get; set; }
		public List<DateTime> Fecha { get; set; }
        #endregion

    }
}
