/*
 * Maps text keys to display strings loaded from one JSON TextAsset in Resources. The first lookup
 * loads the whole file into a dictionary, which is kept for all later calls. The static
 * SGetTextByKey forwards to the singleton instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HoneyClicker
{
    /// <summary>
    /// Texts by key from one strings file in Resources. A key without a text is shown as it is.
    /// </summary>
    public class LocalizationService : MonoSingleton<LocalizationService>
    {
        private static readonly string STRINGS_PATH = "Localization/Strings";

        private Dictionary<string, string> texts;

        public static string SGetTextByKey(string key)
        {
            return Instance.GetTextByKey(key);
        }

        public string GetTextByKey(string key)
        {
            // Loading is lazy, on the first lookup, so the file is read only when a text is
            // needed.
            if (texts == null)
            {
                texts = LoadTexts();
            }

            string text;
            // The null check comes first because Dictionary throws on a null key; a null key
            // returns null.
            if (key != null && texts.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }

        private static Dictionary<string, string> LoadTexts()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            TextAsset asset = Resources.Load<TextAsset>(STRINGS_PATH);
            // A missing file gives an empty dictionary, not null, so loading is not retried and
            // every key comes back unchanged.
            if (asset == null)
            {
                Debug.LogError("Not found resource " + STRINGS_PATH);
                return result;
            }

            StringsFile file = JsonUtility.FromJson<StringsFile>(asset.text);
            foreach (StringEntry entry in file.strings)
            {
                // The indexer overwrites, so with duplicate keys the last entry in the file wins.
                result[entry.key] = entry.text;
            }
            return result;
        }

        [Serializable]
        private class StringsFile
        {
            public StringEntry[] strings;
        }

        [Serializable]
        private class StringEntry
        {
            public string key;
            public string text;
        }
    }
}
