/*
 * Lets the user set the latitude and longitude of the assigned unit bound to the page, either by
 * typing them or by filling them from the device GPS, and sends them to the server. The
 * constructor binds the unit and registers the field rules. The save handler checks those rules
 * against the two text boxes and builds the request from the session credentials and the unit's
 * key. On success it shows the server's message, closes the page and calls ActionSuccess.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Invite.VO;
using Invite.Util;
using Invite.ViewModel;
using Invite.VO.Base;
using Invite.VO.ConjuntoHabitacional;
using Invite.VO.Catalogos;

namespace Invite.Pages.UnidadHabitacional
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnidadHabitacionalLocationPage : ContentPage
    {
        SesionVO sesion;
        WaitViewModel aWaiting;
        /// <summary>
        /// Called with this page after the page has been popped from navigation; the bool it
        /// returns is ignored.
        /// </summary>
        public Func<Object, bool> ActionSuccess { get; set; }

        ValidatorDisplay vDisplay;
        AValidator aValidator;

        public UnidadHabitacionalLocationPage(SesionVO sesion, UnidadHabitacionalVO unidadHabitacional)
        {
            InitializeComponent();

            this.sesion = sesion;
            this.BindingContext = unidadHabitacional;

            lblUnidadAsignada.Text = unidadHabitacional.UnidadAsignaDesc;

            this.aWaiting = new WaitViewModel();
            this.vDisplay = new ValidatorDisplay(this);

            // Must run after BindingContext is assigned, because the validator is built from the
            // bound unit.
            addRules();
        }

        async void OnGuardarButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // Clears messages from an earlier attempt before the rules run again.
                vDisplay.ClearErrors();

                this.aValidator.Validate();
                if (this.aValidator.HasErrors)
                {
                    this.vDisplay.ShowErrors(aValidator.ErrorList);
                    return;
                }

                UnidadAsignaVO model = new UnidadAsignaVO();
                model.Usuario = sesion.Usuario.Usuario;
                model.Contrasenia = sesion.Usuario.Contrasenia;
                model.Clave = ((UnidadHabitacionalVO)BindingContext).UnidadAsigna.Value;
                // Parse relies on the rules having already accepted both texts through
                // decimal.TryParse with the same current culture.
                model.Latitud = decimal.Parse(txtLatitud.Text);
                model.Longitud = decimal.Parse(txtLongitud.Text);

                // The indicator is hidden by each catch too, since Hide below is skipped when the
                // call throws.
                this.aWaiting.Show();
                RestService apiService = new RestService();
                ResponseVO response = await apiService.UpdateLocationUnidadAsignaAsync(model);
                this.aWaiting.Hide();

                await DisplayAlert("Aviso", response.ResponseMessage, "Aceptar");
                await this.Navigation.PopAsync();

                // Runs only after the alert is dismissed and the page is popped.
                if (this.ActionSuccess != null) this.ActionSuccess(this);
            }
            catch (TelvirexException ex)
            {
                this.aWaiting.Hide();

                // Shows the exception's errors on the fields as well as its user message in the
                // alert.
                this.vDisplay.ShowErrors(ex);
                await DisplayAlert("Error", ex.MensajeUsuario, "Aceptar");
            }
            catch (Exception ex)
            {
                this.aWaiting.Hide();

                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        async void OnObtenerButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // Returns without any message when location permission is not granted.
                if (!await Permisos.TienePermisoUbicacion()) return;

                this.aWaiting.Show();
                var posicion = await DeviceMovilInfo.getPosicionGPS();
                // A null position keeps the current text, so values typed by hand survive a failed
                // GPS read.
                txtLatitud.Text = (posicion != null) ? posicion.latitud : txtLatitud.Text;
                txtLongitud.Text = (posicion != null) ? posicion.longitud : txtLongitud.Text;
                this.aWaiting.Hide();

                if (posicion == null) await DisplayAlert("Error", "No fue posible obtener la Localización.", "Aceptar");
            }
            catch (Exception ex)
            {
                // Hidden here too, so a failure after Show does not leave the page blocked.
                this.aWaiting.Hide();
                Extensiones.WriteLine(ex);
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        private void addRules()
        {
            // The validator is created only on the first call.
            if (this.aValidator == null)
            {
                this.aValidator = new AValidator((UnidadHabitacionalVO)BindingContext);
            }

            // Each field gets a required rule and a format rule. The rules read the text boxes
            // directly and ignore their value and data arguments.
            this.aValidator.AddCustomValidationRule("Latitud", null, "El campo Latitud es requerido.", delegate (object value, dynamic data)
            {
                return aValidator.ValidateRequired(txtLatitud.Text);
            });
            // Returns true for blank text, so an empty field reports only the required message,
            // not both.
            this.aValidator.AddCustomValidationRule("Latitud", null, "El campo Latitud no es válido.", delegate (object value, dynamic data)
            {
                if (aValidator.ValidateRequired(txtLatitud.Text))
                {
                    decimal val;
                    return decimal.TryParse(txtLatitud.Text, out val);
                }
                return true;
            });

            this.aValidator.AddCustomValidationRule("Longitud", null, "El campo Longitud es requerido.", delegate (object value, dynamic data)
            {
                return aValidator.ValidateRequired(txtLongitud.Text);
            });
            this.aValidator.AddCustomValidationRule("Longitud", null, "El campo Longitud no es válido.", delegate (object value, dynamic data)
            {
                if (aValidator.ValidateRequired(txtLongitud.Text))
                {
                    decimal val;
                    return decimal.TryParse(txtLongitud.Text, out val);
                }
                return true;
            });
        }
    }
}
