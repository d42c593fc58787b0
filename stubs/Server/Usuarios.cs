// Stand-in back end: the Usuarios calls.
using System;
using System.Linq;
using Invite.VO.Base;
using Invite.VO.Usuario;

namespace Invite.Server
{
    public partial class InviteServer
    {
        private void MapUsuarios()
        {
            Post<UsuarioVO>("Usuarios/CreateUsuarioTemporal", vo =>
            {
                if (vo.Contrasenia != vo.ContraseniaConfirmar)
                    throw new ApiError("Favor de revisar los datos.", ("ContraseniaConfirmar", "Las contraseñas no coinciden."));
                if (State.Users.Any(u => string.Equals(u.Usuario, vo.Usuario, StringComparison.OrdinalIgnoreCase)))
                    throw new ApiError("Favor de revisar los datos.", ("Usuario", "El correo ya está registrado."));
                int clave = State.Next(State.Users, u => u.Clave);
                State.Users.Add(new User { Clave = clave, Usuario = vo.Usuario, Contrasenia = vo.Contrasenia, Nombre = vo.Nombre, Apellido = vo.Apellido, SocioMovil = "SM" + clave });
                return Ok("Su cuenta se creó correctamente.");
            });

            Post<UsuarioVO>("Usuarios/CheckLogin", vo =>
            {
                User user = Auth(vo);
                return Ok(new UsuarioResponseVO { Usuario = ToVO(user) });
            });

            Post<UsuarioArnVO>("Usuarios/RegisterDevice", vo =>
            {
                User user = Auth(vo);
                State.Devices.RemoveAll(d => d.RegistrationId == vo.RegistrationId);
                State.Devices.Add(new DeviceToken { Usuario = user.Clave, Plataforma = vo.Plataforma, RegistrationId = vo.RegistrationId });
                return Ok("Dispositivo registrado.");
            });

            Post<ListFilterVO>("Usuarios/ObtenerUsuarioList", vo =>
            {
                User caller = Auth(vo);
                string texto = vo.Texto ?? "";
                var list = State.Users
                    .Where(u => u.Clave != caller.Clave && u.Clave > (vo.Clave ?? 0)
                        && (u.FullName.Contains(texto, StringComparison.OrdinalIgnoreCase) || u.Usuario.Contains(texto, StringComparison.OrdinalIgnoreCase)))
                    .OrderBy(u => u.Clave).Take(vo.Total ?? 20)
                    .Select(u => new UsuarioVO { Clave = u.Clave, Nombre = u.Nombre, Apellido = u.Apellido }).ToList();
                return Ok(new UsuarioResponseVO { UsuarioList = list });
            });

            Post<RequestVO>("Usuarios/RestoreContrasenia", vo =>
            {
                User user = State.Users.FirstOrDefault(u => string.Equals(u.Usuario, vo.Usuario, StringComparison.OrdinalIgnoreCase))
                    ?? throw new ApiError("Favor de revisar los datos.", ("Usuario", "El correo no está registrado."));
                user.Contrasenia = Guid.NewGuid().ToString("N").Substring(0, 8);
                State.Write($"correo a {user.Usuario}: su contraseña temporal es {user.Contrasenia}");
                return Ok("Se envió una contraseña temporal a su correo.");
            });

            Post<CambiarContraseniaMovilVO>("Usuarios/ChangeContrasenia", vo =>
            {
                User user = Auth(vo);
                if (vo.ContraseniaAnterior != user.Contrasenia)
                    throw new ApiError("Favor de revisar los datos.", ("ContraseniaAnterior", "La contraseña anterior no es correcta."));
                if (vo.NuevaContrasenia != vo.ConfirmarContrasenia)
                    throw new ApiError("Favor de revisar los datos.", ("ConfirmarContrasenia", "Las contraseñas no coinciden."));
                user.Contrasenia = vo.NuevaContrasenia;
                return Ok("La contraseña se cambió correctamente.");
            });
        }

        private static UsuarioVO ToVO(User user) => new UsuarioVO
        {
            Clave = user.Clave,
            Usuario = user.Usuario,
            Nombre = user.Nombre,
            Apellido = user.Apellido,
            SocioMovil = user.SocioMovil,
        };
    }
}
