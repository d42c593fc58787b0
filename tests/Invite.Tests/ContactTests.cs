/*
 * Drives the contacts tab through `Host`, which taps, types, answers alerts and waits for text on
 * the rendered screen, while the tests seed and inspect `Server.State` directly. Each test signs
 * in and opens "Contactos" first. The tests cover paging, search and reload of the list; the
 * validation messages shown when adding or editing a contact; deletion after a confirmation; and
 * sending the phone's contacts. That last test covers a contacts file with nothing to send and a
 * refused contacts permission.
 */
using System.IO;
using System.Linq;
using Invite.Server;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xunit;

namespace Invite.Tests
{
    public class ContactTests : AppTest
    {
        /// <summary>
        /// Every test starts from here, so the list is already requested before a test seeds more
        /// rows or waits for any of them.
        /// </summary>
        private void OpenContacts()
        {
            SignIn();
            Host.Tap("Contactos");
            Host.Idle();
        }

        private void AddContacts(int count)
        {
            for (int i = 1; i <= count; i++)
                Server.State.Contacts.Add(new Contact { Clave = i, Usuario = 1, Nombre = $"Contacto {i:00}", Correo = $"c{i}@example.com" });
        }

        [Fact]
        public void BrowsesSearchesAndPagesContacts()
        {
            // The 60 numbered contacts plus Zoe make 61 rows. The first load stops at "Contacto
            // 50", so Zoe only shows up after more pages have loaded.
            AddContacts(60);
            Server.State.Contacts.Add(new Contact { Clave = 61, Usuario = 1, Nombre = "Zoe", Telefono = "5599" });
            OpenContacts();
            Host.WaitFor("row: Contacto 50");
            Assert.DoesNotContain("Contacto 51", Host.Screen());
            ScrollUntil("row: Zoe");

            // "5599" is only in Zoe's phone. Waiting for "Contacto 01" to disappear makes sure the
            // filtered result has replaced the full list before the screen is read.
            Host.Type("sBar", "5599");
            Host.WaitGone("Contacto 01");
            // The row shows an empty email before the slash because Zoe has only a phone.
            string screen = Host.WaitFor("row: Zoe |  / 5599");
            Assert.DoesNotContain("row: Contacto", screen);

            // Reload must bring back the unfiltered first page.
            Host.Tap("Recargar");
            Host.WaitFor("row: Contacto 01");
        }

        [Fact]
        public void AddsAndEditsAContact()
        {
            OpenContacts();
            // The three saves exercise the validation in order: first neither email nor phone,
            // then an email without a domain, then a valid email.
            Host.Tap("Nuevo");
            Host.WaitFor("== ContactoPage");
            Host.Type("txtNombre", "Luis");
            Host.Tap("GUARDAR");
            Host.WaitFor("El campo Correo o Teléfono es obligatorio.");
            Host.Type("txtCorreo", "luis@");
            Host.Tap("GUARDAR");
            Host.WaitFor("El campo Correo no tiene formato de correo válido.");
            Host.Type("txtCorreo", "luis@example.com");
            Host.Tap("GUARDAR");
            Host.WaitFor("El contacto se guardó correctamente.");
            Host.Answer("Aceptar");
            Host.WaitFor("row: Luis | luis@example.com");

            // The "> *" target opens the row's action sheet, and `Answer` picks "Editar" from it.
            Host.Tap("Luis > *");
            Host.Answer("Editar");
            Assert.Contains("entry txtCorreo: luis@example.com", Host.WaitFor("== ContactoPage"));
            Host.Type("txtTelefono", "5512345678");
            Host.Tap("GUARDAR");
            Host.WaitFor("El contacto se actualizó correctamente.");
            Host.Answer("Aceptar");
            Host.WaitFor("row: Luis | luis@example.com / 5512345678");
            // Only one stored contact means the edit updated Luis rather than adding a copy.
            Assert.Single(Server.State.Contacts);
        }

        [Fact]
        public void DeletesAContactAfterConfirming()
        {
            AddContacts(2);
            OpenContacts();
            Host.WaitFor("row: Contacto 02");
            // The delete only happens after the extra "Si" confirmation. The remaining contact
            // must be the one with key 2.
            Host.Tap("Contacto 01 > *");
            Host.Answer("Eliminar");
            Host.WaitFor("¿Confirma que desea eliminar el contacto?");
            Host.Answer("Si");
            Host.WaitFor("El contacto se eliminó correctamente.");
            Host.Answer("Aceptar");
            Host.WaitGone("Contacto 01");
            Assert.Equal(2, Assert.Single(Server.State.Contacts).Clave);
        }

        [Fact]
        public void UploadsOnlyThePhonesUsableContacts()
        {
            // "Actualizar" sends the phone's contacts after a confirmation. Afterwards the server
            // holds exactly "Ana López" and "Carlos", sorted by name for the comparison.
            OpenContacts();
            Host.Tap("Actualizar");
            Host.WaitFor("¿Confirma que desea enviar los contactos del Móvil?");
            Host.Answer("Aceptar");
            Host.WaitFor("alert: Aviso");
            Host.Answer("Aceptar");
            // Both rows come in one load, which may follow another: the list is waited for whole.
            Assert.Contains("row: Ana López | ana@example.com / 5512345678", Host.WaitFor("row: Carlos |  / 5587654321"));
            Assert.Equal(new[] { "Ana López", "Carlos" }, Server.State.Contacts.Select(c => c.Nombre).OrderBy(n => n));

            // Replaces the phone's contacts with a single entry, so the next send finds nothing to
            // upload and says so.
            File.WriteAllText(Path.Combine(DataDir, "contacts.json"), "[{ \"FirstName\": \"Sin\", \"Phones\": [{ \"Type\": \"Work\", \"Number\": \"1\" }] }]");
            Host.Tap("Actualizar");
            Host.WaitFor("No se encontraron contactos para el envío.");
            Host.Answer("Aceptar");

            // With the contacts permission refused, a "Permisos" alert appears. After "Ignorar" no
            // alert is left, and the server still has the two contacts from the first send.
            CrossPermissions.Current.Refused.Add(Permission.Contacts);
            Host.Tap("Actualizar");
            Host.WaitFor("alert: Permisos");
            Host.Answer("Ignorar");
            Assert.DoesNotContain("alert:", Host.Idle());
            Assert.Equal(2, Server.State.Contacts.Count);
        }
    }
}
