/*
 * Tests the units screen after sign-in. It covers listing and reloading units, asking to join a
 * complex chosen from a paged search, and renaming a unit. It also covers setting a unit's
 * location from GPS, which tabs the workspace offers to an owner and to a linked account, and
 * linking and unlinking another account in "Mi Grupo". Results are checked in `Server.State` as
 * well as on screen.
 */
using System;
using System.Linq;
using Invite.Server;
using Xunit;

namespace Invite.Tests
{
    public class UnitTests : AppTest
    {
        [Fact]
        public void ListsMyUnitsAndReloadsThem()
        {
            SignIn();
            // The unit row shows its name followed by its address.
            Assert.Contains("row: Mi departamento | Edificio A Piso 1 101", Host.WaitFor("Mi departamento"));
            // The rename is made only on the server, so it appears only after "Recargar".
            Server.State.Assignments[0].Nombre = "Casa";
            Host.Tap("Recargar");
            Host.WaitFor("row: Casa");
        }

        [Fact]
        public void RequestsAccessToAComplexPickedFromTheSearch()
        {
            SignIn();
            // Adds 55 complexes with keys 101 to 155. Picking "Privada 3" must store key 103 in
            // the request.
            for (int i = 1; i <= 55; i++)
                Server.State.Complexes.Add(new Complex { Clave = 100 + i, Descripcion = $"Privada {i}", Calle = "Calle", Colonia = "Col", Cp = "03000", Municipio = "Mun", EstadoDesc = "Edo", PaisDesc = "País", Socio = "2" });
            Host.Tap("REGISTRAR NUEVA UBICACIÓN");
            Host.WaitFor("== SolicitudUnidadHabitacionalPage");
            // Saving the empty form shows both required-field errors.
            Host.Tap("GUARDAR");
            string screen = Host.Idle();
            Assert.Contains("El campo Conjunto o Dirección es requerido.", screen);
            Assert.Contains("El campo Ubicación es requerido.", screen);

            Host.Tap("Buscar");
            Host.WaitFor("== ConjuntoHabitacionalListPage");
            Host.Type("sBar", "Privada");
            // The search shows 50 results first, so "Privada 51" appears only after scrolling.
            Host.WaitFor("row: Privada 50 |");
            Assert.DoesNotContain("Privada 51 |", Host.Idle());
            ScrollUntil("row: Privada 55 |");
            Host.Tap("Privada 3 |");
            Host.WaitFor("link: Privada 3");
            Host.Type("txtNumero", "B-12");
            Host.Tap("GUARDAR");
            Host.WaitFor("Su solicitud se envió al administrador del conjunto.");
            Host.Answer("Aceptar");
            Host.WaitFor("tabs:");
            JoinRequest request = Assert.Single(Server.State.JoinRequests);
            Assert.Equal((103, "B-12", 1), (request.ConjuntoHabitacional, request.UnidadSolicita, request.Usuario));
        }

        [Fact]
        public void RenamesAUnit()
        {
            SignIn();
            Host.WaitFor("Mi departamento");
            Host.Tap("Mi departamento > *");
            Host.Answer("Cambiar nombre");
            Host.WaitFor("== UnidadHabitacionalNombrePage");
            // An empty name is rejected before the valid one is saved.
            Host.Type("txtNombre", "");
            Host.Tap("GUARDAR");
            Host.WaitFor("El campo es requerido.");
            Host.Type("txtNombre", "Casa de playa");
            Host.Tap("GUARDAR");
            Host.WaitFor("El nombre se actualizó correctamente.");
            Host.Answer("Aceptar");
            Host.WaitFor("row: Casa de playa");
        }

        [Fact]
        public void SetsAUnitLocationFromTheGps()
        {
            SignIn();
            Host.WaitFor("Mi departamento");
            Host.Tap("Mi departamento > *");
            Host.Answer("Configurar localización");
            Host.WaitFor("== UnidadHabitacionalLocationPage");
            // With no GPS position, "OBTENER" shows an error. With a position, it fills the
            // fields, and saving stores them as decimals on the unit's assignment.
            Host.Gps(null, null);
            Host.Tap("OBTENER");
            Host.WaitFor("No fue posible obtener la Localización.");
            Host.Answer("Aceptar");
            Host.Gps(19.4326, -99.1332);
            Host.Tap("OBTENER");
            Host.WaitFor("entry txtLongitud: -99.1332");
            Host.Tap("GUARDAR");
            Host.WaitFor("La localización se actualizó correctamente.");
            Host.Answer("Aceptar");
            Host.WaitFor("tabs:");
            Assert.Equal((19.4326m, -99.1332m), (Server.State.Assignments[0].Latitud, Server.State.Assignments[0].Longitud));
        }

        [Fact]
        public void OpensTheWorkspaceWithMiGrupoOnlyForTheOwner()
        {
            // Adds user 2's assignment to unit 1 and a group link from assignment 1 to assignment
            // 2. The owner sees "Mi Grupo", and the linked neighbour, signed in, does not.
            Server.State.Assignments.Add(new Assignment { Clave = 2, Unidad = 1, Usuario = 2, Nombre = "Casa de Diana" });
            Server.State.GroupLinks.Add(new GroupLink { Clave = 1, Padre = 1, Hija = 2, FechaGeneracion = DateTime.Now });
            SignIn();
            Host.WaitFor("Mi departamento");
            Host.Tap("Mi departamento");
            Host.WaitFor("tabs: [Invitar] | Mis Invitaciones | Mi Grupo | Reservar | Contactos");

            Host.Back();
            Host.Tap("Cerrar sesión");
            Host.Answer("Aceptar");
            Host.WaitFor("== LoginPage");
            SignIn("vecino@invite.test", "vecino123");
            Host.WaitFor("Casa de Diana");
            Host.Tap("Casa de Diana");
            Host.WaitFor("tabs: [Invitar] | Mis Invitaciones | Reservar | Contactos");
        }

        [Fact]
        public void LinksAnAccountToMyUnitAndRemovesIt()
        {
            SignIn();
            Host.WaitFor("Mi departamento");
            Host.Tap("Mi departamento");
            Host.WaitFor("tabs: [Invitar]");
            Host.Tap("Mi Grupo");
            Host.Tap("ASOCIAR CUENTA I-INVITE");
            Host.WaitFor("== GrupoPage");
            // Picking "Víctor Ramos" from the search creates exactly one assignment of user 2 to
            // unit 1.
            Host.Type("sBar", "Ramos");
            Host.WaitFor("row: Víctor Ramos");
            Host.Tap("Víctor Ramos");
            Host.WaitFor("== GrupoListPage");
            Host.WaitFor("row: Víctor Ramos");
            Assert.Single(Server.State.Assignments, a => a.Usuario == 2 && a.Unidad == 1);

            Host.Tap("Víctor Ramos > *");
            Host.WaitFor("Eliminar del grupo");
            // Removing him deletes the group link and every assignment of user 2.
            Host.Answer("Eliminar");
            Host.WaitGone("Víctor Ramos");
            Assert.Empty(Server.State.GroupLinks);
            Assert.DoesNotContain(Server.State.Assignments, a => a.Usuario == 2);
        }
    }
}
