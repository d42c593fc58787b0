/*
 * Edits the stored base URL of the REST services, kept as a configuration record whose code is
 * URL_REST. The constructor binds a configuration VO with that code, builds validation rules
 * against the same object, then loads the stored value into it and into the text field. Saving
 * validates the URL, trims it, checks network access and that the new URL answers, persists it
 * through the configuration facade and returns to the root page. Each async path shows the wait
 * indicator and hides it on every exit, reporting TelvirexException with its user message and any
 * other exception with its raw message.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Invite.Pages.Login
{
    public partial class UrlBasePage : ContentPage
    {
        private Util.ValidatorDisplay vDisplay;
        /// <summary>
        /// Validator bound to the page's VO, so it checks whatever the entry has written into
        /// UrlRest.
        /// </summary>
        private Util.AValidator aValidator;
        private ViewModel.WaitViewModel aWaiting;

        public UrlBasePage()
		{
			InitializeComponent();
            // Codigo must be set here because Fill reads it from the BindingContext to find the
            // stored record.
            BindingContext = new VO.Configuracion.ConfiguracionVO()
            {
                Codigo = BD.IConfiguracion.URL_REST
            };
            vDisplay = new Util.ValidatorDisplay(this);
            // Runs after BindingContext is assigned, since the validator is built over the bound
            // VO.
            AddRules();
            aWaiting = new ViewModel.WaitViewModel();
            // Async void: the constructor does not wait for loading, and Fill handles its own
            // exceptions.
            Fill();
        }
        //------------------------------------------------------------------------------------------
        // Eventos
        //------------------------------------------------------------------------------------------        
        private async void OnSaveButtonClicked(object sender, EventArgs e)
        {
            try
            {
                vDisplay.ClearErrors();
                aValidator.Validate();
                // Returning before Show keeps the wait indicator from being left open on invalid
                // input.
                if (aValidator.HasErrors)
                {
                    vDisplay.ShowErrors(aValidator.ErrorList);
                    return;
                }
                aWaiting.Show();
                VO.Configuracion.ConfiguracionVO miVO
                    = (VO.Configuracion.ConfiguracionVO)BindingContext;
                // Validation ran on the untrimmed value; trimming happens only before the check
                // and the save.
                miVO.UrlRest = miVO.UrlRest.Trim();
                // Valor is the field that is saved and that Fill reads back into UrlRest.
                miVO.Valor = miVO.UrlRest;
                if (!Util.RedUtil.RedHabilitada())
                {
                    throw new Util.TelvirexException("No tiene acceso a la red.");
                }
                // The new URL is probed before saving, so an unreachable URL is never stored.
                if (!await Util.RedUtil.CheckAccesoServicios(miVO.UrlRest, true))
                {
                    throw new Util.TelvirexException("No hay acceso a la nueva URL de los servicios, valide que sea la correcta.");
                }
                BD.Facade.ConfiguracionFacade facade
                    = new BD.Facade.ConfiguracionFacade();
                facade.SaveConfiguracion(miVO);
                // Hidden before the alert so the indicator does not stay over the dialog.
                aWaiting.Hide();
                await DisplayAlert("Aviso", "La URL se actualizo de forma exitosa.", "Aceptar");
                OnClose();
            }
            catch (Util.TelvirexException aex)
            {
                // No finally block, so each catch hides the indicator itself.
                aWaiting.Hide();
                vDisplay.ShowErrors(aex);
                await DisplayAlert("Error", aex.MensajeUsuario, "Aceptar");
            }
            catch (Exception ex)
            {
                aWaiting.Hide();
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }
        
        private void OnCloseButtonClicked(object sender, EventArgs e)
        {
            OnClose();
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        // Métodos de llenado
        //------------------------------------------------------------------------------------------
        private async void Fill()
        {
            try
            {
                aWaiting.Show();
                VO.Configuracion.ConfiguracionVO miVO
                    = (VO.Configuracion.ConfiguracionVO)BindingContext;
                BD.Facade.ConfiguracionFacade facade
                    = new BD.Facade.ConfiguracionFacade();
                VO.Configuracion.ConfiguracionVO aVO
                    = facade.GetConfiguracionPorCodigo(miVO.Codigo);
                // Copies the stored Valor into UrlRest and also sets the entry text directly.
                miVO.UrlRest = aVO.Valor;
                txtUrl.Text = miVO.UrlRest;
                aWaiting.Hide();
            }
            catch (Util.TelvirexException aex)
            {
                aWaiting.Hide();
                vDisplay.ShowErrors(aex);
                await DisplayAlert("Error", aex.MensajeUsuario, "Aceptar");
            }
            catch (Exception ex)
            {
                aWaiting.Hide();
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }
        //------------------------------------------------------------------------------------------

        //------------------------------------------------------------------------------------------
        // Métodos propios de la vista
        //------------------------------------------------------------------------------------------
        private void AddRules()
        {
            // The validator is created only once, on the first call.
            if (aValidator == null)
            {
                aValidator = new Util.AValidator((VO.Configuracion.ConfiguracionVO)BindingContext);
            }
            aValidator.AddValidationRule("UrlRest", Util.AVRuleType.Required, null,
                "El campo es requerido.");
            aValidator.AddValidationRule("UrlRest", Util.AVRuleType.Url, null,
                "El campo no cuenta con formato válido.");
        }

        private async void OnClose()
        {
            // Pops to the root only when the navigation stack has at least one page.
            if (Navigation.NavigationStack.FirstOrDefault() != null)
            {
                await Navigation.PopToRootAsync();
            }
        }
        //------------------------------------------------------------------------------------------
    }
}
