// Stand-in back end: the facilities (Catalogos' Recurso calls) and their bookings (SolicitudRecurso).
using System;
using System.Collections.Generic;
using System.Linq;
using Invite.VO.Base;
using Invite.VO.Catalogos;
using Invite.VO.SolicitudRecurso;

namespace Invite.Server
{
    public partial class InviteServer
    {
        private void MapRecursos()
        {
            Post<RecursoFilterVO>("Catalogos/ObtenerRecursoList", vo =>
            {
                Auth(vo);
                var list = State.Facilities
                    .Where(f => f.ConjuntoHabitacional == vo.ConjuntoHabitacional && (vo.IsActive == null || f.IsActive == vo.IsActive))
                    .OrderBy(f => f.Orden).Skip(vo.SkipCount).Take(vo.MaxResultCount)
                    .Select(ToVO).ToList();
                return Ok(new GenericResponseVO<List<RecursoVO>> { Data = list });
            });

            Post<EntityVO<int>>("Catalogos/ObtenerRecurso", vo =>
            {
                Auth(vo);
                return Ok(new GenericResponseVO<RecursoVO> { Data = ToVO(FindFacility(vo.Id)) });
            });

            Post<EntityVO<long>>("Catalogos/ObtenerRecursoArchivoBase64", vo =>
            {
                Auth(vo);
                Facility facility = State.Facilities.FirstOrDefault(f => f.ArchivoImagen == vo.Id) ?? throw new ApiError("El archivo no existe.");
                return Ok(new GenericResponseVO<string> { Data = facility.ImagenBase64 });
            });

            Post<EntityVO<int>>("Catalogos/ValidateRecursoPermisoSolicita", vo =>
            {
                CheckPermiso(Auth(vo), FindFacility(vo.Id));
                return Ok(new GenericResponseVO<bool> { Data = true });
            });

            Post<RecursoHorarioRequestVO>("Catalogos/ObtenerRecursoHorarioList", vo =>
            {
                Auth(vo);
                return Ok(new GenericResponseVO<List<RecursoHorarioVO>> { Data = Slots(FindFacility(vo.Clave), vo.Fecha.Date) });
            });

            Post<SolicitudRecursoCreateVO>("SolicitudRecurso/CreateSolicitudRecurso", vo =>
            {
                User user = Auth(vo);
                Facility facility = FindFacility(vo.Recurso ?? 0);
                CheckPermiso(user, facility);
                DateTime fecha = (vo.FechaSolicitud ?? DateTime.MinValue).Date;
                RecursoHorarioVO slot = Slots(facility, fecha).FirstOrDefault(s => s.HoraInicio == vo.HoraInicio && s.HoraFin == vo.HoraFin);
                if (slot == null || !slot.IsDisponible)
                    throw new ApiError("El horario seleccionado ya no está disponible.");
                byte estatus = (byte)(facility.IsAdministradorRequerido ? SolicitudRecursoEstatus.Pendiente : SolicitudRecursoEstatus.Autorizada);
                State.Bookings.Add(new Booking
                {
                    Clave = State.Next(State.Bookings, b => b.Clave), Usuario = user.Clave, Recurso = facility.Clave, FechaSolicitud = fecha,
                    HoraInicio = slot.HoraInicio, HoraFin = slot.HoraFin, Estatus = estatus, FechaCreacion = DateTime.Now,
                });
                return Ok(facility.IsAdministradorRequerido
                    ? "Su reservación quedó pendiente de autorización del administrador."
                    : "Su reservación se realizó correctamente.");
            });

            Post<SolicitudRecursoFilterVO>("SolicitudRecurso/ObtenerSolicitudRecursoList", vo =>
            {
                User user = Auth(vo);
                var estatus = new List<SolicitudRecursoEstatus>();
                if (vo.IsAutorizadas == true) estatus.Add(SolicitudRecursoEstatus.Autorizada);
                if (vo.IsPendientes == true) estatus.Add(SolicitudRecursoEstatus.Pendiente);
                if (vo.IsRechazadas == true) estatus.Add(SolicitudRecursoEstatus.Rechazada);
                var list = State.Bookings
                    .Where(b => b.Usuario == user.Clave && FindFacility(b.Recurso).ConjuntoHabitacional == vo.ConjuntoHabitacional
                        && (estatus.Count == 0 || estatus.Contains((SolicitudRecursoEstatus)b.Estatus)))
                    .OrderByDescending(b => b.FechaCreacion).Skip(vo.SkipCount).Take(vo.MaxResultCount)
                    .Select(b => new SolicitudRecursoVO
                    {
                        Clave = b.Clave, Recurso = b.Recurso, RecursoDesc = FindFacility(b.Recurso).Nombre, FechaSolicitud = b.FechaSolicitud,
                        HoraInicio = b.HoraInicio, HoraFin = b.HoraFin, Estatus = (SolicitudRecursoEstatus)b.Estatus, Comentario = b.Comentario,
                        FechaCreacion = b.FechaCreacion, ConjuntoHabitacional = vo.ConjuntoHabitacional,
                    }).ToList();
                return Ok(new GenericResponseVO<List<SolicitudRecursoVO>> { Data = list });
            });
        }

        private Facility FindFacility(int clave) =>
            State.Facilities.FirstOrDefault(f => f.Clave == clave) ?? throw new ApiError("El recurso no existe.");

        private static RecursoVO ToVO(Facility f) => new RecursoVO
        {
            Clave = f.Clave, ConjuntoHabitacional = f.ConjuntoHabitacional, Nombre = f.Nombre, Orden = f.Orden, TiempoSlot = f.TiempoSlot,
            CitasPorSlot = f.CitasPorSlot, TipoPermisoSolicita = (RecursoTipoPermisoSolicita)f.TipoPermisoSolicita,
            IsAdministradorRequerido = f.IsAdministradorRequerido, ArchivoImagen = f.ArchivoImagen,
        };

        /// <summary>1 everyone, 2 only those on the facility's list, 3 everyone but its list.</summary>
        private static void CheckPermiso(User user, Facility facility)
        {
            bool listed = facility.Lista.Contains(user.Clave);
            if ((facility.TipoPermisoSolicita == 2 && !listed) || (facility.TipoPermisoSolicita == 3 && listed))
                throw new ApiError($"No tiene permiso para reservar {facility.Nombre}.");
        }

        /// <summary>The day's slots within opening hours; free when not past and under CitasPorSlot live bookings.</summary>
        private List<RecursoHorarioVO> Slots(Facility facility, DateTime fecha)
        {
            var slots = new List<RecursoHorarioVO>();
            TimeSpan length = TimeSpan.FromMinutes((double)facility.TiempoSlot);
            for (TimeSpan inicio = facility.HoraApertura; inicio + length <= facility.HoraCierre; inicio += length)
            {
                TimeSpan fin = inicio + length;
                int taken = State.Bookings.Count(b => b.Recurso == facility.Clave && b.FechaSolicitud == fecha && b.HoraInicio == inicio
                    && b.Estatus != (byte)SolicitudRecursoEstatus.Rechazada && b.Estatus != (byte)SolicitudRecursoEstatus.Cancelada);
                slots.Add(new RecursoHorarioVO
                {
                    HoraInicio = inicio, HoraFin = fin, HoraInicioDesc = $"{inicio:hh\\:mm} - {fin:hh\\:mm}", HoraFinDesc = $"{fin:hh\\:mm}",
                    IsDisponible = fecha + inicio > DateTime.Now && taken < facility.CitasPorSlot,
                });
            }
            return slots;
        }
    }
}
