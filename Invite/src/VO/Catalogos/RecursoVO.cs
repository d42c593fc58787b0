/*
 * Record for a Recurso: its ConjuntoHabitacional, name, ordering, slot length, bookings per slot,
 * permission type, administrator and authorization settings, and status.
 */
using Invite.VO.Base;

namespace Invite.VO.Catalogos
{
	public class RecursoVO : BaseVO
	{
		#region Properties
        public int? Clave { get; set; }
        public int? ConjuntoHabitacional { get; set; }
        public string ConjuntoHabitacionalDesc { get; set; }
        public string Nombre { get; set; }
        public short? Orden { get; set; }
        public string Comentarios { get; set; }
        public decimal? TiempoSlot { get; set; }
        public short? CitasPorSlot { get; set; }
        public RecursoTipoPermisoSolicita? TipoPermisoSolicita { get; set; }
        public bool IsAdministradorRequerido { get; set; }
        public short? TiempoAutorizacion { get; set; }
        public Estatus Estatus { get; set; }
        /// <summary>
        /// Base64 text of an image, kept separate from the numeric ArchivoImagen field.
        /// </summary>
        public string ArchivoImagenB64 { get; set; }
        public long? ArchivoImagen { get; set; }
		#endregion
	}
}
