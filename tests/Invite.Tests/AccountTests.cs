using System.Linq;
using System.Threading;
using Invite.BD;
using Invite.BD.Facade;
using Invite.Pages;
using Invite.Pages.Login;
using Invite.Util;
using Xunit;

namespace Invite.Tests
{
    public class AccountTests : AppTest
    {
        [Fact]
        public void SetsTheServerAddressAfterCheckingIt()
        {
            // No UseServer runs in this test, so the address saved through this field is the only
            // one the app gets.
            Host.Tap("1.0.0");
            Host.Type("txtUrl", "no es una url");
            Host.Tap("Guardar");
            // The malformed address has to be rejected with a validation message once the app
            // settles, before anything is saved.
            Assert.Contains("El campo no cuenta con formato válido.", Host.Idle());
            Host.Type("txtUrl", Server.BaseUrl);
            Host.Tap("Guardar");
            Host.WaitFor("La URL se actualizo de forma exitosa.");
            Host.Answer("Aceptar");
            Host.WaitFor("== LoginPage");
            // The facade runs on the UI thread through Host.Ui.Invoke; the stored URL_REST value
            // must equal what was typed.
            Assert.Equal(Server.BaseUrl, Host.Ui.Invoke(() => new ConfiguracionFacade().GetConfiguracionPorCodigo(IConfiguracion.URL_REST).Valor));
        }

        [Fact]
        public void SignsInAndOnRestartSignsInByItself()
        {
            UseServer();
            Host.Type("txtUsuario", "demo@invite.test");
            Host.Type("txtContrasenia", "mala");
            Host.Tap("INICIAR SESIÓN");
            // The server rejects "mala" for this account, and the app shows that as an error alert
            // that must be answered before signing in again.
            Host.WaitFor("alert: Error / Usuario o contraseña incorrectos.");
            Host.Answer("Aceptar");
            // SignIn types the default demo password into the same fields, replacing the wrong
            // one.
            string screen = SignIn();
            Assert.Contains("tabs: [Ubicación] | Contactos", screen);
            // The navigation root itself must be MainPage, not a page pushed on top of the login
            // page.
            Assert.IsType<MainPage>(Host.Ui.Invoke(() => ((Xamarin.Forms.NavigationPage)Host.App.MainPage).RootPage));

            // Start disposes the running host and starts a new one on the same DataDir, so
            // reaching the tabs without typing anything shows that the stored user signs in by
            // itself.
            Start();
            Host.WaitFor("tabs: [Ubicación]");
        }

        [Fact]
        public void SignsUpWithMatchingPasswordsAndAFreeEmail()
        {
            UseServer();
            Host.Tap("REGISTRATE");
            Host.WaitFor("== SignUpPage");
            Host.Type("txtNombre", "Nora");
            Host.Type("txtApellidos", "Paz");
            Host.Type("Correo electrónico", "demo@invite.test");
            Host.Type("txtContrasenia", "nora1");
            Host.Type("txtContraseniaConfirmar", "otra");
            Host.Tap("GUARDAR");
            // This text differs from the server's "Las contraseñas no coinciden.", so the mismatch
            // is caught by the app before any request.
            Host.WaitFor("Las contraseñas deben ser iguales.");
            Host.Type("txtContraseniaConfirmar", "nora1");
            Host.Tap("GUARDAR");
            // The server compares e-mails without regard to case against the accounts it already
            // holds, and the demo account uses this address.
            Host.WaitFor("El correo ya está registrado.");
            Host.Answer("Aceptar");
            Host.Type("Correo electrónico", "nora@invite.test");
            Host.Tap("GUARDAR");
            Host.WaitFor("Su cuenta se creó correctamente.");
            Host.Answer("Aceptar");
            Host.WaitFor("== LoginPage");
            SignIn("nora@invite.test", "nora1");
        }

        [Fact]
        public void RestoresAForgottenPassword()
        {
            UseServer();
            Host.Tap("RESTABLECER");
            Host.WaitFor("== RestorePage");
            Host.Type("Correo electrónico", "demo@invite.test");
            Host.Tap("GUARDAR");
            Host.WaitFor("Se envió una contraseña temporal a su correo.");
            Host.Answer("Aceptar");
            Host.WaitFor("== LoginPage");
            // The server logs "correo a <email>: su contraseña temporal es <password>" last, so
            // the final space-separated word is the password, e.g. "... temporal es 3f9a1c2b"
            // gives "3f9a1c2b".
            string nueva = Server.State.Log.Last().Split(' ').Last();
            Assert.NotEqual("demo123", nueva);
            // Relies on the demo account being the first user loaded into the server's State.
            Assert.Equal(nueva, Server.State.Users[0].Contrasenia);
            SignIn("demo@invite.test", nueva);
        }

        [Fact]
        public void ChangesThePasswordAndTheStoredUser()
        {
            SignIn();
            Host.Tap("Cambiar Contraseña");
            Host.WaitFor("== ChangePassPage");
            Host.Type("txtContraseniaAnterior", "mala");
            Host.Type("txtNuevaContrasenia", "nueva1");
            Host.Type("txtConfirmarContrasenia", "nueva1");
            Host.Tap("GUARDAR");
            Host.WaitFor("La contraseña anterior no es correcta.");
            Host.Answer("Aceptar");
            // Only the old password is retyped; the new and confirmation fields keep "nueva1".
            Host.Type("txtContraseniaAnterior", "demo123");
            Host.Tap("GUARDAR");
            Host.WaitFor("La contraseña se cambió correctamente.");
            Host.Answer("Aceptar");
            Host.WaitFor("tabs:");
            // The app's locally stored user must hold the new password too, not just the server.
            Assert.Equal("nueva1", Host.Ui.Invoke(() => new UsuarioFacade().GetUsuario().Contrasenia));
        }

        [Fact]
        public void AboutShowsTheAppVersion()
        {
            SignIn();
            Host.Tap("Acerca de");
            // WaitFor returns the screen text, which must show the same version label that opens
            // the URL setting.
            Assert.Contains("label: 1.0.0", Host.WaitFor("== AboutPage"));
            Host.Tap("ACEPTAR");
            Host.WaitFor("tabs:");
        }

        [Fact]
        public void SignsOutAndRenewsThePushToken()
        {
            SignIn();
            // The token is captured before signing out so that its renewal can be detected.
            string token = SNSUtils.RegistrationId;
            Host.Tap("Cerrar sesión");
            Host.WaitFor("¿Confirma que desea cerrar sesión?");
            Host.Answer("Aceptar");
            Host.WaitFor("== LoginPage");
            // Signing out must clear the stored user.
            Assert.Null(Host.Ui.Invoke(() => new UsuarioFacade().GetUsuario()));
            Assert.IsType<LoginPage>(Host.Ui.Invoke(() => ((Xamarin.Forms.NavigationPage)Host.App.MainPage).RootPage));
            // Polls for up to 60 × 100 ms = 6 s, because the token changes after the login page
            // already shows.
            for (int i = 0; i < 60 && SNSUtils.RegistrationId == token; i++)
                Thread.Sleep(100);
            Assert.NotEqual(token, SNSUtils.RegistrationId);
        }

        [Fact]
        public void RegistersTheDeviceForTheSignedInUser()
        {
            SignIn();
            // Registration runs in the background after sign-in, so this polls for up to 5 s.
            for (int i = 0; i < 50 && Server.State.Devices.Count == 0; i++)
                Thread.Sleep(100);
            // The demo account is assumed to have Clave 1, and exactly one device must be
            // registered for it.
            Assert.Equal(SNSUtils.RegistrationId, Assert.Single(Server.State.Devices, d => d.Usuario == 1).RegistrationId);

            // A token refreshed later is registered by the app itself, for the stored user.
            Host.Ui.Invoke(() => Plugin.PushNotification.CrossPushNotification.Current.RegisterForPushNotifications());
            for (int i = 0; i < 50 && Server.State.Devices.Count == 1; i++)
                Thread.Sleep(100);
            // The server first removes entries with the same RegistrationId, so two entries for
            // user 1 are only possible if the refreshed token differs from the first.
            Assert.Equal(2, Server.State.Devices.Count(d => d.Usuario == 1 && d.Plataforma == 1));
        }

        [Fact]
        public void PushWithEvento1ReloadsTheUnitList()
        {
            SignIn();
            // The unit already seeded for the demo user confirms that the list has loaded before
            // the state is changed.
            Host.WaitFor("Mi departamento");
            // The server's list call looks up Units by Unidad and fails if none matches, so Unidad
            // 2 must exist in the seed data.
            Server.State.Assignments.Add(new Invite.Server.Assignment { Clave = 9, Unidad = 2, Usuario = 1, Nombre = "Departamento nuevo" });
            // Pushes with evento "2", "3" or none must leave the unit list as it is.
            foreach (string evento in new[] { "2", "3", null })
                Host.Push(evento, opened: false);
            Assert.DoesNotContain("Departamento nuevo", Host.Idle());
            // Only evento "1" reloads the list, here while the app is not opened from the
            // notification.
            Host.Push("1", opened: false);
            Host.WaitFor("Departamento nuevo");

            Server.State.Assignments.Add(new Invite.Server.Assignment { Clave = 10, Unidad = 2, Usuario = 1, Nombre = "Otro más" });
            // The same reload has to happen when the notification opens the app.
            Host.Push("1", opened: true);
            Host.WaitFor("Otro más");
        }
    }
}
