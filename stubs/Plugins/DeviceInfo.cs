// Stand-in for Xam.Plugin.DeviceInfo (not served here): the device id and the app's version.
using System;
using System.Reflection;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static DeviceInfoImplementation Current { get; } = new DeviceInfoImplementation();
    }

    public class DeviceInfoImplementation
    {
        /// <summary>The machine stands for the phone: its name is the device id.</summary>
        public string Id => Environment.MachineName;

        /// <summary>The version of the Invite assembly, as the phone reports the package's.</summary>
        public string AppVersion => Assembly.Load(new AssemblyName("Invite")).GetName().Version.ToString(3);
    }
}
