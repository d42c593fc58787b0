/*
 * Resolves an IContactService through the Xamarin.Forms DependencyService when constructed and
 * hands contact loading to it.
 */
using System.Collections.Generic;
using Invite.VO.Contacto;
using System.Threading.Tasks;
using System.Linq;

using Xamarin.Forms;
using Invite.Interfaces;
using Invite.Util;

namespace Invite.ViewModel
{
    public class ContactViewModel
    {
        #region Constructors
        public ContactViewModel()
        {
            // Resolved once here and reused for every GetContacts call.
            _contactService = DependencyService.Get<IContactService>();
        }
        #endregion

        #region Fields
        private readonly IContactService _contactService;
        #endregion

        #region Methods
        /// <summary>
        /// Returns the service's task without awaiting it, so the caller awaits it and sees any
        /// exception it carries.
        /// </summary>
        public Task<IEnumerable<ContactoVO>> GetContacts()
        {
            return _contactService.All();
        }
        #endregion
    }
}
