/*
 * Shows the session user's contacts from a REST service as a searchable list that loads in pages,
 * and lets the user add, edit or delete contacts or upload the phone's own contacts. FillList
 * appends one page of 50 rows, starting at the current row count. Reaching the last row loads the
 * next page, and a change to the search text clears the rows and reloads after a one-second pause.
 * The list's refresh flag and the two activity indicators serve as a shared busy state: FillList
 * returns when it is set, and reloads wait for it to clear. Create, edit and delete reload this
 * list, raise OnActionSuccess, and create and edit also flag the parent list page to reload when
 * it next appears.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Invite.Components;
using Invite.Util;
using Invite.VO;
using Invite.VO.Base;
using Invite.VO.Contacto;
using Invite.ViewModel;
using Xamarin.Forms;
using ListViewItem = Invite.ViewModel.ListViewItem;

namespace Invite.Pages.Contacto
{
    public partial class ContactoListPage : ContentPage
    {
        SesionVO sesion;
        ContactViewModel ContactoModel;
        WaitViewModel aWaiting;
        AlertComponent alertComponent;

        /// <summary>
        /// Time of the last successful load; OnItemAppearing loads another page only when more than
        /// 2 seconds have passed since it.
        /// </summary>
        DateTime UltBusqueda;
        /// <summary>
        /// Raised after a create, edit or delete finishes.
        /// </summary>
        public System.Action OnActionSuccess;
        public ObservableCollection<ContactoViewItem> Items { get; set; }
        /// <summary>
        /// Called with this page and the selected row's ContactoVO; its bool result is ignored
        /// here.
        /// </summary>
        public System.Func<object, ContactoVO, bool> OnItemSelected { get; set; }
        /// <summary>
        /// Copied into each row as it is built, so a change only affects rows loaded afterwards.
        /// </summary>
        public bool IsEditarEliminar { get; set; }

        private bool _updateOnAppear { get; set; }
        /// <summary>
        /// Setting true also sets it on PadreListPage, which passes it on to its own parent, so
        /// every page up the chain reloads when it appears; setting false is not passed up.
        /// </summary>
        public bool UpdateOnAppear { get { return _updateOnAppear; } set { _updateOnAppear = value; if (value && null != PadreListPage) { PadreListPage.UpdateOnAppear = value; } } }

        public ContactoListPage PadreListPage { get; set; }

        public ContactoListPage(SesionVO sesion)
        {
            // Items is created before binding so the anonymous BindingContext holds this same
            // collection, and later adds and clears reach the list view.
            Items = new ObservableCollection<ContactoViewItem>();
            InitializeComponent();
            alertComponent = new AlertComponent(this);
            this.sesion = sesion;
            BindingContext = new
            {
                Items = Items
            };
			UpdateOnAppear = false;
            UltBusqueda = DateTime.Now;
            // Starts the first page load; FillList is async void, so the constructor does not wait
            // for it.
            FillList();
            sBar.TextChanged += OnSearchTextChanged;
            aWaiting = new WaitViewModel();
            lstView.ItemAppearing += OnItemAppearing;
            lstView.ItemSelected += OnItemSelectedChanged;
            base.Appearing += OnPageAppearing;
        }

        private void FillOnScroll()
        {
            FillList(true);
        }

        private void FillList() { FillList(false); }
        /// <summary>
        /// The busy test and the indicator switch-on run with no await between them, so a second
        /// call on the UI thread sees the running indicator and returns; this keeps loads from
        /// overlapping.
        /// </summary>
        private async void FillList(bool onScroll)
        {
            if (lstView.IsRefreshing || aIndicatorTop.IsRunning || aIndicatorBottom.IsRunning)
                return;
            RestService restService = new RestService();
            try
            {
                ListFilterVO miVO = new ListFilterVO();
                miVO.Usuario = sesion.Usuario.Usuario;
                miVO.Contrasenia = sesion.Usuario.Contrasenia;
                miVO.Texto = sBar.Text;
                miVO.Total = 50;
                // The offset is the number of rows already shown, e.g. after two pages of 50 the
                // request asks for 50 more starting at 100.
                miVO.Posicion = Items.Count();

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
                // The request starts half a second after the indicator is shown.
                await Task.Delay(500);
                var lista = await restService.GetContactoListAsync(miVO);
                foreach (var item in lista)
                {
                    // Detalle puts the email and the phone on separate lines.
                    ContactoViewItem cl = new ContactoViewItem(item)
                    {
                        Clave = item.Clave,
                        Encabezado = item.Nombre,
                        Detalle = item.Correo + "\n" + item.Telefono,
                        EntidadVO = item,
                        Icon = Icons.UNICODE_USER,
                        IsEditarEliminar = IsEditarEliminar
                    };
                    Items.Add(cl);
                }
                // Updated only on success, so a failed load does not delay the next scroll load.
                UltBusqueda = System.DateTime.Now;
            }
            catch (Exception ae)
            {
                // Rows added before the failure stay in the list.
                ae.WriteLine();
                await alertComponent.DisplayError(ae.Message);
            }
            finally
            {
                // Only the indicator that was started is switched off, which ends the busy state
                // for the other handlers.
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

        /// <summary>
        /// The page's callback flags the parent page, reloads this list and raises OnActionSuccess,
        /// then returns true.
        /// </summary>
        async void OnNuevoButtonClicked(object sender, EventArgs e)
        {
            ContactoPage pg = new ContactoPage(sesion,
                () =>
                {
                    if (null != PadreListPage)
                    {
                        PadreListPage.UpdateOnAppear = true;
                    }
                    UpdateList();
                    OnActionSuccess?.Invoke();
                    return true;
                });
            await Navigation.PushAsync(pg);
        }



        void OnRecargarButtonClicked(object sender, EventArgs e)
        {
            UpdateList();
        }

        /// <summary>
        /// Reads the phone's contacts once permission is granted, keeps those with a phone or
        /// email, asks for confirmation and sends them all in one request with the session
        /// credentials, then reloads the list.
        /// </summary>
        async void OnActualizarButtonClicked(object sender, EventArgs e)
        {
            try
            {
                if (!await Permisos.TienePermisoContactos())
                    return;

                // The view model is created on first use and reused on later taps.
                if (ContactoModel == null)
                {
                    ContactoModel = new ContactViewModel();
                }
                aWaiting.Show();
                var contactos = await ContactoModel.GetContacts();
                // A contact with neither phone nor email is dropped; if none are left, an error is
                // shown and nothing is sent.
                var lista = contactos.Where((m) => !string.IsNullOrEmpty(m.Telefono) || !string.IsNullOrEmpty(m.Correo)).ToList();
                aWaiting.Hide();

                if (lista.Count() == 0)
                {
                    await DisplayAlert("Error", "No se encontraron contactos para el envío.", "Aceptar");
                    return;
                }

                if (!await DisplayAlert("Confirmar", "¿Confirma que desea enviar los contactos del Móvil?", "Aceptar", "Cancelar"))
                {
                    return;
                }

                aWaiting.Show();

                RestService restService = new RestService();
                var responseMessage = await restService.SaveContactoAsync(new ContactoRequestVO()
                {
                    Usuario = sesion.Usuario.Usuario,
                    Contrasenia = sesion.Usuario.Contrasenia,
                    ContactoList = lista
                });

                aWaiting.Hide();

                // The server's response message is shown before the reload starts.
                await DisplayAlert("Aviso", responseMessage.ResponseMessage, "Aceptar");

                if (null != PadreListPage)
                {
                    PadreListPage.UpdateOnAppear = true;
                }
                UpdateList();
            }
            catch (TelvirexException aex)
            {
                aWaiting.Hide();
                await DisplayAlert("Error", aex.MensajeUsuario, "Aceptar");
            }
            catch (Exception ex)
            {
                aWaiting.Hide();
                ex.WriteLine();
                await DisplayAlert("Error", "No fue posible realizar el envío.", "Aceptar");
            }
        }

        /// <summary>
        /// Returns the push task so OnAccionTapped can await it; the callback does the same as the
        /// one in OnNuevoButtonClicked.
        /// </summary>
        Task Editar(ContactoVO contacto)
        {
            ContactoPage pg = new ContactoPage(sesion, contacto,
               () =>
               {
                   if (null != PadreListPage)
                   {
                       PadreListPage.UpdateOnAppear = true;
                   }
                   UpdateList();
                   OnActionSuccess?.Invoke();
                   return true;
               });
            return Navigation.PushAsync(pg);
        }

        /// <summary>
        /// Clears the rows, then reloads in one of two ways. With search text present, emptying the
        /// box fires OnSearchTextChanged, which reloads after its one-second pause; with an empty
        /// box, FillList is called directly. For example, with "ana" typed, the reload comes from
        /// the text handler about a second later.
        /// </summary>
        private async void UpdateList()
        {
            // A load still running is waited for, so its rows are cleared too and the reload is
            // not skipped.
            while (lstView.IsRefreshing || aIndicatorTop.IsRunning || aIndicatorBottom.IsRunning)
                await Task.Delay(100);
            Items.Clear();
            if (sBar.Text != "")
            {
                sBar.Text = "";
            }
            else
            {
                FillList();
            }
        }

        public void BuscarFocus()
        {
            sBar.Focus();
        }


        /// <summary>
        /// Each keystroke starts its own one-second wait, and only a handler whose text still
        /// matches the box goes on. For example, if "a" and then "an" are typed within a second,
        /// the "a" handler sees "an" and quits.
        /// </summary>
        async void OnSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            await Task.Delay(1000);
            if (e.NewTextValue != sBar.Text)
            {
                return;
            }

            // This waits on FillList's busy test so a search never clears Items while a page is
            // still being appended, and still runs once that page is in.
            while (lstView.IsRefreshing || aIndicatorTop.IsRunning || aIndicatorBottom.IsRunning)
                await Task.Delay(100);

            Items.Clear();
            FillList();
        }

        /// <summary>
        /// Loads the next page when the last row comes into view, unless the list is empty or a
        /// load is running.
        /// </summary>
        void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (lstView.IsRefreshing || Items.Count == 0 || aIndicatorTop.IsRunning || aIndicatorBottom.IsRunning)
                return;

            ContactoViewItem item = e.Item as ContactoViewItem;
            var lastViewItem = Items.LastOrDefault();

            if (item == lastViewItem)
            {
                // For example, if a page finished loading at 10:00:00 and the last row appears at
                // 10:00:01, no load starts.
                if ((DateTime.Now - UltBusqueda).TotalSeconds > 2)
                {
                    FillOnScroll();
                }
            }
        }

        void OnItemSelectedChanged(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem;
            if (item != null)
            {
                ContactoViewItem entity = item as ContactoViewItem;
                // Assumes each row's EntidadVO is a ContactoVO.
                if (null != OnItemSelected) { OnItemSelected(this, (ContactoVO)entity.EntidadVO); }
            }
        }

        void OnPageAppearing(object sender, EventArgs e)
        {
            if (UpdateOnAppear)
            {
                // The flag is cleared before the reload, so each request to reload runs only once.
                UpdateOnAppear = false;
                UpdateList();
            }
        }

        void OnEditarTapped(object sender, EventArgs e)
        {
            // Each row's tapped element has its ContactoViewItem as BindingContext.
            ContactoVO entity = (ContactoVO)((ContactoViewItem)(sender as BindableObject).BindingContext).EntidadVO;
            Editar(entity);
        }

        void OnEliminarTapped(object sender, EventArgs e)
        {
            ContactoVO entity = (ContactoVO)((ContactoViewItem)(sender as BindableObject).BindingContext).EntidadVO;
            OnEliminar(entity);
        }

        /// <summary>
        /// Asks for confirmation first, then uses IsBusy so a second delete cannot start while one
        /// is running. It deletes by Clave through a RestService built from the session. IsBusy is
        /// cleared before any message is shown, on success and on failure.
        /// </summary>
        async void OnEliminar(ContactoVO entidadVO)
        {
            var respuesta = await alertComponent.DisplayConfirm("¿Confirma que desea eliminar el contacto?", "Confirmar");
            if (!respuesta) { return; }

            if (IsBusy) { return; }
            try
            {
                IsBusy = true;
                aWaiting.Show();
                var restService = new RestService(this.sesion);
                var respuesta2 = await restService.DeleteContactoAsync(new EntityVO<int>() { Id = entidadVO.Clave });
                aWaiting.Hide();
                IsBusy = false;
                await alertComponent.DisplayAlert(respuesta2.ResponseMessage, "Aviso");
                UpdateList();
                OnActionSuccess?.Invoke();



            }
            catch (Exception ae)
            {
                aWaiting.Hide();
                IsBusy = false;
                await alertComponent.DisplayError(ae.Message);

            }
        }

        /// <summary>
        /// Offers Editar or Eliminar in an action sheet; cancelling or dismissing it (a null
        /// result) does nothing.
        /// </summary>
        async void OnAccionTapped(object sender, EventArgs e)
        {
            ListViewItem itemView = (sender as Label).BindingContext as ListViewItem;
            ContactoVO entidadVO = (ContactoVO)itemView.EntidadVO;

            string option1 = "Editar";
            string option2 = "Eliminar";
            string action = await DisplayActionSheet("Contacto", "Regresar", null, new string[] { option1, option2 });
            if (action == null || action == "Regresar") { return; }

            if (option1 == action)
            {
                await Editar(entidadVO);
            }
            else if (option2 == action)
            {
                OnEliminar(entidadVO);
            }
        }
    }
}
