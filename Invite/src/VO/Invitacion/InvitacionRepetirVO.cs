/*
 * Describes how an invitation repeats: a type with its label, a days label, a date range, the
 * chosen dates and a list of selectable days.
 */
using System;
using System.Collections.Generic;
using Invite.VO.Base;

namespace Invite.VO.Invitacion
{
    public class InvitacionRepetirVO : BaseVO
    {
        #region Properties
        public int TipoRepeticion { get; set; }
        public string TipoRepeticionDesc { get; set; }
        public string DiasDesc { get; set; }
        public DateTime FechaDesde { get; set; }
        public DateTime FechaHasta { get; set; }
        public List<DateTime> Fechas { get; set; }
        public List<InvitacionRepetirDiaVO> Dias { get; set; }
		#endregion

		#region Constructors
		/// <summary>
		/// Starts both lists empty, so callers can add dates and days without null checks.
		/// </summary>
		public InvitacionRepetirVO() : base()
		{
			Fechas = new List<DateTime>();
			Dias = new List<InvitacionRepetirDiaVO>();
		}
		#endregion
	}

    /// <summary>
    /// One selectable day entry with its number, label and whether it is chosen.
    /// </summary>
    public class InvitacionRepetirDiaVO
    {
        #region Properties
        public int Dia { get; set; }
        public string Descripcion { get; set; }
        public bool IsSeleccionado { get; set; }
		#endregion
	}
}
