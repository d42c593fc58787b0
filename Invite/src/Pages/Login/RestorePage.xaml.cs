/*
 * Drives a password-restore screen: a UsuarioVO bound to the page is checked against rules
 * registered in the constructor. If it passes, it is sent to RestService, the response message is
 * shown, and navigation returns to the root page. Validation failures are shown through
 * ValidatorDisplay; request exceptions are shown both through alerts and, for TelvirexException,
 * through ValidatorDisplay.
 */
using System;
using System.Linq;
using Invite.Util;
using Invite.VO.Base;
using Invite.VO.Usuario;
using Invite.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Invite.Pages.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RestorePage : ContentPage
    {
        private ValidatorDisplay vDisplay;
        private AValidator aValidator;
        private WaitViewModel aWaiting;

        public RestorePage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            BindingContext = new UsuarioVO();
            vDisplay = new ValidatorDisplay(this);
            // Must run after BindingContext is set, because the validator is built over that same
            // UsuarioVO instance.
            addRules();

            aWaiting = new WaitViewModel();
        }

        private async void OnSaveButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // Clears messages from a previous attempt so only the current validation result is
                // shown.
                vDisplay.ClearErrors();
                aValidator.Validate();

                if (aValidator.HasErrors)
                {
                    vDisplay.ShowErrors(aValidator.ErrorList);
                    return;
                }

                aWaiting.Show();

                var usuario = (UsuarioVO)BindingContext;
                var aRestservice = new RestService();
                ResponseVO lObjResponse = await aRestservice.RestorePasswordAsync(usuario);

                aWaiting.Hide();

                await DisplayAlert("Aviso", lObjResponse.ResponseMessage, "Aceptar");

                // Pops to the root only when the navigation stack has at least one page.
                if (Navigation.NavigationStack.FirstOrDefault() != null)
                {
                    await Navigation.PopToRootAsync();
                }
            }
            catch (TelvirexException exce)
            {
                // The exception may come after Show, so the wait indicator is hidden before the
                // error is reported.
                aWaiting.Hide();
                vDisplay.ShowErrors(exce);
                await DisplayAlert("Error", exce.MensajeUsuario, "Aceptar");
            }
            catch (Exception ex)
            {
                aWaiting.Hide();
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        private async void OnCloseButtonClicked(object sender, EventArgs args)
        {
            await Navigation.PopToRootAsync();
        }

        private void addRules()
        {
            if (aValidator == null)
            {
                aValidator = new AValidator((UsuarioVO)BindingContext);
            }

            // All three rules check the Usuario property, which the messages call the email
            // (Correo) field; the length limit is 100 characters.
            aValidator.AddValidationRule("Usuario", AVRuleType.Required, null, "El campo Correo es requerido.");
            aValidator.AddValidationRule("Usuario", AVRuleType.MaxLength, 100, "La longitud del campo Correo es máximo 100 caracteres.");
            aValidator.AddValidationRule("Usuario", AVRuleType.EMail, null, "Favor de ingresar un correo válido.");
        }
    }
}
