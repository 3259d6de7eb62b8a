public static partial class Consts
{
    public static class Network
    {
        /// <summary>
        /// A ushort limits the port to the range 0 to 65535.
        /// </summary>
        public const ushort ServerPort = 3000;
        public const string ServerIp = "203.0.113.10";
        public const string ServerAPIVersion = "v1";
        public const string ServerSecretKey = "SERVER_SECRET_KEY_PLACEHOLDER";
        public const int ServerRequestTries = 3;
        /// <summary>
        /// An int, unlike the float PingTimeout below.
        /// </summary>
        public const int ServerRequestTimeout = 30;
        public const string PingIp = "8.8.8.8"; // Google's DNS
        public const float PingTimeout = 5f;
    }
}
