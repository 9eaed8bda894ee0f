using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LetterDB
{
    /// <summary>
    /// The program's texts in every language, read from langs/: one file a language, named after it
    /// (langs/English.lang), one "Key=Value" a line; a line starting with "#" is a comment.
    /// </summary>
    public class Translator
    {
        private const string langs_path = "langs";
        private SortedDictionary<string, Dictionary<string, string>> texts =
            new SortedDictionary<string, Dictionary<string, string>>(StringComparer.Ordinal);

        public Translator()
        {
            foreach (string file in Directory.EnumerateFiles(langs_path, "*.lang"))
            {
                Dictionary<string, string> lang_texts = new Dictionary<string, string>();
                foreach (string line in File.ReadAllLines(file))
                {
                    int split = line.IndexOf('=');
                    if (!line.StartsWith("#") && split > 0)
                        lang_texts[line.Substring(0, split)] = line.Substring(split + 1);
                }
                texts.Add(Path.GetFileNameWithoutExtension(file), lang_texts);
            }
        }

        /// <summary>
        /// The names of the languages, ordered by name.
        /// </summary>
        public string[] GetLangs()
        {
            return texts.Keys.ToArray();
        }

        /// <summary>
        /// The text of key in lang.
        /// </summary>
        public string GetValue(string lang, string key)
        {
            return texts[lang][key];
        }
    }
}
