/*
 * Builds the tabbed main screen for a logged-in session: a housing-unit list tab linked to a
 * contacts tab, a toolbar filtered by platform, and an action sheet that leads to password change,
 * the about page or logout. Construction also starts a background loop that waits for a push
 * registration id and sends it to the REST service. Logout sets the intentos counter to -1, which
 * stops that loop. It then restarts push registration from scratch.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Invite.BD.Facade;
using Invite.Pages.Contacto;
using Invite.Pages.Login;
using Invite.Pages.UnidadHabitacional;
using Invite.Util;
using Invite.VO;
using Invite.VO.Usuario;
using Plugin.PushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Invite.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : TabbedPage
    {
        /* ATTRS */
        public SesionVO Sesion { get; private set; }

        /* ATTRS - PRIVATE */
        private int intentos = 10;

        /* CONSTRUCTORS */
        public MainPage(SesionVO sesion)
        {
            InitializeComponent();

            // Kept so the password-change page can be opened with the same session.
            this.Sesion = sesion;

            ContactoListPage contactosTab = new ContactoListPage(sesion) { IsEditarEliminar = true };

            UnidadHabitacionalListPage unidadHabitacionalList = new UnidadHabitacionalListPage(sesion);
            // Hands the housing-unit tab the same ContactoListPage instance that is added as the
            // second tab.
            unidadHabitacionalList.ContactosPages = contactosTab;

            this.Children.Add(unidadHabitacionalList);
            this.Children.Add(contactosTab);

            // Removes every toolbar item whose order matches the platform's value: Primary items
            // on non-iOS platforms, Secondary items on iOS. ToList copies the matches first, so
            // the collection is not modified while it is being enumerated.
            var ordenEliminar = ToolbarItemOrder.Primary;
            if (Device.RuntimePlatform == Device.iOS)
            {
                ordenEliminar = ToolbarItemOrder.Secondary;
            }

            foreach (ToolbarItem item in this.ToolbarItems.Where(m => m.Order == ordenEliminar).ToList())
            {
                this.ToolbarItems.Remove(item);
            }

            // Not awaited, so the constructor returns while registration keeps polling in the
            // background.
            this.RegistrarDispositivo();
        }

        private async void OnConfiguracionButtonClicked(object sender, EventArgs e)
        {
            await this.DisplayAlert("Alerta", "Abrir Configuracion", "Aceptar");
        }

        private void OnCambiarContraseniaButtonClicked(object sender, EventArgs e)
        {
            OnCambiarContrasenia();
        }

        private void OnAcercaDeButtonClicked(object sender, EventArgs e)
        {
            this.OnAcercaDe();
        }

        private void OnCerrarSesionButtonClicked(object sender, EventArgs e)
        {
            this.OnCerrarSesion();
        }

        private async void OnAccionTapped(object sender, EventArgs e)
        {
            var opts = new string[]
            {
                "Cambiar Contraseña", "Acerca de", "Cerrar Sesión"
            };
            var action = await this.DisplayActionSheet("Seleccionar", "Regresar", null, opts);

            // A null result means the sheet was dismissed without a choice, and "Regresar" is the
            // cancel button's text.
            if (action == null || action == "Regresar")
            {
                return;
            }

            // Choices are matched by their exact text against the same opts array passed to the
            // sheet.
            if (action == opts[0])
            {
                this.OnCambiarContrasenia();
            }
            else if (action == opts[1])
            {
                this.OnAcercaDe();
            }
            else if (action == opts[2])
            {
                this.OnCerrarSesion();
            }
        }

        private async void OnCerrarSesion()
        {
            try
            {
                var confirm = await this.DisplayAlert("Confirmar", "¿Confirma que desea cerrar sesión?", "Aceptar", "Cancelar");
                if (!confirm)
                {
                    return;
                }

                UsuarioFacade facadeUsuario = new UsuarioFacade();
                // Deletes the stored user before leaving the page.
                facadeUsuario.DeleteUsuario();

                // Placing LoginPage ahead of this page and then popping to the root leaves
                // LoginPage showing when this page was the root of the stack.
                this.Navigation.InsertPageBefore(new LoginPage(), this);
                await this.Navigation.PopToRootAsync();
                // Setting intentos to -1 makes the loop condition in RegistrarDispositivo fail at
                // its next check, which ends any polling still running.
                intentos = -1;

                // Not awaited. Exceptions inside it are only logged.
                RenewToken();
            }
            catch (TelvirexException de)
            {
                de.WriteLine();
                await DisplayAlert("Error", de.MensajeUsuario, "Aceptar");
            }
            catch (Exception e)
            {
                e.WriteLine();
                await DisplayAlert("Error", e.Message, "Aceptar");
            }
        }

        private async void RenewToken()
        {
            try
            {
                Extensiones.WriteLine("RenewToken.UnregisterForPushNotifications");
                // Unregisters, waits two seconds, clears the stored token state and then registers
                // again.
                CrossPushNotification.Current.UnregisterForPushNotifications();
                Extensiones.WriteLine("RenewToken.Delay");
                await Task.Delay(2000);
                // An empty RegistrationId is what RegistrarDispositivo treats as "no token yet".
                // InitDate restarts so later timing is measured from this renewal.
                SNSUtils.RegistrationId = string.Empty;
                SNSUtils.InitDate = DateTime.Now;
                SNSUtils.TokenDate = null;
                Extensiones.WriteLine("RenewToken.RegisterForPushNotifications");
                CrossPushNotification.Current.RegisterForPushNotifications();
                Extensiones.WriteLine("RenewToken.Continue");
            }
            catch (Exception ex)
            {
                Extensiones.WriteLine(ex);
            }
        }

        private async void OnAcercaDe()
        {
            AboutPage pageAbout = new AboutPage();
            await this.Navigation.PushAsync(pageAbout);
        }

        private async void OnCambiarContrasenia()
        {
            ChangePassPage pageCambiarContrasenia = new ChangePassPage(this.Sesion);
            await this.Navigation.PushAsync(pageCambiarContrasenia);
        }

        private async void RegistrarDispositivo()
        {
            try
            {
                // Polls once per second while no token is present, for up to intentos tries. With
                // 10 tries it waits about ten seconds before ending silently. The bound is re-read
                // on each pass, so a logout in the middle of the loop ends it.
                for (int i = 0; i < this.intentos; i++)
                {
                    Extensiones.WriteLine(String.Format("Registrar dispositivo... {0} de {1} intentos", i + 1, this.intentos));

                    if (SNSUtils.RegistrationId.IsNullOrEmpty())
                    {
                        Extensiones.WriteLine("Token aun no disponible");
                        await Task.Delay(1000);
                    }
                    else
                    {
                        Extensiones.WriteLine("Token disponible");

                        RestService restMovil = new RestService(this.Sesion);
                        // Records how long the token took to arrive. For example, InitDate
                        // 10:00:00.000 and TokenDate 10:00:01.250 give 1250 milliseconds.
                        String evento = String.Format("Hora Inicio: {0} - Hora Final: {1} - Diferencia Millisegundos: {2}", SNSUtils.InitDate.ToFullTimeFormat(), SNSUtils.TokenDate.ToFullTimeFormat(), SNSUtils.TokenDate.Value.Subtract(SNSUtils.InitDate.Value).TotalMilliseconds);
                        // The platform is sent as the integer value of PlatformDevice.
                        await restMovil.RegistrarDispositivoAsync(new UsuarioArnVO { Plataforma = (int) SNSUtils.PlatformDevice, RegistrationId = SNSUtils.RegistrationId, EventoDesc = evento });

                        Extensiones.WriteLine("Token registrado");

                        // Stops after the first successful registration.
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Extensiones.WriteLine(ex);

                // After the alert, the error log adds the platform number and only the first ten
                // characters of the registration id.
                await this.DisplayAlert("Aviso", "No fue posible registrar el dispositivo.", "Aceptar");
                var registrationId = SNSUtils.RegistrationId;
                registrationId = !registrationId.IsNullOrEmpty() ? registrationId.Substring(0, 10) : String.Empty;
                var platformDevice = (int) SNSUtils.PlatformDevice;
                Extensiones.WriteLineERROR("No fue posible registrar el dispositivo: " + ex.Message + " " + ex.StackTrace + String.Format(" {0}:{1}", platformDevice, registrationId));
            }
        }
    }
}
