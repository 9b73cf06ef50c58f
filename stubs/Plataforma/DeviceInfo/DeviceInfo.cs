// Stand-in for Plugin.DeviceInfo (not served here): this machine's id and name, and the app's version.
using System;
using System.IO;
using System.Reflection;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static InformacionDispositivo Current { get; } = new InformacionDispositivo();
    }

    public class InformacionDispositivo
    {
        public string Id
        {
            get
            {
                var id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
                return id != "" ? id : Environment.MachineName;
            }
        }

        public string DeviceName => Environment.MachineName;

        /// <summary>
        /// Null without an informational version attribute; needs Application.Current set.
        /// </summary>
        public string AppVersion => Xamarin.Forms.Application.Current.GetType().Assembly
            .GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
    }
}
