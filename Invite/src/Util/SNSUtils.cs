/*
 * Static push-registration state shared across the app.
 */
using System;

namespace Invite.Util
{
    public class SNSUtils
    {
        // Tipo de plataforma: 1.Android, 2.IOS, 3.WindowsPhone
        public enum Platform { Android = 1, IOS, WindowsPhone };
        /// <summary>
        /// The enum members start at 1, so the unassigned value 0 names no platform.
        /// </summary>
        public static Platform PlatformDevice;

        public static string RegistrationId;
        public static DateTime? InitDate;
        public static DateTime? TokenDate;
    }
}
