/*
 * Reads the device id and app version from the device-info plugin and takes one GPS fix from the
 * geolocator plugin. The fix is returned as text coordinates in a Posicion, or as null when no fix
 * comes back or an exception occurs, which is logged.
 */
using Plugin.DeviceInfo;
using Plugin.Geolocator;
using System;
using System.Threading.Tasks;

namespace Invite.Util
{
    public class DeviceMovilInfo
    {
        public static String getDeviceId()
        {
            return CrossDeviceInfo.Current.Id;
        }

        public static String getAppVersion()
        {
            return CrossDeviceInfo.Current.AppVersion;
        }

        public static async Task<Posicion> getPosicionGPS()
        {
            Posicion posicion = null;

            try
            {
                var locator = CrossGeolocator.Current;
                locator.DesiredAccuracy = 50;

                // Waits at most 10 seconds for a fix at the requested accuracy of 50.
                var position = await locator.GetPositionAsync(TimeSpan.FromMilliseconds(10000));

                if (position != null)
                {
                    posicion = new Posicion();
                    posicion.latitud = position.Latitude.ToString();
                    posicion.longitud = position.Longitude.ToString();
                }
            }
            catch (Exception ex)
            {
                posicion = null;
                ex.WriteLine();
            }

            return posicion;
        }
    }
}
