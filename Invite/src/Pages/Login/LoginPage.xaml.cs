/*
 * Runs the login screen. A new UsuarioVO becomes the page's BindingContext, and addRules attaches
 * a validator to that same object. OnLogin validates the object, shows a wait indicator, creates a
 * session from it, stores the user through UsuarioFacade and swaps in MainPage. The other handlers
 * push the sign-up, restore and base-URL pages. Validation and login failures appear as field
 * errors or alerts.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Invite.VO.Usuario;
using Invite.Util;
using Invite.BD.Facade;
using Invite.ViewModel;

namespace Invite.Pages.Login
{   
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
		private ValidatorDisplay vDisplay;
		/// <summary>
		/// Wraps the BindingContext object, so Validate checks whatever that object holds when it
		/// is called.
		/// </summary>
		private AValidator aValidator;
		private WaitViewModel aWaiting;

        /// <summary>
        /// A null VO leaves both credential fields empty.
        /// </summary>
        public LoginPage() : this(null) { }
        
        public LoginPage(UsuarioVO miVO)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
			// Must be set before addRules, which hands this exact object to the validator.
			BindingContext = new UsuarioVO();

            vDisplay = new ValidatorDisplay(this);
            addRules();
            aWaiting = new WaitViewModel();

			txtUsuario.Text = miVO != null ? miVO.Usuario : "";
            txtContrasenia.Text = miVO != null ? miVO.Contrasenia : "";
            lblVersion.Text = DeviceMovilInfo.getAppVersion();
        }
        async void OnSignUpButtonClicked(object sender, EventArgs e)
        {
            SignUpPage paginaSignUp = new SignUpPage();
			await Navigation.PushAsync(paginaSignUp);
		}
        async void OnRememberButtonClicked(object sender, EventArgs e)
        {
            RestorePage paginaRecordar = new RestorePage();
            await Navigation.PushAsync(paginaRecordar);
        }
        void OnLoginButtonClicked(System.Object sender, System.EventArgs e)
        {
            OnLogin();
        }

        public async void OnLogin()
        {
            // Ignores repeated taps while the page is marked busy.
            if (IsBusy) return;

            try
            {
                vDisplay.ClearErrors();
                aValidator.Validate();
                // Invalid input returns here, before the wait indicator is shown.
                if (aValidator.HasErrors)
                {
                    vDisplay.ShowErrors(aValidator.ErrorList);
                    return;
                }

                aWaiting.Show();

                UsuarioVO usuario = (UsuarioVO)BindingContext;
                var sesion = await SessionHelper.CreateSession(usuario);

				var usuarioFacade = new UsuarioFacade();
				usuarioFacade.SaveUsuario(usuario);                

				aWaiting.Hide();

				// When this page is the navigation root, inserting MainPage beneath it and popping
				// to root leaves MainPage alone on the stack, so Back cannot return to login.
				Navigation.InsertPageBefore(new MainPage(sesion), this);
				await Navigation.PopToRootAsync();

            }
            catch (TelvirexException ae)
            {
                aWaiting.Hide();
                vDisplay.ShowErrors(ae);
                await DisplayAlert("Error", ae.MensajeUsuario, "Aceptar");
            }
            catch(Exception e)
            {
                aWaiting.Hide();
                await DisplayAlert("Error",e.Message, "Aceptar");    
            }
        }

        async void OnVersionTapped(System.Object sender, System.EventArgs e)
        {
            UrlBasePage paginaUrlBase = new UrlBasePage();
            await Navigation.PushAsync(paginaUrlBase);
        }

        /// <summary>
        /// Usuario must be present, at most 100 characters and an e-mail address. Contrasenia must
        /// be present and at most 50 characters. The validator is created only on the first call.
        /// </summary>
        void addRules()
        {
            if (aValidator == null)
                aValidator = new AValidator((UsuarioVO)BindingContext);

            aValidator.AddValidationRule("Usuario", AVRuleType.Required, null, "El campo Usuario/Correo es requerido.");
            aValidator.AddValidationRule("Usuario", AVRuleType.MaxLength, 100, "La longitud del campo Usuario/Correo es máximo 100 caracteres.");
            aValidator.AddValidationRule("Usuario", AVRuleType.EMail, null, "Favor de ingresar un correo válido.");
            aValidator.AddValidationRule("Contrasenia", AVRuleType.Required, null, "El campo Contraseña es requerido.");
            aValidator.AddValidationRule("Contrasenia", AVRuleType.MaxLength, 50, "La longitud del campo Contraseña es máximo 50 caracteres.");
        }
    }
}
