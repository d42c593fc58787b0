// Stand-in back end: the Contacto calls. Contacts belong to the calling user.
using System;
using System.Linq;
using Invite.VO.Base;
using Invite.VO.Contacto;

namespace Invite.Server
{
    public partial class InviteServer
    {
        private void MapContactos()
        {
            Post<ListFilterVO>("Contacto/ObtenerContactoList", vo =>
            {
                User user = Auth(vo);
                string texto = vo.Texto ?? "";
                var list = State.Contacts
                    .Where(c => c.Usuario == user.Clave && new[] { c.Nombre, c.Correo, c.Telefono }.Any(f => f != null && f.Contains(texto, StringComparison.OrdinalIgnoreCase)))
                    .OrderBy(c => c.Nombre, StringComparer.OrdinalIgnoreCase).Skip(vo.Posicion ?? 0).Take(vo.Total ?? 50)
                    .Select(ToVO).ToList();
                return Ok(new ContactoResponseVO { ContactoList = list });
            });

            Post<ContactoVO>("Contacto/CreateContacto", vo =>
            {
                User user = Auth(vo);
                CheckContacto(vo);
                State.Contacts.Add(new Contact { Clave = State.Next(State.Contacts, c => c.Clave), Usuario = user.Clave, Nombre = vo.Nombre, Correo = vo.Correo, Telefono = vo.Telefono });
                return Ok("El contacto se guardó correctamente.");
            });

            Post<ContactoVO>("Contacto/UpdateContacto", vo =>
            {
                Contact contact = OwnContact(vo, vo.Clave);
                CheckContacto(vo);
                (contact.Nombre, contact.Correo, contact.Telefono) = (vo.Nombre, vo.Correo, vo.Telefono);
                return Ok("El contacto se actualizó correctamente.");
            });

            Post<EntityVO<int>>("Contacto/EliminarContacto", vo =>
            {
                State.Contacts.Remove(OwnContact(vo, vo.Id));
                return Ok("El contacto se eliminó correctamente.");
            });

            Post<ContactoRequestVO>("Contacto/SaveContacto", vo =>
            {
                User user = Auth(vo);
                int added = 0;
                foreach (ContactoVO c in vo.ContactoList ?? new System.Collections.Generic.List<ContactoVO>())
                {
                    if (State.Contacts.Any(o => o.Usuario == user.Clave && o.Nombre == c.Nombre && o.Correo == c.Correo && o.Telefono == c.Telefono))
                        continue;
                    State.Contacts.Add(new Contact { Clave = State.Next(State.Contacts, o => o.Clave), Usuario = user.Clave, Nombre = c.Nombre, Correo = c.Correo, Telefono = c.Telefono });
                    added++;
                }
                return Ok($"Se agregaron {added} contactos.");
            });
        }

        private static ContactoVO ToVO(Contact c) => new ContactoVO { Clave = c.Clave, Nombre = c.Nombre, Correo = c.Correo, Telefono = c.Telefono };

        private static void CheckContacto(ContactoVO vo)
        {
            if (string.IsNullOrWhiteSpace(vo.Nombre))
                throw new ApiError("Favor de revisar los datos.", ("Nombre", "El campo Nombre es obligatorio."));
            if (string.IsNullOrWhiteSpace(vo.Correo) && string.IsNullOrWhiteSpace(vo.Telefono))
                throw new ApiError("Favor de revisar los datos.", ("Correo", "El campo Correo o Teléfono es obligatorio."));
        }

        /// <summary>The caller's own contact with this id.</summary>
        private Contact OwnContact(RequestVO request, int clave)
        {
            User user = Auth(request);
            return State.Contacts.FirstOrDefault(c => c.Clave == clave && c.Usuario == user.Clave)
                ?? throw new ApiError("El contacto no existe.");
        }
    }
}
