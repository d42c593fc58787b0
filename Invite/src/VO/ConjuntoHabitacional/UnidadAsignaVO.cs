/*
 * Assignment record that ties a Clave to an optional UnidadHabitacional, with its description,
 * assignment date, name, and nullable longitude and latitude.
 */
using System;
using Invite.VO.Base;

namespace Invite.VO.ConjuntoHabitacional
{
    public class UnidadAsignaVO : RequestVO
    {
        #region Properties
        public int Clave { get; set; }
        public int? UnidadHabitacional { get; set; }
        public string UnidadHabitacionalDesc { get; set; }
        public DateTime? FechaAsigna { get; set; }
        public string Nombre { get; set; }
        public decimal? Longitud { get; set; }
        public decimal? Latitud { get; set; }
        #endregion
    }
}
