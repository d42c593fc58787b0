/*
 * Lets a user rename an assigned housing unit. The constructor binds a fresh UnidadAsignaVO,
 * attaches validation rules to it and prefills the name box. On save, that bound object is
 * validated, filled with the session credentials and the unit key, and sent to the REST service.
 * The reply is shown, the page pops itself, and ActionSuccess is then invoked.
 */
using System;

using Xamarin.Forms;

using Invite.Util;
using Invite.VO;
using Invite.VO.Base;
using Invite.VO.Catalogos;
using Invite.VO.ConjuntoHabitacional;
using Invite.ViewModel;


namespace Invite.Pages.UnidadHabitacional
{
    public partial class UnidadHabitacionalNombrePage : ContentPage
    {
        ValidatorDisplay vDisplay;
        AValidator aValidator;
        SesionVO sesion;

        UnidadHabitacionalVO unidadHabitacional;
        WaitViewModel aWaiting;

        public UnidadHabitacionalNombrePage(SesionVO sesion, UnidadHabitacionalVO unidadHabitacional)
        {
            InitializeComponent();

            this.sesion = sesion;
            this.unidadHabitacional = unidadHabitacional;
            lblUnidadAsignada.Text = unidadHabitacional.UnidadAsignaDesc;

            // This must come before addRules, because the validator is built around whatever
            // object is the binding context at that moment.
            this.BindingContext = new UnidadAsignaVO();
            this.vDisplay = new ValidatorDisplay(this);
            this.addRules();

            txtNombre.Text = unidadHabitacional.UnidadAsignaDesc;

            aWaiting = new WaitViewModel();

            //problema con el teclado android mostrar el boton acpetar el teclado 
            if (Device.RuntimePlatform == Device.Android)
            {
                txtNombre.Focused += delegate
                {
                    btnComentarios.IsVisible = true;
                };

                txtNombre.Unfocused += delegate
                {
                    btnComentarios.IsVisible = false;
                };
            }
        }


        async void OnGuardarClicked(object sender, EventArgs e)
        {
            try
            {
                vDisplay.ClearErrors();
                // Validation runs against the bound object, so a name that violates either rule
                // from addRules stops the save before any network call.
                aValidator.Validate();
                if (aValidator.HasErrors)
                {
                    vDisplay.ShowErrors(aValidator.ErrorList);
                    return;
                }

                UnidadAsignaVO miVO = (UnidadAsignaVO)this.BindingContext;
                miVO.Usuario = sesion.Usuario.Usuario;
                miVO.Contrasenia = sesion.Usuario.Contrasenia;
                miVO.Clave = unidadHabitacional.UnidadAsigna.Value;

                aWaiting.Show();

                RestService restApiService = new RestService();
                ResponseVO respuesta = await restApiService.UpdateNombreUnidadAsignaAsync(miVO);

                aWaiting.Hide();

                //despliega respuesta
                await this.DisplayAlert("Aviso", respuesta.ResponseMessage, "Aceptar");
                // The page is popped before ActionSuccess runs, so the callback fires only after a
                // successful round trip and alert.
                await Navigation.PopAsync();

                if (ActionSuccess != null)
                {
                    ActionSuccess(this);
                }
            }
            catch (TelvirexException ae)
            {
                // An exception can arrive after Show, so each catch hides the wait indicator
                // before alerting.
                aWaiting.Hide();

                //mostrar errores en validador
                vDisplay.ShowErrors(ae);
                await this.DisplayAlert("Error", ae.MensajeUsuario, "Aceptar");
            }
            catch (Exception ex)
            {
                aWaiting.Hide();
                await this.DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        private void addRules()
        {
            // The validator keeps the object it was created with; replacing BindingContext later
            // would leave the rules checking the old object.
            if (aValidator == null)
            {
                aValidator = new AValidator((UnidadAsignaVO)this.BindingContext);
            }

            aValidator.AddValidationRule("Nombre", AVRuleType.Required, null, "El campo es requerido.");
            aValidator.AddValidationRule("Nombre", AVRuleType.MaxLength, 50, "La longitud del campo es máximo 50 caracteres.");
        }

        /// <summary>
        /// Receives this page as its argument; the returned bool is not used here.
        /// </summary>
        public Func<object, bool> ActionSuccess { get; set; }
    }
}
