using System;
using System.IO;
using Invite.BD;
using Invite.BD.Facade;
using Invite.Host;
using Invite.Server;
using Invite.VO.Configuracion;
using Xunit;

// Xamarin.Forms keeps global state: one app at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Invite.Tests
{
    /// <summary>Base of the tests that drive the app: a fresh App on the host, with its files in a folder of the test's own.</summary>
    public abstract class AppTest : IDisposable
    {
        protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "invite-tests", Guid.NewGuid().ToString("N"));
        private AppHost host;

        private InviteServer server;

        protected AppHost Host => host ??= Start();

        /// <summary>A fresh stand-in server for this test.</summary>
        protected InviteServer Server => server ??= InviteServer.Start();

        /// <summary>Points the app at the test's server through its own URL setting.</summary>
        protected void UseServer() => Host.Ui.Invoke(() =>
            new ConfiguracionFacade().SaveConfiguracion(new ConfiguracionVO { Codigo = IConfiguracion.URL_REST, Valor = Server.BaseUrl }));

        /// <summary>Signs in on the login page and waits for MainPage.</summary>
        protected string SignIn(string usuario = "demo@invite.test", string contrasenia = "demo123")
        {
            UseServer();
            Host.Type("txtUsuario", usuario);
            Host.Type("txtContrasenia", contrasenia);
            Host.Tap("INICIAR SESIÓN");
            Host.WaitFor("tabs:");
            return Host.Idle();
        }

        /// <summary>Scrolls the lists to their end until the text shows, as a person scrolls again: a page ignores a scroll within 2 s of its last load.</summary>
        protected string ScrollUntil(string text)
        {
            DateTime end = DateTime.Now.AddSeconds(15);
            while (true)
            {
                Host.Scroll();
                try { return Host.WaitFor(text, 1); }
                catch (TimeoutException) when (DateTime.Now < end) { }
            }
        }

        protected AppHost Start()
        {
            host?.Dispose();
            host = new AppHost(DataDir);
            host.WaitFor("==");
            return host;
        }

        public virtual void Dispose()
        {
            host?.Dispose();
            server?.Stop();
            try { Directory.Delete(DataDir, true); }
            catch (IOException) { }
            Assert.Empty(host?.Unhandled ?? new System.Collections.Generic.List<Exception>());
        }
    }
}
