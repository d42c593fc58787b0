/*
 * Checks app start-up: the login page and its required-field errors, fixed date limits under a
 * culture whose default calendar isn't Gregorian, and the busy overlay shared by several
 * `WaitViewModel`s.
 */
using System;
using System.Globalization;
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
        public void AppLoadsOnAPhoneWithAnotherCalendar()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // "ar-SA" uses the Umm al-Qura calendar by default. The culture is restored in
            // `finally` so later tests are unaffected.
            CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
            try
            {
                // The App type's first use on such a phone.
                typeof(App).TypeInitializer.Invoke(null, null);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            // The limits must still be the Gregorian dates 2000-01-01 and 2050-12-31.
            Assert.Equal((new DateTime(2000, 1, 1), new DateTime(2050, 12, 31)), (App.MinimumDate, App.MaximumDate));
        }

        [Fact]
        public void BusyOverlayClosesOnlyAfterEachShowHasItsHide()
        {
            _ = Host;
            // The overlay stays busy until every `Show` has its `Hide`. A `Hide` with nothing
            // showing is ignored, so the following `Show` makes it busy again.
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
