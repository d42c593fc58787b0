using Invite.Pages.Salon;
using Invite.Pages.Libro;
using Invite.Pages.Mapa;
using Invite.VO;
using Invite.VO.Base;
using Invite.VO.Contacto;
using Invite.VO.Evento;
using Invite.VO.Invitados;
using Invite.VO.Salon;
using Invite.Pages.Publicidad;
using Invite.Pages.Galeria;
using Invite.Pages.Chat;
using Invite.ViewModels.Chat;
using Invite.Pages.Encuesta;
using Invite.VO.Encuesta;
using Invite.Pages.Home.Interesantes;
using Invite.Pages.Cuestionario;
using Invite.VO.Cuestionario;
using Invite.Pages.Acreditacion;
using Invite.VO.Acreditacion;
using Invite.Pages.Protocolo;
using Invite.VO.Protocolo;

namespace Invite.Util
{
    public enum PushActionRouterEvento
    {
        EventoFavorito,
        ContenidoFavorito,
        EventoComentarios,
        ContenidoComentarios,
        EventoPreguntas,
        ContenidoPreguntas,
        NuevaNotificacion,
        Salon,
        Invitado,
        Publicidad,
        Chat,
        NuevaEncuesta,
        PaginaJS,
        Cuestionario,
        ConfirmarAsistencia,
        ProtocoloEvento,
        ProtocoloContenido
    };

    /// <summary>
    /// Event kind plus an optional id from a push payload. The enum names may be converted to and
    /// from text or numbers elsewhere, so reordering or renaming members can change their meaning.
    /// </summary>
    public class PushActionRouter
    {
        public PushActionRouterEvento Evento { get; set; }
        public int? Id { get; set; }
    }
}
