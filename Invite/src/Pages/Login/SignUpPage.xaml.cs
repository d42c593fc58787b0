/*
 * Runs an account sign-up form whose fields bind to a new UsuarioVO, which is also the object the
 * validator checks. On save, earlier errors are cleared and the rules added in addRules are
 * evaluated. Any failures are shown and the request is not sent. Otherwise a wait indicator covers
 * the call to RestService.SaveSignUpAsync, the server's message is shown, and the page returns to
 * the root of the navigation stack.
 */
using Invite.Util;
using Invite.ViewModel;
using Invite.VO.Usuario;
using Plugin.Permissions.Abstractions;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Invite.Pages.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpPage : ContentPage
    {
        private ValidatorDisplay vDisplay;
        private AValidator aValidator;
        private WaitViewModel aWaiting;

        public SignUpPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // This must be assigned before addRules runs, because the validator is built from the
            // BindingContext at that moment and must check the same object the fields write to.
            this.BindingContext = new UsuarioVO();
            vDisplay = new ValidatorDisplay(this);
            addRules();
            aWaiting = new WaitViewModel();
        }

        private async void OnSaveButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // Clearing first keeps errors from an earlier attempt from staying on screen after
                // those fields are corrected.
                vDisplay.ClearErrors();
                aValidator.Validate();
                if (aValidator.HasErrors)
                {
                    vDisplay.ShowErrors(aValidator.ErrorList);
                    return;
                }
                aWaiting.Show();

                UsuarioVO aUsuario = (UsuarioVO)this.BindingContext;
                RestService aRestService = new RestService();
                var vResponse = await aRestService.SaveSignUpAsync(aUsuario);

                aWaiting.Hide();

                await DisplayAlert("Aviso", vResponse.ResponseMessage, "Aceptar");

                // The page pops to root only when the stack has at least one page.
                if (Navigation.NavigationStack.FirstOrDefault() != null)
                {
                    await Navigation.PopToRootAsync();
                }
            }
            catch (TelvirexException ex)
            {
                // Each catch hides the indicator, since the exception may be thrown after Show was
                // called.
                aWaiting.Hide();

                // This exception type gets both the error display and its MensajeUsuario text,
                // while other exceptions only get an alert with Message.
                vDisplay.ShowErrors(ex);
                await DisplayAlert("Error", ex.MensajeUsuario, "Aceptar");
            }
            catch (Exception ex)
            {
                aWaiting.Hide();

                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        async void OnCloseButtonClicked(object sender, EventArgs args)
        {
            await Navigation.PopToRootAsync();
        }

        private void addRules()
        {
            // The validator is created only once, so calling addRules again would add duplicate
            // rules to it.
            if (aValidator == null)
            {
                aValidator = new AValidator((UsuarioVO)this.BindingContext);
            }

            aValidator.AddValidationRule("Nombre", AVRuleType.Required, null, "El campo Nombre es requerido.");
            aValidator.AddValidationRule("Nombre", AVRuleType.MaxLength, 100, "La longitud del campo Nombre es máximo 100 caracteres.");

            aValidator.AddValidationRule("Apellido", AVRuleType.Required, null, "El campo Apellido es requerido.");
            aValidator.AddValidationRule("Apellido", AVRuleType.MaxLength, 100, "La longitud del campo Apellido es máximo 100 caracteres.");

            aValidator.AddValidationRule("Usuario", AVRuleType.Required, null, "El campo Usuario/Correo es requerido.");
            aValidator.AddValidationRule("Usuario", AVRuleType.MaxLength, 100, "La longitud del campo Usuario/Correo es máximo 100 caracteres.");
            aValidator.AddValidationRule("Usuario", AVRuleType.EMail, null, "Favor de ingresar un correo válido.");

            aValidator.AddValidationRule("Contrasenia", AVRuleType.Required, null, "El campo Contraseña es requerido.");
            aValidator.AddValidationRule("Contrasenia", AVRuleType.MaxLength, 50, "La longitud del campo Contraseña es máximo 50 caracteres.");

            aValidator.AddValidationRule("ContraseniaConfirmar", AVRuleType.Required, null, "El campo Confirmar Contraseña es requerido.");
            aValidator.AddValidationRule("ContraseniaConfirmar", AVRuleType.MaxLength, 50, "La longitud del campo Confirmar Contraseña es máximo 50 caracteres.");
            // The check reads both entry controls directly instead of the value and data
            // arguments. An empty password returns true, so only the Required rule reports it. For
            // example, "abc" against "abd" fails, but "" against "x" passes.
            aValidator.AddCustomValidationRule("ContraseniaConfirmar", null, "Las contraseñas deben ser iguales.", delegate (object value, object data)
            {
                if (aValidator.ValidateRequired(this.txtContrasenia.Text) == true)
                {
                    return this.txtContrasenia.Text == this.txtContraseniaConfirmar.Text;
                }

                return true;
            });
        }

    }
}
