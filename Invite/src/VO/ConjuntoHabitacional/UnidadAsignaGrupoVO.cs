/*
 * Links a parent and a child UnidadAsigna through nullable keys, with the generation time, the
 * child's SocioHijaDesc and UsuarioHija.
 */
using System;
using Invite.VO.Base;

namespace Invite.VO.ConjuntoHabitacional
{
    public class UnidadAsignaGrupoVO : RequestVO
    {
        #region Properties
        public int Clave { get; set; }
        public int? UnidadAsignaPadre { get; set; }
        public int? UnidadAsignaHija { get; set; }
        public DateTime? FechaGeneracion { get; set; }
        public string SocioHijaDesc { get; set; }
        public int? UsuarioHija { get; set; }
		#endregion
    }
}
