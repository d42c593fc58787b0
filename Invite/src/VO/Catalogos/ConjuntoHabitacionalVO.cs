/*
 * Record holding address parts and a status, plus two read-only strings that join the non-empty
 * address parts with comma separators.
 */
using Invite.VO.Base;

namespace Invite.VO.Catalogos
{
    public class ConjuntoHabitacionalVO : RequestVO
    {
        #region Properties
        public int Clave { get; set; }
        public string Municipio { get; set; }
        public string Estado { get; set; }
        public string EstadoDesc { get; set; }
        public string Pais { get; set; }
        public string PaisDesc { get; set; }
        public string Descripcion { get; set; }
        public string Calle { get; set; }
        public string Colonia { get; set; }
        public string Cp { get; set; }
        public string Comentarios { get; set; }
        /// <summary>
        /// Nullable, so a record can carry no status at all.
        /// </summary>
        public Estatus? Estatus { get; set; }
        public string EstatusDesc { get; set; }

		#endregion

		#region MethodsNotMapped
		/// <summary>
		/// Joins Municipio, EstadoDesc and PaisDesc in that order and skips null or empty parts; it
		/// uses the Desc fields, not Estado and Pais. For example, an empty Municipio with
		/// EstadoDesc "A" and PaisDesc "B" gives "A, B", and all empty gives "".
		/// </summary>
		public string MunicipioEstadoPais
		{
			get
			{
				string municipioEstadoPais = "";

				// The separator check reads the string built so far, so the first part that
				// appears never gets a leading comma.
				municipioEstadoPais += Municipio != null && Municipio.Length > 0 ? (municipioEstadoPais.Length > 0 ? ", " : "") + Municipio : "";
				municipioEstadoPais += EstadoDesc != null && EstadoDesc.Length > 0 ? (municipioEstadoPais.Length > 0 ? ", " : "") + EstadoDesc : "";
				municipioEstadoPais += PaisDesc != null && PaisDesc.Length > 0 ? (municipioEstadoPais.Length > 0 ? ", " : "") + PaisDesc : "";

				return municipioEstadoPais;
			}
		}
		/// <summary>
		/// Same joining rule over Calle, Colonia and Cp; for example, Calle "X", a null Colonia and
		/// Cp "1" give "X, 1".
		/// </summary>
		public string CalleColoniaCp
		{
			get
			{
				string calleColoniaCp = "";

				calleColoniaCp += Calle != null && Calle.Length > 0 ? (calleColoniaCp.Length > 0 ? ", " : "") + Calle : "";
				calleColoniaCp += Colonia != null && Colonia.Length > 0 ? (calleColoniaCp.Length > 0 ? ", " : "") + Colonia : "";
				calleColoniaCp += Cp != null && Cp.Length > 0 ? (calleColoniaCp.Length > 0 ? ", " : "") + Cp : "";

				return calleColoniaCp;
			}
		}
		#endregion
	}
}
