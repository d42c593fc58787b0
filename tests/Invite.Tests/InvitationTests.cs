/*
 * Tests the invitation workspace of a unit. It covers creating one invitation per chosen contact,
 * with form validation and a reset afterwards, and the repeat rules (weekly, every two weeks,
 * monthly, custom and no expiry), whose planned dates are read from the repeat page's controls. It
 * also covers the "Mis Invitaciones" list with paging, the no-expiry switch, resend, cancel and
 * reschedule. Helpers seed contacts and invitations into `Server.State` and read page state
 * through `Host.Ui.Invoke`, so control trees and view models are only touched on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Invite.Pages.Invitacion;
using Invite.Server;
using Invite.VO.Invitacion;
using Xunit;

namespace Invite.Tests
{
    public class InvitationTests : AppTest
    {
        /// <summary>
        /// All tests build their dates from this Monday, so weekday names are fixed: +1 is Tuesday,
        /// +2 Wednesday and +4 Friday.
        /// </summary>
        private static readonly DateTime Monday = NextMonday();

        /// <summary>
        /// Starts seven days ahead and moves forward to the next Monday, so the result is 7 to 13
        /// days away and always in the future. For example, starting on a Wednesday, +7 is a
        /// Wednesday and the loop stops five days later, 12 days from today.
        /// </summary>
        private static DateTime NextMonday()
        {
            DateTime day = DateTime.Today.AddDays(7);
            while (day.DayOfWeek != DayOfWeek.Monday)
                day = day.AddDays(1);
            return day;
        }

        /// <summary>
        /// This is the text form that `Host.Type` needs for the date fields.
        /// </summary>
        private static string Day(DateTime date) => date.ToString("yyyy-MM-dd");

        /// <summary>Signs in with contacts Ana and Beto and opens the unit's workspace on "Invitar".</summary>
        private void OpenWorkspace()
        {
            Server.State.Contacts.Add(new Contact { Clave = 1, Usuario = 1, Nombre = "Ana", Correo = "ana@example.com" });
            Server.State.Contacts.Add(new Contact { Clave = 2, Usuario = 1, Nombre = "Beto", Telefono = "5511" });
            SignIn();
            Host.WaitFor("Mi departamento");
            Host.Tap("Mi departamento");
            Host.WaitFor("tabs: [Invitar]");
        }

        /// <summary>
        /// "AGREGAR" opens the contact picker. Picking the name returns to the invitation page, and
        /// the helper waits for that page before the next step.
        /// </summary>
        private void AddGuest(string nombre)
        {
            Host.Tap("AGREGAR");
            Host.WaitFor("row: " + nombre);
            Host.Tap(nombre);
            Host.WaitFor("== InvitacionPage");
        }

        /// <summary>
        /// Confirms the send and closes the notice that starts with "Se generaron".
        /// </summary>
        private void Send()
        {
            Host.Tap("ENVIAR");
            Host.WaitFor("¿Confirma que desea enviar la invitación a sus contactos seleccionados?");
            Host.Answer("Aceptar");
            Host.WaitFor("alert: Aviso / Se generaron");
            Host.Answer("Aceptar");
        }

        /// <summary>
        /// Picks the repeat kind from the action sheet. When days are given, it ticks each one on
        /// the day list and goes back. Without days (as for "Personalizado") it stays on the repeat
        /// page.
        /// </summary>
        private void Repeat(string kind, params string[] days)
        {
            Host.Tap("REPETIR");
            Host.WaitFor("== InvitacionRepetirPage");
            Host.Tap("Repetir Invitación");
            Host.Answer(kind);
            if (days.Length > 0)
            {
                Host.Tap("Días");
                Host.WaitFor("== InvitacionRepetirDiasListPage");
                foreach (string day in days)
                    Host.Tap(day);
                Host.Back();
                Host.WaitFor("== InvitacionRepetirPage");
            }
        }

        /// <summary>
        /// Sets the end date of the repetition on the repeat page.
        /// </summary>
        private void Until(DateTime hasta) => Host.Type("dtFecha", Day(hasta));

        /// <summary>
        /// Collects the `ListViewItem` binding contexts under the "lstViewFechas" layout and casts
        /// each item's `Data` to `DateTime`, on the UI thread. Other children are skipped by
        /// `OfType`.
        /// </summary>
        private List<DateTime> Planned() => Host.Ui.Invoke(() => ((Xamarin.Forms.StackLayout)((InvitacionRepetirPage)Host.CurrentPage).FindByName("lstViewFechas"))
            .Children.Select(c => c.BindingContext).OfType<Invite.ViewModel.ListViewItem>().Select(i => (DateTime)i.Data).ToList());

        /// <summary>Waits until the page lists these dates (it recomputes them a quarter second after a change), then checks them.</summary>
        private void AssertPlanned(IEnumerable<DateTime> dates)
        {
            // Polls every 50 ms for up to 15 seconds. The assertion after the loop then reports
            // the difference if the dates never matched.
            for (DateTime end = DateTime.Now.AddSeconds(15); !Planned().SequenceEqual(dates) && DateTime.Now < end;)
                System.Threading.Thread.Sleep(50);
            Assert.Equal(dates, Planned());
        }

        [Fact]
        public void CreatesAnInvitationPerContactAndClearsTheForm()
        {
            OpenWorkspace();
            // A start time of 00:00 today is already past. One alert is shown, and then all three
            // field errors appear together on the page.
            Host.Type("tpHoraInicio", "00:00");
            Host.Tap("ENVIAR");
            Host.WaitFor("Error al validar los datos del formulario.");
            Host.Answer("Aceptar");
            string screen = Host.Idle();
            Assert.Contains("El campo Hora Inicio debe ser mayor a la Hora Actual.", screen);
            Assert.Contains("Favor de seleccionar Tipo de Visita.", screen);
            Assert.Contains("Favor de ingresar al menos un Contacto.", screen);

            // Monday from 10:00 to 12:30, with a car, a comment and the visit type "Servicio".
            Host.Type("dtFecha", Day(Monday));
            Host.Type("tpHoraInicio", "10:00");
            Host.Type("tpHoraFin", "12:30");
            Host.Type("swRequiereCoche", "on");
            Host.Type("txtComentarios", "Traer credencial");
            Host.Tap("Servicio");
            AddGuest("Ana");
            // Adding Ana twice still lists her once.
            AddGuest("Ana");
            AddGuest("Beto");
            Assert.Single(Host.Screen().Split('\n'), l => l == "label: Ana");
            // The row action removes Beto, who is then added again, so both contacts are sent.
            Host.Tap("Beto > *");
            Assert.DoesNotContain("label: Beto", Host.Idle());
            AddGuest("Beto");
            Send();

            // One invitation is created per contact, with contact keys 1 and 2.
            Assert.Equal(new[] { 1, 2 }, Server.State.Invitations.Select(i => i.Contacto).OrderBy(c => c));
            Invitation first = Server.State.Invitations[0];
            // The stored invitation combines Monday with the entered times. The expected values
            // are `RequiereCoche` 1, `Tipo` 2, `EsMultiusuario` 1 and `SeRepite` 0.
            Assert.Equal((Monday.AddHours(10), Monday.AddHours(12.5), (byte)1, 2, "Traer credencial", (byte)1, (byte)0),
                (first.HoraInicio, first.HoraFin, first.RequiereCoche, first.Tipo.Value, first.Comentario, first.EsMultiusuario, first.SeRepite));
            // After sending, the form resets: no guests, an empty comment and today's date.
            screen = Host.Idle();
            Assert.DoesNotContain("label: Ana", screen);
            Assert.Contains("editor txtComentarios: \n", screen);
            Assert.Contains($"date dtFecha: {Day(DateTime.Today)}", screen);
            Host.Tap("Mis Invitaciones");
            Host.WaitFor("row: Ana");

            // Back on "Invitar", cancelling and confirming drops the guest that was just added.
            Host.Tap("Invitar");
            AddGuest("Ana");
            Host.Tap("CANCELAR");
            Host.Answer("Aceptar");
            Assert.DoesNotContain("label: Ana", Host.Idle());
        }

        [Fact]
        public void SendsARepeatingInvitationWithTheComputedDates()
        {
            OpenWorkspace();
            Host.Type("dtFecha", Day(Monday));
            Host.Tap("REPETIR");
            Host.WaitFor("== InvitacionRepetirPage");
            // "OK" with nothing chosen shows both the missing-kind error and the missing-days
            // error.
            Host.Tap("OK");
            string screen = Host.Idle();
            Assert.Contains("Es requerido seleccionar el Tipo de Reunión.", screen);
            Assert.Contains("Es requerido ingresar Días Planificados.", screen);
            Host.Back();

            // Weekly on Monday and Wednesday until Monday + 13 gives days 0, 2, 7 and 9. The next
            // Monday, day 14, is past the end date.
            Repeat("Semanalmente", "Lunes", "Miércoles");
            Until(Monday.AddDays(13));
            AssertPlanned(new[] { 0, 2, 7, 9 }.Select(d => Monday.AddDays(d)));
            Host.Tap("OK");
            Host.WaitFor("== InvitacionPage");
            Host.Tap("Invitado");
            AddGuest("Ana");
            Send();
            // With one guest, every planned date becomes its own invitation, in date order, and
            // each is marked as repeating.
            Assert.Equal(new[] { 0, 2, 7, 9 }.Select(d => Monday.AddDays(d)), Server.State.Invitations.Select(i => i.Fecha));
            Assert.All(Server.State.Invitations, i => Assert.Equal((byte)1, i.SeRepite));

            Host.Type("dtFecha", Day(Monday));
            // "Sin caducidad" with only Friday plans just Monday + 4.
            Repeat("Sin caducidad", "Viernes");
            AssertPlanned(new[] { Monday.AddDays(4) });
            Host.Tap("OK");
            Host.Tap("Invitado");
            AddGuest("Ana");
            AddGuest("Beto");
            Host.Tap("ENVIAR");
            // Sending such an invitation to two contacts is rejected. Once Beto is removed, the
            // send goes through.
            Host.Answer("Aceptar");
            Host.WaitFor("En invitaciones que no caducan, seleccionar solo un Contacto.");
            Host.Tap("Beto > *");
            Send();
            Invitation sinCaducidad = Server.State.Invitations.Last();
            Assert.Equal((Monday.AddDays(4), (byte?)1), (sinCaducidad.Fecha, sinCaducidad.EstatusSinCaducidad));
        }

        [Fact]
        public void EachRepetitionKindYieldsItsDates()
        {
            OpenWorkspace();
            Host.Type("dtFecha", Day(Monday));

            // Every two weeks on Monday and Wednesday until Monday + 30 gives days 0, 2, 14, 16,
            // 28 and 30.
            Repeat("2 Semanas", "Lunes", "Miércoles");
            Until(Monday.AddDays(30));
            AssertPlanned(new[] { 0, 2, 14, 16, 28, 30 }.Select(d => Monday.AddDays(d)));
            Host.Back();

            // `first` is day 1 of the month after Monday's month. The end date is the last day of
            // the month after `first`. "Día 1" then gives `first` and the first day of the
            // following month. "Día 31" gives only months that have a 31st, from Monday on. For
            // example, with Monday on 15 March the expected dates are 31 Mar, 1 Apr, 1 May and 31
            // May, while 30 Apr is dropped.
            DateTime first = new DateTime(Monday.Year, Monday.Month, 1).AddMonths(1);
            Repeat("Mensualmente", "Día 1", "Día 31");
            Until(first.AddMonths(2).AddDays(-1));
            var monthly = new List<DateTime> { first, first.AddMonths(1) };
            monthly.AddRange(new[] { first.AddDays(-1), first.AddMonths(1).AddDays(-1), first.AddMonths(2).AddDays(-1) }.Where(d => d.Day == 31 && d >= Monday));
            AssertPlanned(monthly.OrderBy(d => d));
            Host.Back();

            Repeat("Personalizado");
            // Adding day 3 twice keeps one copy, and the list comes out sorted even though day 1
            // was added later.
            foreach (int d in new[] { 3, 1, 3 })
            {
                Host.Type("dtFechaPersonalizada", Day(Monday.AddDays(d)));
                Host.Tap("AGREGAR");
            }
            Assert.Equal(new[] { Monday.AddDays(1), Monday.AddDays(3) }, Planned());
            // Removing Tuesday's row leaves only Monday + 3.
            Host.Tap("Martes, " + Monday.AddDays(1).ToString("dd/MM/yyyy") + " > *");
            Assert.Equal(new[] { Monday.AddDays(3) }, Planned());
        }
        /// <summary>
        /// `Header` defaults to the invitation's own key, so each invitation forms its own group
        /// unless a header is given. Every invitation is for unit 1 with type 1 and runs from 10:00
        /// to 11:00 on `fecha`. The object is returned so a caller can set more fields, such as
        /// `Estatus`.
        /// </summary>
        private Invitation AddInvitation(int clave, int contacto, DateTime fecha, int header = 0, byte seRepite = 0, byte multi = 0, int usuario = 1, byte? sinCaducidad = null, byte todoDia = 0)
        {
            var invitation = new Invitation
            {
                Clave = clave, Header = header == 0 ? clave : header, Unidad = 1, Usuario = usuario, Contacto = contacto, Fecha = fecha,
                HoraInicio = fecha.AddHours(10), HoraFin = fecha.AddHours(11), SeRepite = seRepite, EsMultiusuario = multi,
                EstatusSinCaducidad = sinCaducidad, TodoDia = todoDia, Tipo = 1,
            };
            Server.State.Invitations.Add(invitation);
            return invitation;
        }

        private void OpenInvitations()
        {
            OpenWorkspace();
            Host.Tap("Mis Invitaciones");
        }

        /// <summary>
        /// Copies the list page's items on the UI thread, so a later load can't change the list
        /// being checked.
        /// </summary>
        private List<InvitacionItem> Items() => Host.Ui.Invoke(() => ((InvitacionListPage)Host.CurrentPage).Items.ToList());

        [Fact]
        public void ListsTheUnitsInvitationsWithPagingAndTheNoExpirySwitch()
        {
            // Seeds 55 of Ana's invitations on Monday + 1 to + 55. It adds one invitation from
            // user 2, who shares unit 1, for Carla on Monday + 100 with `Estatus` 1. It also adds
            // one no-expiry invitation for Beto.
            for (int i = 1; i <= 55; i++)
                AddInvitation(i, 1, Monday.AddDays(i));
            Server.State.Assignments.Add(new Assignment { Clave = 2, Unidad = 1, Usuario = 2, Nombre = "Casa" });
            Server.State.Contacts.Add(new Contact { Clave = 3, Usuario = 2, Nombre = "Carla", Correo = "carla@example.com" });
            AddInvitation(56, 3, Monday.AddDays(100), usuario: 2).Estatus = 1;
            AddInvitation(57, 2, Monday, sinCaducidad: 1);
            OpenInvitations();
            // The first page holds 50 items. After scrolling to Ana's earliest date there are 56:
            // Ana's 55 and Carla's 1. Beto's no-expiry invitation is not among them.
            Host.WaitFor("row: Carla");
            Assert.Equal(50, Items().Count);
            ScrollUntil("row: Ana | " + Monday.AddDays(1).ToString("dd/MM/yyyy"));
            List<InvitacionItem> items = Items();
            Assert.Equal(56, items.Count);
            // Carla's invitation, created by the other user, comes first and is not editable. The
            // next item, one of the signed-in user's pending ones, is editable.
            Assert.Equal(('\uF00C', false, "VR"), (items[0].IconoEstatus.Value, items[0].Editable, items[0].Abrev));
            Assert.Equal(('\uF02B', true, "DM"), (items[1].IconoEstatus.Value, items[1].Editable, items[1].Abrev));
            Assert.DoesNotContain("Beto", Host.Screen());

            // With the switch on, only the no-expiry invitation is listed.
            Host.Type("swSinCaducidad", "on");
            Host.WaitGone("row: Ana");
            Host.WaitFor("row: Beto");
            Assert.Single(Items());
        }

        [Fact]
        public void ResendsAnOwnPendingInvitation()
        {
            AddInvitation(1, 1, Monday);
            OpenInvitations();
            Host.WaitFor("row: Ana");
            Host.Tap("Ana > *");
            Host.Answer("Reenviar");
            Host.WaitFor("La invitación se reenvió correctamente.");
            // The server's log records the resend with the invitation key and the contact's email.
            Assert.Equal("invitación 1 reenviada a Ana (ana@example.com)", Server.State.Log.Last());
        }

        [Fact]
        public void CancelsAnInvitationForAllItsGuests()
        {
            // Three repeating, multi-user invitations share header 1: Ana and Beto on Monday, and
            // Ana again on Monday + 7.
            AddInvitation(1, 1, Monday, header: 1, seRepite: 1, multi: 1);
            AddInvitation(2, 2, Monday, header: 1, seRepite: 1, multi: 1);
            AddInvitation(3, 1, Monday.AddDays(7), header: 1, seRepite: 1, multi: 1);
            OpenInvitations();
            Host.WaitFor("row: Beto");
            Host.Tap($"Ana | {Monday:dd/MM/yyyy} > *");
            Host.Answer("Cancelar");
            string screen = Host.WaitFor("== InvitacionCancelarPage");
            Assert.Contains("label: Cancelar todas las repeticiones futuras", screen);
            // With "all guests" on, cancelling Ana's Monday invitation also cancels Beto's (status
            // 9). The Monday + 7 repetition stays at 0 because the future-repetitions switch is
            // left off.
            Host.Type("swTodosInvitados", "on");
            Host.Tap("CONFIRMAR");
            Host.WaitFor("La invitación se canceló correctamente.");
            Host.Answer("Aceptar");
            Host.WaitFor("== InvitacionListPage");
            Host.WaitFor("row: Beto");
            Assert.Equal(new byte[] { 9, 9, 0 }, Server.State.Invitations.Select(i => i.Estatus));
            // Items come latest date first, so the still-pending Monday + 7 invitation leads,
            // followed by the two cancelled ones.
            Assert.Equal(new[] { '\uF02B', '\uF00D', '\uF00D' }, Items().Select(i => i.IconoEstatus.Value));
        }

        [Fact]
        public void ReschedulesAnInvitationButNotARepeatingAllDayOne()
        {
            AddInvitation(1, 1, Monday);
            AddInvitation(2, 2, Monday.AddDays(1), seRepite: 1, todoDia: 1);
            OpenInvitations();
            Host.WaitFor("row: Beto");
            Host.Tap("Beto > *");
            Host.Answer("Recalendarizar");
            // A repeating all-day invitation can't be rescheduled. The page says so, and
            // `Host.Tap` throws because "CONFIRMAR" can't be tapped there.
            Assert.Contains("NO SE PUEDE RECALENDARIZAR", Host.WaitFor("== InvitacionRecalendarizarPage"));
            Assert.Throws<InvalidOperationException>(() => Host.Tap("CONFIRMAR"));
            Host.Back();

            Host.Tap("Ana > *");
            Host.Answer("Recalendarizar");
            Host.WaitFor("== InvitacionRecalendarizarPage");
            // Today at 00:00 is rejected as a past start. Monday + 2 from 16:00 to 18:00 is stored
            // as the new times.
            Host.Type("dtFecha", Day(DateTime.Today));
            Host.Type("tpHoraInicio", "00:00");
            Host.Tap("CONFIRMAR");
            Host.Answer("Aceptar");
            Host.WaitFor("El campo Hora Inicio debe ser mayor a la Hora Actual.");
            Host.Type("dtFecha", Day(Monday.AddDays(2)));
            Host.Type("tpHoraInicio", "16:00");
            Host.Type("tpHoraFin", "18:00");
            Host.Tap("CONFIRMAR");
            Host.WaitFor("La invitación se recalendarizó correctamente.");
            Host.Answer("Aceptar");
            Host.WaitFor($"row: Ana | {Monday.AddDays(2):dd/MM/yyyy}");
            Assert.Equal((Monday.AddDays(2).AddHours(16), Monday.AddDays(2).AddHours(18)), (Server.State.Invitations[0].HoraInicio, Server.State.Invitations[0].HoraFin));
        }
    }
}
