/*
 * Declares the save contract in three parts: common data, per-city data and settings, each with
 * its own load and save calls. Cloud loading is two steps: LoadFromCloud fetches and reports
 * success through an optional bool callback, and ApplyLoadedFromCloud is a separate call.
 */
using System;
using Data.PlayerSaves;
using Kernel.ServiceLocator;

namespace Services.Data
{
    public interface IPlayerSaves : IService
    {
        string SavesFolderPath { get; }

        PlayerSavesData Data { get; }

        string CurrentCityName { get; }

        void LoadCommon();

        void SaveCommon();

        void LoadCity(string cityName);

        void SaveCity(string cityName, CityData cityData);

        void SaveCurrentCity();

        void LoadSettings();

        void SaveSettings();

        void DeleteSaves();

        void SaveToCloud();

        /// <summary>
        /// The callback is optional, so a caller that passes none gets no success signal.
        /// </summary>
        void LoadFromCloud(Action<bool> onComplete = null);

        void ApplyLoadedFromCloud();

        SegmentData GetOrAddSegmentData(int segmentIndex = -1);
    }
}
