using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace CommonLib
{
    /// <summary>
    /// Program-wide settings: the user-interface language. The languages are the built-in English
    /// table plus every language file (Language\*.lng beside the program); the chosen language's
    /// name is kept in the registry through Functions.SaveRegister/LoadRegister.
    /// </summary>
    public static class Settings
    {
        public const string DefaultLangName = "English";
        private const string RegistryKeyName = "Settings";
        private const string LanguageValueName = "Language";

        private static List<Language.Language> _langList = new List<Language.Language>();
        private static string _curLangName = DefaultLangName;

        /// <summary>
        /// The language the forms translate their texts with; null means built-in texts.
        /// </summary>
        public static Language.Language curLanguage;

        static Settings()
        {
            _langList.Add(new Language.Language(DefaultLangName));
            try
            {
                string langDir = Application.StartupPath + "\\" + "Language";
                if (Directory.Exists(langDir))
                {
                    foreach (string fileName in Directory.GetFiles(langDir, "*.lng"))
                    {
                        try
                        {
                            _langList.Add(Language.Language.FromFile(fileName));
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
            ReadSettings();
        }

        /// <summary>
        /// Every language the user can choose; ToString() of each is its name.
        /// </summary>
        public static IEnumerable<Language.Language> LangList
        {
            get { return _langList; }
        }

        /// <summary>
        /// Name of the current language. Setting it to a name in LangList makes that language
        /// current; an unknown name falls back to English.
        /// </summary>
        public static string curLangName
        {
            get { return _curLangName; }
            set
            {
                Language.Language lang = _langList.Find(l => string.Equals(l.ToString(), value, StringComparison.OrdinalIgnoreCase));
                if (lang == null) lang = _langList[0];
                _curLangName = lang.ToString();
                curLanguage = lang;
            }
        }

        private static string RegistryPath
        {
            get
            {
                string product = "";
                try { product = Application.ProductName; } catch { }
                if (string.IsNullOrEmpty(product)) product = "CommonLib";
                return "Software\\" + product;
            }
        }

        /// <summary>
        /// Reads the stored language name (English when none is stored).
        /// </summary>
        public static void ReadSettings()
        {
            curLangName = Functions.LoadRegister(RegistryPath, RegistryKeyName, LanguageValueName, DefaultLangName);
        }

        /// <summary>
        /// Stores the current language name.
        /// </summary>
        public static void WriteSettings()
        {
            Functions.SaveRegister(RegistryPath, RegistryKeyName, LanguageValueName, _curLangName);
        }
    }
}
