using System;
using System.IO;

namespace Norremex.Languages
{
    /// <summary>
    /// Switches the window's texts by pointing Global.xmlDocument at the chosen language's file
    /// in the Languages folder beside the program. An empty or unknown name gives en-US.
    /// </summary>
    public class CulturesHelper
    {
        public static readonly string DefaultLanguage = "en-US";

        public LanguageInfo ChangeCulture(string name)
        {
            LanguageInfo language = LanguageInfo.GetLanguageInfo(name ?? "") ?? LanguageInfo.GetLanguageInfo(DefaultLanguage);
            Global.xmlDocument.Source = new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages", language.Name + ".xml"));
            Log.ToConsole(LogMsgType.Normal, "Norremex.Languages.CulturesHelper: " + language.Name);
            return language;
        }
    }
}
