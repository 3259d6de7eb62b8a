using UnityEngine;

namespace Services.Analytics.Impl
{
    /// <summary>
    /// Sits in the scene beside the SDK's AppsFlyerTrackerCallbacks; AppsFlyerAnalyticsService
    /// finds it and starts the SDK through it.
    /// </summary>
    public class AppsFlyerAnalyticsBehaviour : MonoBehaviour
    {
        public void Init()
        {
            AppsFlyer.init(Consts.App.AppsFlyerDevKey, Consts.App.AppsFlyerAppID);
        }
    }
}
