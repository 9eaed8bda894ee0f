/*
 * Each program test builds a fresh folder with Runner, pipes typed input into the built program,
 * and checks the printed text and the files it leaves behind. One test calls VersionMaker directly
 * on a temporary data folder instead. Each program run starts in the state that its folder and any
 * earlier runs in the same test leave behind.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Versioner;
using Xunit;

namespace WordsCheck.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void FirstStartAsksTheLanguageAndLaterStartsReadIt()
        {
            string folder = Runner.NewFolder(true, "animals.csv", "dog;Hund\n");
            // "x" is not a number and "3" is past the two listed languages, so both are refused
            // before "1" picks Deutsch and "2" ends.
            string output = Runner.Run(folder, "x\n3\n1\n2\n");
            // Deutsch is listed before English because the names sort that way ordinally.
            Assert.Contains("1-Deutsch\n2-English\n", output);
            Assert.Contains("Incorrect Input!", output);
            Assert.Contains("Could not find your selection!", output);
            Assert.Contains("Lade die Wortlisten...", output);
            Assert.Contains("2-Beenden", output);
            Assert.Contains("Auf Wiedersehen!", output);
            Assert.EndsWith("\nDeutsch", File.ReadAllText(Path.Combine(folder, "lang")));

            // The stored lang file makes the second run skip the language question and find the
            // lists already loaded.
            output = Runner.Run(folder, "2\n");
            Assert.DoesNotContain("Select your language", output);
            Assert.Contains("Die Wortlisten sind geladen.", output);
        }

        [Fact]
        public void LaterStartReloadsOnlyNewAndChangedLists()
        {
            string folder = Runner.NewFolder(false, "a.csv", "dog;Hund\n", "b.csv", "cat;Katze\n");
            string output = Runner.Run(folder, "3\n");
            // Ordinal order puts "Exit" before the lowercase list names, so the expected arrays
            // are already sorted.
            Assert.Equal(new[] { "Exit", "a", "b" }, MenuEntries(output));
            Assert.True(File.Exists(Path.Combine(folder, "data.xml")));
            Assert.True(File.Exists(Path.Combine(folder, "version.xml")));

            // Rewriting a.csv with new content changes its hash, and c.csv is new; b.csv stays as
            // it was.
            File.WriteAllText(Path.Combine(folder, "data", "a.csv"), "horse;Pferd\n");
            File.WriteAllText(Path.Combine(folder, "data", "c.csv"), "bird;Vogel\n");
            output = Runner.Run(folder, "4\n");
            Assert.Equal(new[] { "Exit", "a", "b", "c" }, MenuEntries(output));
            string data = File.ReadAllText(Path.Combine(folder, "data.xml"));
            // "Hund" must be gone, so a changed list replaces its old words instead of adding to
            // them.
            Assert.DoesNotContain("Hund", data);
            Assert.Contains("Pferd", data);
            Assert.Contains("Katze", data);
            Assert.Contains("Vogel", data);
        }

        [Fact]
        public void MergeReturnsNewAndChangedFilesOnly()
        {
            string folder = Directory.CreateTempSubdirectory("versions").FullName;
            string version_path = Path.Combine(folder, "version.xml");
            string data = Directory.CreateDirectory(Path.Combine(folder, "data")).FullName;
            File.WriteAllText(Path.Combine(data, "a.csv"), "dog;Hund");
            File.WriteAllText(Path.Combine(data, "b.csv"), "cat;Katze");
            VersionMaker maker = new VersionMaker(data);
            // With no version file yet, both files count as new.
            Assert.Equal(2, maker.Merge(version_path).Count);

            maker.WriteVersionXML(version_path);
            File.WriteAllText(Path.Combine(data, "a.csv"), "horse;Pferd");
            // b.csv is written again with the same content; versions are content hashes, so it is
            // not reported.
            File.WriteAllText(Path.Combine(data, "b.csv"), "cat;Katze");
            File.WriteAllText(Path.Combine(data, "c.csv"), "bird;Vogel");
            string[] merged = maker.Merge(version_path).Select((a) => Path.GetFileName(a.Path)).OrderBy((a) => a).ToArray();
            Assert.Equal(new[] { "a.csv", "c.csv" }, merged);
        }

        [Fact]
        public void WordTestCountsRightAnswersOutOfWordsAsked()
        {
            // "hound" is right only for the dog, whichever side is asked; the menu asks again on it,
            // so each round's input fits however many words the round asks.
            string words = "dog,hound;Hund,hound\n" + string.Concat(Enumerable.Repeat("cat;Katze\n", 9));
            string round = "1\n" + string.Concat(Enumerable.Repeat("hound\n", 10));
            string output = Runner.Run(Runner.NewFolder(false, "animals.csv", words), string.Concat(Enumerable.Repeat(round, 5)) + "2\n");
            Match[] results = Regex.Matches(output, @"(\d+) of (\d+) right").ToArray();
            // Five rounds give five result lines.
            Assert.Equal(5, results.Length);
            // Only the dog can be answered right, so the right answers summed over all rounds must
            // equal the times dog or Hund was asked.
            Assert.Equal(Regex.Matches(output, "(dog|Hund) = ").Count, results.Sum((a) => int.Parse(a.Groups[1].Value)));
            // Every asked word prints " = ", so the totals summed over all rounds must equal the
            // questions asked.
            Assert.Equal(Regex.Matches(output, " = ").Count, results.Sum((a) => int.Parse(a.Groups[2].Value)));
            // The words are asked in a random order, so not every round starts with the first one.
            Assert.Contains(Regex.Matches(output, @">> (\w+) = "), (a) => a.Groups[1].Value == "cat" || a.Groups[1].Value == "Katze");
        }

        /// <summary>
        /// The cases are an unknown menu number, an empty list file, and a line with no ";"
        /// separator.
        /// </summary>
        [Theory]
        [InlineData("dog;Hund\n", "5\n2\n", "Could not find your selection '5'\n>> Goodbye!")]
        [InlineData("", "1\n2\n", "0 of 0 right")]
        [InlineData("dog\n", "", "The Line 'dog' is not in CSV-Format!")]
        public void MenuAndListsEdgeCases(string csv, string input, string expected)
        {
            Assert.Contains(expected, Runner.Run(Runner.NewFolder(false, "animals.csv", csv), input));
        }

        private static string[] MenuEntries(string output)
        {
            // Only single-digit entries at the start of a line match, for example "1-Deutsch"
            // yields "Deutsch".
            return Regex.Matches(output, @"^\d-(\w+)$", RegexOptions.Multiline).Select((a) => a.Groups[1].Value).OrderBy((a) => a, StringComparer.Ordinal).ToArray();
        }
    }
}
