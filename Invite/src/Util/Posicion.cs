/*
 * Holds latitude and longitude as text, as filled in by getPosicionGPS.
 */
namespace Invite.Util
{
    public class Posicion
    {
        public string longitud { get; set; }

        public string latitud { get; set; }
    }
}
