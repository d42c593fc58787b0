/*
 * Shows a paged list of active resources for a housing unit, loading 50 at a time from a REST
 * service and appending more when the last row scrolls into view. One filter object carries the
 * paging offset from load to load. The running top or bottom activity indicator serves as the busy
 * flag, so a new load is skipped while another is in progress. Tapping a row checks permission,
 * fetches the resource with its image and opens the reservation page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Invite.VO;
using Invite.VO.Base;
using Invite.Models;
using Invite.ViewModel;
using Invite.Util;
using Invite.Views.Social.Template;
using Invite.Components;
using Invite.VO.Catalogos;

namespace Invite.Pages.Reserva
{
	public partial class RecursoListPage : ContentPage
	{
        SesionVO sesion;
        UnidadHabitacionalVO unidadHabitacional;
        WaitViewModel aWaiting;
        RestService restService;
        RecursoFilterVO filtroVO;
        public ObservableCollection<ListViewItem> Items { get; set; }
        /// <summary>
        /// Time of the last completed load. The scroll handler compares against it so that a page
        /// just appended does not immediately trigger another.
        /// </summary>
        DateTime UltBusqueda;
        bool isLoaded = false;
        AlertComponent alertComponent;
        public RecursoListPage(SesionVO sesion, UnidadHabitacionalVO unidadHabitacional)
		{
            Items = new ObservableCollection<ListViewItem>();
            InitializeComponent();
            this.sesion = sesion;
            this.unidadHabitacional = unidadHabitacional;
            lblUnidadHabitacional.Text = unidadHabitacional.UnidadAsignaDesc;
            aWaiting = new WaitViewModel();
            // The view model wraps this same Items instance, so adding or clearing rows updates
            // the bound list.
            BindingContext = new SourceViewModel<ObservableCollection<ListViewItem>>(Items);
            restService = new RestService(sesion);
            UltBusqueda = DateTime.Now;
            // Paging starts at offset 0 with pages of 50, sorted by Orden and limited to active
            // resources of the unit's complex and member.
            filtroVO = new RecursoFilterVO()
            {
                SkipCount = 0,
                MaxResultCount = 50,
                ConjuntoHabitacional = unidadHabitacional.ConjuntoHabitacional,
                IsActive = true,
                Socio = unidadHabitacional.Socio,
                Sorting = "Orden"
            };
            lstView.ItemAppearing += OnItemAppearing;
            lstView.ItemSelected += OnItemSelectedChanged;
            alertComponent = new AlertComponent(this);
        }
        #region "Eventos del Page"
        protected override void OnAppearing()
        {
            // Runs the first load only once, so returning from a pushed page does not append a
            // duplicate copy of the rows.
            if (isLoaded == true) { return; }
            isLoaded = true;
            FillList();
        }
        private void OnRecargarButtonClicked(object sender, EventArgs e)
        {
            UpdateList();
        }
        private async void OnMisReservacionesButtonClicked(object sender, EventArgs e)
        {
            SolicitudRecursoListPage page = new SolicitudRecursoListPage(sesion, unidadHabitacional);
            await Navigation.PushAsync(page);
        }
        public void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Scroll paging is ignored while any load runs, since the indicators' IsRunning
            // doubles as the busy flag.
            if (this.lstView.IsRefreshing == true || this.Items.Count == 0 || this.aIndicatorTop.IsRunning == true || this.aIndicatorBottom.IsRunning == true) { return; }
            ListViewItem lastItem = this.Items.LastOrDefault();
            if (e.Item == lastItem)
            {
                // For example, if a load finished 1.5 seconds ago, 1.5 <= 2 and no further page is
                // requested.
                if ((DateTime.Now - UltBusqueda).TotalSeconds <= 2) { return; }
                this.FillOnScroll();
            }
        }
        public async void OnItemSelectedChanged(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null) { return; }
            // The cast relies on FillList storing a RecursoVO as every row's EntidadVO.
            RecursoVO recursoVO = (RecursoVO)((ListViewItem)e.SelectedItem).EntidadVO;
            try
            {
                aWaiting.Show();
                EntityVO<int> entityVO = new EntityVO<int>() {
                    Id = recursoVO.Clave.Value,
                    Socio = unidadHabitacional.Socio
                };
                // If the permission check throws, the catch skips the fetch and the navigation and
                // shows the error message.
                await restService.ValidateRecursoPermisoSolicitaAsync(entityVO);
                RecursoVO recursoGetVO = await restService.GetRecursoConImagenAsync(entityVO);
                aWaiting.Hide();
                // Clearing the selection lets the same row be tapped again. The resulting null
                // selection event returns early.
                this.lstView.SelectedItem = null;
                ReservaPage page = new ReservaPage(sesion, unidadHabitacional, recursoGetVO);
                await Navigation.PushAsync(page);
            }catch(Exception ex)
            {
                aWaiting.Hide();
                this.lstView.SelectedItem = null;
                ex.WriteLine();
                await alertComponent.DisplayError(ex.Message);
            }
        }
        #endregion
        #region "Eventos propios"
        private void FillOnScroll()
        {
            this.FillList(true);
        }
        private void FillList()
        {
            this.FillList(false);
        }
        private async void FillList(bool onScroll)
        {
            if (this.lstView.IsRefreshing == true || this.aIndicatorTop.IsRunning == true || this.aIndicatorBottom.IsRunning == true) { return; }
            try
            {
                if (onScroll == true)
                {
                    this.layoutIndicatorBottom.IsVisible = true;
                    this.aIndicatorBottom.IsRunning = true;
                }
                else
                {
                    this.layoutIndicatorTop.IsVisible = true;
                    this.aIndicatorTop.IsRunning = true;
                }
                List<RecursoVO> lst = await restService.GetRecursoListAsync(this.filtroVO);
                if (lst.Count > 0)
                {
                    // The offset advances only when a page has rows, and always by the full page
                    // size. For example, the first page moves SkipCount from 0 to 50, even if it
                    // held fewer rows. An empty page leaves the offset unchanged.
                    this.filtroVO.SkipCount += this.filtroVO.MaxResultCount;
                }
                foreach (RecursoVO item in lst)
                {
                    ListViewItem listViewItem = new ListViewItem()
                    {
                        Clave = item.Clave.Value,
                        Encabezado = item.Nombre,
                        EntidadVO = item
                    };
                    this.Items.Add(listViewItem);
                }
                // This timestamp is only refreshed on success. After a failure, the two-second
                // guard still measures from the last good load.
                this.UltBusqueda = DateTime.Now;
            }
            catch (Exception ex)
            {
                ex.WriteLine();
                await alertComponent.DisplayError(ex.Message);
            }
            finally
            {
                // Stops the same indicator that was started, even after an error. Otherwise the
                // busy flag would stay set and block every later load.
                if (onScroll == true)
                {
                    this.layoutIndicatorBottom.IsVisible = false;
                    this.aIndicatorBottom.IsRunning = false;
                }
                else
                {
                    this.layoutIndicatorTop.IsVisible = false;
                    this.aIndicatorTop.IsRunning = false;
                }
            }
        }
        private async void UpdateList()
        {
            // A load still running is waited for, so its rows are cleared too and the reload is
            // not skipped.
            while (this.lstView.IsRefreshing == true || this.aIndicatorTop.IsRunning == true || this.aIndicatorBottom.IsRunning == true)
                await Task.Delay(100);
            // The rows are cleared and the offset is reset together, so the reload fetches the
            // first page into an empty list.
            this.Items.Clear();
            this.filtroVO.SkipCount = 0;
            this.FillList();
        }
        #endregion
    }
}
