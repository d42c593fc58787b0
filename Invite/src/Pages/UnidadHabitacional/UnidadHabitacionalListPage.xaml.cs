/*
 * Loads the user's housing units from a REST service into an observable collection shown by a
 * ListView, and sends the user from each entry to a rename, location or invitation page. The
 * constructor binds that collection and starts the first load. Later reloads come from the reload
 * button, push notifications and the success callbacks of child pages, and all of them go through
 * FillList. Tapping an entry first asks the service whether the unit is a child unit or a group,
 * then opens the invitation page in the matching mode.
 */
using Invite.Pages.Contacto;
using Invite.Util;
using Invite.ViewModel;
using Invite.VO;
using Invite.VO.Catalogos;
using Invite.VO.ConjuntoHabitacional;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Invite.Pages.UnidadHabitacional
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnidadHabitacionalListPage : ContentPage
    {
        SesionVO sesion;
        public ContactoListPage ContactosPages { get; set; }
        public ObservableCollection<ListViewItem> Items { get; set; }
        private WaitViewModel aWaiting;
        public UnidadHabitacionalListPage(SesionVO sesion)
        {
            this.sesion = sesion;
            Items = new ObservableCollection<ListViewItem>();
            InitializeComponent();
            aWaiting = new WaitViewModel();
            // The view binds to this one collection instance, so FillList's Clear and Add calls
            // update the list without rebinding.
            this.BindingContext = new { Items = Items };
            FillList();
        }

        private async void OnNuevoClicked(object sender, EventArgs e)
        {
            var newPage = new SolicitudUnidadHabitacionalPage(sesion);
            await Navigation.PushAsync(newPage);
        }

        /// <summary>
        /// Callers cannot await this async void method, so every error is caught here and shown in
        /// an alert.
        /// </summary>
        private async void FillList()
        {
            // IsRefreshing guards against overlapping loads: a call made while one is running
            // returns at once instead of interleaving Clear and Add.
            if (lstView.IsRefreshing)
                return;
            try
            {
                Items.Clear();
                lstView.BeginRefresh();
                await Task.Delay(500);
                var rest = new RestService();
                var list = await rest.GetUnidadHabitacionalListAsync(sesion.Usuario);
                foreach (var e in list)
                {
                    // A null description is replaced on the VO itself, so the header and the
                    // stored EntidadVO both carry the empty string.
                    e.UnidadAsignaDesc = e.UnidadAsignaDesc != null ? e.UnidadAsignaDesc : "";
                    // A unit with a null UnidadAsigna makes Value throw, which ends the loop and
                    // shows the alert, keeping the rows added so far.
                    Items.Add(new ListViewItem()
                    {
                        Clave = e.UnidadAsigna.Value,
                        Encabezado = e.UnidadAsignaDesc,
                        Detalle = e.Descripcion,
                        Icon = Icons.UNICODE_HOME,
                        EntidadVO = e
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
                // The refresh always ends, even after an error, so the IsRefreshing guard lets the
                // next load run.
                lstView.EndRefresh();
            }
        }
        private void OnRecargarButtonClicked(object sender, EventArgs e)
        {
            Items.Clear();
            FillList();
        }

        private async void OnAccionTapped(object sender, EventArgs e)
        {
            // The sender is the row's Label, whose BindingContext is that row's ListViewItem.
            Label l = (Label)sender;
            ListViewItem item = (ListViewItem)l.BindingContext;
            var option1 = "Cambiar nombre";
            var option2 = "Configurar localización";
            var action = await DisplayActionSheet("Unidad Habitacional", "Regresar", null,
                option1, option2);
            // A dismissed sheet returns null, and "Regresar" is the cancel button text, so both
            // leave the page unchanged.
            if (action != null && action != "Regresar")
            {
                if (action == option1)
                {
                    var newPage = new UnidadHabitacionalNombrePage(sesion,
                        (UnidadHabitacionalVO)item.EntidadVO);
                    // After the child page reports success, the list reloads to show the change.
                    newPage.ActionSuccess += delegate (object sen) {
                        FillList(); return true;
                    };
                    await Navigation.PushAsync(newPage);
                }
                else if (action == option2)
                {
                    var newPage = new UnidadHabitacionalLocationPage(sesion,
                        (UnidadHabitacionalVO)item.EntidadVO);
                    newPage.ActionSuccess += delegate (object sen) {
                        FillList(); return true;
                    };
                    await Navigation.PushAsync(newPage);
                }

            }
        }

        async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var lis = (ListView)sender;
            // The row comes from SelectedItem, not from the event arguments.
            var item = (ListViewItem)lis.SelectedItem;
            var page = new SubMainPage(sesion);
            page.ContactosPages = ContactosPages;
            // Starting at true means a failed call or a null answer falls back to single-unit
            // invitation mode.
            bool isUnidadHija = true;
            try
            {
                var rest = new RestService();
                var unidad = (UnidadHabitacionalVO)item.EntidadVO;
                var request = new UnidadAsignaGrupoVO();
                request.Usuario = sesion.Usuario.Usuario;
                request.Contrasenia = sesion.Usuario.Contrasenia;
                request.Clave = unidad.UnidadAsigna.Value;
                aWaiting.Show();
                bool? esUnidadHija = await rest.GetUnidadAsignaGrupoTipoAsync(request);
                aWaiting.Hide();
                isUnidadHija = esUnidadHija.HasValue ? esUnidadHija.Value : true;
            }
            catch (Exception x)
            {
                // The Hide after the await is skipped when the call throws, so the wait indicator
                // is closed here.
                aWaiting.Hide();
                x.WriteLine();
            }
            if (isUnidadHija)
            {
                page.ActivarModoInvitacion((UnidadHabitacionalVO)item.EntidadVO);
            }
            else
            {
                page.ActivarModoInvitacionGrupo((UnidadHabitacionalVO)item.EntidadVO);
            }
            await Navigation.PushAsync(page);
        }

        /// <summary>
        /// Reloads the list when a push notification arrives, the same way the reload button does.
        /// </summary>
        public void OnReceivePush()
        {
            Items.Clear();
            FillList();
        }
    }
}
