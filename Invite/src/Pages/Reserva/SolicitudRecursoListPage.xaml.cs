/*
 * Shows a paged, filterable list of resource requests for one housing unit, loading 50 rows at a
 * time from the REST service into the bound Items collection. The first page loads when the page
 * first appears, and later pages load when the last row scrolls into view. Filter toggles and the
 * reload button start over through UpdateList. Every loading path shares filtroVO, whose SkipCount
 * is the paging offset. None of them starts while the list's refresh flag or either activity
 * indicator is running, and that check is the only busy lock.
 */
using Invite.Components;
using Invite.Util;
using Invite.VO.SolicitudRecurso;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Invite.Pages.Reserva
{
    public partial class SolicitudRecursoListPage : ContentPage
    {
        Invite.VO.SesionVO sesion;
        Invite.VO.Catalogos.UnidadHabitacionalVO unidadHabitacional;
        RestService restService;

        Invite.VO.SolicitudRecurso.SolicitudRecursoFilterVO filtroVO;
        /// <summary>
        /// Time of the last successful fetch, seeded at construction, which OnItemAppearing uses to
        /// throttle scroll-triggered loads.
        /// </summary>
        DateTime UltBusqueda;
        /// <summary>
        /// Makes OnAppearing load only once, so returning to this page does not append the same
        /// page of rows again.
        /// </summary>
        bool isLoaded;

        public ObservableCollection<Invite.ViewModel.SolicitudRecursoViewItem> Items { get; set; }

        AlertComponent alertComponent;

        public SolicitudRecursoListPage(Invite.VO.SesionVO sesion, Invite.VO.Catalogos.UnidadHabitacionalVO unidadHabitacional)
        {
            Items = new ObservableCollection<Invite.ViewModel.SolicitudRecursoViewItem>();

            InitializeComponent();

            this.sesion = sesion;
            this.unidadHabitacional = unidadHabitacional;

            lblUnidadHabitacional.Text = unidadHabitacional.UnidadAsignaDesc;

            // The XAML binds to an anonymous object exposing only Items, so the list follows that
            // collection's adds and clears.
            BindingContext = new
            {
                Items = Items
            };

            this.restService = new RestService(sesion);

            this.UltBusqueda = DateTime.Now;
            // Paging starts at offset 0 with 50 rows per request, newest first by creation date,
            // and with all three status flags off.
            this.filtroVO =
                    new SolicitudRecursoFilterVO()
                    {
                        SkipCount = 0,
                        MaxResultCount = 50,
                        ConjuntoHabitacional = unidadHabitacional.ConjuntoHabitacional,
                        Socio = unidadHabitacional.Socio,
                        Sorting = "FechaCreacion DESC",

                        IsAutorizadas = false,
                        IsPendientes = false,
                        IsRechazadas = false

                    }
            ;

            lstView.ItemAppearing += OnItemAppearing;

            this.alertComponent = new AlertComponent(this);
        }

        protected override void OnAppearing()
        {
            if (isLoaded)
                return;

            isLoaded = true;

            FillList();
        }

        void OnAutorizadasButtonClicked(object sender, EventArgs e)
        {
            // A click during a load is ignored entirely, so the flag, the button label and the
            // shown rows stay in step.
            if (lstView.IsRefreshing || aIndicatorTop.IsRunning || aIndicatorBottom.IsRunning)
                return;

            var button = (Button)sender;

            filtroVO.IsAutorizadas = !filtroVO.IsAutorizadas;

            // The label shows a checked or empty square icon matching the new flag value.
            button.Text = Convert.ToString(filtroVO.IsAutorizadas.Value ? Icons.UNICODE_CHECK_SQUARE_O : Icons.UNICODE_SQUARE_O);

            UpdateList();
        }

        void OnPendientesButtonClicked(object sender, EventArgs e)
        {
            if (lstView.IsRefreshing || aIndicatorTop.IsRunning || aIndicatorBottom.IsRunning)
                return;

            var button = (Button)sender;

            filtroVO.IsPendientes = !filtroVO.IsPendientes;
            button.Text = Convert.ToString(filtroVO.IsPendientes.Value ? Icons.UNICODE_CHECK_SQUARE_O : Icons.UNICODE_SQUARE_O);

            UpdateList();
        }

        void OnRechazadasButtonClicked(object sender, EventArgs e)
        {
            if (lstView.IsRefreshing || aIndicatorTop.IsRunning || aIndicatorBottom.IsRunning)
                return;

            Button button = (Button)sender;

            filtroVO.IsRechazadas = !filtroVO.IsRechazadas;
            button.Text = Convert.ToString(filtroVO.IsRechazadas.Value ? Icons.UNICODE_CHECK_SQUARE_O : Icons.UNICODE_SQUARE_O);

            UpdateList();
        }

        void OnRecargarButtonClicked(object sender, EventArgs e)
        {
            UpdateList();
        }

        public void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Nothing can be paged while a load runs or before the first page has filled the list.
            if (lstView.IsRefreshing
                || (Items.Count == 0)
                || aIndicatorTop.IsRunning
                || aIndicatorBottom.IsRunning)
                return;

            var eItem = (Invite.ViewModel.ListViewItem)e.Item;
            var lItem = Items.LastOrDefault();

            // Only the appearance of the current last row counts as reaching the end of the list.
            if (eItem == lItem)
            {
                // If the last fetch finished 1.5 seconds ago, this appearance is ignored; after
                // 2.5 seconds, the next page loads.
                if ((DateTime.Now - this.UltBusqueda).TotalSeconds <= 2)
                    return;

                FillOnScroll();
            }
        }

        void FillOnScroll()
        {
            FillList(true);
        }

        void FillList()
        {
            FillList(false);
        }

        /// <summary>
        /// The flag only picks which indicator is shown: the bottom one for scroll loads and the
        /// top one otherwise. A running indicator is what blocks every other load path while the
        /// await is pending.
        /// </summary>
        async void FillList(bool onScroll)
        {
            if (lstView.IsRefreshing || aIndicatorTop.IsRunning || aIndicatorBottom.IsRunning)
                return;

            try
            {
                if (onScroll)
                {
                    layoutIndicatorBottom.IsVisible = true;
                    aIndicatorBottom.IsRunning = true;
                }
                else
                {
                    layoutIndicatorTop.IsVisible = true;
                    aIndicatorTop.IsRunning = true;
                }

                List<SolicitudRecursoVO> itemsList = await this.restService.GetSolicitudRecursoListAsync(filtroVO);

                // The offset advances only when rows came back. With 50 per page, the first
                // non-empty fetch moves it from 0 to 50, while an empty fetch leaves it unchanged,
                // so the next scroll asks for the same offset again.
                if (itemsList.Count > 0)
                {
                    filtroVO.SkipCount += filtroVO.MaxResultCount;
                }

                foreach (var item in itemsList)
                {
                    Items.Add(new Invite.ViewModel.SolicitudRecursoViewItem(item));
                }

                // This is updated only after a successful fetch, so a failure does not restart the
                // 2-second scroll throttle.
                this.UltBusqueda = DateTime.Now;
            }
            catch (Exception ex)
            {
                // On failure the offset is unchanged, so the next attempt requests the same page.
                ex.WriteLine();
                await this.alertComponent.DisplayError(ex.Message);
            }
            finally
            {
                // Clearing the indicator here releases the busy lock even after an error,
                // otherwise every later load and filter click would be ignored.
                if (onScroll)
                {
                    layoutIndicatorBottom.IsVisible = false;
                    aIndicatorBottom.IsRunning = false;
                }
                else
                {
                    layoutIndicatorTop.IsVisible = false;
                    aIndicatorTop.IsRunning = false;
                }
            }
        }

        async void UpdateList()
        {
            // A filter change or reload starts over: the rows are cleared and the offset goes back
            // to 0 before fetching, otherwise the new results would be appended after stale rows
            // at a wrong offset. A load still running is waited for first, so its rows are cleared
            // too and the new fetch is not skipped.
            while (lstView.IsRefreshing || aIndicatorTop.IsRunning || aIndicatorBottom.IsRunning)
                await Task.Delay(100);
            Items.Clear();
            filtroVO.SkipCount = 0;
            FillList();
        }
    }

}
