/*
 * Keeps one language's texts in a static table keyed by number. Load fills the table from an XML
 * file, and Get reads it. Load turns an English language name into its two-letter code, so
 * "French" gives "fr" and strings_fr.xml. It then replaces the whole table, with a later duplicate
 * id winning. Before any Load, Get gives an empty string for every id.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace MediaPortal.MultiShortcut
{
    /// <summary>
    /// The plug-in's texts in the language that MediaPortal.xml names, read from
    /// Language\MultiShortcut\strings_xx.xml, with English as fall-back.
    /// </summary>
    public static class LocalizeStrings
    {
        private static readonly Dictionary<int, string> _strings = new Dictionary<int, string>();

        public static void Load(string language)
        {
            string code = "en";

            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
            {
                if (culture.EnglishName == language)
                {
                    code = culture.TwoLetterISOLanguageName;
                }
            }

            string folder = MediaPortal.Configuration.Config.GetSubFolder(MediaPortal.Configuration.Config.Dir.Language, "MultiShortcut");
            string file = Path.Combine(folder, "strings_" + code + ".xml");

            if (!File.Exists(file))
            {
                file = Path.Combine(folder, "strings_en.xml");
            }

            XmlDocument document = new XmlDocument();
            // The file is loaded before Clear, so a missing or malformed file throws and leaves
            // the previous texts in place.
            document.Load(file);

            _strings.Clear();
            foreach (XmlElement element in document.SelectNodes("/strings/string"))
            {
                _strings[int.Parse(element.GetAttribute("id"))] = element.InnerText;
            }
        }

        public static string Get(int id)
        {
            string text;
            return _strings.TryGetValue(id, out text) ? text : string.Empty;
        }
    }
}
