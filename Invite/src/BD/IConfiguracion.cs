/*
 * Holds the code under which ConfiguracionBS stores and looks up the REST URL setting.
 */
using System;

namespace Invite.BD
{
    public class IConfiguracion
    {
        public static String URL_REST = "001";

        public IConfiguracion()
        {
        }
    }
}
