public static partial class Consts
{
    public static class Network
    {
        /// <summary>
        /// A ushort limits the port to the range 0 to 65535. The settings GAME_SERVER_PORT and
        /// GAME_SERVER_IP point the game at another server; without them these addresses stand.
        /// </summary>
        public static ushort ServerPort => ushort.TryParse(System.Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out var port) ? port : (ushort)3000;
        public static string ServerIp => System.Environment.GetEnvironmentVariable("GAME_SERVER_IP") ?? "203.0.113.10";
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
