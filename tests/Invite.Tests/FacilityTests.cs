/*
 * Tests the facilities tab of a unit's workspace. It covers listing the complex's facilities and
 * reloading them, refusing a facility the user may not book, and the reservation page's slot
 * choice and validation. It also covers the "my bookings" list with its status filters and paging.
 * Facilities and bookings are seeded straight into `Server.State` before the app reads them.
 */
using System;
using System.Linq;
using Invite.Server;
using Xunit;

namespace Invite.Tests
{
    public class FacilityTests : AppTest
    {
        /// <summary>
        /// Formatted as the date fields expect input, and computed once when the class is first
        /// used.
        /// </summary>
        private static readonly string Tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");

        /// <summary>
        /// Signs in, opens the unit "Mi departamento", waits for the workspace tabs and switches to
        /// "Reservar".
        /// </summary>
        private void OpenFacilities()
        {
            SignIn();
            Host.WaitFor("Mi departamento");
            Host.Tap("Mi departamento");
            Host.WaitFor("tabs: [Invitar]");
            Host.Tap("Reservar");
        }

        /// <summary>
        /// A gym open from 06:00 to 08:00 with 60-minute slots and one booking per slot, which
        /// gives the slots 06:00-07:00 and 07:00-08:00. With `permiso` 2, as used below, the app
        /// refuses to book it.
        /// </summary>
        private Facility Gym(byte permiso) => new Facility
        {
            Clave = 3, ConjuntoHabitacional = 1, Nombre = "Gimnasio", Orden = 3, IsActive = true, HoraApertura = TimeSpan.FromHours(6),
            HoraCierre = TimeSpan.FromHours(8), TiempoSlot = 60, CitasPorSlot = 1, TipoPermisoSolicita = permiso, Lista = { 2 },
        };

        [Fact]
        public void ListsTheComplexsFacilitiesAndReloadsThem()
        {
            OpenFacilities();
            Host.WaitFor("row: Salón de fiestas");
            // The gym is added after the first load, so only "Recargar" can make it appear.
            Server.State.Facilities.Add(Gym(1));
            Host.Tap("Recargar");
            Host.WaitFor("row: Gimnasio");
        }

        [Fact]
        public void BooksAFreeSlotAfterThePermissionCheck()
        {
            Server.State.Facilities.Add(Gym(2));
            // Limits the second seeded facility to one booking per slot. The booking below, by
            // another user on facility 2, fills its 07:00-08:00 slot tomorrow.
            Server.State.Facilities[1].CitasPorSlot = 1;
            Server.State.Bookings.Add(new Booking { Clave = 1, Usuario = 2, Recurso = 2, FechaSolicitud = DateTime.Today.AddDays(1), HoraInicio = TimeSpan.FromHours(7), HoraFin = TimeSpan.FromHours(8), Estatus = 1 });
            OpenFacilities();
            Host.WaitFor("row: Gimnasio");
            // The refusal is checked twice to show it repeats on every tap, not only the first
            // time.
            for (int i = 0; i < 2; i++)
            {
                Host.Tap("Gimnasio");
                Host.WaitFor("alert: Error / No tiene permiso para reservar Gimnasio.");
                Host.Answer("Aceptar");
            }

            Host.Tap("Alberca");
            Host.WaitFor("== ReservaPage");
            string screen = Host.Idle();
            Assert.Contains("label: Alberca", screen);
            Assert.Contains("image img", screen);
            // The slots depend on the date, so the test waits for idle after setting it and before
            // choosing one.
            Host.Type("dtFecha", Tomorrow);
            Host.Idle();
            Host.Tap("RESERVAR");
            Host.WaitFor("Es requerido seleccionar un horario.");
            Host.Answer("Aceptar");
            // Tapping the full 07:00 slot selects nothing, so "RESERVAR" still reports that a slot
            // is required.
            Host.Tap("07:00 - 08:00 > *");
            Host.Tap("RESERVAR");
            Host.WaitFor("Es requerido seleccionar un horario.");
            Host.Answer("Aceptar");
            Host.Tap("08:00 - 09:00 > *");
            Host.Tap("RESERVAR");
            Host.WaitFor("Su reservación se realizó correctamente.");
            Host.Answer("Aceptar");
            Host.WaitFor("== RecursoListPage");
            Booking booking = Server.State.Bookings.Last();
            // The stored booking belongs to the signed-in user 1, starts at 08:00 and has status
            // 1.
            Assert.Equal((1, TimeSpan.FromHours(8), (byte)1), (booking.Usuario, booking.HoraInicio, booking.Estatus));
        }

        [Fact]
        public void ReviewsMyBookingsFilteredByStatus()
        {
            DateTime day = DateTime.Today.AddDays(2);
            // Bookings fall two days ahead and run from 9 + clave to 10 + clave. For example,
            // clave 3 gives 12:00-13:00. `FechaCreacion` grows with clave.
            void Book(int clave, int usuario, int recurso, byte estatus, string comentario = null) => Server.State.Bookings.Add(new Booking
            {
                Clave = clave, Usuario = usuario, Recurso = recurso, FechaSolicitud = day, HoraInicio = TimeSpan.FromHours(9 + clave),
                HoraFin = TimeSpan.FromHours(10 + clave), Estatus = estatus, Comentario = comentario, FechaCreacion = DateTime.Now.AddMinutes(clave),
            });
            // Status 1 is shown as "Autorizada", 0 as "Pendiente" and 2 as "Rechazada". The
            // booking with clave 3 shows its comment before the status.
            Book(1, 1, 2, 1);
            Book(2, 1, 1, 0);
            Book(3, 1, 1, 2, "Mantenimiento");
            OpenFacilities();
            Host.Tap("MIS RESERVACIONES");
            string screen = Host.WaitFor("| Autorizada");
            // Rows are counted as the screen lines that begin with "  row:".
            Assert.Equal(3, screen.Split('\n').Count(l => l.StartsWith("  row:")));
            Assert.Contains("row: Salón de fiestas | 12:00 - 13:00 |", screen);
            Assert.Contains("| Mantenimiento | Rechazada", screen);

            // The filters add up: with "Autorizadas" and then "Rechazadas" on, the two matching
            // rows show and the pending one stays hidden.
            Host.Tap("Autorizadas > *");
            Host.WaitGone("| Pendiente");
            Host.WaitFor("| Autorizada");
            Host.Tap("Rechazadas > *");
            screen = Host.WaitFor("| Rechazada");
            Assert.Equal(2, screen.Split('\n').Count(l => l.StartsWith("  row:")));
            Assert.Contains("| Autorizada", screen);
            Assert.DoesNotContain("| Pendiente", screen);

            // Adds 52 rejected bookings (keys 4 to 55). With both filters on, that makes 55
            // matching rows, more than one page.
            for (int i = 4; i <= 55; i++)
                Book(i, 1, 2, 2, $"Reserva {i}");
            Host.Tap("Recargar");
            Host.WaitFor("| Reserva 55 |");
            // The scroll to the loading row, the reload and the extra booking 56 all happen while
            // the test holds `Server.State`'s lock.
            lock (Server.State)
            {
                // A reload while the next page is still on its way starts again from the first page.
                ScrollUntil("loading");
                Host.Tap("Recargar");
                Book(56, 1, 2, 2, "Reserva nueva");
            }
            screen = Host.WaitFor("| Reserva nueva |");
            // 56 bookings now match the filters. Exactly 50 rows means the reload replaced the
            // list with a fresh first page instead of appending to the pending one.
            Assert.Equal(50, screen.Split('\n').Count(l => l.StartsWith("  row:")));
        }
    }
}
