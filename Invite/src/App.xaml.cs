/*
 * Sets up the app's main page and auto-login, and connects push notifications to navigation and
 * device registration. The constructor calls Init, which places a LoginPage inside a
 * NavigationPage and triggers OnLogin when a user is already stored. OnStart detaches and then
 * re-attaches the push handlers, and it resets the shared SNSUtils state that OnTokenRefresh and
 * RegisterDevice later read. Incoming and opened notifications go through LoadActionPush, which
 * turns the payload's "evento" value into a PushActionRouter. A SolicitudAutorizada event then
 * makes the UnidadHabitacionalListPage tab, when present, refresh through OnReceivePush.
 */
using Plugin.PushNotification;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.Collections.Generic;
using Invite.VO.Usuario;
using Invite.BD.Facade;
using Invite.Pages.Login;
using Invite.Pages;
using Invite.Pages.UnidadHabitacional;
using Invite.Util;
using System.Linq;
using Invite.VO;

namespace Invite
{
    public partial class App : Application
    {
        public App (IDictionary<string, object> data)
        {
            InitializeComponent();
            // Init is async void, so the constructor returns at Init's first await, and any
            // exception is only logged inside Init.
            Init(data);
        }

        /// <summary>
        /// Detaching before attaching means a repeated OnStart does not leave the same instance
        /// handlers subscribed twice; removing a handler that was never added does nothing.
        /// </summary>
        protected override void OnStart()
        {
            Extensiones.WriteLine("App.OnStart");
            ReleasePushNotification();
            LoadPushNotification();
        }

        protected override void OnSleep()
        {
            Extensiones.WriteLine("App.OnSleep");
        }

        protected override void OnResume()
        {
            Extensiones.WriteLine("App.OnResume");
        }

        /// <summary>
        /// The stored user, or null, is given to LoginPage; auto-login only happens when GetUsuario
        /// found one.
        /// </summary>
        private async void Init(IDictionary<string, object> data)
        {
            try
            {
                Extensiones.WriteLine("App.Init");
                UsuarioVO usuarioVO = GetUsuario();
                LoginPage loginPage = new LoginPage(usuarioVO);

                MainPage = new NavigationPage(loginPage);

                // Everything after this await runs once the constructor has returned and MainPage
                // is already set, so OnLogin acts on a page that is in place.
                await Task.Delay(100);
                if (usuarioVO != null)
                {
                    Extensiones.WriteLine("App.Init.OnLogin");
                    loginPage.OnLogin();
                }
                
            }
            catch (Exception ex)
            {
                Extensiones.WriteLine("App.Init Error: " + ex.Message);
                Extensiones.WriteLine(ex);
            }
        }

        #region //Metodos Push Notifications
        /// <summary>
        /// Mirrors LoadPushNotification event by event, including the iOS-only OnNotificationAction
        /// subscription.
        /// </summary>
        private void ReleasePushNotification()
        {
            Extensiones.WriteLine("App.ReleasePushNotification");

            CrossPushNotification.Current.OnTokenRefresh -= this.OnTokenRefresh;
            CrossPushNotification.Current.OnNotificationReceived -= this.OnNotificationReceived;
            CrossPushNotification.Current.OnNotificationOpened -= this.OnNotificationOpened;
            CrossPushNotification.Current.OnNotificationDeleted -= OnNotificationDeleted;
            CrossPushNotification.Current.OnNotificationError -= OnNotificationError;
            if (Device.RuntimePlatform == Device.iOS)
            {
                CrossPushNotification.Current.OnNotificationAction -= this.OnNotificationOpened;
            }
        }

        /// <summary>
        /// Resets the registration state before subscribing. InitDate marks the start of the wait
        /// for a token, and RegisterDevice later measures against it.
        /// </summary>
        private void LoadPushNotification()
        {
            Extensiones.WriteLine("App.LoadPushNotification");
            //inicializa valores
            SNSUtils.RegistrationId = string.Empty;
            SNSUtils.PlatformDevice = (Device.RuntimePlatform == Device.Android) ? SNSUtils.Platform.Android : SNSUtils.Platform.IOS;
            SNSUtils.InitDate = DateTime.Now;
            SNSUtils.TokenDate = null;

            CrossPushNotification.Current.OnTokenRefresh += this.OnTokenRefresh;
            CrossPushNotification.Current.OnNotificationReceived += this.OnNotificationReceived;
            CrossPushNotification.Current.OnNotificationOpened += this.OnNotificationOpened;

            if (Device.RuntimePlatform == Device.iOS)
            {
                CrossPushNotification.Current.OnNotificationAction += this.OnNotificationOpened;//no existe para Android
            }

            // Static, so ReleasePushNotification removes them even when an earlier App added them.
            CrossPushNotification.Current.OnNotificationDeleted += OnNotificationDeleted;
            CrossPushNotification.Current.OnNotificationError += OnNotificationError;
        }

        private static void OnNotificationDeleted(object s, PushNotificationDataEventArgs p)
        {
            Extensiones.WriteLine("App.OnNotificationDeleted");
        }

        private static void OnNotificationError(object s, PushNotificationErrorEventArgs p)
        {
            Extensiones.WriteLine(string.Format("App.OnNotificationError: {0}", p.Message));
        }
        #endregion

        #region //Metodos Callback Push Notification
        /// <summary>
        /// Stores the new token. TokenDate is set only when the token is non-empty, and
        /// RegisterDevice runs only in that case, so TokenDate.Value is non-null there.
        /// </summary>
        private void OnTokenRefresh(object source, PushNotificationTokenEventArgs p)
        {
            Extensiones.WriteLine("App.OnTokenRefresh");

            Extensiones.WriteLine(string.Format("CURRENT TOKEN: {0}", CrossPushNotification.Current.Token));
            Extensiones.WriteLine(string.Format("NEW TOKEN: {0}", p.Token));
            SNSUtils.RegistrationId = p.Token;
            SNSUtils.TokenDate = !SNSUtils.RegistrationId.IsNullOrEmpty() ? DateTime.Now : (DateTime?)null;

            //Si tiene RegistrationId, registra el dispositivo
            if (!SNSUtils.RegistrationId.IsNullOrEmpty())
            {
                RegisterDevice();
            }
        }

        private void OnNotificationReceived(object source, PushNotificationDataEventArgs p)
        {
            Extensiones.WriteLine("App.OnNotificationReceived");
            // On Android, a payload without a "priority" key gets "high" before it is parsed; an
            // existing value is left unchanged.
            if (Device.RuntimePlatform == Device.Android && !p.Data.ContainsKey("priority"))
            {
                p.Data.Add("priority", "high");
            }

            PushActionRouter pushActionRouter = LoadActionPush(p.Data);
            // Only SolicitudAutorizada refreshes the list on receipt. SolicitudRechazada and
            // AccesoInvitacionGuardia are parsed but produce no action here.
            if (MainPage != null && pushActionRouter != null && pushActionRouter.Evento == PushActionRouterEvento.SolicitudAutorizada)
            {
                // The page lookup and refresh run on the UI thread because this callback can
                // arrive on another thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Page currentPage = ((NavigationPage)MainPage).CurrentPage;
                    // An exact type match is required, so a page derived from MainPage would not
                    // be refreshed.
                    if (currentPage.GetType() == typeof(MainPage))
                    {
                        Page unidadHabitacionalListPage = ((MainPage)currentPage).Children.FirstOrDefault(m => m.GetType() == typeof(UnidadHabitacionalListPage));
                        if (unidadHabitacionalListPage != null)
                        {
                            ((UnidadHabitacionalListPage)unidadHabitacionalListPage).OnReceivePush();
                        }
                    }
                });

            }
        }

        /// <summary>
        /// Reacts only when a user is stored and the navigation root is a MainPage. Any other root,
        /// or a null MainPage, ends the handler without navigating.
        /// </summary>
        private async void OnNotificationOpened(object source, PushNotificationResponseEventArgs p)
        {
            Extensiones.WriteLine("App.OnNotificationOpened");
            try
            {
                if (GetUsuario() == null)
                {
                    return;
                }

                PushActionRouter pushActionRouter = LoadActionPush(p.Data);
                if (pushActionRouter != null)
                {
                    Extensiones.WriteLine("App.OnNotificationOpened pushActionRouter");
                    MainPage page = null;
                    if (MainPage != null)
                    {
                        if (((NavigationPage)MainPage).RootPage.GetType() == typeof(MainPage))
                        {
                            Extensiones.WriteLine("App.OnNotificationOpened MainPage.PrincipalPage");
                            page = ((MainPage)((NavigationPage)MainPage).RootPage);
                            // The reference is set before popping to root, so the main page can
                            // tell that the navigation came from a push when OnAppearing runs.
                            PushRouter.Principal = page;//SE DEJA REFERENCIA A LA PAGINA PARA SABER QUE YA SE ESTA NAVEGANDO (ORIGEN PUSH) Y CARGAR DATOS DESDE OnAppearing 
                            await page.Navigation.PopToRootAsync();
                        }
                        else
                        {
                            Extensiones.WriteLine("App.OnNotificationOpened MainPage.Other");
                            return;
                        }
                    }
                    if (page == null)
                    {
                        Extensiones.WriteLine("App.OnNotificationOpened page=null");
                        return;
                    }
                    // page is non-null here only when the root was a MainPage and the pop
                    // completed.
                    RedirectTo(pushActionRouter, page);

                }
            }
            catch (Exception ex)
            {
                Extensiones.WriteLineERROR("App.OnNotificationOpened Error: " + ex.Message);
                Extensiones.WriteLine(ex);
            }
        }

        /// <summary>
        /// Returns null for a null payload, a missing or empty "evento", an unrecognised code, or a
        /// conversion failure. Exceptions are logged and never rethrown.
        /// </summary>
        private PushActionRouter LoadActionPush(IDictionary<string, object> data)
        {
            PushActionRouter pushActionRouter = null;
            try
            {
                if (data != null)
                {
                    // The object dictionary is serialized and read back as string to string, so
                    // the event code can be compared as text. If the payload holds a value that
                    // cannot be read as a string, deserialization throws and the method returns
                    // null.
                    string Json = JsonConvert.SerializeObject(data);

                    Extensiones.WriteLine("App.LoadActionPush SerializeObject: " + Json);

                    Dictionary<string, string> dicData = JsonConvert.DeserializeObject<Dictionary<string, string>>(Json);
                    string evento = dicData.GetDictionaryValue("evento");
                    if (!evento.IsNullOrEmpty())
                    {
                        // Codes map as "1" to SolicitudAutorizada, "2" to SolicitudRechazada and
                        // "3" to AccesoInvitacionGuardia. For example, {"evento":"2"} yields
                        // SolicitudRechazada, and "4" yields null.
                        if (evento == "1")
                        {
                            pushActionRouter = new PushActionRouter()
                            {
                                Evento = PushActionRouterEvento.SolicitudAutorizada
                            };

                        }
                        else if (evento == "2")
                        {
                            pushActionRouter = new PushActionRouter()
                            {
                                Evento = PushActionRouterEvento.SolicitudRechazada
                            };
                        }
                        else if (evento == "3")
                        {
                            pushActionRouter = new PushActionRouter()
                            {
                                Evento = PushActionRouterEvento.AccesoInvitacionGuardia
                            };
                        }

                    }
                }


            }
            catch (Exception ex)
            {
                Extensiones.WriteLineERROR("App.LoadActionPush Error: " + ex.Message + " " + ex.StackTrace);
                Extensiones.WriteLine(ex);
            }
            return pushActionRouter;
        }

        /// <summary>
        /// When a notification is opened, only SolicitudAutorizada leads to an action: a refresh of
        /// the UnidadHabitacionalListPage tab, if that tab exists.
        /// </summary>
        private void RedirectTo(PushActionRouter pushActionRouter, MainPage page)
        {
            Extensiones.WriteLine("App.RedirectTo");
            try
            {
                if (pushActionRouter.Evento == PushActionRouterEvento.SolicitudAutorizada)
                {
                    Page unidadHabitacionalListPage = page.Children.FirstOrDefault(m => m.GetType() == typeof(UnidadHabitacionalListPage));
                    if(unidadHabitacionalListPage != null)
                    {
                        ((UnidadHabitacionalListPage)unidadHabitacionalListPage).OnReceivePush();
                    }
                }

            }
            catch (Exception ex)
            {
                Extensiones.WriteLineERROR("App.RedirectTo Error: " + ex.Message);
                Extensiones.WriteLine(ex);
            }
        }

        /// <summary>
        /// Any failure while reading the stored user is logged and treated the same as having no
        /// user, so callers see null in both cases.
        /// </summary>
        private UsuarioVO GetUsuario()
        {
            UsuarioVO usuarioVO = null;
            try
            {
                UsuarioFacade usuarioFacade = new UsuarioFacade();
                usuarioVO = usuarioFacade.GetUsuario();
            }
            catch (Exception ex)
            {
                Extensiones.WriteLineERROR("App.GetUsuario Error: " + ex.Message);
                Extensiones.WriteLine(ex);
            }
            return usuarioVO;
        }

        /// <summary>
        /// As async void, this is started by OnTokenRefresh without being awaited, so any errors
        /// are logged here and never reach the caller.
        /// </summary>
        private async void RegisterDevice()
        {
            Extensiones.WriteLine("App.RegisterDevice");
            try
            {
                UsuarioVO usuarioVO = GetUsuario();
                // With no stored user, the token stays in SNSUtils and nothing is sent.
                if (usuarioVO != null)
                {
                    //Solo registra el ARN si tiene usuario
                    Extensiones.WriteLine("App.DoRegisterDevice");
                    RestService restService = new RestService(await SessionHelper.CreateSession(usuarioVO));
                    //Se envia el tiempo de duracion que tomo la recepcion del ARN.
                    string eventoDesc = string.Format("Hora Inicio: {0} - Hora Final: {1} - Diferencia Millisegundos: {2}",
                                                       SNSUtils.InitDate.ToFullTimeFormat(),
                                                       SNSUtils.TokenDate.ToFullTimeFormat(),
                                                       SNSUtils.TokenDate.Value.Subtract(SNSUtils.InitDate.Value).TotalMilliseconds);
                    // The platform enum is sent as its integer value, together with the token and
                    // the timing text.
                    await restService.RegistrarDispositivoAsync(new UsuarioArnVO()
                    {
                        Plataforma = (int)SNSUtils.PlatformDevice,
                        RegistrationId = SNSUtils.RegistrationId,
                        EventoDesc = eventoDesc
                    });
                    //Actualiza el tiempo de inicio del registro ARN
                    SNSUtils.InitDate = SNSUtils.TokenDate;
                    // InitDate was moved to TokenDate just before this, so the next token refresh
                    // is timed from this token rather than from app start; a failed request leaves
                    // InitDate unchanged.
                    Extensiones.WriteLine("App.DoRegisterDevice Ok");
                }
            }
            catch (Exception ex)
            {
                Extensiones.WriteLine("App.DoRegisterDevice Error: " + ex.Message);
                Extensiones.WriteLine(ex);
            }

        }

        #endregion

    }
}
