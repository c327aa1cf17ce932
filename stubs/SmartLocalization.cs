// Stand-in for the SmartLocalization plug-in: it reads the game's strings file, Resources/Localization/Language.resx, beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private static LanguageManager _instance;
        private readonly Dictionary<string, string> _texts;

        private LanguageManager()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "Language.resx");
            _texts = XDocument.Load(path).Root.Elements("data").ToDictionary(d => (string)d.Attribute("name"), d => (string)d.Element("value"));
        }

        public static LanguageManager Instance
        {
            get { return _instance ?? (_instance = new LanguageManager()); }
        }

        public string GetTextValue(string key)
        {
            string text;
            return _texts.TryGetValue(key, out text) ? text : null;
        }
    }
}
