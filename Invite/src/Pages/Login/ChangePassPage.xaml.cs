/*
 * Lets a signed-in user change their password. The form is bound to a CambiarContraseniaMovilVO,
 * and the validation rules are registered when the page is built. On save, the form is validated
 * and sent through RestService with the session. On success, the session user takes the new
 * password and is saved through UsuarioFacade, the server message is shown, and the page is
 * popped.
 */
using System;
using System.Linq;
using Invite.BD.Facade;
using Invite.Util;
using Invite.VO;
using Invite.VO.Base;
using Invite.VO.Usuario;
using Xamarin.Forms;
using Invite.ViewModel;

namespace Invite.Pages.Login
{
    public partial class ChangePassPage : ContentPage
    {
		#region [ -- Atributos -- ] 
		private ValidatorDisplay vDisplay;
		private AValidator aValidator;
		private SesionVO sesion;
		private WaitViewModel aWaiting;
		#endregion [ -- Atributos -- ] 

		#region [ -- Eventos -- ] 

		public ChangePassPage(SesionVO sesion)
		{
			InitializeComponent();
			this.sesion = sesion;

			// The binding context must exist before addRules, because the validator wraps this
			// same object.
			BindingContext = new CambiarContraseniaMovilVO();

			vDisplay = new ValidatorDisplay(this);

			addRules();

			aWaiting = new WaitViewModel();
		}

		async void OnGuardarClicked(object sender, EventArgs e)
		{
			try
			{
				// Errors from an earlier click are cleared first; if any rule fails, no request is
				// sent.
				vDisplay.ClearErrors();
				aValidator.Validate();

				if (aValidator.HasErrors)
				{
					vDisplay.ShowErrors(aValidator.ErrorList);
					return;
				}

				CambiarContraseniaMovilVO miVO = (CambiarContraseniaMovilVO)BindingContext;

				RestService aService = new RestService(this.sesion);
				this.aWaiting.Show();

				ResponseVO response = await aService.ChangePasswordAsync(miVO);

				// Reached only when ChangePasswordAsync returns without throwing.
				sesion.Usuario.Contrasenia = miVO.NuevaContrasenia;
                UsuarioFacade usuarioFacade = new UsuarioFacade();
				usuarioFacade.SaveUsuario(sesion.Usuario);

				this.aWaiting.Hide();

				await DisplayAlert("Aviso", response.ResponseMessage, "Aceptar");

				// Pops only when the navigation stack holds at least one page.
				if (Navigation.NavigationStack.FirstOrDefault() != null)
				{
					await Navigation.PopAsync();
				}
			}
			catch (TelvirexException ex)
			{
				// Both catch blocks hide the wait indicator, since the Hide in the try block is
				// skipped when an exception is thrown before it.
				this.aWaiting.Hide();
				vDisplay.ShowErrors(ex);
				await DisplayAlert("Error", ex.MensajeUsuario, "Aceptar");
			}
			catch (Exception ex)
			{
				this.aWaiting.Hide();
				await DisplayAlert("Error", ex.Message, "Aceptar");
			}
		}

		#endregion [ -- Eventos -- ] 

		#region [ -- Metodos Privados -- ] 

		void addRules()
		{
			if (aValidator == null)
			{
				aValidator = new AValidator((CambiarContraseniaMovilVO)BindingContext);
			}

			aValidator.AddValidationRule("ContraseniaAnterior", AVRuleType.Required, null, "El campo Contraseña Anterior es requerido.");
			aValidator.AddValidationRule("ContraseniaAnterior", AVRuleType.MaxLength, 50, "La longitud del campo Contraseña Anterior es máximo 50 caracteres.");

			aValidator.AddValidationRule("NuevaContrasenia", AVRuleType.Required, null, "El campo Nueva Contraseña es requerido.");
			aValidator.AddValidationRule("NuevaContrasenia", AVRuleType.MaxLength, 50, "La longitud del campo Nueva Contraseña es máximo 50 caracteres.");

			aValidator.AddValidationRule("ConfirmarContrasenia", AVRuleType.Required, null, "El campo Confirmar Contraseña es requerido.");
			aValidator.AddValidationRule("ConfirmarContrasenia", AVRuleType.MaxLength, 50, "La longitud del campo Confirmar Contraseña es máximo 50 caracteres.");
			// Compares the entry controls' text, not the VO. An empty new password passes this
			// rule and is left to the Required rule. For example, "abc" against "abd" fails with
			// the mismatch message.
			aValidator.AddCustomValidationRule("ConfirmarContrasenia", null, "Las contraseñas deben ser iguales.", (value, data) =>
			{
				if (aValidator.ValidateRequired(txtNuevaContrasenia.Text))
				{
					return (txtNuevaContrasenia.Text == txtConfirmarContrasenia.Text);
				}

				return true;
			});
		}
		#endregion [ -- Metodos Privados -- ] 

    }
}
