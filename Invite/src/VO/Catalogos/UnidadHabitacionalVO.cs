/*
 * Record for a UnidadHabitacional with its ConjuntoHabitacional, location parts, status, assigned
 * unit and coordinates, plus a computed Descripcion.
 */
using Invite.VO.Base;

namespace Invite.VO.Catalogos
{
    public class UnidadHabitacionalVO : BaseVO
    {
        #region Properties
        public int Clave { get; set; }
        public int ConjuntoHabitacional { get; set; }
        public string ConjuntoHabitacionalDesc { get; set; }
        public string Edificio { get; set; }
        public string CallePiso { get; set; }
        public string Numero { get; set; }
        public Estatus? Estatus { get; set; }
        public string EstatusDesc { get; set; }
        public int? UnidadAsigna { get; set; }
        public string UnidadAsignaDesc { get; set; }
        public decimal? Longitud { get; set; }
        public decimal? Latitud { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Joins Edificio, CallePiso and Numero with single spaces. Unlike the joins in
        /// ConjuntoHabitacionalVO, it skips only null parts, not empty ones. For example, Edificio
        /// "A", a null CallePiso and Numero "5" give "A 5".
        /// </summary>
        public string Descripcion
        {
            get
            {
                string descripcion = "";
                descripcion += Edificio != null ? (descripcion.Length > 0 ? " " : "") + Edificio : "";
                descripcion += CallePiso != null ? (descripcion.Length > 0 ? " " : "") + CallePiso : "";
                descripcion += Numero != null ? (descripcion.Length > 0 ? " " : "") + Numero : "";

                return descripcion;
            }
        }
		#endregion
	}
}
