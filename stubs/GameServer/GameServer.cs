// Stand-in for the game's server (the address in Consts.Network): a local HTTP server on 127.0.0.1
// and a free port that answers POST /v1/auth, /v1/config, /v1/save and /v1/load as NetworkService
// calls them. A request must carry the signature of its body; every answer is {"data": ...},
// signed in the x-signature header with the request's session id. Auth trades the social token for
// an access token; saves are kept in memory per access token; the world config it holds is sent,
// AES-encrypted and base64-encoded, to a client whose config version is older.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameServer
{
    public sealed class LocalGameServer : IDisposable
    {
        public const string ApiVersion = "v1";
        private const string ServerKey = "YOUR_SERVER_KEY";
        private const string ConfigKey = "CONFIG_ENCRYPTION_KEY_PLACEHOLDER";

        private readonly HttpListener _listener = new HttpListener();
        private readonly object _lock = new object();
        private readonly Dictionary<string, string> _accessTokens = new Dictionary<string, string>();
        private readonly Dictionary<string, UserSaves> _saves = new Dictionary<string, UserSaves>();
        private int _configVersion;
        private string _config;

        /// <summary>Starts listening on 127.0.0.1 and a free port.</summary>
        public LocalGameServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
            _listener.Start();
            Task.Run(Serve);
        }

        public int Port { get; }

        /// <summary>The key the answers are signed with; another key makes the game refuse them.</summary>
        public string AnswerKey { get; set; } = ServerKey;

        /// <summary>App versions answered as disabled.</summary>
        public HashSet<string> DisabledVersions { get; } = new HashSet<string>();

        /// <summary>Holds a world config (JSON) under its version.</summary>
        public void SetConfig(int version, string json)
        {
            lock (_lock)
            {
                _configVersion = version;
                _config = Convert.ToBase64String(Encrypt(json));
            }
        }

        public void Dispose() => _listener.Close();

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Debug.LogException(e); context.Response.Abort(); }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            var query = request.QueryString;
            var path = request.Url.AbsolutePath.Trim('/').Split('/');
            int status;
            object data = null;
            if (request.HttpMethod != "POST" || path.Length != 2 || path[0] != ApiVersion)
                status = 404;
            else if (query["signature"] != Sign(query["session_id"], body, ServerKey))
                status = 403;
            else
                lock (_lock)
                    status = Handle(path[1], JObject.Parse(body), query["access_token"], out data);
            Debug.Log($"Game server: {path[path.Length - 1]} -> {status}");

            var answer = JsonConvert.SerializeObject(new { data });
            var bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.Headers["x-signature"] = Sign(query["session_id"], answer, AnswerKey);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private int Handle(string method, JObject request, string accessToken, out object data)
        {
            data = null;
            if (method == "auth")
            {
                var input = (string)request["input_token"];
                if (string.IsNullOrEmpty(input))
                    return 401;
                if (!_accessTokens.TryGetValue(input, out var token))
                    _accessTokens[input] = token = Guid.NewGuid().ToString("N");
                data = new { access_token = token };
                return 200;
            }
            if (method == "config")
            {
                var clientVersion = (string)request["client_version"];
                var newer = _configVersion > (int)request["config_version"];
                data = new { client_version = clientVersion, config_version = _configVersion, config = newer ? _config : null, enabled = !DisabledVersions.Contains(clientVersion) };
                return 200;
            }
            if (method != "save" && method != "load")
                return 404;
            if (accessToken == null || !_accessTokens.ContainsValue(accessToken))
                return 401;

            var cityName = (string)request["city_name"];
            _saves.TryGetValue(accessToken, out var saves);
            if (method == "save")
            {
                if (saves == null)
                    _saves[accessToken] = saves = new UserSaves();
                saves.Counter1 = (uint)request["counter_1"];
                saves.Counter2 = (uint)request["counter_2"];
                saves.Common = (string)request["common"];
                saves.Cities[cityName] = (string)request["city"];
                data = true;
            }
            else if (saves != null)
            {
                saves.Cities.TryGetValue(cityName, out var city);
                data = new { counter_1 = saves.Counter1, counter_2 = saves.Counter2, common = saves.Common, city_name = cityName, city };
            }
            return 200;
        }

        private static string Sign(string sessionId, string body, string key)
        {
            using (var md5 = MD5.Create())
                return Convert.ToHexStringLower(md5.ComputeHash(Encoding.UTF8.GetBytes($"{sessionId}_{key}_{body}")));
        }

        /// <summary>AES-256-CBC, PKCS7, key the SHA-256 of the config key, a random IV before the cipher text.</summary>
        private static byte[] Encrypt(string json)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(ConfigKey));
                aes.GenerateIV();
                var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(json), aes.IV, PaddingMode.PKCS7);
                var result = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(result, 0);
                cipher.CopyTo(result, aes.IV.Length);
                return result;
            }
        }

        private sealed class UserSaves
        {
            public uint Counter1, Counter2;
            public string Common;
            public readonly Dictionary<string, string> Cities = new Dictionary<string, string>();
        }
    }
}
