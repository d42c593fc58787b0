/*
 * Lets the user pick a date and an available time slot for a resource, then submit a reservation
 * request for it. The constructor seeds a filter object and a create object with the resource key
 * and Socio, and Fill sets the picker to today and shows the optional base64 image. On first
 * appearance and on each date change, RefreshHorario fetches the slots for the filter and builds
 * one row per slot, and only available slots get a clickable radio-style button. Clicking a slot
 * button copies its start and end times into the create object, which the reserve button sends
 * before closing the page.
 */
using Invite.Components;
using Invite.Util;
using Invite.ViewModel;
using Invite.VO;
using Invite.VO.Base;
using Invite.VO.Catalogos;
using Invite.VO.SolicitudRecurso;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Invite.Pages.Reserva
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReservaPage : ContentPage
    {
        private SesionVO sesion;
        private UnidadHabitacionalVO unidadHabitacional;
        private WaitViewModel aWaiting;
        private RestService restService;
        private AlertComponent alertComponent;
        private RecursoVO recurso;
        private RecursoHorarioRequestVO filtroVO;
        /// <summary>
        /// Holds only the buttons of available slots, so a selection can reset the others' icons;
        /// it is cleared on every refresh.
        /// </summary>
        private List<Button> btnHorarioList;

        /// <summary>
        /// Makes OnAppearing load slots only once, so later appearances keep the current list and
        /// selection.
        /// </summary>
        private bool isLoaded;
        private SolicitudRecursoCreateVO createVO;

        public ReservaPage(SesionVO sesion, UnidadHabitacionalVO unidadHabitacional, RecursoVO recurso)
        {
            InitializeComponent();

            this.sesion = sesion;
            this.unidadHabitacional = unidadHabitacional;
            this.lblUnidadHabitacional.Text = unidadHabitacional.UnidadAsignaDesc;
            this.recurso = recurso;
            this.aWaiting = new WaitViewModel();
            this.restService = new RestService(this.sesion);
            this.alertComponent = new AlertComponent(this);
            // Clave must have a value here, since reading Value on an empty nullable throws.
            this.filtroVO = new RecursoHorarioRequestVO { Clave = recurso.Clave.Value, Socio = unidadHabitacional.Socio };
            this.btnHorarioList = new List<Button>();
            this.createVO = new SolicitudRecursoCreateVO { Socio = unidadHabitacional.Socio, Recurso = recurso.Clave };
            // Fill runs before the page appears, so the date and filter are set before the first
            // RefreshHorario call in OnAppearing.
            Fill();
        }

        protected override void OnAppearing()
        {
            if (this.isLoaded)
            {
                return;
            }
            this.isLoaded = true;

            this.RefreshHorario();
        }


        private void dtFecha_DateSelected(object sender, DateChangedEventArgs e)
        {
            // The filter and the request share the chosen date, so the submitted date matches the
            // listed slots.
            this.filtroVO.Fecha = e.NewDate.Date;
            this.createVO.FechaSolicitud = this.filtroVO.Fecha;
            // RefreshHorario clears any earlier selection, so a time picked for the old date is
            // never sent with the new one.
            this.RefreshHorario();
        }

        private async void OnReservarButtonClicked(object sender, EventArgs e)
        {
            // IsBusy is set only while the request is in flight, which blocks double submissions.
            if (this.IsBusy)
            {
                return;
            }
            try
            {
                // HoraInicio stays null until a slot button is clicked, and each refresh resets it
                // to null.
                if (!this.createVO.HoraInicio.HasValue)
                {
                    await this.alertComponent.DisplayError("Es requerido seleccionar un horario.");
                    return;
                }
                this.IsBusy = true;
                this.aWaiting.Show();
                ResponseVO response = await restService.CreateSolicitudRecursoAsync(createVO);
                this.aWaiting.Hide();
                this.IsBusy = false;
                await this.alertComponent.DisplayAlert(response.ResponseMessage, "Aviso");
                // Pops only while this page is the top of the stack, so a different page is never
                // removed.
                if (this.Navigation.NavigationStack.LastOrDefault() == this)
                {
                    await this.Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                // Busy flag and waiting view are reset so the user can retry with the same
                // selection.
                this.IsBusy = false;
                this.aWaiting.Hide();
                ex.WriteLine();
                await alertComponent.DisplayError(ex.Message);
            }

        }
        

        private void Fill()
        {
            this.layoutHorario.Children.Clear();
            this.lblNombre.Text = this.recurso.Nombre;
            // Picker, request date and filter date all start as today's date with no time part.
            this.dtFecha.Date = DateTime.Now.Date;
            this.createVO.FechaSolicitud = this.dtFecha.Date;
            this.filtroVO.Fecha = this.createVO.FechaSolicitud.Value;
            img.IsVisible = !recurso.ArchivoImagenB64.IsNullOrEmpty();
            if (this.img.IsVisible)
            {
                // FromStream takes a factory, so the base64 string is decoded into a new stream
                // each time the image is loaded.
                this.img.Source = ImageSource.FromStream(() =>
                {
                    return new System.IO.MemoryStream(Convert.FromBase64String(recurso.ArchivoImagenB64));
                });
            }
        }


        /// <summary>
        /// Being async void, this cannot be awaited by callers, so its errors are caught here and
        /// shown as alerts.
        /// </summary>
        private async void RefreshHorario()
        {
            try
            {
                this.layoutHorario.Children.Clear();
                this.btnHorarioList.Clear();
                this.createVO.HoraInicio = null;
                this.createVO.HoraFin = null;
                // Disabling the picker stops a date change from starting an overlapping load, and
                // the finally block re-enables it even after an error.
                this.dtFecha.IsEnabled = false;
                this.aWaiting.Show();
                IEnumerable<RecursoHorarioVO> list = await this.restService.GetRecursoHorarioListAsync(this.filtroVO);
                foreach (RecursoHorarioVO vo in list)
                {
                    this.layoutHorario.Children.Add(CreateHorarioLayout(vo));
                }
                this.aWaiting.Hide();
            }
            catch (Exception ex)
            {
                this.aWaiting.Hide();
                ex.WriteLine();
                await alertComponent.DisplayError(ex.Message);
            }
            finally
            {
                this.dtFecha.IsEnabled = true;
            }
        }

        private StackLayout CreateHorarioLayout(RecursoHorarioVO miVO)
        {
            // The slot is set as BindingContext so the button inherits it, and
            // OnHorarioButtonClicked reads the times from there.
            StackLayout layout = new StackLayout { Spacing = 0, BindingContext = miVO };
            Grid gridLayout = new Grid();
            gridLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            StackLayout horarioLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 40,
                Padding = new Thickness(20, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Label horarioLabel = new Label
            {
                FontSize = 14,
                Text = miVO.HoraInicioDesc,
                TextColor = Color.FromHex(miVO.IsDisponible ? "#1C1C1C" : "#757575"),
                VerticalTextAlignment = TextAlignment.Center
            };
            horarioLayout.Children.Add(horarioLabel);
            // Column 0 is star-sized and holds the time label, while column 1 is auto-sized and
            // holds the select button.
            gridLayout.Children.Add(horarioLayout, 0, 0);

            StackLayout selectLayout = new StackLayout { Padding = new Thickness(0, 10) };
            Button horarioButton = new Button
            {
                WidthRequest = 40,
                HeightRequest = 30,
                FontSize = 30,
                TextColor = miVO.IsDisponible ? (Color)Application.Current.Resources["AccentColor"] : Color.FromHex("#757575"),
                FontFamily = "FontAwesome",
                BackgroundColor = Color.Transparent,
                Text = Convert.ToString(Icons.UNICODE_CIRCLE_THIN)
            };
            // Unavailable slots get a grey button with no handler, so they cannot be selected and
            // are kept out of btnHorarioList.
            if (miVO.IsDisponible)
            {
                horarioButton.Clicked += this.OnHorarioButtonClicked;
                this.btnHorarioList.Add(horarioButton);
            }
            selectLayout.Children.Add(horarioButton);
            gridLayout.Children.Add(selectLayout, 1, 0);

            layout.Children.Add(gridLayout);
            layout.Children.Add(new BoxView());
            return layout;
        }

        private void OnHorarioButtonClicked(object sender, EventArgs e)
        {

            Button btnHorario = (Button)sender;
            // Only the clicked button gets the filled icon, and every other listed button is
            // reset. For example, clicking slot A and then slot B leaves A empty and B filled, and
            // the request carries B's times.
            btnHorario.Text = Convert.ToString(Icons.UNICODE_DOT_CIRCLE_O);
            this.createVO.HoraInicio = ((RecursoHorarioVO)btnHorario.BindingContext).HoraInicio;
            this.createVO.HoraFin = ((RecursoHorarioVO)btnHorario.BindingContext).HoraFin;

            foreach (Button vo in this.btnHorarioList)
            {
                if (vo != btnHorario)
                {
                    vo.Text = Convert.ToString(Icons.UNICODE_CIRCLE_THIN);
                }
            }
        }

    }
}
