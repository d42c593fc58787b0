// Stand-in back end: complexes, units, assignments and groups (Catalogos, ConjuntoHabitacional, UnidadAsignada).
using System;
using System.Collections.Generic;
using System.Linq;
using Invite.VO.Base;
using Invite.VO.Catalogos;
using Invite.VO.ConjuntoHabitacional;

namespace Invite.Server
{
    public partial class InviteServer
    {
        private void MapUnidades()
        {
            Post<RequestVO>("Catalogos/ObtenerUnidadHabitacionalPorSocioMovilList", vo =>
            {
                User user = Auth(vo);
                var list = State.Assignments.Where(a => a.Usuario == user.Clave).Select(a =>
                {
                    Unit unit = State.Units.First(u => u.Clave == a.Unidad);
                    return new UnidadHabitacionalVO
                    {
                        Clave = unit.Clave,
                        UnidadAsigna = a.Clave,
                        UnidadAsignaDesc = a.Nombre,
                        Edificio = unit.Edificio,
                        CallePiso = unit.CallePiso,
                        Numero = unit.Numero,
                        ConjuntoHabitacional = unit.ConjuntoHabitacional,
                        ConjuntoHabitacionalDesc = State.Complexes.First(c => c.Clave == unit.ConjuntoHabitacional).Descripcion,
                        Socio = State.Complexes.First(c => c.Clave == unit.ConjuntoHabitacional).Socio,
                        Latitud = a.Latitud,
                        Longitud = a.Longitud,
                    };
                }).ToList();
                return Ok(new UnidadHabitacionalResponseVO { UnidadHabitacionalList = list });
            });
            Post<ListFilterVO>("Catalogos/ObtenerConjuntoHabitacionalList", vo =>
            {
                Auth(vo);
                string texto = vo.Texto ?? "";
                var list = State.Complexes
                    .Where(c => c.Clave > (vo.Clave ?? 0) && (c.Descripcion + " " + c.Calle + " " + c.Colonia + " " + c.Municipio).Contains(texto, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(c => c.Clave).Take(vo.Total ?? 50)
                    .Select(c => new ConjuntoHabitacionalVO
                    {
                        Clave = c.Clave, Descripcion = c.Descripcion, Calle = c.Calle, Colonia = c.Colonia, Cp = c.Cp,
                        Municipio = c.Municipio, EstadoDesc = c.EstadoDesc, PaisDesc = c.PaisDesc, Socio = c.Socio,
                    }).ToList();
                return Ok(new ConjuntoHabitacionalResponseVO { ConjuntoHabitacionalList = list });
            });

            Post<SolicitudConjuntoVO>("ConjuntoHabitacional/CreateSolicitudConjunto", vo =>
            {
                User user = Auth(vo);
                if (!State.Complexes.Any(c => c.Clave == vo.ConjuntoHabitacional))
                    throw new ApiError("Favor de revisar los datos.", ("ConjuntoHabitacional", "El conjunto no existe."));
                if (string.IsNullOrWhiteSpace(vo.UnidadSolicita))
                    throw new ApiError("Favor de revisar los datos.", ("UnidadSolicita", "El campo Ubicación es requerido."));
                State.JoinRequests.Add(new JoinRequest
                {
                    Clave = State.Next(State.JoinRequests, r => r.Clave), Usuario = user.Clave,
                    ConjuntoHabitacional = vo.ConjuntoHabitacional.Value, UnidadSolicita = vo.UnidadSolicita, Comentarios = vo.Comentarios,
                });
                return Ok("Su solicitud se envió al administrador del conjunto.");
            });

            Post<UnidadAsignaVO>("UnidadAsignada/UpdateNombreUnidadAsigna", vo =>
            {
                Assignment assignment = OwnAssignment(vo, vo.Clave);
                if (string.IsNullOrWhiteSpace(vo.Nombre))
                    throw new ApiError("Favor de revisar los datos.", ("Nombre", "El campo es requerido."));
                assignment.Nombre = vo.Nombre;
                return Ok("El nombre se actualizó correctamente.");
            });

            Post<UnidadAsignaVO>("UnidadAsignada/UpdateLocationUnidadAsigna", vo =>
            {
                Assignment assignment = OwnAssignment(vo, vo.Clave);
                assignment.Latitud = vo.Latitud;
                assignment.Longitud = vo.Longitud;
                return Ok("La localización se actualizó correctamente.");
            });

            Post<UnidadAsignaGrupoVO>("UnidadAsignada/ObtenerUnidadAsignaGrupoTipo", vo =>
            {
                Assignment assignment = OwnAssignment(vo, vo.Clave);
                return Ok(new UnidadAsignaResponseVO { IsUnidadHija = State.GroupLinks.Any(g => g.Hija == assignment.Clave) });
            });

            Post<RequestVO>("UnidadAsignada/ObtenerUnidadAsignaGrupoList", vo =>
            {
                User user = Auth(vo);
                var list = State.GroupLinks
                    .Where(g => State.Assignments.Any(a => a.Clave == g.Padre && a.Usuario == user.Clave))
                    .Select(g => new UnidadAsignaGrupoVO
                    {
                        Clave = g.Clave, UnidadAsignaPadre = g.Padre, UnidadAsignaHija = g.Hija, FechaGeneracion = g.FechaGeneracion,
                        SocioHijaDesc = State.Users.First(u => u.Clave == State.Assignments.First(a => a.Clave == g.Hija).Usuario).FullName,
                    }).ToList();
                return Ok(new UnidadAsignaResponseVO { UnidadAsignaGrupoList = list });
            });

            Post<UnidadAsignaGrupoVO>("UnidadAsignada/CreateUnidadAsignaGrupo", vo =>
            {
                Assignment padre = OwnAssignment(vo, vo.UnidadAsignaPadre ?? 0);
                if (State.GroupLinks.Any(g => g.Hija == padre.Clave))
                    throw new ApiError("Solo el titular de la unidad puede asociar cuentas.");
                User hija = State.Users.FirstOrDefault(u => u.Clave == vo.UsuarioHija && u.Clave != padre.Usuario)
                    ?? throw new ApiError("La cuenta no existe.");
                if (State.Assignments.Any(a => a.Usuario == hija.Clave && a.Unidad == padre.Unidad))
                    throw new ApiError("La cuenta ya está asociada a la unidad.");
                var assignment = new Assignment
                {
                    Clave = State.Next(State.Assignments, a => a.Clave), Unidad = padre.Unidad, Usuario = hija.Clave,
                    Nombre = padre.Nombre, FechaAsigna = DateTime.Now,
                };
                State.Assignments.Add(assignment);
                State.GroupLinks.Add(new GroupLink { Clave = State.Next(State.GroupLinks, g => g.Clave), Padre = padre.Clave, Hija = assignment.Clave, FechaGeneracion = DateTime.Now });
                return Ok("La cuenta se asoció a la unidad.");
            });

            Post<UnidadAsignaGrupoVO>("UnidadAsignada/RemoveUnidadAsignaGrupo", vo =>
            {
                Assignment padre = OwnAssignment(vo, vo.UnidadAsignaPadre ?? 0);
                GroupLink link = State.GroupLinks.FirstOrDefault(g => g.Clave == vo.Clave && g.Padre == padre.Clave)
                    ?? throw new ApiError("La cuenta no pertenece al grupo.");
                State.GroupLinks.Remove(link);
                State.Assignments.RemoveAll(a => a.Clave == link.Hija);
                return Ok("La cuenta se eliminó del grupo.");
            });
        }

        /// <summary>The caller's own assignment with this id.</summary>
        private Assignment OwnAssignment(RequestVO request, int clave)
        {
            User user = Auth(request);
            return State.Assignments.FirstOrDefault(a => a.Clave == clave && a.Usuario == user.Clave)
                ?? throw new ApiError("La unidad no está asignada a su cuenta.");
        }
    }
}
