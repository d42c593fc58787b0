/*
 * Wraps server operations as async methods that each POST a request object as JSON to a relative
 * endpoint and turn the reply into a typed result. Every public method goes through ExecutePost,
 * which reads the base URL from local configuration, fills in session credentials when a session
 * was given, posts, and hands the status to ValidateRestResponse before deserializing. Each caller
 * then treats a ResponseCode other than 0 as failure and throws; otherwise it returns the whole
 * response or one payload field. One HttpClient per instance is shared by all of its calls.
 */
using Invite.BD.Facade;
using Invite.BD;
using Invite.Util;
using Invite.VO;
using Invite.VO.Base;
using Invite.VO.Configuracion;
using Invite.VO.Usuario;
using Invite.VO.ConjuntoHabitacional;
using Invite.VO.Contacto;
using Plugin.DeviceInfo;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Net.Http;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Invite.VO.Catalogos;

namespace Invite
{
    public class RestService
    {
        /// <summary>
        /// Created once in the constructor and reused by every post made through this instance.
        /// </summary>
        HttpClient client;
        /// <summary>
        /// Optional; when set, its user name and password overwrite those of every outgoing request
        /// in ExecutePost.
        /// </summary>
        SesionVO sesion;

        /// <summary>
        /// Builds a client with no session, so requests keep whatever credentials the caller put in
        /// them.
        /// </summary>
        public RestService() : this(null)
        { }
        public RestService(SesionVO sesion)
        {
            this.sesion = sesion;
            // On Android the client gets its own handler whose certificate check accepts a server
            // only when the platform reports no SSL policy errors; other platforms use the default
            // handler.
            if (Device.RuntimePlatform == Device.Android)
            {
                HttpClientHandler httpClientHandler = new HttpClientHandler();
                httpClientHandler.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) => { return errors == System.Net.Security.SslPolicyErrors.None; };
                client = new HttpClient(httpClientHandler);
            }
            else
                client = new HttpClient();
            // Responses longer than 2,560,000 bytes are rejected by HttpClient while it buffers
            // them.
            client.MaxResponseContentBufferSize = 2560000;
            // Every request from this client carries the app version in a "version" header.
            client.DefaultRequestHeaders.Add("version", Util.DeviceMovilInfo.getAppVersion());
        }

        /// <summary>
        /// Returns the whole response on ResponseCode 0; any other code becomes a controlled
        /// TelvirexException carrying the server message and its Messages list, the pattern most
        /// methods below repeat.
        /// </summary>
        public async Task<ResponseVO> SaveSignUpAsync(UsuarioVO miVO)
        {
            ResponseVO responseVO = await ExecutePost<ResponseVO>("api/Usuarios/CreateUsuarioTemporal", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO;
        }

        /// <summary>
        /// Only the Usuario payload is returned, so on success the caller never sees the response
        /// code or messages.
        /// </summary>
        public async Task<UsuarioVO> CheckLoginAsync(UsuarioVO usuarioVO)
        {
            UsuarioResponseVO responseVO = await ExecutePost<UsuarioResponseVO>("api/Usuarios/CheckLogin", usuarioVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO.Usuario;
        }

        public async Task<ResponseVO> RegistrarDispositivoAsync(UsuarioArnVO miVO)
        {
            ResponseVO responseVO = await ExecutePost<ResponseVO>("api/Usuarios/RegisterDevice", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO;
        }

        public async Task<List<UsuarioVO>> GetUsuarioListAsync(ListFilterVO miVO)
        {
            // This throws a plain Exception, not TelvirexException, so a handler that catches only
            // TelvirexException will not see it.
            UsuarioResponseVO responseVO = await ExecutePost<UsuarioResponseVO>("api/Usuarios/ObtenerUsuarioList", miVO);
            if (responseVO.ResponseCode != 0)
                throw new Exception(responseVO.ResponseMessage);
            return responseVO.UsuarioList;
        }

        public async Task<ResponseVO> RestorePasswordAsync(RequestVO miVO)
        {
            ResponseVO responseVO = await ExecutePost<ResponseVO>("api/Usuarios/RestoreContrasenia", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO;
        }

        public async Task<ResponseVO> ChangePasswordAsync(CambiarContraseniaMovilVO miVO)
        {
            ResponseVO responseVO = await ExecutePost<ResponseVO>("api/Usuarios/ChangeContrasenia", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO;
        }

        /// <summary>
        /// List lookups like this one throw TelvirexException with the message only, without the
        /// Messages list.
        /// </summary>
        public async Task<List<ConjuntoHabitacionalVO>> GetConjuntoHabitacionalListAsync(ListFilterVO miVO)
        {
            ConjuntoHabitacionalResponseVO responseVO = await ExecutePost<ConjuntoHabitacionalResponseVO>("api/Catalogos/ObtenerConjuntoHabitacionalList", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage);
            return responseVO.ConjuntoHabitacionalList;
        }

        
        public async Task<ResponseVO> SaveSolicitudConjuntoAsync(SolicitudConjuntoVO miVO)
        {
            ResponseVO responseVO = await ExecutePost<ResponseVO>("api/ConjuntoHabitacional/CreateSolicitudConjunto", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO;
        }

        /// <summary>
        /// Only the user name and password are copied into a fresh RequestVO, so any other field
        /// set on the UsuarioVO is not sent.
        /// </summary>
        public async Task<List<UnidadHabitacionalVO>> GetUnidadHabitacionalListAsync(UsuarioVO miVO)
        {
            UnidadHabitacionalResponseVO responseVO = await ExecutePost<UnidadHabitacionalResponseVO>("api/Catalogos/ObtenerUnidadHabitacionalPorSocioMovilList",
                new RequestVO() { Usuario = miVO.Usuario, Contrasenia = miVO.Contrasenia });
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage);
            return responseVO.UnidadHabitacionalList;
        }

        public async Task<ResponseVO> UpdateNombreUnidadAsignaAsync(UnidadAsignaVO miVO)
        {
            ResponseVO responseVO = await ExecutePost<ResponseVO>("api/UnidadAsignada/UpdateNombreUnidadAsigna", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO;
        }

        public async Task<ResponseVO> UpdateLocationUnidadAsignaAsync(UnidadAsignaVO miVO)
        {
            ResponseVO responseVO = await ExecutePost<ResponseVO>("api/UnidadAsignada/UpdateLocationUnidadAsigna", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO;
        }

        /// <summary>
        /// Sends just the credentials, as GetUnidadHabitacionalListAsync does, but on failure
        /// throws a plain Exception rather than TelvirexException.
        /// </summary>
        public async Task<List<UnidadAsignaGrupoVO>> GetUnidadAsignaGrupoListAsync(UsuarioVO miVO)
        {
            UnidadAsignaResponseVO responseVO = await ExecutePost<UnidadAsignaResponseVO>("api/UnidadAsignada/ObtenerUnidadAsignaGrupoList", 
                new RequestVO() {Usuario = miVO.Usuario, Contrasenia = miVO.Contrasenia});
            if (responseVO.ResponseCode != 0)
                throw new Exception(responseVO.ResponseMessage);
            return responseVO.UnidadAsignaGrupoList;
        }

        public async Task<ResponseVO> CreateUnidadAsignaGrupoAsync(UnidadAsignaGrupoVO miVO)
        {
            ResponseVO responseVO = await ExecutePost<ResponseVO>("api/UnidadAsignada/CreateUnidadAsignaGrupo", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO;
        }

        /// <summary>
        /// Deletion posts the same UnidadAsignaGrupoVO shape as creation, only to the remove
        /// endpoint.
        /// </summary>
        public async Task<ResponseVO> DeleteUnidadAsignaGrupoAsync(UnidadAsignaGrupoVO miVO)
        {
            ResponseVO responseVO = await ExecutePost<ResponseVO>("api/UnidadAsignada/RemoveUnidadAsignaGrupo", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO;
        }

        /// <summary>
        /// Returns IsUnidadHija as a nullable bool, so null passes through when the response leaves
        /// it unset; failures throw a plain Exception.
        /// </summary>
        public async Task<bool?> GetUnidadAsignaGrupoTipoAsync(UnidadAsignaGrupoVO miVO)
        {
            UnidadAsignaResponseVO responseVO = await ExecutePost<UnidadAsignaResponseVO>("api/UnidadAsignada/ObtenerUnidadAsignaGrupoTipo", miVO);
            if (responseVO.ResponseCode != 0)
                throw new Exception(responseVO.ResponseMessage);
            return responseVO.IsUnidadHija;
        }

        public async Task<List<ContactoVO>> GetContactoListAsync(ListFilterVO miVO)
        {
            ContactoResponseVO responseVO = await ExecutePost<ContactoResponseVO>("api/Contacto/ObtenerContactoList", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage);
            return responseVO.ContactoList;
        }

        public async Task<ResponseVO> CreateContactoAsync(ContactoVO miVO)
        {
            ResponseVO responseVO = await ExecutePost<ResponseVO>("api/Contacto/CreateContacto", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO;
        }

        public async Task<ResponseVO> UpdateContactoAsync(ContactoVO miVO)
        {
            ResponseVO responseVO = await ExecutePost<ResponseVO>("api/Contacto/UpdateContacto", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO;
        }

        /// <summary>
        /// Takes only an id wrapper, EntityVO&lt;int&gt;, rather than a full ContactoVO.
        /// </summary>
        public async Task<ResponseVO> DeleteContactoAsync(EntityVO<int> miVO)
        {
            ResponseVO responseVO = await ExecutePost<ResponseVO>("api/Contacto/EliminarContacto", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO;
        }

        public async Task<ResponseVO> SaveContactoAsync(ContactoRequestVO miVO)
        {
            ResponseVO responseVO = await ExecutePost<ResponseVO>("api/Contacto/SaveContacto", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO;
        }

        public async Task<ResponseVO> CreateInvitacionAsync(VO.Invitacion.InvitacionVO miVO)
        {
            ResponseVO responseVO = await ExecutePost<ResponseVO>("api/Invitacion/CreateInvitaciones", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO;
        }

        public async Task<List<VO.Invitacion.InvitacionVO>> GetInvitacionList(VO.Invitacion.InvitacionListFilterVO miVO)
        {
            VO.Invitacion.InvitacionResponseVO responseVO = await ExecutePost<VO.Invitacion.InvitacionResponseVO>("api/Invitacion/ObtenerInvitacionList", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage);
            // Copies the server's FechaHoraServicio back into the filter object, so callers read
            // it from their own argument after awaiting; it is written only when the response code
            // is 0.
            miVO.FechaHoraServicio = responseVO.FechaHoraServicio;
            return responseVO.InvitacionList;
        }

        /// <summary>
        /// Cancelling and rescheduling post the same InvitacionCancRecaVO type, differing only in
        /// endpoint.
        /// </summary>
        public async Task<ResponseVO> CancelInvitacionAsync(VO.Invitacion.InvitacionCancRecaVO miVO)
        {
            ResponseVO responseVO = await ExecutePost<ResponseVO>("api/Invitacion/CancelInvitacion", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO;
        }

        public async Task<ResponseVO> RecalendarizarInvitacionAsync(VO.Invitacion.InvitacionCancRecaVO miVO)
        {
            ResponseVO responseVO = await ExecutePost<ResponseVO>("api/Invitacion/RecalendarizarInvitacion", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO;
        }

        public async Task<ResponseVO> SendInvitacionAsync(VO.Invitacion.InvitacionEnvioVO miVO)
        {
            ResponseVO responseVO = await ExecutePost<ResponseVO>("api/Invitacion/SendInvitacion", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO;
        }

        /// <summary>
        /// GenericResponseVO carries the payload in Data; this call throws a plain Exception on
        /// failure, as do GetRecursoAsync, ValidateRecursoPermisoSolicitaAsync and
        /// GetRecursoHorarioListAsync.
        /// </summary>
        public async Task<List<RecursoVO>> GetRecursoListAsync(RecursoFilterVO miVO)
        {
            GenericResponseVO<List<RecursoVO>> responseVO = await ExecutePost<GenericResponseVO<List<RecursoVO>>>("api/Catalogos/ObtenerRecursoList", miVO);
            if (responseVO.ResponseCode != 0)
                throw new Exception(responseVO.ResponseMessage);
            return responseVO.Data;
        }

        public async Task<RecursoVO> GetRecursoAsync(EntityVO<int> miVO)
        {
            GenericResponseVO<RecursoVO> responseVO = await ExecutePost<GenericResponseVO<RecursoVO>>("api/Catalogos/ObtenerRecurso", miVO);
            if (responseVO.ResponseCode != 0)
                throw new Exception(responseVO.ResponseMessage);
            return responseVO.Data;
        }

        /// <summary>
        /// Makes two posts in sequence: the record first, then, only when ArchivoImagen has a
        /// value, its file as a string stored in ArchivoImagenB64. The file request reuses the
        /// caller's Socio and widens the id to long. A failure in either call propagates, and a
        /// record without an image comes back with ArchivoImagenB64 untouched.
        /// </summary>
        public async Task<RecursoVO> GetRecursoConImagenAsync(EntityVO<int> miVO)
        {
            RecursoVO responseVO = await GetRecursoAsync(miVO);
            if (responseVO.ArchivoImagen != null)
                responseVO.ArchivoImagenB64 = await GetRecursoArchivoAsync(new EntityVO<long>() { Id = (long)responseVO.ArchivoImagen, Socio = miVO.Socio });

            return responseVO;
        }
    
        /// <summary>
        /// Returns the Data string; failures throw TelvirexException with Messages, unlike
        /// GetRecursoAsync.
        /// </summary>
        public async Task<string> GetRecursoArchivoAsync(EntityVO<long> miVO)
        {
            GenericResponseVO<string> responseVO = await ExecutePost<GenericResponseVO<string>>("api/Catalogos/ObtenerRecursoArchivoBase64", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO.Data;
        }
        /// <summary>
        /// Success is signalled only by not throwing: the bool in Data is never read, so a response
        /// code of 0 passes whatever Data holds.
        /// </summary>
        public async Task ValidateRecursoPermisoSolicitaAsync(EntityVO<int> miVO)
        {
            GenericResponseVO<bool> responseVO = await ExecutePost<GenericResponseVO<bool>>("api/Catalogos/ValidateRecursoPermisoSolicita", miVO);
            if (responseVO.ResponseCode != 0)
                throw new Exception(responseVO.ResponseMessage);
        }


        public async Task<List<RecursoHorarioVO>> GetRecursoHorarioListAsync(RecursoHorarioRequestVO miVO)
        {
            GenericResponseVO<List<RecursoHorarioVO>> responseVO = await ExecutePost<GenericResponseVO<List<RecursoHorarioVO>>>("api/Catalogos/ObtenerRecursoHorarioList", miVO);
            if (responseVO.ResponseCode != 0)
                throw new Exception(responseVO.ResponseMessage);
            return responseVO.Data;
        }

        public async Task<ResponseVO> CreateSolicitudRecursoAsync(VO.SolicitudRecurso.SolicitudRecursoCreateVO miVO)
        {
            ResponseVO responseVO = await ExecutePost<ResponseVO>("api/SolicitudRecurso/CreateSolicitudRecurso", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO;
        }

        /// <summary>
        /// Unlike the other GenericResponseVO list calls, failure here becomes a TelvirexException
        /// with Messages.
        /// </summary>
        public async Task<List<VO.SolicitudRecurso.SolicitudRecursoVO>> GetSolicitudRecursoListAsync(VO.SolicitudRecurso.SolicitudRecursoFilterVO miVO)
        {
            GenericResponseVO<List<VO.SolicitudRecurso.SolicitudRecursoVO>> responseVO = await ExecutePost<GenericResponseVO<List<VO.SolicitudRecurso.SolicitudRecursoVO>>>("api/SolicitudRecurso/ObtenerSolicitudRecursoList", miVO);
            if (responseVO.ResponseCode != 0)
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, responseVO.ResponseMessage, responseVO.Messages);
            return responseVO.Data;
        }

        /// <summary>
        /// Convenience overload that delegates with a null request.
        /// </summary>
        private async Task<T> ExecutePost<T>(string url)
        {
            return await ExecutePost<T>(url, null);
        }
        private async Task<T> ExecutePost<T>(string url, RequestVO request)
        {
            // The base URL is looked up through a new ConfiguracionFacade on each post.
            ConfiguracionVO configuracionVO = new ConfiguracionFacade().GetConfiguracionPorCodigo(IConfiguracion.URL_REST);
            // Adds a slash when the base lacks one: a base ending in "svc" becomes "svc/", and
            // "api/Contacto/CreateContacto" is then appended after it. The configured value must
            // be non-empty, since its last character is read.
            configuracionVO.Valor += configuracionVO.Valor[configuracionVO.Valor.Length - 1] != '/' ? "/" : "";
            Uri uri = new Uri(configuracionVO.Valor + url);
            if (sesion != null)
            {
                // Session credentials replace any the caller set, so with a session the request
                // object's own Usuario and Contrasenia are ignored.
                request.Usuario = sesion.Usuario.Usuario;
                request.Contrasenia = sesion.Usuario.Contrasenia;
            }

            // A null request is sent as an empty body, still labelled application/json.
            var json = request != null ? JsonConvert.SerializeObject(request) : ""; 
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            // Stays empty only on paths that end in a throw, since both catch blocks rethrow, so
            // deserialization only ever sees a body that was read.
            string data = "";
            try
            {
                var response = await client.PostAsync(uri, content);
                data = await response.Content.ReadAsStringAsync();
                // Throws on any status outside 200–299, so only successful bodies reach
                // deserialization.
                ValidateRestResponse(response, data, uri.AbsoluteUri, json);
            }
            catch (System.Net.WebException wex)
            {
                // A failed connection gets its own message; any other WebException status gets the
                // general connection message.
                if (wex.Status == System.Net.WebExceptionStatus.ConnectFailure)
                    throw new TelvirexException("No fue posible conectarse al servidor.");
                throw new TelvirexException("Hubo un error al realizar la conexión.");
            }
            catch (System.Net.Http.HttpRequestException wex)
            {
                // Walks to the innermost exception so the logged text is the root cause rather
                // than the HttpClient wrapper; the user only sees the generic controlled message.
                Exception e = wex;
                while (e.InnerException != null)
                { e = e.InnerException; }
                e.Message.WriteLineERROR();
                throw new TelvirexException(TelvirexExceptionResult.ErrorControlado, "No se pudo establecer una conexión con el servidor.");
            }
            // Deserializes the body into the caller's response type, whose ResponseCode the caller
            // then checks.
            return JsonConvert.DeserializeObject<T>(data);
        }

        /// <summary>
        /// Logs the status line, body and URL through WriteLineERROR before throwing, and returns
        /// without effect for success codes. Example: a 404 logs "Ocurrio el error: 404" followed
        /// by the server's reason phrase, then throws the generic unavailable-server message.
        /// </summary>
        private void ValidateRestResponse(HttpResponseMessage response, string data, string url, string json)
        {
            if (!response.IsSuccessStatusCode)
            {
                string error = String.Format(@"Ocurrio el error: {0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                error.WriteLineERROR();
                data.WriteLineERROR();
                url.WriteLineERROR();

                
                // 406 (NotAcceptable) is the one status whose raw body becomes the exception
                // message; 400, 500 and every other failure end at the generic message below.
                if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError || response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    if (response.Content.Headers.ContentType != null && response.Content.Headers.ContentType.MediaType == "application/json")
                    {

                    }
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                    throw new TelvirexException(data);

                throw new TelvirexException("No fue posible obtener una respuesta del servidor. Posiblemente no tenga acceso a Internet o el servidor no esté disponible.");
            }
        }
    }
}
