/*
 * Renders one dashboard entry whose look is set by four bindable properties, and on tap opens a
 * SubMainPage in invitation mode for the bound entity. The tap handler reads the item from
 * BindingContext and the session from the root page of the navigation stack, so it acts only when
 * that root is a MainPage.
 */
using System;
using System.Linq;
using Invite.ViewModel;
using Invite.VO.Catalogos;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Invite.Pages.UnidadHabitacional.Template
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DashboardItemTemplate : ContentView
	{

        /// <summary>
        /// Defaults are background image on, background colour off, coloured icon circle on and
        /// white text; all are OneWay, so values flow only from the binding source into the view.
        /// </summary>
        public static BindableProperty ShowBackgroundImageProperty =
           BindableProperty.Create("ShowBackgroundImage", typeof(bool),
                                   typeof(DashboardItemTemplate), true, BindingMode.OneWay);
        public static BindableProperty ShowBackgroundColorProperty =
          BindableProperty.Create("ShowBackgroundColor", typeof(bool),
                                  typeof(DashboardItemTemplate), false, BindingMode.OneWay);
        public static BindableProperty ShowiconColoredCircleBackgroundProperty =
          BindableProperty.Create("ShowiconColoredCircleBackground", typeof(bool),
                                  typeof(DashboardItemTemplate), true, BindingMode.OneWay);
        public static BindableProperty TextColorProperty =
          BindableProperty.Create("TextColor", typeof(Color),
                                  typeof(DashboardItemTemplate), Color.White, BindingMode.OneWay);

        public bool ShowBackgroundImage
        {
            get => (bool)GetValue(ShowBackgroundImageProperty);
            set => SetValue(ShowBackgroundImageProperty, value);
        }

        public bool ShowBackgroundColor
        {
            get => (bool)GetValue(ShowBackgroundColorProperty);
            set => SetValue(ShowBackgroundColorProperty, value);
        }

        public bool ShowiconColoredCircleBackground
        {
            get => (bool)GetValue(ShowiconColoredCircleBackgroundProperty);
            set => SetValue(ShowiconColoredCircleBackgroundProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }


        public uint animationDuration = 250;
        public bool _processingTag = false;

        public DashboardItemTemplate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Dims the element to half opacity, then restores the opacity it had before. Each fade
        /// takes half the duration, so 250 ms gives two 125 ms steps, and an odd millisecond is
        /// dropped by integer division.
        /// </summary>
        async System.Threading.Tasks.Task AnimateItem(View uiElement, uint duration)
        {
            double originalOpacity = uiElement.Opacity;
            await uiElement.FadeTo(0.5, duration / 2, easing: Easing.CubicIn);
            await uiElement.FadeTo(originalOpacity, duration / 2, easing: Easing.CubicIn);
        }

        private async void OnUnidadHabitacionalTapped(object sender, EventArgs e)
        {
            // The cast throws InvalidCastException if the template is bound to anything other than
            // a DashboardItem.
            DashboardItem dashboardItem = (DashboardItem)this.BindingContext;

            // The first entry of NavigationStack is the root page, which supplies the Sesion
            // passed to the new page.
            var page = base.Navigation.NavigationStack.FirstOrDefault();

            if(page.GetType() == typeof(MainPage))
            {
                SubMainPage subMainPage = new SubMainPage(((MainPage)page).Sesion);
                // EntidadVO must be a UnidadHabitacionalVO, or this cast throws before anything is
                // pushed.
                subMainPage.ActivarModoInvitacion((UnidadHabitacionalVO)dashboardItem.EntidadVO);
                await base.Navigation.PushAsync(subMainPage);
            }

        }

    }
}
