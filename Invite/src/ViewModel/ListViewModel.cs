/*
 * Row models for lists. ListViewItem holds the header, detail, image, icon and underlying BaseVO.
 * ContactoViewItem starts rows as editable. SolicitudRecursoViewItem derives the header, a time
 * range text, a color and a status label from a SolicitudRecursoVO once, when it is built.
 */
using System;
using Invite.Util;
using Invite.VO.Base;
using Invite.VO.Contacto;
using Invite.VO.SolicitudRecurso;
using Xamarin.Forms;

namespace Invite.ViewModel
{
    public class ListViewItem
    {
        #region Constructors
        public ListViewItem()
        {
        }

		public ListViewItem(BaseVO miVO)
        {
            EntidadVO = miVO;
        }
        #endregion

        #region Properties
        public int Clave { get; set; }
        public string Encabezado { get; set; }
        public string Detalle { get; set; }
        public string ImagenUrl { get; set; }
        public ImageSource ImagenOrigen { get; set; }
        public BaseVO EntidadVO { get; set; }
        public char Icon { get; set; }
        /// <summary>
        /// Always the ellipsis icon; it has no setter.
        /// </summary>
        public char? IconoAccion
        {
            get { return Icons.UNICODE_ELLIPSIS; }
        }
        public object Data { get; set; }
        #endregion
    }

    public class ContactoViewItem : ListViewItem
    {
        #region Properties
        public bool IsEditarEliminar { get; set; }
        #endregion

        #region Constructors
	    public ContactoViewItem(BaseVO miVO) : base(miVO)
		{
		    // Contact rows offer edit and delete by default.
		    IsEditarEliminar = true;
	    }
        #endregion
	}

    public class SolicitudRecursoViewItem : ListViewItem
    {
        #region Properties
        public Color Color { get; private set; }
        public bool IsComentarios { get; private set; }
        public string Comentarios { get; private set; }
        public string Estatus { get; private set; }
        #endregion

        #region Constructors
		/// <summary>
		/// All derived values are computed once here and have private setters, so later changes to
		/// miVO are not reflected in the row.
		/// </summary>
		public SolicitudRecursoViewItem(SolicitudRecursoVO miVO) : base(miVO)
		{
            Encabezado = miVO.RecursoDesc;
            // hh\:mm gives two-digit hours and minutes, so a 9:05 to 10:30 slot shows as "09:05 -
            // 10:30 | " followed by the date from ToDateFormat.
            Detalle = string.Format("{0} - {1} | {2}", ((TimeSpan)miVO.HoraInicio).ToString(@"hh\:mm"), ((TimeSpan)miVO.HoraFin).ToString(@"hh\:mm"), miVO.FechaSolicitud.ToDateFormat());
            // Pendiente is gray, Autorizada blue, Rechazada and Cancelada red, and any other
            // status black.
            Color = miVO.Estatus == SolicitudRecursoEstatus.Pendiente ? Color.Gray :
                    miVO.Estatus == SolicitudRecursoEstatus.Autorizada ? Color.Blue :
                    miVO.Estatus == SolicitudRecursoEstatus.Rechazada ? Color.Red :
                    miVO.Estatus == SolicitudRecursoEstatus.Cancelada ? Color.Red :
                    Color.Black;
            // Comentarios is always copied, but IsComentarios flags it only for Rechazada.
            IsComentarios = miVO.Estatus == SolicitudRecursoEstatus.Rechazada;
            Comentarios = miVO.Comentario;
            // Any status outside the four listed gives an empty label.
            Estatus = miVO.Estatus == SolicitudRecursoEstatus.Pendiente ? "Pendiente" :
                    miVO.Estatus == SolicitudRecursoEstatus.Autorizada ? "Autorizada" :
                    miVO.Estatus == SolicitudRecursoEstatus.Rechazada ? "Rechazada" : 
                    miVO.Estatus == SolicitudRecursoEstatus.Cancelada ? "Cancelada" : 
                    "";
        }
        #endregion
    }
}
