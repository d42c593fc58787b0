/*
 * Shows a searchable, paged list of housing-complex records fetched from a REST service and
 * returns the row the user taps to the caller. Typing a search clears the list and loads a first
 * page. Scrolling to the last row loads the next page after the last item's Clave. The activity
 * indicators double as the busy flag, so only one load runs at a time, and UltBusqueda throttles
 * scroll loads.
 */
using System;
using Invite.Util;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using Invite.VO;
using Invite.ViewModel;
using Invite.VO.Base;
using Invite.VO.Catalogos;

namespace Invite.Pages.ConjuntoHabitacional
{
	public partial class ConjuntoHabitacionalListPage : ContentPage
    {
        public ObservableCollection<ListViewItem> Items { get; set; }
        SesionVO sesion;
        /// <summary>
        /// Receives the selected ConjuntoHabitacionalVO after this page has been popped; its
        /// Boolean result is ignored.
        /// </summary>
        public Func<Object, Boolean> ActionSuccess { get; set; }
        /// <summary>
        /// Time of construction or of the last successful load; OnItemAppearing skips paging within
        /// two seconds of it.
        /// </summary>
        DateTime UltBusqueda;

        public ConjuntoHabitacionalListPage(SesionVO sesion)
		{
            Items = new ObservableCollection<ListViewItem>();
            this.sesion = sesion;
            this.BindingContext = new { Items = Items };
            InitializeComponent();
            sBar.TextChanged += OnSearchTextChanged;
            lstView.ItemSelected += async (object sender, SelectedItemChangedEventArgs e) =>
            {
                var m = e.SelectedItem;
                if (m != null)
                {
                    ListViewItem item = (ListViewItem)m;
                    // The page is popped before the callback runs, so the callback runs after this
                    // page has left the navigation stack.
                    await Navigation.PopAsync();
                    if (this.ActionSuccess != null)
                        ActionSuccess(((ConjuntoHabitacionalVO)item.EntidadVO));
                }
            };
            lstView.ItemAppearing += OnItemAppearing;
            this.UltBusqueda = DateTime.Now;
        }

        async private void FillOnScroll()
        {
            await this.FillList(true);
        }

        async private void FillList()
        {
            await this.FillList(false);
        }

        async System.Threading.Tasks.Task FillList(Boolean onScroll)
        {
            // The indicator for this load is started before the first await, so a second call
            // arriving meanwhile returns here.
            if (lstView.IsRefreshing || aIndicatorTop.IsRunning || aIndicatorBottom.IsRunning)
                return;

            try
            {
                ListFilterVO miVO = new ListFilterVO();
                miVO.Usuario = this.sesion.Usuario.Usuario;
                miVO.Contrasenia = this.sesion.Usuario.Contrasenia;
                miVO.Texto = sBar.Text;
                miVO.Total = 50;
                // An empty list leaves Clave unset for a first page; otherwise the last loaded
                // item's key is sent so the request can continue after it.
                ListViewItem ultimo = Items.LastOrDefault();
                if (ultimo != null)
                    miVO.Clave = ultimo.Clave;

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
                // Keeps the indicator visible for at least half a second before the request
                // starts.
                await System.Threading.Tasks.Task.Delay(500);
                var restService = new RestService();
                foreach (ConjuntoHabitacionalVO el in await restService.GetConjuntoHabitacionalListAsync(miVO))
                {
                    ListViewItem item = new ListViewItem()
                    {
                        Clave = el.Clave,
                        Encabezado = el.Descripcion,
                        Detalle = el.MunicipioEstadoPais + "\n" + el.CalleColoniaCp,
                        EntidadVO = el,
                        Icon = Icons.UNICODE_CHECK,
                    };
                    Items.Add(item);
                }
                // Updated only when the request succeeds, so a failure does not delay the next
                // scroll load.
                this.UltBusqueda = DateTime.Now;
            }
            catch (Exception ex)
            {
                // A failed request is logged and shown; the list keeps whatever was already
                // loaded.
                ex.WriteLine();
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
            finally
            {
                // Stops the same indicator that was started above, clearing the busy guard even
                // when the request throws.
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

        async private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            await System.Threading.Tasks.Task.Delay(1000);
            // Runs one second after each keystroke and proceeds only if the text is still current,
            // so typing a burst of letters starts at most one search; fewer than three characters
            // also cancels it, and a load already in progress is waited for.
            if (String.IsNullOrEmpty(e.NewTextValue) || e.NewTextValue.Length < 3 ||
                e.NewTextValue != sBar.Text)
                return;
            // Polls every 100 ms until the running load finishes.
            while (lstView.IsRefreshing || aIndicatorTop.IsRunning || aIndicatorBottom.IsRunning)
                await System.Threading.Tasks.Task.Delay(100);
            // Clearing Items also clears the paging key, so FillList fetches a first page for the
            // new text; FillList is not awaited.
            Items.Clear();
            FillList();
        }

        private void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (lstView.IsRefreshing || Items.Count == 0 || aIndicatorTop.IsRunning || aIndicatorBottom.IsRunning)
                return;

            ListViewItem final = Items.LastOrDefault();
            // Compares references, so only the current last instance in Items triggers paging.
            if ((ListViewItem)e.Item == final)
            {
                Double difSeg = (DateTime.Now - this.UltBusqueda).TotalSeconds;
                // Example: a load finished at 10:00:00 and the last row appears at 10:00:01.5,
                // giving 1.5 seconds, so no load starts; at 10:00:03 it would.
                if (difSeg <= 2)
                    return;
                FillOnScroll();
            }
        }

        /// <summary>
        /// Lets the caller give the search bar keyboard focus.
        /// </summary>
        public void BuscarFocus()
        {
            sBar.Focus();
        }
    }
}
