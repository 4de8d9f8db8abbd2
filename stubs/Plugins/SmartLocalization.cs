// Stand-in for the SmartLocalization plug-in: one language (English), read once from the resx file
// Resources/Language; a key that is not in the file gives null.
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        static LanguageManager instance;
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get { return instance ?? (instance = new LanguageManager()); }
        }

        LanguageManager()
        {
            TextAsset file = Resources.Load<TextAsset>("Language");
            if (file == null)
            {
                throw new System.IO.FileNotFoundException("The language file Resources/Language is missing.");
            }
            foreach (XElement data in XDocument.Parse(file.text, LoadOptions.PreserveWhitespace).Root.Elements("data"))
            {
                texts[(string)data.Attribute("name")] = (string)data.Element("value");
            }
        }

        public string GetTextValue(string key)
        {
            string value;
            return texts.TryGetValue(key, out value) ? value : null;
        }
    }
}
