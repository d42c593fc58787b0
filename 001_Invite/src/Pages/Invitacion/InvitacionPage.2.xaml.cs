using Invite.Model;
using Invite.Pages.BasePage;
using Invite.Pages.Invitacion.Model;
using Invite.templates;
using Invite.Utils;
using Invite.Views.Dialogues;
using Invite.Views.Social;
using Invite.Views.Social.Template;
using Plugin.DeviceInfo;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Invite.Pages.Invitacion
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvitacionPage : ContentPage
    {
        private InvitacionInput parametrosEntrada;
        private InvitacionViewModel viewModel;
        private Invite.templates.TipoVisitaItemCustom _tipoVisitaTemp = null;
        private String datosApp;
        private Invitacion datosInvitacion;

        public InvitacionPage() : this(null, null) { }

        public InvitacionPage(Object obj, Int32? numContacto)
        {
            viewModel = new InvitacionViewModel();
            parametrosEntrada = obj != null ? (InvitacionInput)obj : new InvitacionInput();
            BindingContext = viewModel;

            InitializeComponent();
            Navegacion.InitNavigation(this, false);

            // The indexer throws KeyNotFoundException if the user name, address or complex name
            // has not been stored in Application.Current.Properties yet.
            datosApp = Application.Current.Properties["usuario_nombre"].ToString() + ", " + Application.Current.Properties["usuario_domicilio"] + ", " + Application.Current.Properties["residencial_nombre"];

            dtFecha.Date = Convert.ToDateTime(Fechas.FechaActual());
            lblUnidadHabitacional.Text = datosApp;
            // FechaActual is compared with the picker date as a "yyyy/MM/dd" string, so both must
            // use the same format. When the picker is not on today, the start time defaults to
            // 23:59.
            if (Fechas.FechaActual() != dtFecha.Date.ToString("yyyy/MM/dd"))
            {
                tpHoraInicio.Time = new TimeSpan(23, 59, 0);
            }
            else
            {
                // Adds 15 minutes to the current time so the default start is later than now. The
                // minute field can exceed 59; the TimeSpan constructor carries the extra into
                // hours, so 10:50 becomes 11:05. Near midnight the result can pass 24 hours, for
                // example 23:50 becomes 1.00:05:00, which is beyond a time of day.
                tpHoraInicio.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute + 15, 0);
            }

            datosInvitacion = new Invitacion();
            // Int32.Parse throws when the session value is missing or not numeric. These values
            // have to be read here, before the same keys are removed at the end of the
            // constructor.
            datosInvitacion.idContactoInvitador = Int32.Parse(GestionarSesion.GetValor("invitado_id"));
            datosInvitacion.idInvitacion = Int32.Parse(GestionarSesion.GetValor("casaUsuario"));
            datosInvitacion.idTipoUsuario = Int32.Parse(Application.Current.Properties["tipo_usuario_id"].ToString());

            // An invitation that comes back from a later screen keeps its unit and its flags. Only
            // a new invitation works them out from the user's organization.
            if (parametrosEntrada.SalidaVisita != null)
            {
                datosInvitacion.idUnidadHabitacional = parametrosEntrada.SalidaVisita.DatosInvitacion.idUnidadHabitacional;
                datosInvitacion.esbi = parametrosEntrada.SalidaVisita.DatosInvitacion.esbi;
                datosInvitacion.esba = parametrosEntrada.SalidaVisita.DatosInvitacion.esba;
                datosInvitacion.indHeterogeneo = parametrosEntrada.SalidaVisita.DatosInvitacion.indHeterogeneo;
                datosInvitacion.idInvitacionDestino = parametrosEntrada.SalidaVisita.DatosInvitacion.idInvitacionDestino;
                datosInvitacion.importada = parametrosEntrada.SalidaVisita.DatosInvitacion.importada;
                datosInvitacion.indHeterogeneoacsc = parametrosEntrada.SalidaVisita.DatosInvitacion.indHeterogeneoacsc;
            }
            else
            {
                datosInvitacion.esbi = 1;
                datosInvitacion.esba = 0;
                datosInvitacion.indHeterogeneo = 1;
                datosInvitacion.importada = 0;
                datosInvitacion.indHeterogeneoacsc = 1;

                // Unidad habitacional
                Organizacion organizacionUsuario = Organizacion.GetById(Session.Organizacion.Id);
                // Under a parent whose Indheterogeneo is false, the user's own organization is
                // always used. In every other case a unit picked earlier under "unidadHabSelec"
                // takes precedence.
                if (organizacionUsuario.Padre != null)
                {
                    if (organizacionUsuario.Padre.Indheterogeneo == false)
                    {
                        // Es un padre ba
                        datosInvitacion.idUnidadHabitacional = Session.Organizacion.Id;
                    }
                    else
                    {
                        datosInvitacion.idUnidadHabitacional = Application.Current.Properties.ContainsKey("unidadHabSelec") ? Int32.Parse(Application.Current.Properties["unidadHabSelec"].ToString()) : Session.Organizacion.Id;
                    }
                }
                else
                {
                    datosInvitacion.idUnidadHabitacional = Application.Current.Properties.ContainsKey("unidadHabSelec") ? Int32.Parse(Application.Current.Properties["unidadHabSelec"].ToString()) : Session.Organizacion.Id;
                }


                // The acsc flag is set only when the invitation stays on the user's own
                // organization and that organization has Indheterogeneoacsc. Any other unit clears
                // it.
                if (datosInvitacion.idUnidadHabitacional == Session.Organizacion.Id && organizacionUsuario.Indheterogeneoacsc == true)
                {
                    datosInvitacion.indHeterogeneoacsc = 1;
                }
                else
                {
                    datosInvitacion.indHeterogeneoacsc = 0;
                }
            }
            // The indexer throws if "IvaAlojamiento" was never stored. The null check only covers
            // a key that is present with a null value.
            datosInvitacion.Iva = Application.Current.Properties["IvaAlojamiento"] != null ? Decimal.Parse(Application.Current.Properties["IvaAlojamiento"].ToString()) : 0;

            datosInvitacion.tipoVisitaSaltoLinea = false;

            // numContacto marks a guest who has just been registered. The guest is added from the
            // session values and IdNuevoContactoSqlLite is set to numContacto.
            if (numContacto != null)
            {
                // Se añade directamente un contacto a la lista
                AContactos nuevoContacto = new AContactos();
                nuevoContacto.nombre = GestionarSesion.GetValor("invitado_nombre");
                nuevoContacto.apellido1 = GestionarSesion.GetValor("invitado_apellido1");
                nuevoContacto.apellido2 = GestionarSesion.GetValor("invitado_apellido2");
                nuevoContacto.email = GestionarSesion.GetValor("invitado_CorreoElectronico");
                nuevoContacto.telefono = GestionarSesion.GetValor("invitado_NroTelefono");
                nuevoContacto.conectado = 0;
                nuevoContacto.IdNuevoContactoSqlLite = numContacto;

                datosInvitacion.InvitacionContactos = new List<InvitacionContacto>
                {
                    new InvitacionContacto() { Contacto = nuevoContacto }
                };
            }

            // Removes the one-shot session values so that a later page does not pick up this guest
            // again. Any read of these keys has to happen above this block.
            Application.Current.Properties.Remove("invitado_id");
            Application.Current.Properties.Remove("casaUsuario");
            Application.Current.Properties.Remove("invitado_nombre");
            Application.Current.Properties.Remove("invitado_apellido1");
            Application.Current.Properties.Remove("invitado_apellido2");
            Application.Current.Properties.Remove("invitado_CorreoElectronico");
            Application.Current.Properties.Remove("invitado_NroTelefono");
            Application.Current.Properties.Remove("invitado_tipovisita");
            Application.Current.Properties.Remove("invitado_positionLista");
            Application.Current.Properties.Remove("flujocasainvitadaapp");
             
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            NameValueCollection _navigationQueryParams = new NameValueCollection();
            // The residence for the lookup comes from the navigation input. The view model's unit
            // is used as the default.
            _navigationQueryParams.Add("Residencia", parametrosEntrada.GetValue("ResidenciaId", viewModel.IdUnidadHabitacional));


            // Runs on a worker thread. Every change to a control has to go through the
            // BeginInvokeOnMainThread call below. ObtenerTipoVisita sets ListView properties
            // directly from this thread.
            Task.Run(async () =>
            {
                DatosRecuperados datosRecuperados = new DatosRecuperados();

                // Dependiendo la unidad residencial cambiamos el tipo de invitación del lista view de tipos de visita
                ObtenerTipoVisita();

                // Lista de contactos                          
                await CargarListaContactos();

                // Comprobamos si venimos de la pantalla de un contacto seleccionado y registrado
                // para añadirlo en la lista
                if (parametrosEntrada.ExtraData != null && parametrosEntrada.ExtraData.ContainsKey("NuevoContacto"))
                {
                    var contacto = parametrosEntrada.ExtraData["NuevoContacto"] as AContactos;
                    if (contacto != null)
                    {
                        // The contact list has to be reloaded before this line. Otherwise the
                        // added contact would be dropped when the list is replaced.
                        datosInvitacion.InvitacionContactos.Add(new InvitacionContacto { Contacto = contacto });
                    }
                }

                // Obtenemos el objeto del TipoVisita notificado
                DatosIniciales datosIniciales = new DatosIniciales();
                if (parametrosEntrada.ExtraData != null && parametrosEntrada.ExtraData.ContainsKey("TipoVisitaNotificado"))
                {
                    // The notified visit type is matched by Id against the list this page
                    // displays. If nothing matches, the current selection is kept.
                    var tiposVisitaFiltrado = datosIniciales.TipoVisitaDisplaysOnlyPerYours.FindAll(q => q.Id == Int32.Parse(parametrosEntrada.ExtraData["TipoVisitaNotificado"].ToString()));
                    if (tiposVisitaFiltrado.Count > 0)
                    {
                        _tipoVisitaTemp = tiposVisitaFiltrado[0];
                    }
                }

                // Obtenemos los datos recuperados
                try
                {
                    // A failed lookup is ignored. The dependencies are then loaded from an empty
                    // DatosRecuperados whose ContactosFiltrado is null.
                    datosRecuperados = await datosRecuperados.DatosRecuperadosPerResidencia(_navigationQueryParams);
                }
                catch (Exception)
                {
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    ActualizarTipoVisita();

                    // Cargamos la dependencia del tipo de visita con el residencial obligatorio
                    ObtenerDependenciasTipoVisita(datosRecuperados != null ? datosRecuperados.ContactosFiltrado : null);
                });
            });

            // OnAppearing runs every time the page is shown, so each appearance adds another tap
            // recognizer. Several taps then push several Contactos pages.
            HeaderLabel.GestureRecognizers.Add(new TapGestureRecognizer((view, obj) =>
            {
                Contactos contactos = new Contactos();
                Navigation.PushAsync(contactos);
            }));
        }

        private void ActualizarTipoVisita()
        {
            if (_tipoVisitaTemp != null)
            {
                // IsSelected is cleared before SelectedItem is set, so that the selection handler
                // sees the item as newly chosen.
                _tipoVisitaTemp.IsSelected = false;
                lstViewTiposVisitas.SelectedItem = _tipoVisitaTemp;
            }
        }
        public async void OnAgregarClicked(object o, EventArgs e)
        {
            Boolean esValido = true;
            Boolean contieneNuevoContacto = false;
            String mensajeValidar = String.Empty;
            TimeSpan subHoraInicio = new TimeSpan(00, 00, 00);

            // Tratamiento de los campos

            // Nuevo contacto
            if (datosInvitacion.InvitacionContactos != null && datosInvitacion.InvitacionContactos.Count > 0)
            {
                foreach (var invitado in datosInvitacion.InvitacionContactos)
                {
                    // A contact that still carries a local SQLite id has not been synchronized.
                    // Any such contact blocks sending until the list is edited.
                    if (invitado.Contacto.IdNuevoContactoSqlLite != null)
                    {
                        contieneNuevoContacto = true;
                    }
                }

                if (!contieneNuevoContacto)
                {
                    errorContacto.IsVisible = false;
                }
                else
                {
                    errorContacto.IsVisible = true;
                    esValido = false;

                    mensajeValidar = "La lista de contactos no es válida. Es necesario editar la lista de contactos.";
                }
            }
            else
            {
                errorContacto.IsVisible = true;
                esValido = false;

                mensajeValidar = "La lista de contactos no es válida. Es necesario editar la lista de contactos.";
            }

            // Tipo de visita
            if (datosInvitacion.tipoVisita == "00000000-0000-0000-0000-000000000000" || String.IsNullOrEmpty(datosInvitacion.tipoVisita))
            {
                errorTipo.Text = "El campo debe ser rellenado obligatoriamente.";
                esValido = false;
            }
            else
            {
                errorTipo.Text = "";
            }

            // Fecha visita
            if (String.IsNullOrEmpty(dtFecha.Date.ToString("yyyy/MM/dd")))
            {
                errorFecha.Text = "El campo debe ser rellenado obligatoriamente.";
                esValido = false;
            }
            else
            {
                errorFecha.Text = "";
            }

            // Hora de inicio

            if (String.IsNullOrEmpty(tpHoraInicio.Time.ToString()))
            {
                errorHoraInicio.Text = "El campo debe ser rellenado obligatoriamente.";
                esValido = false;
            }
            else
            {
                errorHoraInicio.Text = "";
                subHoraInicio = tpHoraInicio.Time;

                // Si la fecha visita es = que la fecha del dia, la hora desde tiene que ser mayor a la hora actual
                if (Fechas.FechaActual() == dtFecha.Date.ToString("yyyy/MM/dd"))
                {
                    // This check only applies when the visit is today. If "all day" is on, the
                    // error is shown under the date instead of under the start time.
                    if (tpHoraInicio.Time < new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second))
                    {
                        if (swTodoDia.IsToggled == true)
                        {

                            errorFecha.Text = "La hora inicio debe de ser superior a la hora actual.";
                            esValido = false;

                        }
                        else
                        {
                            errorHoraInicio.Text = "La hora inicio debe de ser superior a la hora actual.";
                            esValido = false;
                        }
                    }
                    else
                    {
                        errorFecha.Text = "";
                        errorHoraInicio.Text = "";
                    }
                }
            }

            //Hora fin

            if (String.IsNullOrEmpty(tpHoraFin.Time.ToString()))
            {
                errorHoraFin.Text = "El campo debe ser rellenado obligatoriamente.";
                esValido = false;
            }
            else
            {
                // A TimePicker value is below 24 hours, so this only catches times with seconds
                // after 23:59.
                if (tpHoraFin.Time > new TimeSpan(23, 59, 00))
                {
                    errorHoraFin.Text = "Hora superior a las 23:59.";
                    esValido = false;
                }
                else
                {
                    errorHoraFin.Text = "";
                }

                // The end time must be later than the start time unless the visit is all day. This
                // means a visit cannot run past midnight.
                if (subHoraInicio >= tpHoraFin.Time && swTodoDia.IsToggled == false)
                {
                    errorHoraFin.Text = "Hora internada! La hora de término no puede ser menor o igual a la hora de inicio.";
                    esValido = false;
                }
            }

            // The same 250-character limit is also enforced by the MaxLengthValidator on the
            // editor.
            if (txtComentarios.Text != null && txtComentarios.Text.Length > 250)
            {
                mensajeValidar = "El comentario tiene que tener 250 carácteres maximo";
                errorComentario.Text = mensajeValidar;
                esValido = false;
                errorComentario.IsVisible = true;
            }

            if (esValido)
            {
                errorComentario.IsVisible = false;
            }
            else
            {
                // The summary label shows only the last message that was set. Type and time errors
                // add no message, so the label can show up empty while they fail.
                errorComentario.Text = mensajeValidar;
                errorComentario.IsVisible = true;
            }

            // Si pasa las validaciones, añadimos los datos a la lista     
            if (esValido)
            {
                datosInvitacion.idInvitacion = 0;
                // Session key "contactoId" must be present and numeric, otherwise Int32.Parse
                // throws.
                datosInvitacion.idContactoInvitador = Int32.Parse(GestionarSesion.GetValor("contactoId"));
                datosInvitacion.observaciones = txtComentarios.Text != null ? txtComentarios.Text.ToString() : "";
                datosInvitacion.esBloqueHorario = 1;
                // esBloqueHorario is always 1. Only esBloqueDia reflects the "all day" switch.
                datosInvitacion.esBloqueDia = swTodoDia.IsToggled == true ? 1 : 0;
                datosInvitacion.horaDesde = tpHoraInicio.Time.ToString();
                datosInvitacion.horaHasta = tpHoraFin.Time.ToString();
                datosInvitacion.idVehiculo = null;
                datosInvitacion.anfitrionPrincipal = null;
                datosInvitacion.anfitrionAlterno = null;
                datosInvitacion.indGenerarqr = swRequiereCoche.IsToggled == true ? 1 : 0;
                if (swRequiereCoche.IsToggled == true)
                {
                    // The number of people is set only with vehicle access, and it counts every
                    // listed contact.
                    datosInvitacion.cant_Personas = datosInvitacion.InvitacionContactos.Count;
                }

                if (!String.IsNullOrEmpty(dtFecha.Date.ToString("yyyy/MM/dd")))
                {
                    datosInvitacion.fechaVisita = Fechas.FormatoFecha(dtFecha.Date.ToString("yyyy/MM/dd"));
                }

                // idNuevoContacto is cleared on each contact before the invitation is handed to
                // the next screen.
                datosInvitacion.InvitacionContactos.ForEach(x =>
                {
                    x.Contacto.idNuevoContacto = null;
                });

                parametrosEntrada.SalidaVisita = new InvitacionOutput();
                parametrosEntrada.SalidaVisita.DatosInvitacion = datosInvitacion;

                parametrosEntrada.ModoEdicion = false;
                // Mode "C" leads to the send options. OnRepetirButtonClicked uses "R" for the
                // recurrence screen.
                parametrosEntrada.Modo = "C";

                await Navigation.PushAsync(new Opciones(parametrosEntrada));
            }
        }

        public async void OnRepetirButtonClicked(object o, EventArgs e)
        {
            DatosIniciales datosIniciales = new DatosIniciales();
            // The selection is read from a new DatosIniciales instance, so its list has to be
            // shared state for selections made in the ListView to be visible here.
            TipoVisitaItemCustom tipoVisitaSeleccionado = datosIniciales.TipoVisitaDisplaysOnlyPerYours.Find(x => x.IsSelected == true);
            String mensajeError = "";
            if (tipoVisitaSeleccionado != null)
            {

                if (datosInvitacion.InvitacionContactos == null || datosInvitacion.InvitacionContactos.Count <= 0)
                {
                    mensajeError = "Es necesario tener al menos un invitado.";
                }
                else
                {
                    if (datosInvitacion.tipoVisita == "00000000-0000-0000-0000-000000000000" || String.IsNullOrEmpty(datosInvitacion.tipoVisita))
                    {
                        mensajeError = "El campo debe ser rellenado obligatoriamente.";
                    }
                    else
                    {
                        // Nos abrimos la pantalla de repetición siempre y cuando pasemos todas las validaciones
                        parametrosEntrada.SalidaVisita = new InvitacionOutput();

                        datosInvitacion.idInvitacion = 0;
                        datosInvitacion.idContactoInvitador = Int32.Parse(GestionarSesion.GetValor("contactoId"));
                        datosInvitacion.observaciones = txtComentarios.Text != null ? txtComentarios.Text.ToString() : "";
                        datosInvitacion.esBloqueHorario = 1;
                        // A recurring invitation is always built as a time block and never as a
                        // whole day. The time checks from OnAgregarClicked are not applied here.
                        datosInvitacion.esBloqueDia = 0;
                        datosInvitacion.horaDesde = tpHoraInicio.Time.ToString();
                        datosInvitacion.horaHasta = tpHoraFin.Time.ToString();
                        datosInvitacion.idVehiculo = null;
                        datosInvitacion.indGenerarqr = swRequiereCoche.IsToggled == true ? 1 : 0;
                        if (swRequiereCoche.IsToggled == true)
                        {
                            datosInvitacion.cant_Personas = datosInvitacion.InvitacionContactos.Count;
                        }

                        //Fecha
                        Fecha fechaVisita = new Fecha(Int32.Parse(dtFecha.Date.ToString("yyyy")), Int32.Parse(dtFecha.Date.ToString("MM")), Int32.Parse(dtFecha.Date.ToString("dd")), 0);
                        datosInvitacion.fechaVisita = fechaVisita;

                        datosInvitacion.InvitacionContactos.ForEach(x =>
                        {
                            x.Contacto.idNuevoContacto = null;
                        });

                        parametrosEntrada.SalidaVisita = new InvitacionOutput();
                        parametrosEntrada.SalidaVisita.DatosInvitacion = datosInvitacion;

                        parametrosEntrada.ModoEdicion = false;
                        parametrosEntrada.Modo = "R";
                        await Navigation.PushAsync(new RepetirInvitacionPage(parametrosEntrada));
                    }
                }
            }
            else
            {
                mensajeError = "Es necesario seleccionar al menos un tipo de visita.";
            }

            // After any validation message this page is also popped from the stack.
            if (mensajeError != "")
            {
                await DisplayAlert(Idioma.Catalogo("Error"), mensajeError, Idioma.Catalogo("Button.OK"));
                Navigation.PopAsync();
            }
        }


        public async Task CargarListaContactos()
        {
            // The list is replaced with a new one on every load, never appended to.
            datosInvitacion.InvitacionContactos = new List<InvitacionContacto>();

            // Cargamos la lista de valores guardados
            List<AContactos> contactos = AContactos.GetAllOffLine();
            if (contactos != null)
            {
                contactos.ForEach(x =>
                {
                    datosInvitacion.InvitacionContactos.Add(
                        new InvitacionContacto()
                        {
                            Contacto = x
                        });
                });
            }
        }

        public void ObtenerTipoVisita()
        {
            DatosIniciales datosIniciales = new DatosIniciales();
            List<TipoVisitaItemCustom> _tipoVisitas;
            // Comprobamos primero si la unidad residencial ya existe porqué en el caso que sea la misma unidad habitacional seleccionada / importada no es necesario volver a recuperar los datos.
            // Si seleccionamos la unidad habitacional desde la facturación no son necesarios volver a cargar los datos de la unidad sino podríamos perder el tipo de visita seleccionado.
            if (!datosInvitacion.idUnidadHabitacional.Equals(parametrosEntrada.GetValue("ResidenciaId", viewModel.IdUnidadHabitacional))
                && !(Int32.Parse(parametrosEntrada.GetValue("AccionDesde", "2")) == 1)) // 1 Unidad Habitacional - 2 Factura
            {
                // Recuperamos los tipos visita según la unidad habitacional seleccionada
                datosInvitacion.idUnidadHabitacional = Application.Current.Properties.ContainsKey("unidadHabSelec") ? Convert.ToInt32(Application.Current.Properties["unidadHabSelec"]) : Session.Organizacion.Id;

                if (datosInvitacion.idUnidadHabitacional == Session.Organizacion.Id)
                {
                    datosInvitacion.indHeterogeneoacsc = Session.Organizacion.Indheterogeneoacsc ? 1 : 0;
                }
                else
                {
                    datosInvitacion.indHeterogeneoacsc = 0;
                }

                // Verificamos si el tipo de unidad es Amenitie
                if (datosInvitacion.esba == 1)
                {
                    datosIniciales.RecuperarTipoVisitaAmenitieFiltrado();
                }
                else
                {
                    // Es BI y tiene organizaciones hijos y se ha seleccionado una de las organizaciones.
                    if (datosInvitacion.esbi == 1 && datosInvitacion.indHeterogeneo == 1)
                    {
                        datosIniciales.RecuperarTipoVisitaPerUnidadHabitacionalFiltrado();
                    }
                    else if (datosInvitacion.indHeterogeneoacsc == 0) // sin indicador acsc
                    {

                        datosIniciales.RecuperarTipoVisitaFiltrado();
                    }
                    else // con indicador acsc
                    {

                        datosIniciales.RecuperarTipoVisitaFiltradoAcsc();

                        // Only the acsc list sets tipoVisitaSaltoLinea.
                        datosInvitacion.tipoVisitaSaltoLinea = true;
                    }
                }

                // Recuperamos los medios de acceso que se pueden editar aún notificando el tipo de visita antiguo.
                datosIniciales.RecuperarMediosDeAccesoEditables();
            }
            else
            {
                _tipoVisitas = parametrosEntrada.GetValue("TipoVisita");
                foreach (var item in datosIniciales.TipoVisitaDisplaysOnlyPerYours)
                {
                    foreach (var item1 in _tipoVisitas)
                    {
                        if (item1.IsSelected)
                        {
                            if (item.Id == item1.Id)
                            {
                                item.IsSelected = true;
                            }
                        }
                    }
                }
            }

            // Cargamos el listview de tipos de visita
            lstViewTiposVisitas.ItemTemplate = TipoVisitaSource.ContactosListTemplate(HeaderLabel);
            lstViewTiposVisitas.ItemsSource = datosIniciales.TipoVisitaDisplaysOnlyPerYours;
            // The height is 50 per row, matching RowHeight. It is counted from TipoVisitaDisplays
            // while the items come from TipoVisitaDisplaysOnlyPerYours.
            lstViewTiposVisitas.HeightRequest = datosIniciales.TipoVisitaDisplays.Count * 50;
        }


        private void ObtenerDependenciasTipoVisita(Comunes.ContactosFiltrado contactosFiltrado)
        {
            // Contacts are marked mandatory (the asterisk) only for BI units, and only when the
            // loaded dependencies say so.
            if (datosInvitacion.esbi == 1)
            {
                DatosIniciales datosIniciales = new DatosIniciales();

                if (datosInvitacion.indHeterogeneo == 1)
                {
                    datosIniciales.RecuperarDependenciasTipoVisitasPerUnidadHabitacional(contactosFiltrado);
                }
                else
                {
                    if (!Session.Organizacion.Indheterogeneoacsc)
                    {
                        datosIniciales.RecuperarDependenciasTipoVisitas(contactosFiltrado);
                    }
                    else
                    {
                        datosIniciales.RecuperarDependenciasTipoVisitasAcsc(contactosFiltrado);
                    }
                }

                if (datosIniciales.obligatorio == true)
                {
                    HeaderLabel.Text = Idioma.Catalogo("Visit.Invitation.Subscriber.Label.Contacts") + "*";
                }
                else
                {
                    HeaderLabel.Text = Idioma.Catalogo("Visit.Invitation.Subscriber.Label.Contacts");
                }
            }
            else
            {
                HeaderLabel.Text = Idioma.Catalogo("Visit.Invitation.Subscriber.Label.Contacts");
            }

            // Ajuste pantalla IOS.
            if(Device.RuntimePlatform == Device.iOS)
            {
                // Only the exact model string "iPhone" gets the negative right margin. Every other
                // iOS model gets 25.
                switch(CrossDeviceInfo.Current.Model)
                {
                    case "iPhone":
                        tpHoraInicio.Margin = new Thickness(0d, 0d, -30d, 0d);
                        tpHoraFin.Margin = new Thickness(0d, 000d, -30d, 0d);
                        break;

                    default:
                        tpHoraInicio.Margin = new Thickness(0d, 0d, 25d, 0d);
                        tpHoraFin.Margin = new Thickness(0d, 000d, 25d, 0d);
                        break;
                }
            }
        }

        private void OnCancelarButtonClicked(object sender, EventArgs e)
        {
            txtComentarios.Text = "";

        }

        private void OnEnviarButtonClicked(object sender, EventArgs e)
        {
            if (txtComentarios.Text != null)
            {
                if (txtComentarios.Text.Length > 250)
                {
                    errorComentario.Text = "El comentario no puede ser tan largo!";
                    errorComentario.IsVisible = true;
                }
                else
                {
                    errorComentario.IsVisible = false;
                    datosInvitacion.observaciones = txtComentarios.Text;
                }
            }
        }
    }

    class DatosRecuperados
    {
        public Comunes.ContactosFiltrado ContactosFiltrado { get; set; }

        public async Task<DatosRecuperados> DatosRecuperadosPerResidencia(NameValueCollection _navigationQueryParams)
        {
            DatosRecuperados datosRecuperados = new DatosRecuperados();
            Comunes.ContactosFiltrado contactosFiltrado;
            // A stored "_residencialFiltradoId" is used only without the acsc indicator, and only
            // when query parameters are present. The cast requires it to be stored as an Int32.
            if (!Session.Organizacion.Indheterogeneoacsc)
            {
                if (!Application.Current.Properties.ContainsKey("_residencialFiltradoId") || _navigationQueryParams == null)
                {
                    contactosFiltrado = new Comunes.ContactosFiltrado(null, null, null, _navigationQueryParams);
                }
                else
                {
                    contactosFiltrado = new Comunes.ContactosFiltrado((Int32)Application.Current.Properties["_residencialFiltradoId"], null, null, _navigationQueryParams);
                }

                datosRecuperados.ContactosFiltrado = contactosFiltrado;
            }
            else
            {
                contactosFiltrado = new Comunes.ContactosFiltrado();
                datosRecuperados.ContactosFiltrado = contactosFiltrado;
            }
            // The contacts lookup is awaited here, so exceptions reach the caller's catch.
            await contactosFiltrado.GetContactoObservadorResidenciaTask(null, null, null, _navigationQueryParams);
            return datosRecuperados;
        }
    }

}
