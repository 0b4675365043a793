/*
 * Holds the fixed table of languages the application offers, keyed by culture name, each with a
 * display name in that language's own script. The constructor is private, so the table entries are
 * the only instances.
 */
using System.Collections.Generic;

namespace Norremex.Languages
{
    public class LanguageInfo
    {
        public static readonly Dictionary<string, LanguageInfo> SuportLanguages = new Dictionary<string, LanguageInfo>()
        {
            {"en-US",new LanguageInfo("en-US",  "English")   },
            {"zh-TW",new LanguageInfo("zh-TW",  "繁體中文")  },
            {"zh-CN",new LanguageInfo("zh-CN",  "简体中文")  },
            {"de-DE",new LanguageInfo("de-DE",  "Deutsch")   },
            {"fr-FR",new LanguageInfo("fr-FR",  "Français")  },
            {"ja-JP",new LanguageInfo("ja-JP",  "日本語")     },
            {"ko-KR",new LanguageInfo("ko-KR",  "한국어")     },
        };

        public readonly string Name;

        private readonly string displayName;
        public string DisplayName
        {
            get { return displayName; }
        }

        private LanguageInfo(string name, string displayName)
        {
            this.Name = name;
            this.displayName = displayName;

        }

        /// <summary>
        /// An unknown or differently cased name such as "en-us" gives null. A null name makes
        /// ContainsKey throw ArgumentNullException.
        /// </summary>
        public static LanguageInfo GetLanguageInfo(string name)
        {
            if (SuportLanguages.ContainsKey(name))
                return SuportLanguages[name];
            return null;

        }

        /// <summary>
        /// Returns the display name, such as "Deutsch" for de-DE, when an instance is shown as
        /// text.
        /// </summary>
        public override string ToString()
        {
            return this.DisplayName;
        }
    }
}
