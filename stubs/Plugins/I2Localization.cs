// Working replacement for the I2 Localization plug-in: a language source filled from the game's own data in
// I2's CSV layout (Key, Type, Desc, then one column a language), the current language, and term look-ups.
// The built-in source is read as I2 reads its own: from the game's resources (Resources/I2Languages.txt).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public enum eSpreadsheetUpdateMode { None, Replace, Merge, AddNewTerms }

    public class LanguageData
    {
        public string Name;
        public string Code;
    }

    public class LanguageSource
    {
        public List<LanguageData> mLanguages = new List<LanguageData>();
        public Dictionary<string, string[]> mTerms = new Dictionary<string, string[]>();

        /// <summary>Reads a sheet: a header of Key, Type, Desc and the languages, then a row a term.</summary>
        public string Import_CSV(string Category, string CSVstring, eSpreadsheetUpdateMode UpdateMode = eSpreadsheetUpdateMode.Replace, char Separator = ',')
        {
            var rows = LocalizationReader.ReadCSV(CSVstring, Separator);
            if (rows.Count == 0) return "Empty sheet";
            if (UpdateMode == eSpreadsheetUpdateMode.Replace) { mLanguages.Clear(); mTerms.Clear(); }
            var header = rows[0];
            var columns = new List<int>();
            for (var c = 3; c < header.Length; c++)
            {
                var name = header[c];
                string code = null;
                var open = name.IndexOf('[');
                if (open > 0) { code = name.Substring(open + 1).TrimEnd(']', ' '); name = name.Substring(0, open).Trim(); }
                var index = mLanguages.FindIndex(l => l.Name == name);
                if (index < 0) { mLanguages.Add(new LanguageData { Name = name, Code = code }); index = mLanguages.Count - 1; }
                columns.Add(index);
            }
            foreach (var row in rows.Skip(1))
            {
                if (row.Length == 0 || string.IsNullOrEmpty(row[0])) continue;
                var key = string.IsNullOrEmpty(Category) ? row[0] : Category + "/" + row[0];
                string[] texts;
                if (!mTerms.TryGetValue(key, out texts) || texts.Length < mLanguages.Count)
                {
                    var grown = new string[mLanguages.Count];
                    if (texts != null) Array.Copy(texts, grown, texts.Length);
                    mTerms[key] = texts = grown;
                }
                else if (UpdateMode == eSpreadsheetUpdateMode.AddNewTerms) continue;
                for (var c = 0; c < columns.Count && c + 3 < row.Length; c++) texts[columns[c]] = row[c + 3];
            }
            return string.Empty;
        }

        public int GetLanguageIndex(string language)
        {
            var index = mLanguages.FindIndex(l => l.Name == language);
            if (index < 0) index = mLanguages.FindIndex(l => language.StartsWith(l.Name + " (") || l.Name.StartsWith(language + " ("));
            return index;
        }

        public bool TryGetTranslation(string term, string language, out string translation)
        {
            translation = null;
            string[] texts;
            var index = GetLanguageIndex(language);
            if (index < 0 || !mTerms.TryGetValue(term, out texts) || index >= texts.Length || string.IsNullOrEmpty(texts[index])) return false;
            translation = texts[index];
            return true;
        }
    }

    public static class LocalizationManager
    {
        static List<LanguageSource> sources;
        static string current;

        /// <summary>The game's sources: the built-in one is read from its resources at first use.</summary>
        public static List<LanguageSource> Sources
        {
            get
            {
                if (sources == null)
                {
                    sources = new List<LanguageSource> { new LanguageSource() };
                    var asset = Resources.Load("I2Languages", typeof(TextAsset)) as TextAsset;
                    if (asset != null) sources[0].Import_CSV(string.Empty, asset.text, eSpreadsheetUpdateMode.Replace, ',');
                }
                return sources;
            }
        }

        /// <summary>Only a language that a source holds is taken (by name, or by its name before a region); others are ignored.</summary>
        public static string CurrentLanguage
        {
            get
            {
                if (current == null) current = Sources.SelectMany(s => s.mLanguages).Select(l => l.Name).FirstOrDefault() ?? "";
                return current;
            }
            set
            {
                if (string.IsNullOrEmpty(value)) return;
                foreach (var s in Sources)
                {
                    var index = s.GetLanguageIndex(value);
                    if (index >= 0) { current = s.mLanguages[index].Name; LocalizeAll(true); return; }
                }
            }
        }

        public static List<string> GetAllLanguages() { return Sources.SelectMany(s => s.mLanguages).Select(l => l.Name).Distinct().ToList(); }

        /// <summary>The term's text in the current language; where that language lacks it, in the first language that has it
        /// (I2's fallback on a missing translation); null where no source has the term.</summary>
        public static string GetTermTranslation(string Term)
        {
            foreach (var s in Sources)
            {
                string text;
                if (s.TryGetTranslation(Term, CurrentLanguage, out text)) return text;
                foreach (var language in s.mLanguages)
                    if (s.TryGetTranslation(Term, language.Name, out text)) return text;
            }
            return null;
        }

        public static event Action OnLocalizeEvent;
        /// <summary>Tells every localized label to take the current language's texts.</summary>
        public static void LocalizeAll(bool Force = false) { if (OnLocalizeEvent != null) OnLocalizeEvent(); }

        /// <summary>Forgets the loaded sources and language, for a new run in the same process.</summary>
        public static void Reset() { sources = null; current = null; }
    }

    public static class LocalizationReader
    {
        public static string ReadCSVfile(string Path, Encoding encoding) { return File.ReadAllText(Path, encoding); }

        /// <summary>Splits CSV text into rows of fields; a quoted field may hold separators, quotes ("") and line breaks.</summary>
        public static List<string[]> ReadCSV(string text, char separator = ',')
        {
            var rows = new List<string[]>();
            var fields = new List<string>();
            var field = new StringBuilder();
            var quoted = false;
            for (var i = 0; i < text.Length; i++)
            {
                var ch = text[i];
                if (quoted)
                {
                    if (ch == '"' && i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                    else if (ch == '"') quoted = false;
                    else field.Append(ch);
                }
                else if (ch == '"' && field.Length == 0) quoted = true;
                else if (ch == separator) { fields.Add(field.ToString()); field.Clear(); }
                else if (ch == '\n' || ch == '\r')
                {
                    if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    fields.Add(field.ToString()); field.Clear();
                    rows.Add(fields.ToArray()); fields.Clear();
                }
                else field.Append(ch);
            }
            if (field.Length > 0 || fields.Count > 0) { fields.Add(field.ToString()); rows.Add(fields.ToArray()); }
            return rows;
        }
    }
}
