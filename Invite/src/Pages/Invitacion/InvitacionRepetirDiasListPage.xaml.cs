/*
 * Builds a tappable list of repeat days from the given value objects, one row per day, inside the
 * lstViewFechas layout loaded from XAML. The constructor stores the list, loads the XAML, then
 * FillList passes each item to CreateFechaRow, which builds a row, binds it to its item and
 * appends it. Each row shows the item's Descripcion and a check mark that is visible only while
 * IsSeleccionado is true, and tapping a row flips that flag and the check. OnItemTapped flips the
 * flag of an ItemTappedEventArgs item and hands it to ActionItemTapped.
 */
using System;
using System.Collections.Generic;
using Invite.Util;
using Invite.VO.Invitacion;
using Xamarin.Forms;


namespace Invite.Pages.Invitacion {
    public partial class InvitacionRepetirDiasListPage : ContentPage {
        List<InvitacionRepetirDiaVO> items;

        /// <summary>
        /// Receives the item after OnItemTapped has flipped it. The null-conditional call lets it
        /// stay unset, and its bool result is ignored.
        /// </summary>
        public Func<object, bool> ActionItemTapped { get; set; }

        public InvitacionRepetirDiasListPage(List<InvitacionRepetirDiaVO> dias)
        {
            items = dias;
            // This has to run before FillList, because the rows are added to lstViewFechas, which
            // only exists once the XAML is loaded.
            InitializeComponent();
            FillList();
        }

     
        /// <summary>
        /// Reads e.Item as the day object, so whatever raises this handler must carry
        /// InvitacionRepetirDiaVO items or the cast throws.
        /// </summary>
        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = (InvitacionRepetirDiaVO)e.Item;
            item.IsSeleccionado = !item.IsSeleccionado;
            ActionItemTapped?.Invoke(item);
        }

        void FillList()
        {
            // Rows appear in list order. An empty list adds nothing, not even the top divider.
            foreach(InvitacionRepetirDiaVO item in items)
            {
                CreateFechaRow(item);
            }
        }

        void CreateFechaRow(InvitacionRepetirDiaVO entidad)
        {
            var stk = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var stkTop = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Padding = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand

            };

            var frameDia = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var headDia = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10),
                
            };


            var lblDescripcion = new Label
            {
                Text = entidad.Descripcion,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                TextColor = Color.Black
            };

            // The circle and the check are added without a row or column, so they overlap in the
            // grid's single cell as a white size-17 check on a size-30 accent circle.
            var gridCheck = new Grid
            {
                Padding = new Thickness(0, 0, 5, 0),

            };

            var iconCirculo = new Label
            {
                Text = Convert.ToString(Icons.UNICODE_CIRCLE),
                FontFamily = "FontAwesome",
                FontSize = 30,
                Opacity = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            iconCirculo.SetDynamicResource(Label.TextColorProperty, "AccentColor");

            var lblIconCheck = new Label
            {
                Text = Convert.ToString(Icons.UNICODE_CHECK),
                FontFamily = "FontAwesome",
                FontSize = 17,
                Opacity = 1,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };

            gridCheck.Children.Add(iconCirculo);
            gridCheck.Children.Add(lblIconCheck);
            // The starting visibility mirrors the item's flag, and the tap handler below keeps the
            // two in step.
            gridCheck.IsVisible = entidad.IsSeleccionado;

            var grdGesture = new TapGestureRecognizer
            {
                CommandParameter = stk
            };
            // The recognizer is attached to stk, and stk.BindingContext is set to entidad, so the
            // sender cast yields this row's item. This handler updates only the item and the check
            // and does not call ActionItemTapped.
            grdGesture.Tapped += (sender, e) =>
            {
                var item = (InvitacionRepetirDiaVO)((StackLayout)sender).BindingContext;
                item.IsSeleccionado = !item.IsSeleccionado;
                gridCheck.IsVisible = item.IsSeleccionado;
            };

            stk.GestureRecognizers.Add(grdGesture);

            var boxView = new BoxView
            {
                HeightRequest = 1

            };
            // Drawn under every row as its bottom divider.
            boxView.SetDynamicResource(VisualElement.BackgroundColorProperty, "AccentColor");

            headDia.Children.Add(lblDescripcion);

            frameDia.Children.Add(headDia);

            stkTop.Children.Add(frameDia);

            stkTop.Children.Add(gridCheck);

            stk.BindingContext = entidad;

            stk.Children.Add(stkTop);

            stk.Children.Add(boxView);

            // This is true only before the first row is added, so the list gets one extra divider
            // on top. Three days give four lines, with each row sitting between two of them.
            if (this.lstViewFechas.Children.Count == 0) {
                var boxView2 = new BoxView
                {
                    HeightRequest = 1

                };
                boxView2.SetDynamicResource(VisualElement.BackgroundColorProperty, "AccentColor");
                this.lstViewFechas.Children.Add(boxView2);
            }
            this.lstViewFechas.Children.Add(stk);
        }
    }
}
