/*
 * Records a request to join a housing complex. The user picks a complex on a list page, fills the
 * location and comments bound to a SolicitudConjuntoVO, and saves through RestService. The
 * constructor sets the binding context before addRules, because the validator wraps that same
 * object. The chosen complex lives in Conjunto, which only the list page's ActionSuccess callback
 * sets. After a response, the page shows its message and pops to the root.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Invite.Pages.ConjuntoHabitacional;
using Invite.Util;
using Invite.VO;
using Invite.VO.Base;
using Invite.ViewModel;
using Invite.VO.ConjuntoHabitacional;
using Invite.VO.Catalogos;

namespace Invite.Pages.UnidadHabitacional
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SolicitudUnidadHabitacionalPage : ContentPage
	{
		ValidatorDisplay vDisplay;
		AValidator aValidator;
		/// <summary>
		/// Stays null until a complex is picked on the list page; OnGuardarClicked reads its Clave
		/// and Socio.
		/// </summary>
		ConjuntoHabitacionalVO Conjunto;
		SesionVO sesion;

		WaitViewModel aWaiting;

		public SolicitudUnidadHabitacionalPage(SesionVO sesion)
		{
			InitializeComponent();
			this.sesion = sesion;
			// addRules passes this same instance to the validator, so it must exist before
			// addRules runs.
			this.BindingContext = new SolicitudConjuntoVO();
			vDisplay = new ValidatorDisplay(this);
			addRules();
			aWaiting = new WaitViewModel();

			// On Android, btnComentarios is visible only while the comments field has focus.
			if (Device.RuntimePlatform == Device.Android)
			{
				txtComentarios.Focused += (sender, e) =>
				{
					btnComentarios.IsVisible = true;
				};
				txtComentarios.Unfocused += (sender, e) =>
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
				aValidator.Validate();
				// Validation must stop the save here, because the lines below read Conjunto and the
				// custom rule is what guarantees it is not null.
				if (aValidator.HasErrors)
				{
					vDisplay.ShowErrors(aValidator.ErrorList);
					return;
				}

				SolicitudConjuntoVO aVO = (SolicitudConjuntoVO)this.BindingContext;
				// The credentials are copied from the session on each save, not taken from the
				// form.
				aVO.Usuario = sesion.Usuario.Usuario;
				aVO.Contrasenia = sesion.Usuario.Contrasenia;
				aVO.SocioMovil = sesion.Usuario.SocioMovil;
				aVO.ConjuntoHabitacional = Conjunto.Clave;
				aVO.Socio = Conjunto.Socio;

				aWaiting.Show();
				RestService aService = new RestService();
				ResponseVO respuesta = await aService.SaveSolicitudConjuntoAsync(aVO);
				aWaiting.Hide();
				await this.DisplayAlert("Aviso", respuesta.ResponseMessage, "Aceptar");

				// Returns to the root whenever the stack has a page, whatever the response message
				// said.
				if (this.Navigation.NavigationStack.FirstOrDefault() != null)
				{
					await this.Navigation.PopToRootAsync();
				}
			}
			catch (TelvirexException ex)
			{
				// An exception from the service call skips the Hide after it, so each catch hides
				// the wait indicator itself.
				aWaiting.Hide();
				vDisplay.ShowErrors(ex);
				await this.DisplayAlert("Error", ex.MensajeUsuario, "Aceptar");
			}
			catch (Exception ex)
			{
				aWaiting.Hide();
				await this.DisplayAlert("Error", ex.Message, "Aceptar");
			}
		}

		private async void OnConjuntoHabitacionalTapped(object sender, EventArgs e)
		{
			var page = new ConjuntoHabitacionalListPage(sesion);
			page.ActionSuccess += (sen) =>
			{
				Conjunto = (ConjuntoHabitacionalVO)sen;
				lblConjunto.Text = Conjunto.Descripcion;
				return true;
			};

			if (Device.RuntimePlatform == Device.Android)
			{
				await Navigation.PushAsync(page).ContinueWith(async t =>
				{
					// This waits after the push on Android before focusing the search field of the
					// list page, on the UI thread.
					await System.Threading.Tasks.Task.Delay(500);
					page.BuscarFocus();
				}, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
			}
			else if (Device.RuntimePlatform == Device.iOS)
			{
				// On iOS, the search field gets focus right after the push, with no delay.
				await Navigation.PushAsync(page);
				page.BuscarFocus();
			}
		}

		private void addRules()
		{
			if (aValidator == null)
			{
				aValidator = new AValidator((SolicitudConjuntoVO)this.BindingContext);
			}
			// This rule ignores the value passed to it and checks the page's Conjunto field
			// instead.
			aValidator.AddCustomValidationRule("ConjuntoHabitacional", null, "El campo Conjunto o Dirección es requerido.", (object value, object data) =>
			{
				return Conjunto != null;
			});
			aValidator.AddValidationRule("UnidadSolicita", AVRuleType.Required, null, "El campo Ubicación es requerido.");
			// With the Required rule above, Ubicación must be non-empty and at most 15 characters.
			aValidator.AddValidationRule("UnidadSolicita", AVRuleType.MaxLength, 15, "La longitud del campo Ubicación es máximo 15 caracteres.");
			aValidator.AddValidationRule("Comentarios", AVRuleType.MaxLength, 250, "La longitud del campo Comentarios es máximo 250 caracteres.");
		}
	}
}
