// Stand-in for Plugin.Permissions (not served here): the phone's permission prompt.
// Every permission is granted unless a test refuses it through Refused.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    /// <summary>
    /// Only Denied and Granted exist here; the library's enum also has Disabled, Restricted and
    /// Unknown.
    /// </summary>
    public enum Permission { Calendar, Camera, Contacts, Location, Microphone, Phone, Photos, Storage, MediaLibrary }

    public enum PermissionStatus { Denied, Granted }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
    }

    public class PermissionsImplementation
    {
        /// <summary>Permissions the user refuses at the prompt.</summary>
        public HashSet<Permission> Refused { get; } = new HashSet<Permission>();

        /// <summary>
        /// Opens nothing and always returns true, unlike the library, which opens the app's
        /// settings page.
        /// </summary>
        public bool OpenAppSettings() => true;
    }

    public abstract class BasePermission
    {
        private readonly Permission permission;

        protected BasePermission(Permission permission)
        {
            this.permission = permission;
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync() => RequestPermissionAsync();

        public Task<PermissionStatus> RequestPermissionAsync() =>
            Task.FromResult(CrossPermissions.Current.Refused.Contains(permission) ? PermissionStatus.Denied : PermissionStatus.Granted);
    }

    public class CalendarPermission : BasePermission { public CalendarPermission() : base(Permission.Calendar) { } }
    public class CameraPermission : BasePermission { public CameraPermission() : base(Permission.Camera) { } }
    public class ContactsPermission : BasePermission { public ContactsPermission() : base(Permission.Contacts) { } }
    public class LocationPermission : BasePermission { public LocationPermission() : base(Permission.Location) { } }
    public class MediaLibraryPermission : BasePermission { public MediaLibraryPermission() : base(Permission.MediaLibrary) { } }
    public class MicrophonePermission : BasePermission { public MicrophonePermission() : base(Permission.Microphone) { } }
    public class PhonePermission : BasePermission { public PhonePermission() : base(Permission.Phone) { } }
    public class PhotosPermission : BasePermission { public PhotosPermission() : base(Permission.Photos) { } }
    public class StoragePermission : BasePermission { public StoragePermission() : base(Permission.Storage) { } }
}
