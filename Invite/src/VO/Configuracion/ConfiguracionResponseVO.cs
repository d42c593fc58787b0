/*
 * Response envelope that carries an SNSConfigVO in ConfiguracionSNS.
 */
using Invite.VO.Base;

namespace Invite.VO.Configuracion
{
    public class ConfiguracionResponseVO : ResponseVO
    {
        public SNSConfigVO ConfiguracionSNS { get; set; }
    }
}
