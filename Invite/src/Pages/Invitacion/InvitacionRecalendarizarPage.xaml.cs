/*
 * Lets the user move an existing invitation to a new date and time window and sends the change to
 * a server. The constructor fills read-only labels with the current schedule, preloads the date
 * and time pickers, wires the picker change handlers and decides which sections are shown. It then
 * sets up validation; addRules has to run after BindingContext is set because the validator is
 * built from it. On confirm, the form is validated and a request is built from the session
 * credentials and picker values, then posted through RestService. The page is then popped and
 * ActionSuccess, if set, receives the response.
 */
using Invite.Util;
using Invite.VO.Base;
using Invite.VO.Invitacion;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Invite.Pages.Invitacion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvitacionRecalendarizarPage : ContentPage
    {
        private VO.SesionVO sesion;
        private VO.Catalogos.UnidadHabitacionalVO unidadHabitacional;
        private ViewModel.WaitViewModel aWaiting;
        private InvitacionVO invitacion;
        private ValidatorDisplay vDisplay;
        private AValidator aValidator;
        /// <summary>
        /// Optional callback that receives the server response after the page is popped; its return
        /// value is ignored.
        /// </summary>
        public Func<object, bool> ActionSuccess { get; set; }

        public InvitacionRecalendarizarPage(VO.SesionVO sesion, VO.Catalogos.UnidadHabitacionalVO unidadHabitacional, InvitacionVO invitacion)
        {
            InitializeComponent();
            this.sesion = sesion;
            this.unidadHabitacional = unidadHabitacional;
            lblUnidadHabitacional.Text = unidadHabitacional.UnidadAsignaDesc;
            aWaiting = new Invite.ViewModel.WaitViewModel();

            this.invitacion = invitacion;
            // Fecha must hold a value here, since reading Value on an empty nullable throws before
            // the page is shown.
            lblFecha.Text = invitacion.Fecha.Value.ToString("dd/MM/yyyy");
            lblHoraInicio.Text = invitacion.HoraInicio == null ? "" : invitacion.HoraInicio.Value.ToString("hh:mm tt");
            lblHoraFin.Text = invitacion.HoraFin == null ? "" : invitacion.HoraFin.Value.ToString("hh:mm tt");
            dtFecha.Date = invitacion.Fecha.Value;
            // Visible only when both times exist and the start is later than the end, e.g. start
            // 22:00 with end 02:00.
            lblMasHora.IsVisible = invitacion.HoraInicio != null && invitacion.HoraFin != null &&
                                   invitacion.HoraInicio > invitacion.HoraFin;
            lblMasHoraNueva.IsVisible = lblMasHora.IsVisible;

            if (invitacion.HoraInicio != null)
                tpHoraInicio.Time = invitacion.HoraInicio.Value.TimeOfDay;
            if (invitacion.HoraFin != null)
                tpHoraFin.Time = invitacion.HoraFin.Value.TimeOfDay;

            // Changing the start copies it into the end picker. That assignment fires the end
            // handler below, which recomputes lblMasHoraNueva (false while both times are equal).
            tpHoraInicio.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                {
                    var picker = (TimePicker)sender;
                    tpHoraFin.Time = picker.Time;
                }
            };

            tpHoraFin.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                {
                    // Compares time-of-day values only, so the date picker plays no part here.
                    lblMasHoraNueva.IsVisible = tpHoraInicio.Time > tpHoraFin.Time;
                }
            };

            MostrarCampos();
            BindingContext = invitacion;
            vDisplay = new ValidatorDisplay(this);
            addRules();
        }

        private void MostrarCampos()
        {
            layoutTodosInvitados.IsVisible = invitacion.EsMultiusuario == SiNo.Si;
            layoutTodoRepeticiones.IsVisible = invitacion.SeRepite == SiNo.Si;
            gridFecha.IsVisible = invitacion.SeRepite == SiNo.No;

            // Both conditions reduce to SeRepite being No or Si respectively; EsMultiusuario does
            // not change the branch taken.
            if ((invitacion.EsMultiusuario == SiNo.No && invitacion.SeRepite == SiNo.No) || (invitacion.EsMultiusuario == SiNo.Si && invitacion.SeRepite == SiNo.No))
            {
                gridHora.IsVisible = invitacion.TodoDia == SiNo.No;
            }
            else if ((invitacion.EsMultiusuario == SiNo.No && invitacion.SeRepite == SiNo.Si) || (invitacion.EsMultiusuario == SiNo.Si && invitacion.SeRepite == SiNo.Si))
            {
                gridHora.IsVisible = invitacion.TodoDia == SiNo.Si ? false : true;
                // For repeating invitations, an all-day one hides the time grid, disables confirm,
                // shows lblMesaje's message and hides both switch layouts.
                btnConfirmar.IsEnabled = gridHora.IsVisible; //No se permite recalendarizar
                lblMensaje.IsVisible = !gridHora.IsVisible;
                layoutTodosInvitados.IsVisible = !lblMensaje.IsVisible && layoutTodosInvitados.IsVisible;
                layoutTodoRepeticiones.IsVisible = !lblMensaje.IsVisible && layoutTodoRepeticiones.IsVisible;
            }
        }

        async void OnRecalendarizarButtonClicked(object sender, EventArgs e)
        {
            try
            {
                vDisplay.ClearErrors();
                // Runs the rules added in addRules, including the start-time check against the
                // current clock.
                aValidator.Validate();

                if (aValidator.HasErrors)
                {
                    await this.DisplayAlert("Error", "Error al validar los datos del formulario.", "Aceptar");
                    vDisplay.ShowErrors(aValidator.ErrorList);
                    return;
                }

                RestService rs = new RestService();
                InvitacionCancRecaVO inv = new InvitacionCancRecaVO();
                inv.Usuario = sesion.Usuario.Usuario;
                inv.Contrasenia = sesion.Usuario.Contrasenia;
                inv.Clave = invitacion.Clave;

                inv.IsTodosInvitados = swTodosInvitados.IsToggled;
                inv.IsTodasFuturas = swTodoRepeticiones.IsToggled;

                // Only the date part is kept; both times below are placed on this same day,
                // whatever their order.
                inv.Fecha = new DateTime(dtFecha.Date.Year, dtFecha.Date.Month, dtFecha.Date.Day);
                inv.HoraInicio = new DateTime(inv.Fecha.Value.Year, inv.Fecha.Value.Month, inv.Fecha.Value.Day, tpHoraInicio.Time.Hours, tpHoraInicio.Time.Minutes, tpHoraInicio.Time.Seconds);
                inv.HoraFin = new DateTime(inv.Fecha.Value.Year, inv.Fecha.Value.Month, inv.Fecha.Value.Day, tpHoraFin.Time.Hours, tpHoraFin.Time.Minutes, tpHoraFin.Time.Seconds);

                aWaiting.Show();
                // The waiting indicator stays up during the call; the catch hides it again if the
                // call throws.
                var response = await rs.RecalendarizarInvitacionAsync(inv);
                aWaiting.Hide();

                await this.DisplayAlert("Aviso", response.ResponseMessage, "Aceptar");

                // Navigation back happens before the callback runs, so ActionSuccess sees the
                // previous page on top.
                await Navigation.PopAsync();

                if (ActionSuccess != null)
                    ActionSuccess(response);
            }
            catch (Exception ex)
            {
                // Also reached when an alert or validation step fails before Show, so Hide may run
                // without a matching Show.
                aWaiting.Hide();
                ex.WriteLine();
                await this.DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        async void OnCancelarButtonClicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        void addRules()
        {
            // The validator is created once from the bound InvitacionVO; each call to this method
            // adds the rule again.
            if (aValidator == null)
                aValidator = new Invite.Util.AValidator((InvitacionVO)BindingContext);

            // Passes whenever the time grid is hidden or the picked date is not today. For today,
            // seconds are dropped and the start must be after the current minute: at 10:30, a
            // start of 10:30 fails and 10:31 passes.
            aValidator.AddCustomValidationRule("HoraInicio", null, "El campo Hora Inicio debe ser mayor a la Hora Actual.", (value, data) =>
            {
                DateTime tmpToday = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                DateTime tmpFechaSel = new DateTime(dtFecha.Date.Year, dtFecha.Date.Month, dtFecha.Date.Day, 0, 0, 0);
                DateTime tmpToday2 = new DateTime(tmpFechaSel.Date.Year, tmpFechaSel.Date.Month, tmpFechaSel.Date.Day, DateTime.Now.Hour, DateTime.Now.Minute, 0);
                DateTime tmpHoraInicio = new DateTime(tmpFechaSel.Date.Year, tmpFechaSel.Date.Month, tmpFechaSel.Date.Day, tpHoraInicio.Time.Hours, tpHoraInicio.Time.Minutes, 0);

                if (!gridHora.IsVisible)
                    return true;
                return !(tmpToday == tmpFechaSel && tmpToday2 >= tmpHoraInicio);
            });
        }
    }
}
