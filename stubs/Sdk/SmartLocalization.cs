// Stand-in for SmartLocalization: LanguageManager reads the game's language file,
// Resources/Language.<code>.resx beside the program (the plugin's own resx format), and answers
// each key's text. A key the file lacks answers the key itself, with a warning.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager languageManager);

    public class LanguageManager
    {
        static LanguageManager instance;
        public static LanguageManager Instance => instance ?? (instance = new LanguageManager());

        Dictionary<string, string> texts = new Dictionary<string, string>();
        public event ChangeLanguageEventHandler OnChangeLanguage;

        LanguageManager() => Load("en");

        static string FileFor(string code) => Path.Combine(AppContext.BaseDirectory, "Resources", "Language." + code + ".resx");

        bool Load(string code)
        {
            string file = FileFor(code);
            if (!File.Exists(file)) { Debug.LogError("SmartLocalization: no language file for '" + code + "' at " + file); return false; }
            texts = XDocument.Load(file).Root.Elements("data")
                .ToDictionary(d => (string)d.Attribute("name"), d => (string)d.Element("value") ?? "");
            return true;
        }

        public void ChangeLanguage(string languageCode)
        {
            if (Load(languageCode)) OnChangeLanguage?.Invoke(this);
        }

        public string GetTextValue(string key)
        {
            if (key != null && texts.TryGetValue(key, out string value)) return value;
            Debug.LogWarning("SmartLocalization: no text for key " + key);
            return key ?? "";
        }
    }
}
