// Stand-in for the app's back end (it can't be had here): every call is POST /api/<Controller>/<Action> with a
// JSON body in the app's own VO shapes, answered from the state in State.cs. It listens on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Invite.VO.Base;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Invite.Server
{
    /// <summary>A refusal: code -1 with the message and, for field errors, the fields.</summary>
    public class ApiError : Exception
    {
        public ApiError(string message, params (string field, string message)[] fields) : base(message)
        {
            Fields = fields;
        }

        public (string field, string message)[] Fields { get; }
    }

    public partial class InviteServer
    {
        private static readonly JsonSerializerSettings Json = new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Unspecified };

        public WebApplication App { get; }
        public State State { get; }
        public string BaseUrl { get; private set; }

        private InviteServer(WebApplication app, State state)
        {
            App = app;
            State = state;
        }

        /// <summary>Starts a server on 127.0.0.1 (port 0: a free one) with a fresh state from the seed.</summary>
        public static InviteServer Start(int port = 0)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            WebApplication app = builder.Build();
            State state = State.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            app.MapPost("/", () => Results.Text("OK"));
            var server = new InviteServer(app, state);
            server.MapUsuarios();
            server.MapUnidades();
            server.MapContactos();
            server.MapRecursos();
            server.MapInvitaciones();
            app.Start();
            server.BaseUrl = app.Urls.First().TrimEnd('/') + "/";
            return server;
        }

        /// <summary>Maps one call: the body is read as TRequest and the reply written as JSON, errors as code -1.</summary>
        private void Post<TRequest>(string path, Func<TRequest, object> handler)
        {
            App.MapPost("/api/" + path, async (HttpContext context) =>
            {
                string body = await new StreamReader(context.Request.Body).ReadToEndAsync();
                object reply;
                lock (State)
                {
                    try
                    {
                        reply = handler(JsonConvert.DeserializeObject<TRequest>(body, Json));
                    }
                    catch (ApiError e)
                    {
                        reply = new ResponseVO
                        {
                            ResponseCode = -1,
                            ResponseMessage = e.Message,
                            Messages = e.Fields.Length == 0 ? null : e.Fields.Select(f => new ResponseMessageVO { Field = f.field, Message = f.message }).ToArray(),
                        };
                    }
                }
                if (reply is ResponseVO response)
                    response.FechaHoraServicio = DateTime.Now;
                return Results.Text(JsonConvert.SerializeObject(reply, Json), "application/json");
            });
        }

        private static T Ok<T>(T reply, string message = "La operación se realizó correctamente.") where T : ResponseVO
        {
            reply.ResponseMessage = message;
            return reply;
        }

        private static ResponseVO Ok(string message) => Ok(new ResponseVO(), message);

        /// <summary>The user whose credentials the request carries.</summary>
        private User Auth(RequestVO request) =>
            State.Users.FirstOrDefault(u => request != null && string.Equals(u.Usuario, request.Usuario, StringComparison.OrdinalIgnoreCase) && u.Contrasenia == request.Contrasenia)
            ?? throw new ApiError("Usuario o contraseña incorrectos.");

        public void Stop() => App.StopAsync().Wait();
    }
}
