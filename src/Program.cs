/*
 * Runs a console vocabulary quiz over word lists called zones, each built from one
 * semicolon-separated CSV file. Main first sets the interface language, then either loads the
 * cached zone list from an XML file and re-parses the CSV files that the version data's Merge
 * returns, or builds every zone from the CSV folder when there is no cache. In both cases it saves
 * the cache and writes the version file. It then loops through a numbered menu, quizzing the
 * chosen zone until the exit entry is picked.
 */
using LetterDB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using Versioner;

namespace WordsCheck
{
    class Program
    {
        /// <summary>
        /// Stays null until Main sets it from GetLang, so no GetTranslation call may run before
        /// that.
        /// </summary>
        private static string user_lang = null;
        private static Translator translator = new Translator();
        private static List<Zone> data = new List<Zone>();
        /// <summary>
        /// A const can be used in a static field initializer, so the CSV folder name is already set
        /// here.
        /// </summary>
        private static VersionMaker version_data = new VersionMaker(new_data_path);
        private const string data_path = "data.xml";
        private const string new_data_path = "data";

        static void Main(string[] args)
        {
            Console.WriteLine("Welcome to WordsCheck!");
            user_lang = GetLang(translator.GetLangs());
            Console.WriteLine(GetTranslation("Start.Load"));

            if (File.Exists(data_path))
            {
                // Replaces the whole data list, so it must run before the reloaded zones are
                // merged into it.
                LoadWordDataXML();

                List<VersionMaker.XMLFile.File> to_reload = version_data.Merge("version.xml");
                foreach (VersionMaker.XMLFile.File file in to_reload)
                {
                    string name = Path.GetFileNameWithoutExtension(file.Path);
                    // Drops any cached zone with the same file name so a reloaded file replaces it
                    // instead of adding a duplicate; the new zone goes to the end of the list,
                    // which moves it to the end of the menu.
                    data.RemoveAll((a) => a.Name == name);

                    data.Add(new Zone(name, ParseCSV(file.Path)));
                }
                SaveWordDataXML();

                version_data.WriteVersionXML("version.xml");
            }
            else
            {
                // The zone name is the file name without extension, so "data/animals.csv" gives
                // the zone "animals".
                foreach (string file in Directory.EnumerateFiles(new_data_path, "*.csv"))
                    data.Add(new Zone(Path.GetFileNameWithoutExtension(file), ParseCSV(file)));
                SaveWordDataXML();
                version_data.WriteVersionXML("version.xml");
            }

            Console.WriteLine(GetTranslation("Start.Complete"));

            string select = "";
            
            Result result;
            // The menu returns only names taken from data or "quit", so the Find below always
            // matches a zone.
            while ((select = WriteMainMenue()) != "quit")
            {
                result = TestWords(data.Find(i => i.Name == select).Words);
                Console.WriteLine(GetTranslation("Test.Result"), result.Right, result.Count);
            }

            Pause(GetTranslation("Exit"));
            // Ends the process with the current exit code, which is 0 unless something has set it.
            Environment.Exit(Environment.ExitCode);
        }

        static string GetTranslation(string key)
        {
            return translator.GetValue(user_lang, key);
        }
        /// <summary>
        /// A language saved in the "lang" file wins; only without that file is the user asked, and
        /// the choice is then saved there.
        /// </summary>
        static string GetLang(string[] langs)
        {
            if (!File.Exists("lang"))
            {
                Dictionary<int, string> langs_numbered = new Dictionary<int, string>();

                int count = 1;
                Console.WriteLine("Select your language: ");
                foreach (string lang in langs)
                {
                    Console.WriteLine("{0}-{1}", count, lang);
                    // Menu numbers start at 1, so with two languages the valid choices are 1 and
                    // 2.
                    langs_numbered.Add(count, lang);
                    count++;
                }
                Console.Write(">> ");
                int select;
                // The first loop only makes sure the input is a number; the next loop then asks
                // again until the number is one of the listed entries.
                while (!int.TryParse(Console.ReadLine(), out select))
                {
                    Console.WriteLine("Incorrect Input!");
                    Console.Write(">> ");
                }
                while (!langs_numbered.ContainsKey(select))
                {
                    Console.WriteLine("Could not find your selection!");
                    Console.Write(">> ");
                    while (!int.TryParse(Console.ReadLine(), out select))
                    {
                        Console.WriteLine("Incorrect Input!");
                        Console.Write(">> ");
                    }
                }

                string clean_lang = langs_numbered[select];
                // The header line starts with '#', which GetLangFromFile skips, so its second line
                // is what gets read back.
                File.WriteAllText("lang", "#Your selected Language\n" + clean_lang);


                return clean_lang;
            }
            else
                return GetLangFromFile("lang");
        }
        /// <summary>
        /// Returns the first line that does not start with '#'. If every line does, it throws
        /// FileLoadException.
        /// </summary>
        static string GetLangFromFile(string path)
        {
            using StreamReader reader = new StreamReader(path);
            do
            {
                string line = reader.ReadLine();
                if (!line.StartsWith("#"))
                    return line;

            } while (!reader.EndOfStream);

            throw new FileLoadException("Could not find a valid Language");
        }

        static string WriteMainMenue()
        {
            // After the loop count is one past the last zone and is used as the number of the exit
            // entry.
            int count = 1;
            Dictionary<int, string> zone_numbered = new Dictionary<int, string>();
            foreach (var zone in data)
            {
                Console.WriteLine("{0}-{1}", count, zone.Name);
                zone_numbered.Add(count, zone.Name);
                count++;
            }
            Console.WriteLine("{0}-{1}", count, translator.GetValue(user_lang, "Menue.Exit"));
            Console.Write(">> ");

            int select;
            string selectline = Console.ReadLine();
            while (!int.TryParse(selectline, out select))
            {
                Console.WriteLine("Incorrect Input");
                Console.Write(">> ");
                selectline = Console.ReadLine();
            }

            // The exit entry is numbered one past the last zone, so with three zones 4 means quit.
            while (select != count && !zone_numbered.ContainsKey(select))
            {
                Console.WriteLine("Could not find your selection '" + select + "'");
                Console.Write(">> ");
                selectline = Console.ReadLine();
                while (!int.TryParse(selectline, out select))
                {
                    Console.WriteLine("Incorrect Input");
                    Console.Write(">> ");
                    selectline = Console.ReadLine();
                }
            }
            if (select == count)
                return "quit";

            return zone_numbered[select];
        }

        public static void Pause(string message)
        {
            Console.WriteLine(message);
            Console.ReadKey();
        }

        /// <summary>
        /// Each line becomes one Word. A line without ';', including a blank one, makes ParseEntry
        /// throw a FormatException, which ends parsing of the whole file.
        /// </summary>
        static List<Word> ParseCSV(string file)
        {
            List<Word> words = new List<Word>();

            using StreamReader reader = new StreamReader(file);

            // An empty file gives no words.
            while (!reader.EndOfStream)
            {
                string line = reader.ReadLine();
                words.Add(ParseEntry(line));
            }

            return words;
        }

        /// <summary>
        /// Text before the first ';' fills Lang_1 and text after it fills Lang_2; commas split
        /// alternatives, so "Hund,Köter;dog" gives Lang_1 = {"Hund","Köter"} and Lang_2 = {"dog"}.
        /// Any further ';' fields are ignored.
        /// </summary>
        static Word ParseEntry(string line)
        {
            if (line.Contains(';'))
            {
                string[] split = line.Split(';');
                Word parsed = new Word();
                if(split[0].Contains(','))
                    parsed.Lang_1 = split[0].Split(',');
                else
                    parsed.Lang_1 = new string[] { split[0] };

                if(split[1].Contains(','))
                    parsed.Lang_2 = split[1].Split(',');
                else
                    parsed.Lang_2 = new string[] { split[1] };

                return parsed;
            }
            else
                throw new FormatException("The Line '" + line + "' is not in CSV-Format!");
        }

        static Result TestWords(List<Word> words)
        {
            Random random = new Random();
            Result result = new Result();

            // Upper bound is exclusive, so count is between 1 and words.Count; an empty list asks
            // nothing.
            int count = words.Count == 0 ? 0 : random.Next(1, words.Count + 1);
            // Count is the number of words asked.
            result.Count = count;

            // Words are asked in a random order, each at most once.
            List<Word> order = words.OrderBy((a) => random.Next()).ToList();
            for (int cur = 0; cur < count; cur++)
            {
                Word word = order[cur];
                // Next(0, 2) yields 0 or 1, so each word is asked in one of the two directions
                // with equal chance.
                int direction = random.Next(0, 2);
                if (direction == 1)
                {
                    // Only the first alternative is shown as the prompt, but any alternative of
                    // the other side counts as right.
                    Console.Write(word.Lang_1[0] + " = ");
                    string input = Console.ReadLine();
                    // Enumerable.Contains compares whole strings exactly, so case differences or
                    // extra spaces count as wrong.
                    if (word.Lang_2.Contains(input))
                        result.Right++;
                    else
                        result.False++;
                }
                else
                {
                    Console.Write(word.Lang_2[0] + " = ");
                    string input = Console.ReadLine();
                    if (word.Lang_1.Contains(input))
                        result.Right++;
                    else
                        result.False++;
                }
            }

            return result;
        }

        static void SaveWordDataXML()
        {
            // Passing false overwrites the file, so the cache always holds exactly the current
            // data list.
            StreamWriter writer = new StreamWriter(data_path, false, Encoding.UTF8);
            XmlSerializer serializer = new XmlSerializer(typeof(List<Zone>));
            serializer.Serialize(writer, data);
            writer.Flush();
            writer.Close();
        }
        static void LoadWordDataXML()
        {
            StreamReader reader = new StreamReader(data_path, Encoding.UTF8);
            data = (List<Zone>)new XmlSerializer(typeof(List<Zone>)).Deserialize(reader);
            reader.Close();
        }
    }

    /// <summary>
    /// Name comes from the source CSV file name and is the key used for both the menu and the
    /// reload step.
    /// </summary>
    public struct Zone
    {
        public Zone(string name, List<Word> words)
        {
            Name = name;
            Words = words;
        }

        public string Name;
        public List<Word> Words;
    }
    /// <summary>
    /// After TestWords, Right plus False equals Count.
    /// </summary>
    public struct Result
    {
        public int Right;
        public int False;
        public int Count;
    }
    /// <summary>
    /// Each side holds one or more accepted spellings, and index 0 is the one shown as the prompt.
    /// </summary>
    public struct Word
    {
        public string[] Lang_1;
        public string[] Lang_2;
        public int false_translation_count;
        public int right_translation_count;
    }
}
