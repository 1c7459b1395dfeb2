// Replacement for the Lean Localization plug-in: translations read from the game's strings file (Resources/strings).
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Localization
{
    public class LeanTranslation
    {
        public string Text;
    }

    public static class LeanLocalization
    {
        static Dictionary<string, LeanTranslation> translations;

        /// <summary>A missing key logs a warning and translates to the key itself.</summary>
        public static LeanTranslation GetTranslation(string key)
        {
            if (translations == null)
                Load();
            if (translations.TryGetValue(key, out LeanTranslation translation))
                return translation;
            Debug.LogWarning("Missing translation: " + key);
            return new LeanTranslation { Text = key };
        }

        public static string GetTranslationText(string key)
        {
            return GetTranslation(key).Text;
        }

        /// <summary>One "KEY = text" a line; "\n" in a text is a newline; lines starting with // are comments.</summary>
        static void Load()
        {
            translations = new Dictionary<string, LeanTranslation>();
            string[] lines = Resources.Load<TextAsset>("strings").text.Split('\n');
            foreach (string line in lines)
            {
                int split = line.IndexOf('=');
                if (line.StartsWith("//") || split < 0)
                    continue;
                string text = line.Substring(split + 1).Trim().Replace("\\n", "\n");
                translations[line.Substring(0, split).Trim()] = new LeanTranslation { Text = text };
            }
        }
    }
}
