// Stand-in back end: the Invitacion calls. Each invitation is one row per guest and date.
using System;
using System.Collections.Generic;
using System.Linq;
using Invite.VO.Base;
using Invite.VO.Invitacion;

namespace Invite.Server
{
    public partial class InviteServer
    {
        private void MapInvitaciones()
        {
            Post<InvitacionVO>("Invitacion/CreateInvitaciones", vo =>
            {
                User user = Auth(vo);
                if (!State.Assignments.Any(a => a.Usuario == user.Clave && a.Unidad == vo.UnidadHabitacional))
                    throw new ApiError("La unidad no está asignada a su cuenta.");
                List<int> contactos = vo.ContactoList ?? new List<int>();
                if (contactos.Count == 0 || contactos.Any(c => !State.Contacts.Any(o => o.Clave == c && o.Usuario == user.Clave)))
                    throw new ApiError("Favor de revisar los datos.", ("Contacto", "Seleccione contactos de su lista."));
                List<DateTime> fechas = vo.Repetir?.Fecha ?? new List<DateTime> { vo.Fecha.Value.Date };
                if (fechas.Count == 0)
                    throw new ApiError("Favor de revisar los datos.", ("Fecha", "No hay días planificados."));
                int header = State.Next(State.Invitations, i => i.Header);
                bool sinCaducidad = vo.Repetir?.TipoRepeticion == 6;
                foreach (DateTime fecha in fechas)
                    foreach (int contacto in contactos)
                        State.Invitations.Add(new Invitation
                        {
                            Clave = State.Next(State.Invitations, i => i.Clave), Header = header, Unidad = vo.UnidadHabitacional.Value, Usuario = user.Clave,
                            Contacto = contacto, Fecha = fecha.Date, HoraInicio = fecha.Date + vo.HoraInicio.Value.TimeOfDay, HoraFin = fecha.Date + vo.HoraFin.Value.TimeOfDay,
                            TodoDia = (byte)vo.TodoDia, RequiereCoche = (byte)vo.RequiereCoche, Tipo = (int?)vo.Tipo, Comentario = vo.Comentario,
                            EsMultiusuario = (byte)(contactos.Count > 1 ? 1 : 0), SeRepite = (byte)(vo.Repetir == null ? 0 : 1), TipoRepeticion = vo.Repetir?.TipoRepeticion ?? 0,
                            Estatus = (byte)EstatusInvitacion.Pendiente, EstatusSinCaducidad = sinCaducidad ? (byte?)1 : null,
                        });
                return Ok($"Se generaron {fechas.Count * contactos.Count} invitaciones.");
            });

            Post<InvitacionListFilterVO>("Invitacion/ObtenerInvitacionList", vo =>
            {
                User user = Auth(vo);
                if (!State.Assignments.Any(a => a.Usuario == user.Clave && a.Unidad == vo.UnidadHabitacional))
                    throw new ApiError("La unidad no está asignada a su cuenta.");
                var list = State.Invitations
                    .Where(i => i.Unidad == vo.UnidadHabitacional && (i.EstatusSinCaducidad != null) == (vo.IsSinCaducidad == true))
                    .OrderByDescending(i => i.HoraInicio).ThenBy(i => i.Clave).Skip(vo.Posicion ?? 0).Take(vo.Total ?? 50)
                    .Select(ToVO).ToList();
                return Ok(new InvitacionResponseVO { InvitacionList = list });
            });

            Post<InvitacionEnvioVO>("Invitacion/SendInvitacion", vo =>
            {
                Invitation invitation = OwnPending(vo, vo.Clave);
                Contact contact = State.Contacts.First(c => c.Clave == invitation.Contacto);
                State.Write($"invitación {invitation.Clave} reenviada a {contact.Nombre} ({contact.Correo ?? contact.Telefono})");
                return Ok("La invitación se reenvió correctamente.");
            });

            Post<InvitacionCancRecaVO>("Invitacion/CancelInvitacion", vo =>
            {
                foreach (Invitation i in Spread(OwnPending(vo, vo.Clave), vo))
                {
                    i.Estatus = (byte)EstatusInvitacion.Cancelado;
                    if (i.EstatusSinCaducidad != null)
                        i.EstatusSinCaducidad = 0;
                }
                return Ok("La invitación se canceló correctamente.");
            });

            Post<InvitacionCancRecaVO>("Invitacion/RecalendarizarInvitacion", vo =>
            {
                Invitation selected = OwnPending(vo, vo.Clave);
                DateTime fecha = selected.SeRepite == 1 ? selected.Fecha : vo.Fecha.Value.Date;
                if (selected.TodoDia == 0 && fecha + vo.HoraInicio.Value.TimeOfDay <= DateTime.Now)
                    throw new ApiError("Favor de revisar los datos.", ("HoraInicio", "El campo Hora Inicio debe ser mayor a la Hora Actual."));
                foreach (Invitation i in Spread(selected, vo))
                {
                    if (i.SeRepite == 0)
                        i.Fecha = fecha;
                    i.HoraInicio = i.Fecha + vo.HoraInicio.Value.TimeOfDay;
                    i.HoraFin = i.Fecha + vo.HoraFin.Value.TimeOfDay;
                }
                return Ok("La invitación se recalendarizó correctamente.");
            });
        }

        /// <summary>The caller's own pending invitation (for a no-expiry one: still active).</summary>
        private Invitation OwnPending(RequestVO request, int clave)
        {
            User user = Auth(request);
            Invitation invitation = State.Invitations.FirstOrDefault(i => i.Clave == clave && i.Usuario == user.Clave)
                ?? throw new ApiError("La invitación no existe o no es suya.");
            if (invitation.Estatus != (byte)EstatusInvitacion.Pendiente)
                throw new ApiError("Solo se pueden modificar invitaciones pendientes.");
            return invitation;
        }

        /// <summary>The invitation and, as the flags say, the other guests of its date and its later dates; pending only.</summary>
        private IEnumerable<Invitation> Spread(Invitation selected, InvitacionCancRecaVO vo) => State.Invitations
            .Where(i => i.Header == selected.Header && i.Estatus == (byte)EstatusInvitacion.Pendiente
                && (i.Contacto == selected.Contacto || vo.IsTodosInvitados)
                && (i.Fecha == selected.Fecha || (vo.IsTodasFuturas && i.Fecha > selected.Fecha)))
            .ToList();

        private InvitacionVO ToVO(Invitation i)
        {
            Contact contact = State.Contacts.FirstOrDefault(c => c.Clave == i.Contacto) ?? new Contact();
            User creator = State.Users.First(u => u.Clave == i.Usuario);
            return new InvitacionVO
            {
                Clave = i.Clave, Contacto = i.Contacto, UnidadHabitacional = i.Unidad, Fecha = i.Fecha, HoraInicio = i.HoraInicio, HoraFin = i.HoraFin,
                TodoDia = (SiNo)i.TodoDia, RequiereCoche = (SiNo)i.RequiereCoche, Tipo = (TipoInvitacion?)i.Tipo, Comentario = i.Comentario,
                EsMultiusuario = (SiNo)i.EsMultiusuario, SeRepite = (SiNo)i.SeRepite, Estatus = (EstatusInvitacion)i.Estatus,
                EstatusSinCaducidad = (Estatus?)i.EstatusSinCaducidad, FechaAutoriza = i.FechaAutoriza,
                ContactoNombre = contact.Nombre, ContactoCorreo = contact.Correo, ContactoTelefono = contact.Telefono,
                SocioMovil = creator.SocioMovil, SocioMovilDesc = creator.FullName,
            };
        }
    }
}
