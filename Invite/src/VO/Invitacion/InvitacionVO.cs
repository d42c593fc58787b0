/*
 * Invitation used as both request and record: unit, contact, date and time window, yes/no flags,
 * type and status, plus contact details, repeat settings and a no-expiry status.
 */
using System;
using System.Collections.Generic;
using Invite.VO.Base;

namespace Invite.VO.Invitacion
{
    public class InvitacionVO : RequestVO
    {
        public int Clave { get; set; }
        public int? Contacto { get; set; }
        public int? UnidadHabitacional { get; set; }
        public string SocioMovil { get; set; }
        public string SocioMovilDesc { get; set; }
        public DateTime? Fecha { get; set; }
        /// <summary>
        /// HoraInicio and HoraFin are full DateTime values, not TimeSpan values as in
        /// RecursoHorarioVO.
        /// </summary>
        public DateTime? HoraInicio { get; set; }
        public DateTime? HoraFin { get; set; }
        public SiNo TodoDia { get; set; }
        public SiNo RequiereCoche { get; set; }
        public TipoInvitacion? Tipo { get; set; }
        public DateTime? FechaAutoriza { get; set; }
        public EstatusInvitacion Estatus { get; set; }
        public string EstatusDesc { get; set; }
        public string Comentario { get; set; }

        /// <summary>
        /// Holds several contact keys, while Contacto holds one optional key.
        /// </summary>
        public List<int> ContactoList { get; set; }
        public string ContactoNombre { get; set; }
        public string ContactoTelefono { get; set; }
        public string ContactoCorreo { get; set; }

        /// <summary>
        /// InvitacionEncabezadoVO keeps its flags as ints, while EsMultiusuario and SeRepite here
        /// use SiNo.
        /// </summary>
        public InvitacionEncabezadoVO Repetir { get; set; }
        public SiNo EsMultiusuario { get; set; }
        public SiNo SeRepite { get; set; }

        public Estatus? EstatusSinCaducidad { get; set; }
    }
}
