using Invite.Pages.Login;
using Invite.ViewModel;
using Xunit;

namespace Invite.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void StartsOnLoginPageAndEmptyFieldsShowTheirErrors()
        {
            Assert.IsType<LoginPage>(Host.CurrentPage);
            Host.Tap("INICIAR SESIÓN");
            string screen = Host.Idle();
            Assert.Contains("El campo Usuario/Correo es requerido.", screen);
            Assert.Contains("El campo Contraseña es requerido.", screen);
        }

        [Fact]
        public void BusyOverlayClosesOnlyAfterEachShowHasItsHide()
        {
            _ = Host;
            var first = Host.Ui.Invoke(() => new WaitViewModel());
            var second = Host.Ui.Invoke(() => new WaitViewModel());
            Host.Ui.Invoke(() => { first.Show(); second.Show(); second.Hide(); });
            Assert.True(Host.Busy);
            Host.Ui.Invoke(() => first.Hide());
            Assert.False(Host.Busy);
            Host.Ui.Invoke(() => { first.Hide(); first.Show(); });
            Assert.True(Host.Busy);
        }
    }
}
