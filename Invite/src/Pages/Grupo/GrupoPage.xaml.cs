/*
 * Lets the signed-in user search other users and link the chosen one to unidadHabitacional's
 * UnidadAsigna through RestService. A search runs once the search-bar text is at least three
 * characters and has stayed unchanged for a second. It clears the list and loads up to 50 matches.
 * Scrolling to the last row appends the next batch, keyed on the last item's Clave. The running
 * activity indicators act as the shared busy flag, so search, scroll and load never overlap.
 * Selecting a row posts the link, pops the page and then calls ActionSuccess.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Invite.Util;
using Invite.VO.Base;
using Invite.VO.Usuario;
using Invite.VO.Catalogos;
using System.Collections.ObjectModel;
using Invite.ViewModel;
using Invite.VO;
using Invite.VO.ConjuntoHabitacional;

namespace Invite.Pages.Grupo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GrupoPage : ContentPage
    {
        private SesionVO sesion;
        private UnidadHabitacionalVO unidadHabitacional; 

        private WaitViewModel aWaiting;

        public ObservableCollection<ListViewItem> Items { get; set; }
        /// <summary>
        /// Invoked with this page only after a successful registration, once the page has already
        /// been popped; its return value is ignored.
        /// </summary>
        public Func<object, bool> ActionSuccess { get; set; }

        /// <summary>
        /// Set at construction and after each successful load; OnItemAppearing ignores last-row
        /// appearances within two seconds of it, so a freshly appended batch does not immediately
        /// chain another load.
        /// </summary>
        private DateTime UltBusqueda;

        public GrupoPage(SesionVO sesion, UnidadHabitacionalVO unidadHabitacional)
        {
            Items = new ObservableCollection<ListViewItem>();
            InitializeComponent();

            this.sesion = sesion;
            this.unidadHabitacional = unidadHabitacional;

            BindingContext = new 
            {
                Items = this.Items
            };

            aWaiting = new WaitViewModel();

            sBar.TextChanged += OnSearchTextChanged;

          
            // A selection registers that user at once, with no confirmation; a null selection is
            // skipped.
            lstView.ItemSelected += (sender, e) =>
            {
                var item = (ListViewItem)e.SelectedItem;

                if (item != null)
                    Registrar((UsuarioVO)item.EntidadVO);
            };

            this.lstView.ItemAppearing += OnItemAppearing;

            this.UltBusqueda = DateTime.Now;
        }

        private async void FillOnScroll()
        {
            await FillList(true);    
        }

        private async void FillList()
        {
            await FillList(false);
        }

        /// <summary>
        /// onScroll picks which indicator is shown, the bottom one for paging and the top one for a
        /// new search, and the finally block resets the same one.
        /// </summary>
        private async Task FillList(bool onScroll)
        {
            // Any load already in progress makes this call return silently, without queuing.
            if (this.lstView.IsRefreshing || this.aIndicatorTop.IsRunning || this.aIndicatorBottom.IsRunning)
                return;

            RestService restService = new RestService();

            try
            {
                ListFilterVO miVO = new ListFilterVO();

                miVO.Usuario     = this.sesion.Usuario.Usuario;
                miVO.Contrasenia = this.sesion.Usuario.Contrasenia;
                miVO.Texto       = this.sBar.Text;
                miVO.Total       = 50;

                // The last item's Clave is sent as the paging cursor; after a search clears Items,
                // there is none, so the first batch is requested. For example, after 50 rows a
                // scroll sends the 50th row's Clave with Total 50.
                var last = Items.LastOrDefault();

                if (last != null)
                    miVO.Clave = last.Clave;
                if (onScroll)
                {
                    this.layoutIndicatorBottom.IsVisible = true;
                    this.aIndicatorBottom.IsRunning = true;
                }
                else
                {
                    this.layoutIndicatorTop.IsVisible = true;
                    this.aIndicatorTop.IsRunning = true;

                }

                // The indicator is already running during this pause, so the guards treat the page
                // as busy from here on.
                await Task.Delay(500);

                var usuarios = await restService.GetUsuarioListAsync(miVO);

                // The signed-in user is excluded, so a batch of 50 can yield 49 rows.
                foreach (UsuarioVO item in usuarios.Where(m => m.Clave != this.sesion.Usuario.Clave).ToList())
                {
                    ListViewItem nuevo = new ListViewItem
                    {
                        Clave = item.Clave,
                        Encabezado = item.Nombre + (!String.IsNullOrEmpty(item.Apellido) ? " " + item.Apellido : ""),
                        Detalle = "",
                        EntidadVO = item,
                        Icon = Icons.UNICODE_USER
                    };

                    Items.Add(nuevo);
                }

                // Updated only on success; a failed load leaves the previous timestamp.
                this.UltBusqueda = DateTime.Now;
            }
            catch (Exception e)
            {
                // Failures are logged and shown; the list keeps whatever it had and the finally block
                // still clears the indicator.
                e.WriteLine();
                await DisplayAlert("Error", e.Message, "Aceptar");
            }
            finally
            {
                if (onScroll)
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

        private async void Registrar(UsuarioVO usuarioVO)
        {
            try
            {
                RestService restService = new RestService();

                UnidadAsignaGrupoVO creaGrupo = new UnidadAsignaGrupoVO();

                creaGrupo.Usuario             = this.sesion.Usuario.Usuario;
                creaGrupo.Contrasenia         = this.sesion.Usuario.Contrasenia;
                creaGrupo.UnidadAsignaPadre   = this.unidadHabitacional.UnidadAsigna;
                creaGrupo.UsuarioHija         = usuarioVO.Clave;

                // Hide is not in a finally block, so each catch must hide the wait view itself.
                this.aWaiting.Show();
                await restService.CreateUnidadAsignaGrupoAsync(creaGrupo);
                this.aWaiting.Hide();                

                // The page is popped before ActionSuccess runs.
                await this.Navigation.PopAsync();

                if (ActionSuccess != null)
                    ActionSuccess(this);
            }
            catch (TelvirexException ae)
            {
                this.aWaiting.Hide();
                await DisplayAlert("Error", ae.MensajeUsuario, "Aceptar");
            }
            catch (Exception e)
            {
                this.aWaiting.Hide();
                await DisplayAlert("Error", e.Message, "Aceptar");
            }
        }

        private async void OnSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke starts its own delayed handler. Typing "ana" quickly, the "a" and
            // "an" handlers stop at the length check. The "ana" handler proceeds only if the bar
            // still reads "ana".
            await Task.Delay(1000);

            // Short or empty text leaves the previous results in place rather than clearing them.
            if (String.IsNullOrEmpty(e.NewTextValue))
                return;

            if (e.NewTextValue.Length < 3)
                return;

            if (e.NewTextValue != sBar.Text)
                return;

            // A load still running is waited for, so the new text is searched after it, not dropped.
            while (lstView.IsRefreshing || aIndicatorTop.IsRunning || aIndicatorBottom.IsRunning)
                await Task.Delay(100);

            Items.Clear();

            // Not awaited; errors are handled inside FillList itself.
            FillList();
        }
        
        private void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (this.lstView.IsRefreshing || this.Items.Count == 0 || aIndicatorTop.IsRunning || aIndicatorBottom.IsRunning)
                return;

            ListViewItem item = (ListViewItem)e.Item;

            ListViewItem ultimo = Items.LastOrDefault();

            // Only the last row's appearance triggers paging, and only if it is still the last
            // item.
            if (item == ultimo)
            {
                if ((DateTime.Now - UltBusqueda).TotalSeconds <= 2)
                    return;

                this.FillOnScroll();
            }
        }

        /// <summary>
        /// Lets the page's creator put focus on the search bar.
        /// </summary>
        public void BuscarFocus()
        {
            this.sBar.Focus();
        }
    }
}
