/*
 * Contract for reading contacts: All loads them asynchronously, Find returns one synchronously.
 */
using Invite.VO.Contacto;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Invite.Interfaces
{
    public interface IContactService
    {
        Task<IEnumerable<ContactoVO>> All();
        ContactoVO Find(string searchString);
    }
}
