using System;
using System.IO;
using Kernel.ServiceLocator;
using Data.Network;
using Data.PlayerSaves;
using Services.GameCore;
using Services.GameCore.Migrations;
using Newtonsoft.Json;
using UnityEngine;

namespace Services.Data.Impl
{
    /// <summary>
    /// Player saves as three JSON files under SavesFolderPath: common.json, settings.json and one
    /// city_[name].json per city. Every load runs the raw text through the save migrations, and
    /// every write stamps the current save version.
    /// </summary>
    [RegisterSingleton(typeof(IPlayerSaves))]
    public class PlayerSaves : IPlayerSaves
    {
        [StaticInject] static INetworkService   _networkService;
        [StaticInject] static IGameInstance     _gameInstance;

        private const string CommonFileName     = "common.json";
        private const string SettingsFileName   = "settings.json";
        private const string CityFileFormat     = "city_{0}.json";

        private Migration   _migration;

        /// <summary>
        /// What the last LoadFromCloud fetched; applied by ApplyLoadedFromCloud.
        /// </summary>
        private LoadResult  _loadedFromCloud;

        public string           SavesFolderPath { get { return Path.Combine(Application.persistentDataPath, "Saves"); } }
        /// <summary>
        /// Never null: defaults until the parts are loaded.
        /// </summary>
        public PlayerSavesData  Data            { get; private set; } = new PlayerSavesData();
        public string           CurrentCityName { get; private set; }

        public void Awake()
        {
        }
        public void Destroy()
        {
        }
        public void Reset()
        {
        }

        public void LoadCommon()
        {
            bool isDirty;
            var common = Load<CommonData>(CommonFileName, (m, raw) => m.Common(raw), out isDirty);
            if (common == null)
                return;

            Data.Common = common;
            if (isDirty)
                SaveCommon();
        }

        public void SaveCommon()
        {
            Data.Common.Version = Consts.App.SavesVersion;
            Write(CommonFileName, Data.Common);
        }

        public void LoadCity(string cityName)
        {
            CurrentCityName = cityName;

            bool isDirty;
            var city = Load<CityData>(GetCityFileName(cityName), (m, raw) => m.City(raw), out isDirty);
            Data.City = city ?? new CityData();
            if (city != null && isDirty)
                SaveCity(cityName, Data.City);
        }

        public void SaveCity(string cityName, CityData cityData)
        {
            cityData.Version = Consts.App.SavesVersion;
            Write(GetCityFileName(cityName), cityData);
        }

        public void SaveCurrentCity()
        {
            SaveCity(CurrentCityName, Data.City);
        }

        public void LoadSettings()
        {
            bool isDirty;
            var settings = Load<SettingsData>(SettingsFileName, (m, raw) => m.Settings(raw), out isDirty);
            if (settings == null)
                return;

            Data.Settings = settings;
            if (isDirty)
                SaveSettings();
        }

        /// <summary>
        /// SettingsData does not set its version itself, so without the stamp here a stored
        /// setting would read as version 0 and be migrated back to the defaults on every load.
        /// </summary>
        public void SaveSettings()
        {
            Data.Settings.Version = Consts.App.SavesVersion;
            Write(SettingsFileName, Data.Settings);
        }

        /// <summary>
        /// Removes the saves folder and starts again from defaults; the current city is kept.
        /// </summary>
        public void DeleteSaves()
        {
            try
            {
                if (Directory.Exists(SavesFolderPath))
                    Directory.Delete(SavesFolderPath, true);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            Data = new PlayerSavesData();
            _loadedFromCloud = null;
        }

        /// <summary>
        /// Uploads the common part and the current city. The counters are the completed levels and
        /// the gold changes. Does nothing while the server session is not logged in.
        /// </summary>
        public void SaveToCloud()
        {
            if (!_networkService.IsLoggedIn)
                return;

            var common = Data.Common;
            common.Version = Consts.App.SavesVersion;
            Data.City.Version = Consts.App.SavesVersion;

            _networkService.Save(common.CompletedLevels, common.GoldChanges,
                JsonConvert.SerializeObject(common), CurrentCityName, JsonConvert.SerializeObject(Data.City));
        }

        /// <summary>
        /// Reports true when the server holds saves that are ahead of the local ones: more
        /// completed levels or more gold changes. The local saves stay as they are until
        /// ApplyLoadedFromCloud. Reports false at once while the server session is not logged in.
        /// </summary>
        public void LoadFromCloud(Action<bool> onComplete = null)
        {
            _loadedFromCloud = null;

            if (!_networkService.IsLoggedIn)
            {
                if (onComplete != null)
                    onComplete(false);
                return;
            }

            var common = Data.Common;
            uint completedLevels = common.CompletedLevels;
            uint goldChanges = common.GoldChanges;

            _networkService.Load(completedLevels, goldChanges, CurrentCityName, (result) =>
            {
                bool loaded = result != null
                    && String.IsNullOrEmpty(result.CommonData) == false
                    && String.IsNullOrEmpty(result.CityData) == false
                    && (result.Counter_1 > completedLevels || result.Counter_2 > goldChanges);

                if (loaded)
                    _loadedFromCloud = result;

                if (onComplete != null)
                    onComplete(loaded);
            });
        }

        /// <summary>
        /// Replaces the common part and the current city with the fetched cloud copy and writes
        /// both files.
        /// </summary>
        public void ApplyLoadedFromCloud()
        {
            if (_loadedFromCloud == null)
                return;

            var loaded = _loadedFromCloud;
            _loadedFromCloud = null;

            try
            {
                var migration = GetMigration();
                var common = JsonConvert.DeserializeObject<CommonData>(migration.Common(loaded.CommonData).Data);
                var city = JsonConvert.DeserializeObject<CityData>(migration.City(loaded.CityData).Data);

                if (common != null)
                    Data.Common = common;
                if (city != null)
                    Data.City = city;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return;
            }

            SaveCommon();
            SaveCurrentCity();
        }

        /// <summary>
        /// The entry is added, unsaved, when the segment has none yet.
        /// </summary>
        public SegmentData GetOrAddSegmentData(int segmentIndex = -1)
        {
            if (segmentIndex == -1)
                segmentIndex = _gameInstance.CurrentSegment;

            SegmentData segmentData;
            if (Data.City.Segments.TryGetValue(segmentIndex, out segmentData) == false)
            {
                segmentData = new SegmentData();
                Data.City.Segments.Add(segmentIndex, segmentData);
            }

            return segmentData;
        }

        /// <summary>
        /// A missing file reads as "{}", which the migrations turn into the defaults. Returns null,
        /// after logging, when the file cannot be read or parsed.
        /// </summary>
        private T Load<T>(string fileName, Func<Migration, string, MigrationResult> migrate, out bool isDirty) where T : class
        {
            isDirty = false;
            try
            {
                string path = GetFilePath(fileName);
                string raw = File.Exists(path) ? File.ReadAllText(path) : "{}";

                var result = migrate(GetMigration(), raw);
                isDirty = result.IsDirty;

                return JsonConvert.DeserializeObject<T>(result.Data);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        private void Write(string fileName, object data)
        {
            try
            {
                if (Directory.Exists(SavesFolderPath) == false)
                    Directory.CreateDirectory(SavesFolderPath);

                File.WriteAllText(GetFilePath(fileName), JsonConvert.SerializeObject(data));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private Migration GetMigration()
        {
            if (_migration == null)
            {
                _migration = new Migration();
                _migration.Init();
            }
            return _migration;
        }

        private string GetFilePath(string fileName)
        {
            return Path.Combine(SavesFolderPath, fileName);
        }

        private static string GetCityFileName(string cityName)
        {
            return String.Format(CityFileFormat, cityName);
        }
    }
}
