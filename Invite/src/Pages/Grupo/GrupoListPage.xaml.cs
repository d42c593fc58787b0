/*
 * Lists the group records under one housing unit and lets the user reload, add or remove them.
 * FillList fetches the user's records from RestService, keeps those whose parent unit matches this
 * page's unit, and appends them to the bound Items collection. Adding opens GrupoPage, while
 * removing asks for confirmation and then deletes. Both reload through UpdateList, which empties
 * Items first because FillList only appends.
 */
using Invite.Util;
using Invite.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Invite.Pages.Grupo
{
    public partial class GrupoListPage : ContentPage
    {
		private Invite.VO.SesionVO sesion;
        private Invite.VO.Catalogos.UnidadHabitacionalVO unidadHabitacional;
		private WaitViewModel aWaiting;
		public ObservableCollection<ListViewItem> Items { get; set; }

		public GrupoListPage(Invite.VO.SesionVO sesion, Invite.VO.Catalogos.UnidadHabitacionalVO unidadHabitacional)
        {
            Items = new ObservableCollection<ListViewItem>();
            InitializeComponent();
            this.sesion = sesion;
            this.unidadHabitacional = unidadHabitacional;
            lblUnidadHabitacional.Text = unidadHabitacional.UnidadAsignaDesc;
            aWaiting = new WaitViewModel();
			// The XAML binds to an anonymous object whose only property is Items, so rows appear
			// as entries are added to the collection.
			BindingContext = new { Items = Items };
            FillList();
        }

		private async void FillList()
		{
			// Returns early while a refresh is already running, so overlapping loads do not append
			// the same records twice.
			if (lstView.IsRefreshing) return;
			RestService aRestService = new RestService();
			try
			{
				lstView.BeginRefresh();
				await Task.Delay(500);
				var aUnidadAsignaGrupoList = await aRestService.GetUnidadAsignaGrupoListAsync(sesion.Usuario);
				foreach (var item in aUnidadAsignaGrupoList.Where(m=>m.UnidadAsignaPadre.Value == unidadHabitacional.UnidadAsigna.Value).ToList())
				{
					Items.Add(new ListViewItem
					{
                        Clave = item.Clave,
						Encabezado = item.SocioHijaDesc,
						Detalle = item.FechaGeneracion == null ? "" :  item.FechaGeneracion.Value.ToString("dd/MM/yyyy"),
						EntidadVO = item,
						Icon = Icons.UNICODE_USER,
					});
				}
			}
			catch (Exception ex)
			{
				ex.WriteLine();
				await DisplayAlert("Error", ex.Message, "Aceptar");
			}
			finally
			{
				// Ends the refresh indicator on success and failure alike, which also clears the
				// IsRefreshing guard for the next load.
				lstView.EndRefresh();
			}
		}
		void OnRecargarButtonClicked(object sender, EventArgs e)
		{
			UpdateList();
		}

		private async void OnNuevoButtonClicked(object sender, EventArgs e)
		{
            var page = new GrupoPage(sesion, unidadHabitacional);
			page.ActionSuccess += (sen) =>
            {
                UpdateList();
				return true;
            };
			if (Device.RuntimePlatform == Device.Android)
			{
				// On Android, focus is set half a second after the push completes, on the
				// continuation, which runs on the UI thread like the rest of the page.
				await Navigation.PushAsync(page).ContinueWith(async t =>
				{
					await Task.Delay(500);
					page.BuscarFocus();
				}, TaskScheduler.FromCurrentSynchronizationContext());
			}
			else if (Device.RuntimePlatform == Device.iOS)
			{
				await Navigation.PushAsync(page);
				page.BuscarFocus();
			}
		}

		private void UpdateList()
		{
			Items.Clear();
			FillList();
		}

		private async void OnAccionTapped(object sender, EventArgs e)
		{
			var atrButton = (Label)sender;
			var item = (ListViewItem)atrButton.BindingContext;
			// Stops here unless the user picks Eliminar in the confirmation dialog.
			if (!await DisplayAlert(" ", "Eliminar del grupo", "Eliminar", "Regresar")) return;
			try
			{
				RestService aRestService = new RestService();
				var aUnidadAsignaGrupo = (VO.ConjuntoHabitacional.UnidadAsignaGrupoVO)item.EntidadVO;
                // The stored entity is given the session credentials and this page's unit before
                // it is passed to the delete service.
                aUnidadAsignaGrupo.Usuario = sesion.Usuario.Usuario;
                aUnidadAsignaGrupo.Contrasenia = sesion.Usuario.Contrasenia;
                aUnidadAsignaGrupo.UnidadAsignaPadre = unidadHabitacional.UnidadAsigna;
				aWaiting.Show();
				await aRestService.DeleteUnidadAsignaGrupoAsync(aUnidadAsignaGrupo);
				aWaiting.Hide();
				UpdateList();
			}
			catch (Exception ex)
			{
				// The waiting indicator is hidden here as well, because the Hide call after the
				// delete is skipped when the delete throws.
				aWaiting.Hide();
				ex.WriteLine();
				await DisplayAlert("Error", ex.Message, "Aceptar");
			}
		}

	}
}
