/*
 * Lets the user define how an invitation repeats and shows the concrete dates that result. The
 * user picks a repetition type from 1 to 6, then either selects days (weekdays, or days of the
 * month) and an end date, or, for type 5, adds individual dates by hand. Choosing a type rebuilds
 * the day options and clears the dates. Coming back from the day-selection page, or leaving the
 * end-date picker, recomputes `repetir.Fechas` and rebuilds the rows in `lstViewFechas`. Saving
 * validates the input, fills `repetir`, hands it to `ActionSuccess` and pops the page.
 * `ActivaModoEdicion` preloads an existing schedule into a freshly built page.
 */
using Invite.Util;
using Invite.VO;
using Invite.VO.Invitacion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Invite.ViewModel;
using Xamarin.Forms;

namespace Invite.Pages.Invitacion
{
	public partial class InvitacionRepetirPage : ContentPage
	{
        /// <summary>
        /// Receives the filled `InvitacionRepetirVO` when the user saves; the returned bool is
        /// ignored.
        /// </summary>
        public Func<object, bool> ActionSuccess { get; set; }

        private SesionVO sesion;
        /// <summary>
        /// One entry per visible date row, kept in step with `repetir.Fechas` and the children of
        /// `lstViewFechas`; the save check counts this list.
        /// </summary>
        private List<ListViewItem> items = new List<ListViewItem>();
        private Invite.VO.Catalogos.UnidadHabitacionalVO unidadHabitacional;
        private ValidatorDisplay vDisplay;
        /// <summary>
        /// Day options for the current type. The same list instance is handed to the day-selection
        /// page, and the choices are read back through `IsSeleccionado`.
        /// </summary>
        private List<InvitacionRepetirDiaVO> dias;
        private InvitacionRepetirVO repetir;
        /// <summary>
        /// Start of the schedule: the minimum for both date pickers and the first day that date
        /// generation considers.
        /// </summary>
        private DateTime fechaDesde;
        /// <summary>
        /// Indexed by `(int)DayOfWeek`, so index 0 is Sunday; this differs from the `Dia` numbering
        /// used in `dias`.
        /// </summary>
        private string[] diasTxt = new string[] { "Domingo", "Lunes", "Martes", "Miércoles", "Jueves", "Viernes", "Sábado" };

        public InvitacionRepetirPage(SesionVO sesion, Invite.VO.Catalogos.UnidadHabitacionalVO unidadHabitacional, DateTime fechaDesde)
        {
            InitializeComponent();

            this.sesion = sesion;
            this.unidadHabitacional = unidadHabitacional;
            lblUnidadHabitacional.Text = unidadHabitacional.UnidadAsignaDesc;

            vDisplay = new ValidatorDisplay(this);

            repetir = new InvitacionRepetirVO();
            dias = new List<InvitacionRepetirDiaVO>();
            this.fechaDesde = fechaDesde;
            lblFechaTxt.Text = this.fechaDesde.ToString("dd/MM/yyyy");
            dtFecha.MinimumDate = this.fechaDesde;
            dtFechaPersonalizada.MinimumDate = this.fechaDesde;

            // Dates are recomputed only when the end-date picker loses focus, not on every date
            // change.
            dtFecha.Unfocused += async (send, args) =>
            {
                await CalcularFechas();
            };

            // Initial layout matches the weekday-based types: days and period shown, single-date
            // entry hidden.
            layoutDias.IsVisible = true;
            layoutPeriodo.IsVisible = true;
            layoutFecha.IsVisible = false;
        }

        private async void OnTipoReunionTapped(object sender, EventArgs e)
        {
            // The options map in order to `TipoRepeticion` codes 1 to 6; dismissing the sheet or
            // choosing "Regresar" changes nothing.
            var respuesta = await DisplayActionSheet("Reunión", "Regresar", null, "Diariamente", "Semanalmente", "2 Semanas", "Mensualmente", "Personalizado", "Sin caducidad");
            if (respuesta == null || respuesta == "Regresar")
                return;

            lblTipo.Text = respuesta;
            // The previous type is kept so that picking the same type again leaves the selected
            // days and computed dates intact.
            int tmp = repetir.TipoRepeticion;
            if (respuesta == "Diariamente")
                repetir.TipoRepeticion = 1;
            else if (respuesta == "Semanalmente")
                repetir.TipoRepeticion = 2;
            else if (respuesta == "2 Semanas")
                repetir.TipoRepeticion = 3;
            else if (respuesta == "Mensualmente")
                repetir.TipoRepeticion = 4;
            else if (respuesta == "Personalizado")
                repetir.TipoRepeticion = 5;
            else if (respuesta == "Sin caducidad")
                repetir.TipoRepeticion = 6;

            if (tmp == repetir.TipoRepeticion)
                return;

            // A real type change discards everything: `GenerarDias` replaces the day options and
            // resets the days label, then `LimpiarFechas` empties the dates and rows.
            GenerarDias();
            LimpiarFechas();
        }

        private async void OnDiasTapped(object sender, EventArgs e)
        {
            // With no type chosen there are no day options to offer.
            if (repetir.TipoRepeticion == 0)
                return;

            var frm = new InvitacionRepetirDiasListPage(dias);
            // When the user returns from the selection page, the days label and the date list are
            // rebuilt from the new selection.
            frm.Disappearing += async (send, args) =>
            {
                CalcularDiasDesc();
                await CalcularFechas();
            };
            await this.Navigation.PushAsync(frm);
        }

        private async void OnGuardarButtonClicked(object sender, EventArgs e)
        {
            vDisplay.ClearErrors();

            List<AValidationError> errors = new List<AValidationError>();
            if (repetir.TipoRepeticion == 0)
            {
                errors.Add(new AValidationError() { Field = "Tipo", Message = "Es requerido seleccionar el Tipo de Reunión." });
            }

            // Checks the computed rows, not the selected days, so a selection that yields no dates
            // in the period still fails with this error.
            if (items.Count == 0)
            {
                errors.Add(new AValidationError() { Field = "DiasPlanificados", Message = "Es requerido ingresar Días Planificados." });
            }

            if (errors.Count > 0)
            {
                vDisplay.ShowErrors(errors);
                return;
            }

            // The descriptions are taken from the labels as displayed, including the "--
            // Seleccionar --" placeholder if nothing was chosen.
            repetir.TipoRepeticionDesc = lblTipo.Text;
            repetir.DiasDesc = lblDiasTxt.Text;
            repetir.Dias = dias;
            // Keeps only the date part of the picker value.
            repetir.FechaHasta = new DateTime(dtFecha.Date.Year, dtFecha.Date.Month, dtFecha.Date.Day);
            // Always the constructor's start date, even after `ActivaModoEdicion` loaded another
            // one.
            repetir.FechaDesde = fechaDesde;

            ActionSuccess?.Invoke(repetir);

            await this.Navigation.PopAsync();
        }

        private async void OnCancelarButtonClicked(object sender, EventArgs e)
        {
            await this.Navigation.PopAsync();
        }

        private void OnAgregarButtonClicked(object sender, EventArgs e)
        {
            // Only the date part of the picker value is kept, so equality with the stored dates
            // works.
            DateTime fecha = new DateTime(dtFechaPersonalizada.Date.Year, dtFechaPersonalizada.Date.Month, dtFechaPersonalizada.Date.Day);
            // A date already present in `items` is ignored, which keeps the list free of
            // duplicates.
            if (items.Where(m => (DateTime)m.Data == fecha).FirstOrDefault() == null)
            {
                // All rows are rebuilt rather than appended, so the display stays sorted; adding
                // the 5th after the 10th of a month shows the 5th first.
                items.Clear();
                lstViewFechas.Children.Clear();

                repetir.Fechas.Add(fecha);
                // `Fechas` is replaced by a new sorted list after each addition.
                repetir.Fechas = repetir.Fechas.OrderBy(m => m).ToList();

                foreach (DateTime item in repetir.Fechas)
                {
                    items.Add(new ListViewItem()
                    {
                        Encabezado = diasTxt[(int)item.DayOfWeek] + ", " + item.ToString("dd/MM/yyyy"),
                        Data = item
                    });

                    // Delete buttons appear only for the "Personalizado" type (5), whose dates are
                    // entered by hand.
                    CreateFechaRow(items[items.Count - 1], repetir.TipoRepeticion == 5);
                }
            }
        }

        /// <summary>
        /// Clears the three parallel collections together so none of them keeps stale entries.
        /// </summary>
        private void LimpiarFechas()
        {
            repetir.Fechas.Clear();
            items.Clear();
            lstViewFechas.Children.Clear();
        }

        /// <summary>
        /// Rebuilds `dias` for the current type and sets which layouts are visible. In the weekday
        /// lists, `Dia` runs 1 = Monday to 7 = Sunday while the descriptions come from `diasTxt`,
        /// so `Dia` 7 is paired with index 0, "Domingo".
        /// </summary>
        private void GenerarDias()
        {
            dias.Clear();
            lblDiasTxt.Text = "-- Seleccionar --";
            if (repetir.TipoRepeticion >= 1 && repetir.TipoRepeticion <= 3)
            {
                layoutDias.IsVisible = true;
                layoutPeriodo.IsVisible = true;
                layoutFecha.IsVisible = false;
                dias.Add(new InvitacionRepetirDiaVO() { Dia = 7, Descripcion = diasTxt[0] });
                dias.Add(new InvitacionRepetirDiaVO() { Dia = 1, Descripcion = diasTxt[1] });
                dias.Add(new InvitacionRepetirDiaVO() { Dia = 2, Descripcion = diasTxt[2] });
                dias.Add(new InvitacionRepetirDiaVO() { Dia = 3, Descripcion = diasTxt[3] });
                dias.Add(new InvitacionRepetirDiaVO() { Dia = 4, Descripcion = diasTxt[4] });
                dias.Add(new InvitacionRepetirDiaVO() { Dia = 5, Descripcion = diasTxt[5] });
                dias.Add(new InvitacionRepetirDiaVO() { Dia = 6, Descripcion = diasTxt[6] });
            }
            else if (repetir.TipoRepeticion == 4)
            {
                // Monthly: 31 options whose `Dia` matches `DateTime.Day`.
                layoutDias.IsVisible = true;
                layoutPeriodo.IsVisible = true;
                layoutFecha.IsVisible = false;
                for (int i = 1; i <= 31; i++)
                {
                    dias.Add(new InvitacionRepetirDiaVO() { Dia = i, Descripcion = "Día " + i.ToString() });
                }
            }
            else if (repetir.TipoRepeticion == 5)
            {
                // Custom: `dias` stays empty and only the single-date picker is shown.
                layoutDias.IsVisible = false;
                layoutFecha.IsVisible = true;
                layoutPeriodo.IsVisible = false;
            }
            else if (repetir.TipoRepeticion == 6)
            {
                // Open-ended: weekday options without the period (end date) section.
                layoutDias.IsVisible = true;
                layoutFecha.IsVisible = false;
                layoutPeriodo.IsVisible = false;
                dias.Add(new InvitacionRepetirDiaVO() { Dia = 7, Descripcion = diasTxt[0] });
                dias.Add(new InvitacionRepetirDiaVO() { Dia = 1, Descripcion = diasTxt[1] });
                dias.Add(new InvitacionRepetirDiaVO() { Dia = 2, Descripcion = diasTxt[2] });
                dias.Add(new InvitacionRepetirDiaVO() { Dia = 3, Descripcion = diasTxt[3] });
                dias.Add(new InvitacionRepetirDiaVO() { Dia = 4, Descripcion = diasTxt[4] });
                dias.Add(new InvitacionRepetirDiaVO() { Dia = 5, Descripcion = diasTxt[5] });
                dias.Add(new InvitacionRepetirDiaVO() { Dia = 6, Descripcion = diasTxt[6] });
            }
        }

        /// <summary>
        /// Joins the selected descriptions in list order; selecting Lunes and Miércoles gives
        /// "Lunes, Miércoles", and selecting none leaves the placeholder.
        /// </summary>
        private void CalcularDiasDesc()
        {
            lblDiasTxt.Text = "-- Seleccionar --";
            string desc = "";
            foreach (var item in dias.Where(m => m.IsSeleccionado))
            {
                desc += (desc.Length > 0 ? ", " : "") + item.Descripcion;
            }
            lblDiasTxt.Text = desc.Length > 0 ? desc : lblDiasTxt.Text;
        }

        private async Task CalcularFechas()
        {
            // Waits 250 ms before clearing and recomputing.
            await Task.Delay(250);

            LimpiarFechas();

            // The query is lazy and is re-evaluated at each use. With no selection, or for type 5
            // where `dias` is empty, the method only clears the dates.
            var diasSel = dias.Where(m => m.IsSeleccionado);
            if (diasSel.Count() > 0)
            {
                // Daily and weekly are handled the same way. Every day from the start to the end
                // date, inclusive, is kept if its weekday is selected. Example: a Monday start, an
                // end 13 days later, and Monday and Thursday selected gives four dates.
                if (repetir.TipoRepeticion == 1 || repetir.TipoRepeticion == 2)
                {
                    DateTime inicio = new DateTime(fechaDesde.Year, fechaDesde.Month, fechaDesde.Day);
                    DateTime termino = new DateTime(dtFecha.Date.Year, dtFecha.Date.Month, dtFecha.Date.Day);
                    while (inicio <= termino)
                    {
                        var dayOfWeek = inicio.DayOfWeek;
                        int dia = 0;
                        switch (dayOfWeek)
                        {
                            // Converts `DayOfWeek` to the `Dia` numbering used in `dias` (Monday 1
                            // … Sunday 7).
                            case DayOfWeek.Sunday: dia = 7; break;
                            case DayOfWeek.Monday: dia = 1; break;
                            case DayOfWeek.Tuesday: dia = 2; break;
                            case DayOfWeek.Wednesday: dia = 3; break;
                            case DayOfWeek.Thursday: dia = 4; break;
                            case DayOfWeek.Friday: dia = 5; break;
                            case DayOfWeek.Saturday: dia = 6; break;
                            default: break;
                        }
                        if (diasSel.Where(m => m.Dia == dia).FirstOrDefault() != null)
                        {
                            repetir.Fechas.Add(inicio);
                        }

                        inicio = inicio.AddDays(1);
                    }
                }
                else if (repetir.TipoRepeticion == 3)
                {
                    DateTime inicio = new DateTime(fechaDesde.Year, fechaDesde.Month, fechaDesde.Day);
                    DateTime termino = new DateTime(dtFecha.Date.Year, dtFecha.Date.Month, dtFecha.Date.Day);
                    DateTime hasta = (new DateTime(inicio.Year, inicio.Month, inicio.Day)).AddDays(6);
                    while (inicio <= termino)
                    {
                        if (inicio <= hasta)
                        {
                            var dayOfWeek = inicio.DayOfWeek;
                            int dia = 0;
                            switch (dayOfWeek)
                            {
                                case DayOfWeek.Sunday: dia = 7; break;
                                case DayOfWeek.Monday: dia = 1; break;
                                case DayOfWeek.Tuesday: dia = 2; break;
                                case DayOfWeek.Wednesday: dia = 3; break;
                                case DayOfWeek.Thursday: dia = 4; break;
                                case DayOfWeek.Friday: dia = 5; break;
                                case DayOfWeek.Saturday: dia = 6; break;
                                default: break;
                            }
                            if (diasSel.Where(m => m.Dia == dia).FirstOrDefault() != null)
                            {
                                repetir.Fechas.Add(inicio);
                            }
                            inicio = inicio.AddDays(1);
                        }
                        else
                        {
                            inicio = inicio.AddDays(7);
                            hasta = (new DateTime(inicio.Year, inicio.Month, inicio.Day)).AddDays(6);
                        }
                    }
                }
                else if (repetir.TipoRepeticion == 4)
                {
                    // Monthly: keeps each day in the period whose day-of-month is selected. "Día
                    // 31" matches only in months that have 31 days.
                    DateTime inicio = new DateTime(fechaDesde.Year, fechaDesde.Month, fechaDesde.Day);
                    DateTime termino = new DateTime(dtFecha.Date.Year, dtFecha.Date.Month, dtFecha.Date.Day);
                    while (inicio <= termino)
                    {
                        if (diasSel.Where(m => m.Dia == inicio.Day).FirstOrDefault() != null)
                        {
                            repetir.Fechas.Add(inicio);
                        }
                        inicio = inicio.AddDays(1);
                    }
                }
                else if (repetir.TipoRepeticion == 6)
                {
                    // Open-ended: with no end date, it walks forward from the start only until the
                    // first day whose weekday is selected. The result is a single date, found
                    // within 7 days because the selection is non-empty.
                    DateTime inicio = new DateTime(fechaDesde.Year, fechaDesde.Month, fechaDesde.Day);

                    // The loop test relies on `Fechas` having been emptied by `LimpiarFechas`
                    // above.
                    do
                    {
                        var dayOfWeek = inicio.DayOfWeek;
                        int dia = 0;
                        switch (dayOfWeek)
                        {
                            case DayOfWeek.Sunday: dia = 7; break;
                            case DayOfWeek.Monday: dia = 1; break;
                            case DayOfWeek.Tuesday: dia = 2; break;
                            case DayOfWeek.Wednesday: dia = 3; break;
                            case DayOfWeek.Thursday: dia = 4; break;
                            case DayOfWeek.Friday: dia = 5; break;
                            case DayOfWeek.Saturday: dia = 6; break;
                            default: break;
                        }
                        if (diasSel.Where(m => m.Dia == dia).FirstOrDefault() != null)
                        {
                            repetir.Fechas.Add(inicio);
                        }
                        inicio = inicio.AddDays(1);
                    } while (repetir.Fechas.Count == 0);
                }
            }

            // Every branch adds dates in ascending order, so the rows come out sorted.
            foreach (DateTime item in repetir.Fechas)
            {
                items.Add(new ListViewItem()
                {
                    Encabezado = diasTxt[(int)item.DayOfWeek] + ", " + item.ToString("dd/MM/yyyy"),
                    Data = item
                });

                CreateFechaRow(items[items.Count - 1], repetir.TipoRepeticion == 5);
            }
        }

        /// <summary>
        /// Builds one row in `lstViewFechas`: the date text, an optional delete icon, and a divider
        /// line below. The panel's `BindingContext` is the item, and the icon grid inherits it,
        /// which is how the delete handler finds the date to remove.
        /// </summary>
        private void CreateFechaRow(ListViewItem entidad, bool hasEliminar)
        {
            // Panel
            var panel = new StackLayout() { Spacing = 0, Orientation = StackOrientation.Vertical, Padding = 0, HorizontalOptions = LayoutOptions.FillAndExpand };

            // content
            var content = new StackLayout() { Spacing = 0, Orientation = StackOrientation.Horizontal, Padding = 0, HorizontalOptions = LayoutOptions.FillAndExpand };

            var column1 = new StackLayout() { Padding = new Thickness(0), Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand };


            var column2 = new StackLayout() { Orientation = StackOrientation.Horizontal, Padding = new Thickness(10) };

            var _nombre = new Label() { Text = entidad.Encabezado, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.EndAndExpand, TextColor = Color.Black };

            column2.Children.Add(_nombre);

            Grid _column3 = null;

            if (hasEliminar)
            {
                // Column 3
                _column3 = new Grid() { Padding = new Thickness(0, 0, 5, 0) };

                var _delete1 = new Label()
                {
                    Text = Convert.ToString(Icons.UNICODE_CIRCLE),
                    FontFamily = "FontAwesome",
                    HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                    Opacity = 1,
                    FontSize = 30,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                };
                // A dynamic resource is used so the icon follows the app's current accent colour.
                _delete1.SetDynamicResource(Label.TextColorProperty, "AccentColor");

                var _delete2 = new Label()
                {
                    Text = Convert.ToString(Icons.UNICODE_REMOVE),
                    FontFamily = "FontAwesome",
                    HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                    Opacity = 1,
                    FontSize = 17,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Color.White
                };

                _column3.Children.Add(_delete1);
                _column3.Children.Add(_delete2);

                var deleteTap = new TapGestureRecognizer();
                // The whole panel is passed as the parameter, so the tap handler can remove the
                // entire row from the container.
                deleteTap.CommandParameter = panel;
                deleteTap.Tapped += OnDeleteFechaTapped;
                _column3.GestureRecognizers.Add(deleteTap);
            }

            // Linea divisiones
            var _lineaInferior = new BoxView() { HeightRequest = 1 };
            // Divider below each row, in the accent colour.
            _lineaInferior.SetDynamicResource(BoxView.BackgroundColorProperty, "AccentColor");

            // into content
            column1.Children.Add(column2);

            content.Children.Add(column1);

            if (hasEliminar)
            {
                content.Children.Add(_column3);
            }

            // into panel
            panel.BindingContext = entidad;
            panel.Children.Add(content);
            panel.Children.Add(_lineaInferior);

            // A top divider is added before the first row only. Clearing the container removes it,
            // so it is recreated on the next rebuild.
            if (lstViewFechas.Children.Count() == 0)
            {
                var _linea = new BoxView() { HeightRequest = 1 };
                _linea.SetDynamicResource(BoxView.BackgroundColorProperty, "AccentColor");

                lstViewFechas.Children.Add(_linea);
            }

            lstViewFechas.Children.Add(panel);
        }

        private void OnDeleteFechaTapped(object sender, EventArgs e)
        {
            // The sender is the grid the recognizer is attached to. Its inherited `BindingContext`
            // is the row's `ListViewItem`.
            var gesture = (Grid)sender;
            var entidad = (ListViewItem)gesture.BindingContext;
            items.Remove(entidad);
            // Removes the date from the schedule as well as from the rows, so a save reflects the
            // deletion.
            repetir.Fechas.Remove((DateTime)entidad.Data);
            var _view = ((TappedEventArgs)e).Parameter;
            // The top divider remains even when the last row is removed.
            if (_view != null)
                lstViewFechas.Children.Remove((View)_view);
        }

        /// <summary>
        /// Loads a saved schedule into this page's own `repetir`, copying the values rather than
        /// keeping the caller's object. The dates are appended to the existing lists, so this is
        /// meant for a page that has not been used yet.
        /// </summary>
        public void ActivaModoEdicion(InvitacionRepetirVO repetir)
        {
            this.repetir.TipoRepeticion = repetir.TipoRepeticion;
            this.repetir.TipoRepeticionDesc = repetir.TipoRepeticionDesc;
            this.repetir.DiasDesc = repetir.DiasDesc;
            this.repetir.FechaHasta = repetir.FechaHasta;
            this.repetir.Fechas.AddRange(repetir.Fechas);
            this.repetir.FechaDesde = repetir.FechaDesde;

            lblTipo.Text = repetir.TipoRepeticionDesc;
            lblDiasTxt.Text = repetir.DiasDesc;
            // Shows the saved start date, while the `fechaDesde` field used for generating and
            // saving dates keeps the constructor value.
            lblFechaTxt.Text = repetir.FechaDesde.ToString("dd/MM/yyyy");

            foreach (var item in repetir.Dias)
            {
                // New day objects are created, so changes made on the selection page do not affect
                // the caller's list.
                dias.Add(new InvitacionRepetirDiaVO() { Dia = item.Dia, Descripcion = item.Descripcion, IsSeleccionado = item.IsSeleccionado });
            }

            // Setting the date here does not trigger a recomputation, since only the `Unfocused`
            // event does that; the saved dates are shown as they are.
            dtFecha.Date = repetir.FechaHasta;

            foreach (DateTime item in repetir.Fechas)
            {
                items.Add(new ListViewItem()
                {
                    Encabezado = diasTxt[(int)item.DayOfWeek] + ", " + item.ToString("dd/MM/yyyy"),
                    Data = item
                });

                // Rows are built from the saved dates, with delete buttons only for type 5.
                CreateFechaRow(items[items.Count - 1], repetir.TipoRepeticion == 5);
            }

            // Visibility is derived from the type, matching `GenerarDias`: the period is shown for
            // types 1–4, days are hidden only for type 5, and the date entry is shown only for
            // type 5.
            layoutDias.IsVisible = repetir.TipoRepeticion != 5;
            layoutPeriodo.IsVisible = repetir.TipoRepeticion >= 1 && repetir.TipoRepeticion <= 4;
            layoutFecha.IsVisible = repetir.TipoRepeticion == 5;
        }
    }
}
