using Newtonsoft.Json;

namespace Data.Network
{
    /// <summary>
    /// Обёрка для результатов запросов с сервера
    /// </summary>
    /// <typeparam name="T">Тип данных</typeparam>
    public class ServerDataResult<T>
    {
        /// <summary>
        /// Every server payload sits under a "data" key; T is the shape inside it.
        /// </summary>
        [JsonProperty("data")]
        public T Data { get; set; }
    }

    /// <summary>
    /// Данные авторизации по токену Facebook
    /// </summary>
    public class AuthResult
    {
        /// <summary>
        /// Токен для обращения к апи
        /// </summary>
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
    }

    /// <summary>
    /// Данные сохранения с сервера
    /// </summary>
    public class LoadResult
    {
        /// <summary>
        /// Both counters are unsigned, so a negative value in the response fails to deserialize.
        /// </summary>
        [JsonProperty("counter_1")]
        public uint Counter_1 { get; set; }

        [JsonProperty("counter_2")]
        public uint Counter_2 { get; set; }

        /// <summary>
        /// Общие данные профиля пользователя
        /// </summary>
        [JsonProperty("common")]
        public string CommonData { get; set; }

        [JsonProperty("city_name")]
        public string CityName { get; set; }
        
        /// <summary>
        /// Данные отдних уровней
        /// </summary>
        [JsonProperty("city")]
        public string CityData { get; set; }
    }

    /// <summary>
    /// Remote configuration reply; Config is kept as a raw string alongside its numeric version and
    /// an enabled flag.
    /// </summary>
    public class ConfigResult
    {
        [JsonProperty("client_version")]
        public string ClientVersion { get; set; }

        [JsonProperty("config_version")]
        public uint ConfigVersion { get; set; }

        [JsonProperty("config")]
        public string Config { get; set; }

        [JsonProperty("enabled")]
        public bool Enabled { get; set; }
    }
}
