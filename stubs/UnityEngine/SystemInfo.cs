// Stand-in for UnityEngine.SystemInfo: the device's identity, here a fixed made-up identifier.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "stand-in-device-0001";
    }
}
