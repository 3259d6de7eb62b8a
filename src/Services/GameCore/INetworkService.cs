/*
 * Declares the server contract: token auth, saving and loading progress, fetching config, checking
 * reachability and downloading an image. Every call except Save returns its result through an
 * Action callback.
 */
using System;
using Data.Network;
using Kernel.ServiceLocator;
using UnityEngine;

namespace Services.GameCore
{
    public interface INetworkService : IService
    {
        bool IsLoggedIn { get; }

        void Auth(string inputToken, Action<bool> onComplete = null);

        /// <summary>
        /// completedLevels and goldChanges are uint. An unchecked cast of a negative int wraps
        /// around, for example -1 becomes 4294967295.
        /// </summary>
        void Save(uint completedLevels, uint goldChanges,
                  string commonData, string cityName, string cityData);

        void Load(uint completedLevels, uint goldChanges, string cityName,
                  Action<LoadResult> onComplete = null);

        void Config(string clientVersion, int configVersion, Action<ConfigResult> onComplete = null);

        void CheckConnection(Action<NetworkReachability> onComplete);

        void DownloadImage(string url, Action<Texture2D> onComplete);
    }
}
