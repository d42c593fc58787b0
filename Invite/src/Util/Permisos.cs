/*
 * Each public method checks one device permission through TienePermiso. TienePermiso reads the
 * current status, asks the user when the permission is not granted, and, if it is still denied,
 * shows an alert offering to open the app's settings. The result is true only when the permission
 * ends up granted. Choosing settings still yields false because the method does not wait for the
 * user to come back, so the caller has to try again. Any exception is rethrown wrapped in a
 * TelvirexException, and CreateDialog supplies the Spanish name shown in the alert.
 */
using System;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace Invite.Util
{
    public class Permisos
    {
        public static async Task<Boolean> TienePermisoAlmacenamiento()
        {
            return await TienePermiso(new StoragePermission(), Permission.Storage);
        }

        public static async Task<Boolean> TienePermisoCalendario()
        {
            return await TienePermiso(new CalendarPermission(), Permission.Calendar);
        }

        public static async Task<Boolean> TienePermisoCamara()
        {
            return await TienePermiso(new CameraPermission(), Permission.Camera);
        }

        public static async Task<Boolean> TienePermisoContactos()
        {
            return await TienePermiso(new ContactsPermission(), Permission.Contacts);
        }

        public static async Task<Boolean> TienePermisoFotos()
        {
            return await TienePermiso(new PhotosPermission(), Permission.Photos);
        }

        public static async Task<Boolean> TienePermisoLibreria()
        {
            return await TienePermiso(new MediaLibraryPermission(), Permission.MediaLibrary);
        }

        public static async Task<Boolean> TienePermisoMicrofono()
        {
            return await TienePermiso(new MicrophonePermission(), Permission.Microphone);
        }

        public static async Task<Boolean> TienePermisoTelefono()
        {
            return await TienePermiso(new PhonePermission(), Permission.Phone);
        }

        public static async Task<Boolean> TienePermisoUbicacion()
        {
            return await TienePermiso(new LocationPermission(), Permission.Location);
        }

        /// <summary>
        /// basePermiso does the check and the request; permiso only chooses the wording of the
        /// alert.
        /// </summary>
        private static async Task<Boolean> TienePermiso(BasePermission basePermiso, Permission permiso)
        {
            try
            {
                var status = await basePermiso.CheckPermissionStatusAsync();

                // A permission that is already granted returns true without prompting the user.
                if (status != PermissionStatus.Granted)
                {
                    status = await basePermiso.RequestPermissionAsync();

                    if (status != PermissionStatus.Granted)
                    {
                        // The alert's task yields true when the user picks "Configuración" and
                        // false when the user picks "Ignorar".
                        if (await CreateDialog(permiso))
                        {
                            // Opens the app's settings and falls through to the final comparison,
                            // which is false here because status is still not granted.
                            CrossPermissions.Current.OpenAppSettings();
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                return status == PermissionStatus.Granted;
            }
            catch (Exception ex)
            {
                // The original exception is passed to the wrapper, so callers see a
                // TelvirexException instead of the plugin's own exception.
                throw new TelvirexException(ex);
            }
        }

        private static Task<bool> CreateDialog(Permission permission)
        {
            string datoPermiso;
            switch (permission)
            {
                case Permission.Calendar:
                    {
                        datoPermiso = "Calendario";    
                        break;
                    }
                case Permission.Camera:
                    {
                        datoPermiso = "Cámara";    
                        break;
                    }
                case Permission.Contacts:
                    {
                        datoPermiso = "Contactos";    
                        break;
                    }
                case Permission.Location:
                    {
                        datoPermiso = "Ubicación";    
                        break;
                    }
                case Permission.MediaLibrary:
                    {
                        datoPermiso = "Libreria";    
                        break;
                    }
                case Permission.Microphone:
                    {
                        datoPermiso = "Micrófono";    
                        break;
                    }
                case Permission.Phone:
                    {
                        datoPermiso = "Teléfono";    
                        break;
                    }
                case Permission.Photos:
                    {
                        datoPermiso = "Fotos";    
                        break;
                    }
                case Permission.Storage:
                    {
                        datoPermiso = "Almacenamiento";    
                        break;
                    }
                // Permissions without a case, such as sensors or SMS, leave the name empty, so the
                // alert shows no permission name.
                default:
                    {
                        datoPermiso = string.Empty;
                        break;
                    }
            }

            // The alert has the title "Permisos", the accept button "Configuración" and the cancel
            // button "Ignorar".
            return App.Current?.MainPage?.DisplayAlert("Permisos", "Es necesario dar permiso a " + datoPermiso + " para continuar e intente hacer la operación nuevamente.", "Configuración", "Ignorar");
        }
    }
}
