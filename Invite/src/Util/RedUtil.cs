/*
 * Reports whether the device has a network connection and whether a services URL responds usably.
 * RedHabilitada asks the connectivity plugin and reports false if the plugin throws.
 * CheckAccesoServicios posts an empty JSON body with a 10-second timeout and judges success only
 * by the response text, not by the HTTP status code.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Threading.Tasks;
using System.Text;
using Xamarin.Forms;

namespace Invite.Util
{
    public class RedUtil
    {
        public static bool RedHabilitada()
        {
            try
            {
                return Plugin.Connectivity.CrossConnectivity.Current.IsConnected;
            }
            catch (Exception ex)
            {
                ex.WriteLine();
                return false;
            }
        }

        public static async Task<bool> CheckAccesoServicios(string urlServicios, bool isLogException = true)
        {
            try
            {
                HttpClient client = null;
                // On Android the handler accepts the server certificate only when there are no SSL
                // policy errors.
                if (Device.RuntimePlatform == Device.Android)
                {
                    client = new HttpClient(new HttpClientHandler
                    {
                        ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                        {
                            return errors == SslPolicyErrors.None;
                        }
                    });
                }
                else
                {
                    client = new HttpClient();
                }
                client.Timeout = TimeSpan.FromSeconds(10);
                var content = new StringContent("", Encoding.UTF8, "application/json");
                var response = await client.PostAsync(urlServicios, content);
                var res = await response.Content.ReadAsStringAsync();
                // These checks ignore case and match substrings. A body of "Error interno" counts
                // as unreachable, and so does any body containing "404", even inside a longer
                // number such as "14045".
                var is404 = (res != null && res.ToUpper().Contains("404"));
                var hayError = (res != null && res.ToUpper().Contains("ERROR"));
                if ((res == null) || is404 || hayError)
                {
                    return false;
                }
            }
            catch (WebException exw)
            {
                if (isLogException)
                {
                    exw.WriteLine();
                }
                return false;
            }
            catch (Exception ex)
            {
                // Timeouts and other failures land here and also return false; they are logged
                // only when isLogException is true.
                if (isLogException)
                {
                    ex.WriteLine();
                }
                return false;
            }

            return true;
        }
    }
}
