using System;
using System.Diagnostics;
using System.IO;

namespace WordsCheck.Tests
{
    /// <summary>
    /// Starts the built program as a user does, in a folder of its own holding langs/ and data/.
    /// </summary>
    static class Runner
    {
        /// <summary>
        /// Makes a fresh folder with the program's langs/ and data/ holding the given CSVs, given as
        /// name and content pairs; lang is stored as English unless the language is to be asked.
        /// </summary>
        public static string NewFolder(bool ask_lang, params string[] csvs)
        {
            string folder = Directory.CreateTempSubdirectory("wordscheck").FullName;
            Directory.CreateDirectory(Path.Combine(folder, "langs"));
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "langs")))
                File.Copy(file, Path.Combine(folder, "langs", Path.GetFileName(file)));
            Directory.CreateDirectory(Path.Combine(folder, "data"));
            for (int i = 0; i < csvs.Length; i += 2)
                File.WriteAllText(Path.Combine(folder, "data", csvs[i]), csvs[i + 1]);
            if (!ask_lang)
                File.WriteAllText(Path.Combine(folder, "lang"), "English");
            return folder;
        }

        /// <summary>
        /// Runs the program in folder, types input and returns what it printed, errors included.
        /// Pause's ReadKey throws on redirected input, after the exit text has been printed.
        /// </summary>
        public static string Run(string folder, string input)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "WordsCheck.dll"));
            info.WorkingDirectory = folder;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            Process process = Process.Start(info);
            process.StandardInput.Write(input);
            process.StandardInput.Close();
            // A program stuck asking again never ends by itself.
            if (!process.WaitForExit(30000))
                process.Kill();
            return process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
        }
    }
}
