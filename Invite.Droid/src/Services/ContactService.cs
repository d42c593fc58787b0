/*
 * Reads the device address book into simple contact records after asking for permission; a refusal
 * yields an empty list.
 */
using Invite.Interfaces;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Contacts;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Invite.Droid.Services.ContactService))]
namespace Invite.Droid.Services
{
    public class ContactService : IContactService
    {
        /// <summary>
        /// Static, so the last sorted list is shared by every instance of the service.
        /// </summary>
        private static IEnumerable<VO.Contacto.ContactoVO> _contacts;
        private readonly AddressBook _book;

        public ContactService()
        {
            _book = new AddressBook(Forms.Context);
        }

        public async Task<IEnumerable<VO.Contacto.ContactoVO>> All()
        {
            var contacts = new List<VO.Contacto.ContactoVO>();

            // On refusal the empty list is returned, and the static list keeps any earlier result.
            if (!await _book.RequestPermission())
            {
                System.Console.WriteLine("Permiso denegado.");
                return contacts;
            }
            //Obtene la lista de contactos
            foreach (var contact in _book.ToList())
            {
                var email = contact.Emails.FirstOrDefault();
                // Takes the first mobile number and falls back to the first number typed Other; no
                // other phone type is used, so a contact with only a home number gets a null
                // phone.
                var phone = contact.Phones.Where(m => m.Type == PhoneType.Mobile).FirstOrDefault();
                if (phone == null)
                {
                    phone = contact.Phones.Where(m => m.Type == PhoneType.Other).FirstOrDefault();
                }

                // The name is the first name, plus a space and the last name when there is one:
                // "Ana" and "Ruiz" give "Ana Ruiz", while "Ana" with no last name gives "Ana".
                contacts.Add(new VO.Contacto.ContactoVO()
                {
                    Nombre = contact.FirstName + (!string.IsNullOrEmpty(contact.LastName) ? " " + contact.LastName : ""),
                    Correo = email?.Address,
                    Telefono = phone?.Number
                });
            }



            _contacts = contacts.OrderBy(c => c.Nombre).ToList();
            return _contacts;
        }

        public VO.Contacto.ContactoVO Find(string searchString)
        {
            return null;
        }
    }
}
