public static partial class Consts
{
    public static partial class Resources
    {
        /// <summary>
        /// UiLevelIconsFormat and UiRewardIconFormat take one argument. UiBoosterIcons is a folder
        /// prefix ending in a slash, and UiPopupIcons is a fixed path.
        /// </summary>
        public static class Common
        {
            public const string UiLevelIconsFormat = "UI/Icons/Level/{0}";
            public const string UiRewardIconFormat = "UI/Icons/Rewards/{0}";
            public const string UiBoosterIcons = "UI/Panels/Boosters/Icons/";
            public const string UiPopupIcons = "UI/Icons/Popup";
        }
    }
}
