// Stand-in for I2 Localization (namespace I2.Loc): looks terms up in the language data the game
// ships, one plain file of English texts (Resources/I2Languages.json, a JSON object
// term -> text) loaded with Resources.Load<TextAsset>("I2Languages"). The enums, ScriptTerms and
// interfaces of I2.Loc that ship with the game's sources are not declared here.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>A source of terms and their texts (here: the one shipped file).</summary>
    public class LanguageSourceData
    {
        public readonly Dictionary<string, string> Terms;

        public LanguageSourceData(Dictionary<string, string> terms) => Terms = terms;

        public static LanguageSourceData Load(string resourceName)
        {
            var asset = Resources.Load<TextAsset>(resourceName);
            if (asset == null)
            {
                Debug.LogWarning($"I2: language data '{resourceName}' is missing.");
                return null;
            }
            return new LanguageSourceData(JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text));
        }
    }

    public static class LocalizationManager
    {
        private static LanguageSourceData _source;

        /// <summary>The language chosen; the shipped data holds the English texts only.</summary>
        public static string CurrentLanguage { get; set; } = "English";

        /// <summary>
        /// The English text of the term; a term missing from the data gives null (logged). The
        /// right-to-left and parameter options have nothing to do with English text.
        /// </summary>
        public static string GetTranslation(string term, bool fixForRtl = true, int maxLineLengthForRtl = 0,
            bool ignoreRtlNumbers = true, bool applyParameters = false, GameObject parametersRoot = null,
            string overrideLanguage = null)
        {
            // The shipped language data, read on first use; null while the file is missing.
            var source = _source ??= LanguageSourceData.Load("I2Languages");
            if (term != null && source != null && source.Terms.TryGetValue(term, out var text))
                return text;
            Debug.LogWarning($"I2: no translation for term '{term}'.");
            return null;
        }
    }

    /// <summary>The terms the game's code reads by name.</summary>
    public static class ScriptLocalization
    {
        public static string COME_BACK_NOTIFICATION_TEXT => LocalizationManager.GetTranslation("COME_BACK_NOTIFICATION_TEXT");
        public static string COME_BACK_NOTIFICATION_TITLE => LocalizationManager.GetTranslation("COME_BACK_NOTIFICATION_TITLE");
        public static string ENERGY_RESTORE_FORMAT => LocalizationManager.GetTranslation("ENERGY_RESTORE_FORMAT");
        public static string ENERGY_WARNING_EXIT => LocalizationManager.GetTranslation("ENERGY_WARNING_EXIT");
        public static string ENERGY_WARNING_RESTART => LocalizationManager.GetTranslation("ENERGY_WARNING_RESTART");
        public static string GAME_LOSE => LocalizationManager.GetTranslation("GAME_LOSE");
        public static string GAME_WIN => LocalizationManager.GetTranslation("GAME_WIN");
        public static string LEVEL_PATTERN => LocalizationManager.GetTranslation("LEVEL_PATTERN");
        public static string NO_ENERGY_TITLE => LocalizationManager.GetTranslation("NO_ENERGY_TITLE");
        public static string NO_NETWORK_CONNECTION => LocalizationManager.GetTranslation("NO_NETWORK_CONNECTION");
        public static string SETTINGS => LocalizationManager.GetTranslation("SETTINGS");
        public static string SHOP => LocalizationManager.GetTranslation("SHOP");

        public static class SHOP_CONTEXT
        {
            public static string PARAM_LIKES => LocalizationManager.GetTranslation("SHOP_CONTEXT/PARAM_LIKES");
            public static string PARAM_SEC => LocalizationManager.GetTranslation("SHOP_CONTEXT/PARAM_SEC");
        }

        public static class SOCIAL
        {
            public static string LOAD_CLOUD_SAVES_SUGGEST => LocalizationManager.GetTranslation("SOCIAL/LOAD_CLOUD_SAVES_SUGGEST");
            public static string SIGN_IN_SUGGEST => LocalizationManager.GetTranslation("SOCIAL/SIGN_IN_SUGGEST");
            public static string SIGN_OUT_CONFIRM => LocalizationManager.GetTranslation("SOCIAL/SIGN_OUT_CONFIRM");
        }
    }
}
