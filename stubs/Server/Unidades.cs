// Stand-in back end: complexes, units, assignments and groups (Catalogos, ConjuntoHabitacional, UnidadAsignada).
using System;
using System.Collections.Generic;
using System.Linq;
using Invite.VO.Base;
using Invite.VO.Catalogos;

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
        }
    }
}
