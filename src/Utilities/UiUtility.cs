using System.Linq;
using Kernel.ServiceLocator;
using Services.Data;
using UnityEngine;

namespace Utilities
{
    /// <summary>
    /// Order-bubble helpers from the order levels of the world data.
    /// </summary>
    public static class UiUtility
    {
        [StaticInject] private static IDataService _dataService;

        /// <summary>
        /// Each order level's colour at its progress, blended between levels.
        /// </summary>
        public static Gradient GetOrderProgressColor()
        {
            var gradient = new Gradient();
            gradient.SetKeys(
                _dataService.WorldCommonData.OrderLevels.Select(level =>
                {
                    ColorUtility.TryParseHtmlString(level.Color, out var color);
                    return new GradientColorKey(color, level.Progress);
                }).ToArray(),
                new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
            return gradient;
        }

        /// <summary>
        /// Height, from the bottom of the patience bar, where the order level that gives the most
        /// stars begins.
        /// </summary>
        public static float GetOrderStarPosY(float progressImageHeight)
        {
            var levels = _dataService.WorldCommonData.OrderLevels;
            var best = levels.IndexOf(levels.OrderByDescending(level => level.Stars).First());
            var from = best > 0 ? levels[best - 1].Progress : 0f;
            return progressImageHeight * from;
        }
    }
}
