/*
 * Shows a paged list of a housing unit's invitations and lets the user cancel, resend or
 * reschedule one. The constructor builds a shared filter and starts the first load. FillList asks
 * RestService for rows that start after those already in Items, turns each InvitacionVO into an
 * InvitacionItem with status icon, colours, initials and an editable flag, and appends it.
 * Reaching the last row loads the next page, while the reload button, the no-expiration switch and
 * successful child pages call RefreshList, which waits for a running load, clears Items and starts
 * again from position zero. The running activity indicators double as the busy flag that keeps
 * loads from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Invite.Util;
using Invite.VO;
using Invite.VO.Base;
using Invite.VO.Catalogos;
using Invite.VO.Invitacion;
using Invite.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Invite.Pages.Invitacion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvitacionListPage : ContentPage
    {
        #region Attributos
        #endregion

        #region Propiedades
        /// <summary>
        /// Session passed to every RestService call and compared with each invitation's SocioMovil
        /// to decide ownership.
        /// </summary>
        private SesionVO sesion;
        private UnidadHabitacionalVO unidadHabitacional;

        /// <summary>
        /// Overlay shown only around the resend request; it is hidden on both the success and the
        /// error path.
        /// </summary>
        private WaitViewModel aWaiting;
        /// <summary>
        /// One filter object shared by loading, refreshing and the switch handler; its Posicion and
        /// IsSinCaducidad are changed in place before each request.
        /// </summary>
        private InvitacionListFilterVO filtroVO;

        public ObservableCollection<InvitacionItem> Items { get; set; }
        /// <summary>
        /// Time of the last successful load, read by OnItemAppearing so that a scroll load cannot
        /// start within two seconds of the previous one.
        /// </summary>
        private DateTime UltBusqueda;
        #endregion

        #region Constructores
        public InvitacionListPage(SesionVO sesion, UnidadHabitacionalVO unidadHabitacional)
        {
            InitializeComponent();

            this.sesion = sesion;
            this.unidadHabitacional = unidadHabitacional;

            // unidadHabitacional is dereferenced here, so a null unit fails while the page is
            // being built.
            lblUnidadHabitacional.Text = unidadHabitacional.UnidadAsignaDesc;

            // Starting at the construction time also blocks scroll loads during the first two
            // seconds.
            this.UltBusqueda = DateTime.Now;
            // Total is fixed at 50; Posicion is filled in before each request from the number of
            // rows already loaded.
            this.filtroVO = new InvitacionListFilterVO()
            {
                Total = 50,
                UnidadHabitacional = unidadHabitacional.Clave,
                IsSinCaducidad = false
            };

            this.Items = new ObservableCollection<InvitacionItem>();
            // The anonymous object exposes only Items, so XAML bindings on the page can reach
            // nothing else through the page's context.
            this.BindingContext = new
            {
                Items = this.Items
            };

            this.lstView.ItemAppearing += OnItemAppearing;

            this.aWaiting = new WaitViewModel();

            // Starts in the expiring-invitations layout, matching the switch's off state and
            // IsSinCaducidad = false.
            this.gridEncabezados.IsVisible = false;
            this.gridInvitaciones.IsVisible = true;

            // FillList is async void, so the constructor returns before the first page arrives.
            FillList();
        }
        #endregion

        #region Privadas
        /// <summary>
        /// Lanza carga de datos por scroll infinito
        /// </summary>
        private void FillOnScroll()
        {
            FillList(true);
        }

        /// <summary>
        /// Lanza carga de datos normal
        /// </summary>
        private void FillList()
        {
            FillList(false);
        }

        /// <summary>
        /// Shared loader for both entry points; onScroll only picks which indicator is shown, and
        /// rows are always appended to Items.
        /// </summary>
        private async void FillList(bool onScroll)
        {
            // A running indicator or a refreshing list means a load is under way, so this call is
            // dropped rather than queued.
            if (this.lstView.IsRefreshing || this.aIndicatorTop.IsRunning || this.aIndicatorBottom.IsRunning)
                return;

            try
            {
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
                // The switch is locked while loading, so the filter mode cannot change in the
                // middle of a request; the finally block unlocks it.
                this.swSinCaducidad.IsEnabled = false;

                await Task.Delay(500);

                // Paging offset is the current row count, e.g. after two pages of 50 rows the next
                // request asks from position 100, and after a RefreshList clear it is 0.
                this.filtroVO.Posicion = Items.Count();

                RestService webApi = new RestService(this.sesion);
                IEnumerable<InvitacionVO> lstItems = await webApi.GetInvitacionList(filtroVO);
                foreach (InvitacionVO item in lstItems)
                {
                    InvitacionItem newItem = new InvitacionItem(item);


                    newItem.ColorEstatus = Color.Black;
                    // The ! acts on the nullable value before ??, so a null IsSinCaducidad gives
                    // false here and the item goes through the no-expiration branch.
                    if (!filtroVO.IsSinCaducidad ?? false)
                    {
                        // A status not listed keeps the black colour set above and no icon.
                        switch (item.Estatus)
                        {
                            case EstatusInvitacion.Pendiente:
                                newItem.IconoEstatus = Icons.UNICODE_TAG;
                                newItem.ColorEstatus = Color.Black;
                                break;
                            case EstatusInvitacion.Autorizado:
                                newItem.IconoEstatus = Icons.UNICODE_CHECK;
                                newItem.ColorEstatus = Color.Blue;
                                break;
                            case EstatusInvitacion.Cancelado:
                                newItem.IconoEstatus = Icons.UNICODE_REMOVE;
                                newItem.ColorEstatus = Color.Red;
                                break;
                            case EstatusInvitacion.Rechazada:
                                newItem.IconoEstatus = Icons.UNICODE_CHECK;
                                newItem.ColorEstatus = Color.Red;
                                break;
                        }
                    }
                    else
                    {
                        // In no-expiration mode only Activo or the enum default get an icon; any
                        // other value stays black with no icon.
                        if (item.EstatusSinCaducidad != null && item.EstatusSinCaducidad == Estatus.Activo)
                        {
                            newItem.IconoEstatus = Icons.UNICODE_TAG;
                            newItem.ColorEstatus = Color.Black;
                        }
                        else if (item.EstatusSinCaducidad == default(Estatus))
                        {
                            newItem.IconoEstatus = Icons.UNICODE_REMOVE;
                            newItem.ColorEstatus = Color.Red;
                        }
                    }

                    // Editable only for invitations sent by the signed-in member that are still
                    // open in the current mode: Pendiente for expiring ones, Activo for
                    // no-expiration ones.
                    newItem.Editable = item.SocioMovil == this.sesion.Usuario.SocioMovil
                            && (((!filtroVO.IsSinCaducidad ?? false) && item.Estatus == EstatusInvitacion.Pendiente)
                                ||
                                ((filtroVO.IsSinCaducidad ?? false) && item.EstatusSinCaducidad != null && item.EstatusSinCaducidad == Estatus.Activo)
                            );

                    // Initials: first letter of the first word and first letter after the first
                    // space, e.g. "Ana Ruiz" gives "AR"; without a space the first two characters
                    // are used, or the whole name when it is shorter.
                    newItem.Abrev = item.SocioMovilDesc.Contains(" ") ? item.SocioMovilDesc.Substring(0, 1) + item.SocioMovilDesc.Substring(item.SocioMovilDesc.IndexOf(" ") + 1, 1) : item.SocioMovilDesc.Substring(0, Math.Min(2, item.SocioMovilDesc.Length));
                    // The current member's own invitations get green initials, all others black.
                    newItem.ColorAbrev = (item.SocioMovil == this.sesion.Usuario.SocioMovil ? Color.Green : Color.Black);

                    Items.Add(newItem);
                }
                // Not reached when the request or a row fails, so a failed load leaves the scroll
                // throttle timing from the previous success.
                UltBusqueda = DateTime.Now;
            }
            catch (Exception ex)
            {
                // A failed load is shown; rows added before the failure stay in the list.
                ex.WriteLine();
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
            finally
            {
                // Clears the same indicator that was set at the start, which releases the busy
                // guard for the next load.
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
                this.swSinCaducidad.IsEnabled = true;
            }
        }

        private async void OnAccionTapped(object sender, EventArgs e)
        {
            Label lbl = (Label)sender;
            // The tapped label's binding context is expected to be the row's InvitacionItem; the
            // cast throws otherwise.
            InvitacionItem item = (InvitacionItem)lbl.BindingContext;

            string[] lstOptions = null;
            // In no-expiration mode Recalendarizar is offered only for Pendiente invitations; in
            // the expiring mode all three actions are always offered.
            if (swSinCaducidad.IsToggled)
            {
                if (item.Entidad.Estatus == EstatusInvitacion.Pendiente)
                    lstOptions = new string[] { "Cancelar", "Reenviar", "Recalendarizar" };
                else
                    lstOptions = new string[] { "Cancelar", "Reenviar" };
            }
            else
                lstOptions = new string[] { "Cancelar", "Reenviar", "Recalendarizar" };

            string action = await this.DisplayActionSheet("Invitación", "Regresar", null, lstOptions);

            // A dismissed action sheet returns null and is treated like Regresar.
            if (action == null || action == "Regresar")
                return;

            if (action == "Cancelar")
            {
                // The switch state is passed so the cancel page knows which kind of invitation it
                // is handling.
                InvitacionCancelarPage page = new InvitacionCancelarPage(this.sesion, this.unidadHabitacional, item.Entidad, swSinCaducidad.IsToggled);
                // After a successful cancel the list is cleared and reloaded from position 0.
                page.ActionSuccess += delegate
                {
                    RefreshList();
                    return true;
                };
                await this.Navigation.PushAsync(page);
            }
            else if (action == "Reenviar")
            {
                try
                {
                    RestService webApi = new RestService(this.sesion);
                    ResponseVO respuesta = null;

                    InvitacionEnvioVO envio = new InvitacionEnvioVO();
                    envio.Clave = item.Entidad.Clave;
                    // The resend request carries the current mode, so the same key is sent as a
                    // no-expiration or expiring invitation according to the switch.
                    envio.IsSinCaducidad = swSinCaducidad.IsToggled;

                    aWaiting.Show();
                    respuesta = await webApi.SendInvitacionAsync(envio);
                    aWaiting.Hide();

                    await this.DisplayAlert("Aviso", respuesta.ResponseMessage, "Aceptar");
                }
                catch (Exception ex)
                {
                    aWaiting.Hide();
                    ex.WriteLine();
                    await this.DisplayAlert("Error", ex.Message, "Aceptar");
                }
            }
            else if (action == "Recalendarizar")
            {
                InvitacionRecalendarizarPage page = new InvitacionRecalendarizarPage(this.sesion, this.unidadHabitacional, item.Entidad);
                // A successful reschedule reloads the list the same way as a cancel.
                page.ActionSuccess += delegate
                {
                    RefreshList();
                    return true;
                };
                await this.Navigation.PushAsync(page);
            }
        }

        private void OnRecargarButtonClicked(object sender, EventArgs e)
        {
            RefreshList();
        }

        /// <summary>
        /// Returns true as soon as the reload is scheduled; clearing and loading happen later,
        /// after any running load ends.
        /// </summary>
        public bool RefreshList()
        {
            // Drops any service date filter so the reload is not narrowed by it.
            filtroVO.FechaHoraServicio = null;

            // A load already running is waited for; then clearing resets the paging offset to 0
            // and the first page is loaded again.
            async void Reload()
            {
                while (this.lstView.IsRefreshing || this.aIndicatorTop.IsRunning || this.aIndicatorBottom.IsRunning)
                    await Task.Delay(100);
                this.Items.Clear();
                FillList();
            }
            Reload();

            return true;
        }

        /// <summary>
        /// Builds one row in code: status icon, name, calendar icon, date and action label on the
        /// first line, email on the second, phone and authorisation icon and date on the third,
        /// then a one-pixel separator.
        /// </summary>
        private StackLayout CreateRowDetail(InvitacionItem item)
        {
            StackLayout frame = new StackLayout { Padding = new Thickness(0), Spacing = 0, Orientation = StackOrientation.Vertical };

            StackLayout grvCampos = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal, Padding = new Thickness(10, 0), HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White };
            StackLayout grvOculto = new StackLayout { Padding = new Thickness(0), Spacing = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
            StackLayout grvFechas = new StackLayout { Padding = new Thickness(0), Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand };

            StackLayout grlEstatus = new StackLayout { Orientation = StackOrientation.Horizontal };
            Label lblIconoEstatus = new Label
            {
                Text = item.IconoEstatus != null ? Convert.ToString(item.IconoEstatus) : "",
                FontFamily = "FontAwesome",

                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = item.ColorEstatus
            };
            Label lblNombre = new Label { Text = item.Nombre, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.EndAndExpand, TextColor = item.ColorEstatus };

            Label lblIconoFecha = new Label { Text = Convert.ToString(Icons.UNICODE_CALENDAR), FontFamily = "FontAwesome", VerticalTextAlignment = TextAlignment.Center };
            Label lblFecha = new Label { Text = item.FechaDesc, TextColor = Color.Black };

            Label lblAccion = new Label
            {
                Text = "  " + (item.IconoAccion != null ? Convert.ToString(item.IconoAccion) : "") + "  ",
                FontFamily = "FontAwesome",
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                WidthRequest = 20,
                FontSize = 25
            };

            TapGestureRecognizer tplAccion = new TapGestureRecognizer();
            // The row container is attached as the command parameter; OnAccionTapped reads the
            // item from the label's binding context instead, which it inherits from the container
            // set below.
            tplAccion.CommandParameter = frame;
            tplAccion.Tapped += OnAccionTapped;
            lblAccion.GestureRecognizers.Add(tplAccion);

            StackLayout grlCorreo = new StackLayout { Orientation = StackOrientation.Horizontal };
            Label lblCorreo = new Label { Text = item.Correo, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, LineBreakMode = LineBreakMode.WordWrap };

            StackLayout grlInvitadoPor = new StackLayout { Orientation = StackOrientation.Horizontal };
            Label lblTelefono = new Label { Text = item.Telefono, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.EndAndExpand };
            Label lblIconoAutoriza = new Label
            {
                Text = item.IconoAutoriza != null ? Convert.ToString(item.IconoAutoriza) : "",
                FontFamily = "FontAwesome",
                VerticalTextAlignment = TextAlignment.Center
            };
            Label lblFechaAutoriza = new Label { Text = item.FechaAutorizaDesc, TextColor = Color.Black };

            BoxView separator = new BoxView { HeightRequest = 1 };
            // Bound as a dynamic resource, so the separator follows later changes to AccentColor.
            separator.SetDynamicResource(BoxView.BackgroundColorProperty, "AccentColor");

            grlEstatus.Children.Add(lblIconoEstatus);
            grlEstatus.Children.Add(lblNombre);
            grlEstatus.Children.Add(lblIconoFecha);
            grlEstatus.Children.Add(lblFecha);
            grlEstatus.Children.Add(lblAccion);

            grlCorreo.Children.Add(lblCorreo);

            grlInvitadoPor.Children.Add(lblTelefono);
            grlInvitadoPor.Children.Add(lblIconoAutoriza);
            grlInvitadoPor.Children.Add(lblFechaAutoriza);

            grvFechas.Children.Add(grlEstatus);
            grvFechas.Children.Add(grlCorreo);
            grvFechas.Children.Add(grlInvitadoPor);

            grvOculto.Children.Add(grvFechas);

            grvCampos.Children.Add(grvOculto);

            // Setting the context on the outer container lets every child label, including the
            // action label, inherit the item.
            frame.BindingContext = item;
            frame.Children.Add(grvCampos);
            frame.Children.Add(separator);

            return frame;
        }

        private void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Same busy guard as FillList, plus an empty list check so no scroll load starts
            // before the first page.
            if (this.lstView.IsRefreshing || Items.Count == 0 || this.aIndicatorTop.IsRunning || this.aIndicatorBottom.IsRunning)
                return;

            var lastItem = Items.LastOrDefault();
            // Reference comparison: only the row object that is currently last in Items triggers
            // the next page.
            if ((InvitacionItem)e.Item == lastItem)
            {
                // Example: a page finishes at 10:00:00 and its last row appears at 10:00:01.5,
                // which is 1.5 seconds, so it is ignored; at 10:00:03 it loads.
                if ((DateTime.Now - UltBusqueda).TotalSeconds <= 2)
                    return;

                FillOnScroll();
            }
        }

        private void OnSinCaducidadToggled(object sender, ToggledEventArgs e)
        {
            // Shows the header grid in no-expiration mode and the invitations grid otherwise, so
            // exactly one of the two is visible.
            gridEncabezados.IsVisible = e.Value;
            gridInvitaciones.IsVisible = !gridEncabezados.IsVisible;

            // Changing the mode means rows from the other mode are invalid, so the list is cleared
            // and reloaded from position 0.
            filtroVO.IsSinCaducidad = e.Value;
            RefreshList();
        }
        #endregion
    }
}
