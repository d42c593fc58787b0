/*
 * One configuration entry: an optional key, a code with its value, and a REST URL.
 */
namespace Invite.VO.Configuracion
{
    public class ConfiguracionVO
    {
        public int? Clave { get; set; }
        public string Codigo { get; set; }
        public string Valor { get; set; }
        public string UrlRest { get; set; }
    }
}
