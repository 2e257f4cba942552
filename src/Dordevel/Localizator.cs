using System.Collections.Generic;
using UnityEngine;

namespace Dordevel
{
    /// <summary>
    /// Translates keys through the first LocalizationTable under Resources; English is the only
    /// language, and an unknown key comes back as it is.
    /// </summary>
    public static class Localizator
    {
        private static Dictionary<string, string> texts;

        public static string Translate(string key, SystemLanguage language = SystemLanguage.Unknown)
        {
            if (texts == null)
            {
                texts = new Dictionary<string, string>();
                foreach (LocalizationTable.Item item in Resources.LoadAll<LocalizationTable>(string.Empty)[0].Items)
                {
                    texts[item.Key] = item.English;
                }
            }

            string text;
            return key != null && texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
