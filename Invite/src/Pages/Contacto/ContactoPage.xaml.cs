/*
 * Backs a form for creating or editing a contact. A copy of the given contact is bound to the form
 * and checked against validation rules registered once at construction. On save, the copy is sent
 * to a REST service: as an update when Clave is positive, otherwise as a create. The server's
 * message is then shown, the page is popped and the caller's callback runs. A waiting indicator
 * wraps the service call and is hidden again on either failure path.
 */
using System;
using System.Linq;
using Xamarin.Forms;

using Invite.VO.Base;
using Invite.VO.Contacto;
using Invite.Util;
using Invite.VO;
using Invite.ViewModel;

namespace Invite.Pages.Contacto
{
    public partial class ContactoPage : ContentPage
    {
		private ValidatorDisplay vDisplay;
        private AValidator aValidator;
        private SesionVO sesion;
        private WaitViewModel aWaiting;
        private Func<bool> funcion;

        public ContactoPage(SesionVO sesion, Func<bool> funcion)
        {
            init(sesion, new ContactoVO(), funcion);
        }

        public ContactoPage(SesionVO sesion, ContactoVO miVO, Func<bool> funcion)
        {
            init(sesion, miVO, funcion);
        }

        private void init(SesionVO sesion, ContactoVO miVO, Func<bool> funcion)
        {
			InitializeComponent();

            this.sesion = sesion;
            // Binding a fresh copy of the four fields means form edits never touch the caller's
            // miVO.
            this.BindingContext = new ContactoVO { Clave = miVO.Clave, Nombre = miVO.Nombre, Correo = miVO.Correo, Telefono = miVO.Telefono };
            this.vDisplay = new ValidatorDisplay(this);
            // This must follow the BindingContext assignment, because the validator is built from
            // the bound object.
            this.addRules();
            this.funcion = funcion;
            this.aWaiting = new WaitViewModel();
        }

        async void OnGuardarClicked(object sender, EventArgs e)
        {
            try
            {
                this.vDisplay.ClearErrors();
                this.aValidator.Validate();
                if (this.aValidator.HasErrors)
                {
                    this.vDisplay.ShowErrors(this.aValidator.ErrorList);
                    return;
                }

                ContactoVO miVO = (ContactoVO)this.BindingContext;
                // The session's credentials are attached to the bound copy just before sending.
                miVO.Usuario = this.sesion.Usuario.Usuario;
                miVO.Contrasenia = this.sesion.Usuario.Contrasenia;

                RestService restService = new RestService();

                ResponseVO response = null;
                this.aWaiting.Show();
                // For example, a Clave of 0 or a negative Clave goes to CreateContactoAsync, and 5
                // goes to UpdateContactoAsync.
                if (miVO.Clave > 0)
                { response = await restService.UpdateContactoAsync(miVO); }
                else 
                { response = await restService.CreateContactoAsync(miVO); }
                this.aWaiting.Hide();

                await DisplayAlert("Aviso", response.ResponseMessage, "Aceptar");

                // The bool returned by the callback is ignored, and the callback runs only after
                // the page has been popped.
                if (this.Navigation.NavigationStack.FirstOrDefault() != null)
                {
                    await this.Navigation.PopAsync();
                    this.funcion();
                }
            }
            catch (TelvirexException ae)
            {
                // Hide is repeated here because the exception may come after Show but before the
                // Hide in the try block.
                this.aWaiting.Hide();
                this.vDisplay.ShowErrors(ae);
                await DisplayAlert("Error", ae.MensajeUsuario, "Aceptar");
            }
            catch (Exception ex)
            {
                this.aWaiting.Hide();
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        private void addRules()
        {
            if (this.aValidator == null)
            {
                this.aValidator = new AValidator((ContactoVO)this.BindingContext);
            }

            this.aValidator.AddValidationRule("Nombre", AVRuleType.Required, null, "El campo Nombre es obligatorio.");
            this.aValidator.AddValidationRule("Nombre", AVRuleType.MaxLength, 100, "La longitud del campo Nombre no debe pasar de 100 caracteres.");

            this.aValidator.AddValidationRule("Correo", AVRuleType.MaxLength, 100, "La longitud del campo Correo no debe pasar de 100 caracteres.");
            // An empty Correo passes this rule, so only a non-empty value is checked for email
            // format.
            this.aValidator.AddCustomValidationRule("Correo", null, "El campo Correo no tiene formato de correo válido.",
                delegate (object value, object data)
                {
                    if (this.aValidator.ValidateRequired(value))
                        return this.aValidator.ValidateEmail(value);
                    else
                        return true;
                }
                );

            this.aValidator.AddValidationRule("Telefono", AVRuleType.MaxLength, 15, "La longitud del campo Teléfono no debe pasar de 15 caracteres.");
            // Although registered under Correo, this rule reads both Correo and Telefono from the
            // bound object and passes when either has a value. Its error is therefore reported
            // against Correo.
            this.aValidator.AddCustomValidationRule("Correo", null, "El campo Correo o Teléfono es obligatorio.",
                delegate (object value, object data)
                {
                    return this.aValidator.ValidateRequired(((ContactoVO)this.BindingContext).Correo) || this.aValidator.ValidateRequired(((ContactoVO)this.BindingContext).Telefono);
                }
                );
        }
    }
}
