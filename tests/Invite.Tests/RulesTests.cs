/*
 * Tests two pieces without navigating the app. One is how `AValidator` reports broken rules on a
 * `UsuarioVO`. The other is how `RestService` turns an HTTP 406 reply, and a port that no longer
 * listens, into `TelvirexException`s with a user message.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Invite.BD;
using Invite.BD.Facade;
using Invite.Util;
using Invite.VO.Configuracion;
using Invite.VO.Usuario;
using Xunit;

namespace Invite.Tests
{
    public class RulesTests : AppTest
    {
        [Fact]
        public void ValidatorKeepsTheFirstBrokenRuleOfEachField()
        {
            // Each field breaks a rule. The expected messages follow the order in which the rules
            // were added, and a field whose rules all pass (`Apellido`, which is unset) adds
            // nothing.
            var vo = new UsuarioVO { Nombre = "", Usuario = "no-es-correo", Contrasenia = new string('x', 51), ContraseniaConfirmar = "otra" };
            var validator = new AValidator(vo);
            validator.AddValidationRule("Nombre", AVRuleType.Required, null, "nombre requerido");
            validator.AddValidationRule("Nombre", AVRuleType.MaxLength, 2, "nombre largo");
            validator.AddValidationRule("Apellido", AVRuleType.MaxLength, 2, "apellido largo");
            validator.AddValidationRule("Usuario", AVRuleType.EMail, null, "correo");
            validator.AddValidationRule("Contrasenia", AVRuleType.MaxLength, 50, "contraseña larga");
            // The custom rule compares the confirmation with the password read from the data
            // object passed in.
            validator.AddCustomValidationRule("ContraseniaConfirmar", vo, "distintas", (value, data) => Equals(value, ((UsuarioVO)data).Contrasenia));
            validator.AddValidationRule("CodigoArn", AVRuleType.Url, null, "url");
            validator.Validate();
            Assert.Equal(new[] { "nombre requerido", "correo", "contraseña larga", "distintas", "url" }, validator.ErrorList.ConvertAll(e => e.Message));

            // The new values pass every rule. "Al" is exactly the maximum of 2, and the URL uses
            // an IP address with a port. Running `Validate` again must not keep the earlier
            // errors.
            vo.Nombre = "Al"; vo.Usuario = "Al@Invite.test"; vo.Contrasenia = vo.ContraseniaConfirmar = "x"; vo.CodigoArn = "http://127.0.0.1:5080/";
            validator.Validate();
            Assert.False(validator.HasErrors);
        }

        /// <summary>
        /// Saves `url` as the REST base address on the UI thread and then runs `call` on a new
        /// `RestService`. It blocks until the call ends and returns the exception it threw, or
        /// null.
        /// </summary>
        private Exception Call(string url, Func<RestService, Task> call)
        {
            _ = Host;
            return Host.Ui.Invoke(() =>
            {
                new ConfiguracionFacade().SaveConfiguracion(new ConfiguracionVO { Codigo = IConfiguracion.URL_REST, Valor = url });
                return Record.ExceptionAsync(() => call(new RestService()));
            }).GetAwaiter().GetResult();
        }

        [Fact]
        public void RestServiceTurnsRefusalsIntoTelvirexExceptions()
        {
            // Port 0 makes the system choose a free port. The one-shot server reads a single
            // request and answers 406 with the 16-byte body that the app should show.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(async () =>
            {
                using var client = await listener.AcceptTcpClientAsync();
                var stream = client.GetStream();
                await stream.ReadAsync(new byte[4096]);
                byte[] reply = Encoding.UTF8.GetBytes("HTTP/1.1 406 Not Acceptable\r\nContent-Length: 16\r\nConnection: close\r\n\r\nActualice la app");
                await stream.WriteAsync(reply);
            });
            var notAcceptable = (TelvirexException)Call($"http://127.0.0.1:{port}/", r => r.CheckLoginAsync(new UsuarioVO()));
            Assert.Equal("Actualice la app", notAcceptable.MensajeUsuario);
            // Once the listener stops, the same port refuses connections, which must give the
            // generic connection message.
            listener.Stop();

            var unreachable = (TelvirexException)Call($"http://127.0.0.1:{port}/", r => r.CheckLoginAsync(new UsuarioVO()));
            Assert.Equal("No se pudo establecer una conexión con el servidor.", unreachable.MensajeUsuario);
        }
    }
}
