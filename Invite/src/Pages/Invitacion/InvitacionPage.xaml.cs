/*
 * Builds and sends a visit invitation for one housing unit from a form of date and time pickers,
 * an all-day switch, a visit-type list, chosen contacts and optional repeat settings. Contacts
 * come back from a pushed ContactoListPage through OnAddContacto, and repeat settings come back
 * from InvitacionRepetirPage through a callback. Both the validator and LimpiarInvitacion work on
 * the InvitacionVO held in BindingContext, so the constructor sets it before addRules and the
 * first reset. On send, the control values are copied into that VO, checked, confirmed and posted
 * with RestService, and the whole form is then reset.
 */
using Invite.Pages.Contacto;
using Invite.Util;
using Invite.VO.Base;
using Invite.VO.Contacto;
using Invite.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Invite.VO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Invite.Pages.Invitacion
{
    public partial class InvitacionPage : ContentPage
    {

        /// <summary>
        /// Shows the validator's messages on the page's fields and clears them again before each
        /// validation pass.
        /// </summary>
        ValidatorDisplay vDisplay;
        /// <summary>
        /// Built once in addRules around the BindingContext InvitacionVO, so it must not be created
        /// before BindingContext is assigned.
        /// </summary>
        AValidator aValidator;

        public ContactoListPage ContactosPages { get; set; }
        SesionVO sesion;
        private VO.Catalogos.UnidadHabitacionalVO unidadHabitacional;
        private WaitViewModel aWaiting;
        /// <summary>
        /// Null means the invitation does not repeat. It is set by the InvitacionRepetirPage
        /// callback and cleared by LimpiarInvitacion, and while it is set the date picker stays
        /// disabled.
        /// </summary>
        private Invite.VO.Invitacion.InvitacionRepetirVO repetir;

        private ObservableCollection<ListViewItem> TiposVisitas { get; set; }
        /// <summary>
        /// Each item here has a matching visual row in lstViewContactos built by CreateContactoRow,
        /// so adding, removing or clearing must touch both.
        /// </summary>
        private ObservableCollection<ListViewItem> Contactos { get; set; }
        /// <summary>
        /// Called after the server answers a send and the form has been reset; its return value is
        /// ignored.
        /// </summary>
        public Func<bool> OnInvitacionSaved { get; set; }
        public InvitacionPage(SesionVO sesion, VO.Catalogos.UnidadHabitacionalVO unidadHabitacional)
        {
            InitializeComponent();
            this.sesion = sesion;
            this.unidadHabitacional = unidadHabitacional;

            lblUnidadHabitacional.Text = unidadHabitacional.UnidadAsignaDesc;
            
            
            this.TiposVisitas = new ObservableCollection<Invite.ViewModel.ListViewItem>();
            this.Contactos = new ObservableCollection<Invite.ViewModel.ListViewItem>();
            

            FillTipoVisita();

            // Any change to the start time is copied into the end time, so code that sets both
            // must set the start first or the end value is overwritten.
            tpHoraInicio.PropertyChanged += (sender, e) => {
                if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                {
                    var picker = (TimePicker)sender;
                    tpHoraFin.Time = picker.Time;
                }
            };
            // The label shows when the end time is earlier than the start, e.g. start 23:00 and
            // end 00:30; both are still stamped with the same date on send.
            tpHoraFin.PropertyChanged += (sender, e) => {
                if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                {
                    lblMasHora.IsVisible = tpHoraInicio.Time > tpHoraFin.Time;
                }
            };

            // Turning all-day on locks both pickers at 00:00. Turning it off does not restore
            // earlier values but recomputes fresh ones from the current clock.
            swTodoDia.Toggled += (sender, e) => {
                if (e.Value)
                {
                    tpHoraInicio.IsEnabled = false;
                    tpHoraInicio.Time = new TimeSpan(0, 0, 0);
                    tpHoraFin.IsEnabled = false;
                    tpHoraFin.Time = new TimeSpan(0, 0, 0);
                } else
                {
                    tpHoraInicio.IsEnabled = true;
                    tpHoraFin.IsEnabled = true;
                    CalcularHora();
                }
            };

            lstViewTiposVisitas.ItemsSource = TiposVisitas;
            BindingContext = new VO.Invitacion.InvitacionVO();
                       

            this.vDisplay = new ValidatorDisplay(this);
            this.addRules();
            this.aWaiting = new WaitViewModel();

            LimpiarInvitacion();

            // On Android only, btnComentarios is shown while the comments editor has focus and
            // hidden again when it loses focus.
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
        /// <summary>
        /// The Clave values 1 and 2 are cast straight to TipoInvitacion when sending, so they must
        /// stay in step with that enum.
        /// </summary>
        private void FillTipoVisita()
        {
            this.TiposVisitas.Clear();
            this.TiposVisitas.Add(new ListViewItem()
            {
                Clave = 1,
                Encabezado = "Invitado",
                Icon = Icons.UNICODE_CHECK
            });
            this.TiposVisitas.Add(new ListViewItem()
            {
                Clave = 2,
                Encabezado = "Servicio",
                Icon = Icons.UNICODE_CHECK
            });
        }

        /// <summary>
        /// A new list page is built on each tap and OnAddContacto is chained onto its selection
        /// delegate, so a chosen contact lands in this page's collection.
        /// </summary>
        private async void OnAgregarClicked(object sender, EventArgs e)
        {
            ContactoListPage page = new ContactoListPage(sesion);
            page.OnItemSelected = page.OnItemSelected + OnAddContacto;
            page.PadreListPage = this.ContactosPages;
            if (Device.RuntimePlatform == Device.Android)
            {
                // On Android the search field gets focus half a second after the push finishes,
                // not right away, on the UI thread.
                await this.Navigation.PushAsync(page).ContinueWith(async (t) => {
                    await Task.Delay(500);
                    page.BuscarFocus();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                await this.Navigation.PushAsync(page);
                page.BuscarFocus();
            }
        }
               

        /// <summary>
        /// Adds the contact only if no item already has the same Clave, then pops the list page in
        /// both cases. Picking the same contact twice leaves one row and makes this return false
        /// the second time.
        /// </summary>
        public bool OnAddContacto(object sender, ContactoVO miVO)
        {
            ListViewItem found = Contactos.Where(m => m.Clave == miVO.Clave).FirstOrDefault();
            if (found == null)
            {
                ListViewItem entidad = new ListViewItem()
                {
                    Clave = miVO.Clave,
                    Encabezado = miVO.Nombre,
                    Detalle = miVO.Correo + "\n" + miVO.Telefono,
                    EntidadVO = miVO,
                    Icon = Icons.UNICODE_USER
                };
                Contactos.Add(entidad);
                CreateContactoRow(entidad);
            }

            // The pop is not awaited, so the method returns while navigation is still in progress.
            this.Navigation.PopAsync();

            return found == null;
        }

        /// <summary>
        /// Clears old errors, validates, copies control values into the bound VO, builds the repeat
        /// block, asks for confirmation and posts. The catch blocks hide the waiting indicator in
        /// case the failure happened after it was shown.
        /// </summary>
        async void OnEnviarButtonClicked(object sender, EventArgs e)
        {
            try
            {
                this.vDisplay.ClearErrors();
                aValidator.Validate();
                if (aValidator.HasErrors)
                {
                    await this.DisplayAlert("Error", "Error al validar los datos del formulario.", "Aceptar");

                    this.vDisplay.ShowErrors(aValidator.ErrorList);
                    return;
                }


                var miVO = (VO.Invitacion.InvitacionVO)BindingContext;
                miVO.Usuario = sesion.Usuario.Usuario;
                miVO.Contrasenia = sesion.Usuario.Contrasenia;
                miVO.UnidadHabitacional = unidadHabitacional.Clave;
                miVO.Socio = unidadHabitacional.Socio;

                // The date is cut to midnight, and start and end times are stamped onto that same
                // day from the pickers.
                miVO.Fecha = new DateTime(dtFecha.Date.Year, dtFecha.Date.Month, dtFecha.Date.Day, 0, 0, 0);
                var fecha = miVO.Fecha.Value;
                miVO.HoraInicio = new DateTime(fecha.Year, fecha.Month, fecha.Day, tpHoraInicio.Time.Hours, tpHoraInicio.Time.Minutes, tpHoraInicio.Time.Seconds);
                miVO.HoraFin = new DateTime(fecha.Year, fecha.Month, fecha.Day, tpHoraFin.Time.Hours, tpHoraFin.Time.Minutes, tpHoraFin.Time.Seconds);
                miVO.TodoDia = swTodoDia.IsToggled ? SiNo.Si : SiNo.No;
                miVO.RequiereCoche = swRequiereCoche.IsToggled ? SiNo.Si : SiNo.No;

                miVO.ContactoList = new List<int>();
                // Tipo is assigned only when a row is selected; the Tipo rule already rejects an
                // empty selection before this point.
                var tipoSeleccionado = lstViewTiposVisitas.SelectedItem;
                if (tipoSeleccionado != null)
                {
                    miVO.Tipo = (Invite.VO.Invitacion.TipoInvitacion)((ListViewItem)tipoSeleccionado).Clave;
                }
                foreach (ListViewItem item in Contactos)
                {
                    miVO.ContactoList.Add(item.Clave);
                }

                // The repeat block is sent only when repeat settings were chosen; otherwise
                // Repetir stays as LimpiarInvitacion left it, which is null.
                if (repetir != null)
                {
                    miVO.Repetir = new Invite.VO.Invitacion.InvitacionEncabezadoVO();
                    // Flagged 1 when more than one contact is invited, e.g. two contacts give 1
                    // and one contact gives 0.
                    miVO.Repetir.EsMultiusuario = miVO.ContactoList.Count > 1 ? 1 : 0;
                    miVO.Repetir.SeRepite = 1;
                    miVO.Repetir.TipoRepeticion = repetir.TipoRepeticion;
                    // For repeat types 1 to 3 and 6 the selected days are joined as digits with no
                    // separator, e.g. days 1, 3 and 5 become "135".
                    if ((miVO.Repetir.TipoRepeticion >= 1 && miVO.Repetir.TipoRepeticion <= 3) || miVO.Repetir.TipoRepeticion == 6)
                    {
                        List<int> lstDias = repetir.Dias.Where(m => m.IsSeleccionado == true).Select(n => n.Dia).ToList();
                        miVO.Repetir.Dias = "";
                        foreach (var item in lstDias)
                        {
                            miVO.Repetir.Dias += item.ToString();
                        }
                    }
                    miVO.Repetir.FechaDesde = repetir.FechaDesde;
                    // An end date is copied only for types 1 to 4; for other types FechaHasta is
                    // left unset.
                    if (miVO.Repetir.TipoRepeticion >= 1 && miVO.Repetir.TipoRepeticion <= 4)
                    {
                        miVO.Repetir.FechaHasta = repetir.FechaHasta;
                    }

                    // The selected days are also sent as a list, for every repeat type.
                    miVO.Repetir.Dia = repetir.Dias.Where(m => m.IsSeleccionado == true).Select(n => n.Dia).ToList();
                    miVO.Repetir.Fecha = repetir.Fechas;

                }

                var answers = await this.DisplayAlert("Confirmar", "¿Confirma que desea enviar la invitación a sus contactos seleccionados?", "Aceptar", "Cancelar");
                if (answers)
                {
                    // The indicator is hidden again after the call returns; if the call throws,
                    // the catch blocks hide it.
                    this.aWaiting.Show();
                    RestService restService = new RestService();
                    ResponseVO result = await restService.CreateInvitacionAsync(miVO);
                    this.aWaiting.Hide();
                    await this.DisplayAlert("Aviso", result.ResponseMessage, "Aceptar");
                    // The form is reset whenever a response comes back, whatever ResponseMessage
                    // says.
                    LimpiarInvitacion();
                    if (this.OnInvitacionSaved != null)
                    {
                        this.OnInvitacionSaved();
                    }
                }
            }
            catch (Util.TelvirexException ex)
            {
                // This exception's errors are shown on the fields and its user message is also
                // shown in an alert.
                this.aWaiting.Hide();
                this.vDisplay.ShowErrors(ex);
                await this.DisplayAlert("Error", ex.MensajeUsuario, "Aceptar");
            }
            catch (Exception ex)
            {
                this.aWaiting.Hide();
                await this.DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        /// <summary>
        /// After confirmation, resets every control, the contact list, the repeat settings and the
        /// bound VO.
        /// </summary>
        async void OnCancelarButtonClicked(object sender, EventArgs e)
        {
            var answers = await this.DisplayAlert("Confirmar", "¿Confirma que desea cancelar la captura de la invitación?", "Aceptar", "Cancelar");
            if (answers)
            {
                LimpiarInvitacion();
            }
        }

        /// <summary>
        /// The picker's date is passed to the repeat page. The callback stores the returned
        /// settings, shows the repeat label and locks the date until the next reset.
        /// </summary>
        async void OnRepetirButtonClicked(object sender, System.EventArgs e)
        {
            var fecha = new DateTime(dtFecha.Date.Year, dtFecha.Date.Month, dtFecha.Date.Day);
            var actionPage = new InvitacionRepetirPage(sesion, unidadHabitacional, fecha);
            actionPage.ActionSuccess = actionPage.ActionSuccess + ((sen) =>
            {
                this.repetir = (VO.Invitacion.InvitacionRepetirVO)sen;
                lblRepetir.IsVisible = true;
                dtFecha.IsEnabled = false;
                return true;
            });

            // If settings were already chosen, the page opens in edit mode with them instead of
            // starting blank.
            if (this.repetir != null)
            {
                actionPage.ActivaModoEdicion(this.repetir);
            }

            await this.Navigation.PushAsync(actionPage);
        }

        /// <summary>
        /// Must run after BindingContext and vDisplay exist, since it resets both the controls and
        /// the bound VO.
        /// </summary>
        private void LimpiarInvitacion()
        {
            dtFecha.Date = DateTime.Now;
            // Runs after the date is set so the start time is based on the current clock.
            CalcularHora();
            // If the switch was on, switching it off fires its Toggled handler, which re-enables
            // the pickers and calls CalcularHora again.
            swTodoDia.IsToggled = false;
            swRequiereCoche.IsToggled = false;
            lstViewTiposVisitas.SelectedItem = null;
            txtComentarios.Text = "";
            Contactos.Clear();
            vDisplay.ClearErrors();
            // Clears the visual rows to match the cleared Contactos collection.
            lstViewContactos.Children.Clear();
            lblRepetir.IsVisible = false;
            dtFecha.IsEnabled = true;
            repetir = null;

            // The bound VO is reset field by field instead of being replaced, because the
            // validator keeps its own reference to this same object.
            var miVO = (VO.Invitacion.InvitacionVO)BindingContext;
            miVO.Fecha = null;
            miVO.Comentario = null;
            miVO.HoraInicio = null;
            miVO.HoraFin = null;
            miVO.TodoDia = SiNo.No;
            miVO.RequiereCoche = SiNo.No;
            miVO.ContactoList = new List<int>();
            miVO.Tipo = null;
            miVO.Repetir = null;
        }

        /// <summary>
        /// Picks the first whole five-minute mark at least five minutes from now, with the end one
        /// hour later. At 10:02 it tries 10:07, 10:08 and 10:09, then stops at 10:10, giving an end
        /// of 11:10. The loop always ends within five steps. Near midnight, 23:58 gives 00:05 and
        /// 01:05 while dtFecha keeps today's date.
        /// </summary>
        private void CalcularHora()
        {
            DateTime now = DateTime.Now;
            for (DateTime dt = now.AddMinutes(5); ; dt = dt.AddMinutes(1))
            {
                if ((dt.Minute % 5) == 0)
                {
                    var horaFin = dt.AddHours(1);
                    // The start is set before the end because the start picker's handler copies
                    // its value into the end picker.
                    tpHoraInicio.Time = new TimeSpan(dt.Hour, dt.Minute, 0);
                    tpHoraFin.Time = new TimeSpan(horaFin.Hour, horaFin.Minute, 0);
                    break;
                }
            }
        }

        /// <summary>
        /// The tapped label gets the contact item through the BindingContext inherited from its row
        /// container, and the tap parameter is that container, so the data item and the visual row
        /// are both removed.
        /// </summary>
        private void OnDeleteContactoTapped(object sender, EventArgs e)
        {
            Label lbl = (Label)sender;
            ListViewItem entidad = (ListViewItem)lbl.BindingContext;
            this.Contactos.Remove(entidad);
                        
            var contenedor = ((TappedEventArgs)e).Parameter;
            if (contenedor != null)
            {
                lstViewContactos.Children.Remove((View)contenedor);
            }
        }

        private void addRules()
        {
            if (aValidator == null)
            {
                aValidator = new AValidator((VO.Invitacion.InvitacionVO)this.BindingContext);
            }
            // Passes when the invitation is all-day, when the chosen date is not today, or when
            // the start is strictly after the current minute. Today at 10:07, a start of 10:07
            // fails and 10:08 passes.
            this.aValidator.AddCustomValidationRule("HoraInicio", null, "El campo Hora Inicio debe ser mayor a la Hora Actual.", (value, data) =>
            {
                var soloFecha = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);

                var fecha = new DateTime(dtFecha.Date.Year, dtFecha.Date.Month, dtFecha.Date.Day, 0, 0, 0);
                var fechaActual = new DateTime(fecha.Date.Year, fecha.Date.Month, fecha.Date.Day, DateTime.Now.Hour, DateTime.Now.Minute, 0);
                var fechaInicio = new DateTime(fecha.Date.Year, fecha.Date.Month, fecha.Date.Day, tpHoraInicio.Time.Hours, tpHoraInicio.Time.Minutes, 0);
                return swTodoDia.IsToggled || soloFecha != fecha || fechaActual < fechaInicio;
            });

            // Comments are limited to 100 characters.
            this.aValidator.AddValidationRule("Comentario", AVRuleType.MaxLength, 100, "La longitud del campo Comentarios no debe pasar de 100 caracteres.");

            this.aValidator.AddCustomValidationRule("Tipo", null, "Favor de seleccionar Tipo de Visita.", (value, data) =>
            {
                return lstViewTiposVisitas.SelectedItem != null;
            });

            // Rejects a send with no contacts selected.
            this.aValidator.AddCustomValidationRule("Contacto", null, "Favor de ingresar al menos un Contacto.", (value, data) =>
            {
                return (Contactos != null && Contactos.Count > 0);
            });
            // For repeat type 6, exactly one contact is allowed; every other case passes this
            // rule.
            this.aValidator.AddCustomValidationRule("Contacto", null, "En invitaciones que no caducan, seleccionar solo un Contacto.", (value, data) =>
            {
                if (repetir != null && repetir.TipoRepeticion == 6)
                {
                    return (Contactos != null && Contactos.Count == 1);
                }
                return true;
            });
        }

        /// <summary>
        /// Builds one contact row: an icon, the name and a remove icon on top, the detail text
        /// below, and a one-pixel separator line under them.
        /// </summary>
        private void CreateContactoRow(ListViewItem entidad)
        {

            StackLayout contenedorPadre = new StackLayout()
            {
                Orientation = StackOrientation.Vertical
            };

            StackLayout contenedorHorizontal = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            StackLayout row = new StackLayout
            {
                Spacing = 0,
                Padding = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            StackLayout renglon = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            StackLayout titleContainer = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal
            };
            Label chIcon = new Label()
            {
                Text = Convert.ToString(Icons.UNICODE_USER),
                FontFamily = "FontAwesome",
                VerticalTextAlignment = TextAlignment.Center
            };
            Label labelTitle = new Label
            {
                Text = entidad.Encabezado,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                TextColor = Color.Black,
            };

            Label lblIcon = new Label()
            {
                Text = "  " + Convert.ToString(Icons.UNICODE_REMOVE) + "  ",
                FontFamily = "FontAwesome",
                VerticalTextAlignment = TextAlignment.Center
            };

            // The tap parameter is the outer container, which OnDeleteContactoTapped removes from
            // lstViewContactos; the remove label gets the contact item through the context set on
            // that container below.
            TapGestureRecognizer deleteTapGestureRecognizer = new TapGestureRecognizer();
            deleteTapGestureRecognizer.CommandParameter = contenedorPadre;
            deleteTapGestureRecognizer.Tapped += OnDeleteContactoTapped;
            lblIcon.GestureRecognizers.Add(deleteTapGestureRecognizer);

            StackLayout detailContainer = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal
            };
            Label labelDetail = new Label
            {
                Text = entidad.Detalle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
            };
            BoxView boxView = new BoxView
            {
                HeightRequest = 1,
            };
            // A dynamic resource is used so the separator follows the current AccentColor value.
            boxView.SetDynamicResource(BackgroundColorProperty, "AccentColor");

            titleContainer.Children.Add(chIcon);
            titleContainer.Children.Add(labelTitle);
            titleContainer.Children.Add(lblIcon);
            detailContainer.Children.Add(labelDetail);

            renglon.Children.Add(titleContainer);
            renglon.Children.Add(detailContainer);

            row.Children.Add(renglon);
            contenedorHorizontal.Children.Add(row);

            //Pasa el Contexto
            contenedorPadre.BindingContext = entidad;
            //Agrega al padre
            contenedorPadre.Children.Add(contenedorHorizontal);
            contenedorPadre.Children.Add(boxView);

            // The row is appended in the order contacts were added.
            lstViewContactos.Children.Add(contenedorPadre);
        }
    }
}
