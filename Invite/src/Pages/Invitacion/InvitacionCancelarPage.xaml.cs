/*
 * Shows one invitation's unit, date and time range and lets the user cancel it, optionally for all
 * guests or all future repetitions. The constructor fills the labels and builds the request with
 * the invitation key and no-expiry flag. Confirming copies the switch states into that same
 * request, sends it through the REST service behind a wait indicator, shows the reply, leaves the
 * page, then hands the reply to ActionSuccess.
 */
using System;
using Invite.Util;
using Invite.VO;
using Invite.VO.Base;
using Invite.VO.Invitacion;
using Invite.ViewModel;
using Xamarin.Forms;
using Invite.VO.Catalogos;

namespace Invite.Pages.Invitacion
{
  public partial class InvitacionCancelarPage : ContentPage
  {
    SesionVO sesion;
    WaitViewModel aWaiting;
    InvitacionCancRecaVO miVO;

    public Func<object, bool> ActionSuccess { get; set; }

    public InvitacionCancelarPage(SesionVO sesion, UnidadHabitacionalVO unidadHabitacional, InvitacionVO invitacion, bool isSinCaducidad)
    {
      InitializeComponent();

      this.sesion = sesion;

      lblUnidadHabitacional.Text = unidadHabitacional.UnidadAsignaDesc;

      aWaiting = new WaitViewModel();

      miVO = new InvitacionCancRecaVO
      {
        Clave = invitacion.Clave,
        IsSinCaducidad = isSinCaducidad
      };

      lblFecha.Text = invitacion.Fecha == null ? "" : ((DateTime)invitacion.Fecha).ToString("dd/MM/yyyy");
      // 12-hour format with a designator, so 14:05 shows as 02:05 PM.
      lblHoraInicio.Text = invitacion.HoraInicio == null ? "" : ((DateTime)invitacion.HoraInicio).ToString("hh:mm tt");
      lblHoraFin.Text = invitacion.HoraFin == null ? "" : ((DateTime)invitacion.HoraFin).ToString("hh:mm tt");

      // Shown only when both times exist and the start is later than the end, e.g. 10:00 PM to
      // 02:00 AM.
      lblMasHora.IsVisible = (invitacion.HoraInicio != null && invitacion.HoraFin != null && invitacion.HoraInicio > invitacion.HoraFin);

      // Hidden switches are still read on confirm, so their current state is sent anyway.
      layoutTodosInvitados.IsVisible = !isSinCaducidad && invitacion.EsMultiusuario == SiNo.Si;
      layoutTodoRepeticiones.IsVisible = !isSinCaducidad && invitacion.SeRepite == SiNo.Si;

    }


    async void OnConfirmarButtonClicked(object sender, EventArgs e)
    {
      try
      {
        var restService = new RestService(sesion);

        miVO.IsTodosInvitados = swTodosInvitados.IsToggled;
        miVO.IsTodasFuturas = swTodoRepeticiones.IsToggled;

        //MENSAJE - INICIA PROCESO
        aWaiting.Show();

        var responseVO = await restService.CancelInvitacionAsync(miVO);

        //MENSAJE - TERMINA PROCESO
        aWaiting.Hide();
        await DisplayAlert("Aviso", responseVO.ResponseMessage, "Aceptar");

        await Navigation.PopAsync();

        // Runs after the page is popped and only if a handler was set.
        ActionSuccess?.Invoke(responseVO);

      }
      catch (Exception ex)
      {
        // The failure may have skipped the Hide call in the try block.
        aWaiting.Hide();
        ex.WriteLine();
        await DisplayAlert("Error", ex.Message, "Aceptar");
      }

    }

    async void OnCancelarButtonClicked(object sender, EventArgs e)
    {
      await Navigation.PopAsync();
    }
  }
}
