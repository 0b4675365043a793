/*
 * Checks that every language file listed in LanguageInfo.SuportLanguages has a non-empty entry for
 * each text name the main window uses. The names are collected from XPath bindings in
 * MainWindow.xaml and from Text("…") calls in MainWindow.xaml.cs.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Norremex.Languages;
using Xunit;

namespace Norremex.Tests
{
    public class LanguageTests
    {
        private static string Source(string path)
        {
            // Climbs four levels up from the test output directory to reach the src tree.
            return File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "..", "..", "..", "..", "src", path));
        }

        [Fact]
        public void EverySupportedLanguageHasEveryTextTheWindowShows()
        {
            string[] shown = Regex.Matches(Source("GH57/MainWindow.xaml"), "XPath=\"?Texts/(\\w+)")
                .Concat(Regex.Matches(Source("GH57/MainWindow.xaml.cs"), "Text\\(\"(\\w+)\"\\)"))
                .Select(m => m.Groups[1].Value).Distinct().ToArray();
            // Requiring a known name means a pattern that matched nothing would fail here instead
            // of passing with no texts checked.
            Assert.Contains("Failed", shown);

            foreach (string name in LanguageInfo.SuportLanguages.Keys)
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(Source("Languages/" + name + ".xml"));
                foreach (string text in shown)
                {
                    XmlNode node = document.SelectSingleNode("Texts/" + text);
                    Assert.True(node != null && node.InnerText.Length > 0, name + " lacks " + text);
                }
            }
        }
    }
}
