/*
 * Loads the game's static configuration. LoadData turns JSON text assets from Resources into typed
 * data objects, then loads the world config. The world config exists both as a built-in asset and
 * as an encrypted copy in persistent storage. The world step compares the ConfigVersion of the two
 * copies and sends the app version and the higher of those versions to the network service. It may
 * store a newer server copy on disk, and then fills WorldCommonData and Segments from whichever
 * source wins. IsLoaded becomes true only inside that network callback, so world data should not
 * be read before then. The loaders log exceptions and return default(T) instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Kernel.ServiceLocator;
using Data;
using Data.Network;
using Services.GameCore;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Utilities;

namespace Services.Data.Impl
{
    [RegisterSingleton(typeof(IDataService))]
    public class DataService : IDataService
    {
        [StaticInject] static IGameInstance     _gameInstance;
        [StaticInject] static INetworkService   _networkService;

        public bool                     IsLoaded                    { get; private set; }
        public int                      ConfigVersion               { get; private set; }
        /// <summary>
        /// This is nullable: it stays null until a non-null config result arrives.
        /// </summary>
        public bool?                    WorldConfigEnabled          { get; private set; }

        public BoostersData             BoostersData                { get; private set; }
        public TutorialData             TutorialCommonData          { get; private set; }
        public TutorialData             TutorialData                { get; private set; }
        public CharacterData            CharacterData               { get; private set; }
        public PawnData                 PawnData                    { get; private set; }
        public LivesData                LivesData                   { get; private set; }
        public ShopGoldData             ShopGoldData                { get; private set; }
        public IAPsData                 IAPsData                    { get; private set; }
        public WorldCommonData          WorldCommonData             { get; private set; }
        public List<SegmentData>        Segments                    { get; private set; }
        public ProductionAnimationData  ProductionAnimationData     { get; private set; }


        public void Awake()
        {
        }
        public void Destroy()
        {
            
        }
        public void Reset()
        {
            
        }

        public void LoadData()
        {
            // Boosters and ShopGold go through LoadDataBuildDependence, which only forwards to the
            // Resources loader.
            BoostersData = LoadDataBuildDependence<BoostersData>("Boosters");
            TutorialCommonData = LoadDataFromResources<TutorialData>("Tutorials/Common");
            // The path depends on the city current at call time, so the tutorials that load match
            // the city chosen before LoadData runs.
            TutorialData = LoadDataFromResources<TutorialData>("Tutorials/" + _gameInstance.CurrentCity);
            CharacterData = LoadDataFromResources<CharacterData>("Character");
            PawnData = LoadDataFromResources<PawnData>("Pawn");
            LivesData = LoadDataFromResources<LivesData>("Lives");
            ShopGoldData = LoadDataBuildDependence<ShopGoldData>("ShopGold");
            IAPsData = LoadDataFromResources<IAPsData>("IAPs");
            ProductionAnimationData = LoadDataFromResources<ProductionAnimationData>("ProductionAnimation");

            LoadWorldConfig();
        }
        /// <summary>
        /// -1 selects the game instance's current segment, and any other value indexes the list
        /// directly. Both cases throw when the index is out of range, or when Segments is still
        /// null because the world config has not finished loading.
        /// </summary>
        public SegmentData GetSegmentData(int segmentIndex)
        {
            if (segmentIndex != -1)
                return Segments[segmentIndex];
            return Segments[_gameInstance.CurrentSegment];
        }

        private void LoadWorldConfig()
        {
            // A JSONPath built from the current city name; for a city named A it becomes
            // "$.City.A.Segments".
            string segmentsPropertyPath = $"$.City.{_gameInstance.CurrentCity}.Segments";

            int buildConfigVersion = LoadDataFromResources<int>("World", "$.ConfigVersion");
            // A missing or unreadable file is logged and gives 0.
            int fileConfigVersion = LoadDataFromFile<int>("World.cfg", "$.ConfigVersion");
            // Ties go to the built-in asset. For example, build 7 with file 7 uses the build copy,
            // and build 7 with file 9 uses the file.
            bool useBuildConfig = buildConfigVersion >= fileConfigVersion;
            string appVersion = Application.version;

            ConfigVersion = Mathf.Max(buildConfigVersion, fileConfigVersion);

            // The world fields are assigned only inside this callback, so they are set whenever
            // the network service invokes it, not necessarily before LoadData returns.
            _networkService.Config(appVersion, ConfigVersion, (ConfigResult result) =>
            {
                // A null result skips the server copy and keeps the choice made by the version
                // comparison above.
                if (result != null)
                {
                    WorldConfigEnabled = result.Enabled;

                    // The server copy is stored only when it is enabled, strictly newer, and not
                    // empty. Once written, it is read back through the file path below.
                    if (WorldConfigEnabled.Value && result.ConfigVersion > ConfigVersion && String.IsNullOrEmpty(result.Config) == false)
                    {
                        // The server payload is decrypted from its Base64 form to JSON text here,
                        // and SaveDataToFile encrypts it again before writing.
                        string decoded = CryptoUtility.DecryptFromBase64String(result.Config);
                        // Only a successful write switches the source to the file. If the write
                        // fails, the earlier choice stands.
                        if (SaveDataToFile("World.cfg", decoded))
                            useBuildConfig = false;
                    }
                }

                // Both fields are read from the same source, so the common data and the segments
                // come from one copy.
                if (useBuildConfig)
                {
                    WorldCommonData = LoadDataFromResources<WorldCommonData>("World", "$.Common");
                    Segments = LoadDataFromResources<List<SegmentData>>("World", segmentsPropertyPath);
                }
                else
                {
                    WorldCommonData = LoadDataFromFile<WorldCommonData>("World.cfg", "$.Common");
                    Segments = LoadDataFromFile<List<SegmentData>>("World.cfg", segmentsPropertyPath);
                }

                // This is set even when parsing failed and the fields are null. It marks that the
                // attempt finished, not that the data is valid.
                IsLoaded = true;
            });
        }

        private T LoadDataBuildDependence<T>(string configName)
        {
            return LoadDataFromResources<T>(configName);
        }

        /// <summary>
        /// Reads Resources/Data/&lt;name&gt; as text and deserializes the whole document. A missing
        /// asset makes Resources.Load return null, so the .text access throws, the catch logs it,
        /// and default is returned.
        /// </summary>
        private T LoadDataFromResources<T>(string assetName)
        {
            T result = default(T);
            try
            {
                result = JsonConvert.DeserializeObject<T>(GetConfigAsset(assetName).text);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return result;
        }
        private T LoadDataFromResources<T>(string assetName, string propertyPath)
        {
            T result = default(T);
            try
            {
                // SelectToken takes a JSONPath such as "$.Common". A path that matches nothing
                // gives null, so the ToObject call on it throws, and the catch logs it and returns
                // default.
                result = JObject.Parse(GetConfigAsset(assetName).text).SelectToken(propertyPath).ToObject<T>();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return result;
        }

        private T LoadDataFromFile<T>(string fileName)
        {
            T result = default(T);
            try
            {
                string path = GetSavedConfigPath(fileName);
                if (File.Exists(path) == false)
                {
                    Debug.LogError("File doesn't exist at path " + path);
                    return result;
                }
                // Reads the whole file, decrypts it to JSON with the same key SaveDataToFile uses,
                // and deserializes it. A missing file is logged as an error and returns default
                // without reaching the catch.
                result = JsonConvert.DeserializeObject<T>(CryptoUtility.Decrypt(File.ReadAllBytes(path), "CONFIG_ENCRYPTION_KEY_PLACEHOLDER"));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return result;
        }
        private T LoadDataFromFile<T>(string fileName, string propertyPath)
        {
            T result = default(T);
            try
            {
                string path = GetSavedConfigPath(fileName);
                if (File.Exists(path) == false)
                {
                    Debug.LogError("File doesn't exist at path " + path);
                    return result;
                }
                // Decrypts the file the same way as the one-argument overload, then converts only
                // the node at the given JSONPath.
                result = JObject.Parse(CryptoUtility.Decrypt(File.ReadAllBytes(path), "CONFIG_ENCRYPTION_KEY_PLACEHOLDER")).SelectToken(propertyPath).ToObject<T>();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return result;
        }

        /// <summary>
        /// Creates the Configs folder under persistent data if it is absent, then overwrites the
        /// file with the encrypted text. Any exception is logged and gives false, which leaves
        /// LoadWorldConfig on its earlier source choice.
        /// </summary>
        private bool SaveDataToFile(string fileName, string data)
        {
            try
            {
                string path = GetSavedConfigPath(fileName);

                string folderPath = Path.GetDirectoryName(path);
                if (Directory.Exists(folderPath) == false)
                    Directory.CreateDirectory(folderPath);

                byte[] encrypted = CryptoUtility.Encrypt(data, "CONFIG_ENCRYPTION_KEY_PLACEHOLDER");
                File.WriteAllBytes(path, encrypted);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        private TextAsset GetConfigAsset(string assetName)
        {
            return Resources.Load<TextAsset>("Data/" + assetName);
        }
        private string GetSavedConfigPath(string fileName)
        {
            // For example, "World.cfg" maps to <persistentDataPath>/Configs/World.cfg. Loading and
            // saving both build their paths here, so they use the same file.
            return Path.Combine(Application.persistentDataPath, "Configs/" + fileName);
        }
    }
}
