// Stand-in for Plugin.Connectivity (not served here): connected when any network interface is up (loopback counts).
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static Conectividad Current { get; } = new Conectividad();
    }

    public class Conectividad
    {
        public bool IsConnected => NetworkInterface.GetAllNetworkInterfaces()
            .Any(i => i.OperationalStatus == OperationalStatus.Up);
    }
}
