/*
 * A tabbed page holds a session and builds its tabs for one housing unit: an invitation form, an
 * invitation list, a resource list, an optional group list and an editable contact list. Saving an
 * invitation or a successful contact action refreshes the invitation list. Logging out puts a
 * login page at the bottom of the navigation stack and pops to it. Callers can switch tabs by page
 * type.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Invite.VO;
using Invite.VO.Catalogos;
using Invite.Pages.Invitacion;
using Invite.Pages.Grupo;
using Invite.Pages.Contacto;
using Invite.Pages.Reserva;
using Invite.Pages.Login;


namespace Invite.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubMainPage : TabbedPage
    {
        private SesionVO sesion;
        public ContactoListPage ContactosPages { get; set; }

        public SubMainPage(SesionVO sesion)
        {
            InitializeComponent();
            this.sesion = sesion;
        }

        public void ActivarModoInvitacion(UnidadHabitacionalVO unidadHabitacionalVO)
        {
            ActivarModoInvitacion(unidadHabitacionalVO, false);
        }


        public void ActivarModoInvitacionGrupo(UnidadHabitacionalVO unidadHabitacionalVO)
        {
            ActivarModoInvitacion(unidadHabitacionalVO, true);
        }

        /// <summary>
        /// Tabs are added in this order: form, list, groups (only when conGrupos is true),
        /// resources, contacts. Children is never cleared, so each call appends another full set.
        /// </summary>
        private void ActivarModoInvitacion(UnidadHabitacionalVO unidadHabitacionalVO, bool conGrupos)
        {

            var invitacionPage = new InvitacionPage(sesion, unidadHabitacionalVO);
            var invitacionListPage = new InvitacionListPage(sesion, unidadHabitacionalVO);
            var recursoListPage = new RecursoListPage(sesion, unidadHabitacionalVO);
            var contactoListPage = new ContactoListPage(sesion) { IsEditarEliminar = true };
            // ContactosPages is read at call time, so it must be assigned before activation or
            // null is passed on.
            contactoListPage.PadreListPage = ContactosPages;
            contactoListPage.OnActionSuccess += () => {
                invitacionListPage.RefreshList();
             };
            invitacionPage.ContactosPages = contactoListPage;
            invitacionPage.OnInvitacionSaved += invitacionListPage.RefreshList;


            Children.Add(invitacionPage);
            Children.Add(invitacionListPage);

            if (conGrupos)
            {
                var grupoListPage = new GrupoListPage(sesion, unidadHabitacionalVO);

                Children.Add(grupoListPage);
            }
            Children.Add(recursoListPage);
            Children.Add(contactoListPage);

        }


        async void OnConfiguracionButtonClicked(object sender, EventArgs e)
        {
            await DisplayAlert("Alerta", "Abrir Configuracion", "Aceptar");
        }

        async void OnCerrarSesionButtonClicked(object sender, EventArgs e)
        {
            var existingPages = Navigation.NavigationStack;
            var root = existingPages.FirstOrDefault();
            // Inserting the login page before the current root makes it the new root, so
            // PopToRootAsync removes every other page and lands on login.
            Navigation.InsertPageBefore(new LoginPage(), root);
            await Navigation.PopToRootAsync();
        }

        public void PageTo(Type type)
        {
            // This matches the exact runtime type, so subclasses don't match. Only the first match
            // is selected, and an unknown type leaves the current tab unchanged.
            var page = Children.Where(m => m.GetType() == type ).FirstOrDefault();
            if(page != null)
            {
                CurrentPage = page;
            }
          
        }
    }
}
