/*
 * Holds a REST base URL, the same text ConfiguracionBS uses as its default.
 */
namespace Invite.Interfaces
{
    public class IRestService
    {
        public const string RestUrl = "https://server.example/admin/rest/";

        public IRestService()
        {
        }
    }
}
