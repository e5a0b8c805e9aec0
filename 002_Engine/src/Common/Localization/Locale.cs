/*
 * Holds one language's loaded strings by localization key, plus an image table that starts empty
 * and is filled by LocalizationManager's loaders.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Common.Localization
{
    public class Locale
    {
        public SystemLanguage Language { get; private set; }
        public Dictionary<string, string> Strings { get; private set; }
        public Dictionary<string, Sprite> Images { get; private set; }

        public Locale(SystemLanguage language, Dictionary<string, string> strings)
        {
            Language = language;
            Strings = strings;
            Images = new Dictionary<string, Sprite>();
        }
    }
}
