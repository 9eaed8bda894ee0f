using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace Versioner
{
    /// <summary>
    /// Keeps the versions (SHA-256 of the content) of the files of a folder in a version file, and
    /// tells which files are new or changed since it was written.
    /// </summary>
    public class VersionMaker
    {
        private string folder;

        public VersionMaker(string folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// Returns the files of the folder that the version file at path does not hold with their
        /// current version; every file when there is no version file.
        /// </summary>
        public List<XMLFile.File> Merge(string path)
        {
            List<XMLFile.File> known = new List<XMLFile.File>();
            if (File.Exists(path))
            {
                StreamReader reader = new StreamReader(path, Encoding.UTF8);
                known = ((XMLFile)new XmlSerializer(typeof(XMLFile)).Deserialize(reader)).Files;
                reader.Close();
            }
            return GetCurrentFiles().Where((a) => !known.Any((b) => b.Path == a.Path && b.Version == a.Version)).ToList();
        }

        /// <summary>
        /// Writes the current version of every file of the folder to path.
        /// </summary>
        public void WriteVersionXML(string path)
        {
            XMLFile xml = new XMLFile();
            xml.Files = GetCurrentFiles();
            StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8);
            new XmlSerializer(typeof(XMLFile)).Serialize(writer, xml);
            writer.Close();
        }

        private List<XMLFile.File> GetCurrentFiles()
        {
            List<XMLFile.File> files = new List<XMLFile.File>();
            foreach (string file in Directory.EnumerateFiles(folder))
            {
                XMLFile.File entry = new XMLFile.File();
                entry.Path = file;
                entry.Version = Convert.ToHexString(SHA256.HashData(File.ReadAllBytes(file)));
                files.Add(entry);
            }
            return files;
        }

        /// <summary>
        /// The content of the version file.
        /// </summary>
        public class XMLFile
        {
            public List<File> Files = new List<File>();

            public class File
            {
                public string Path;
                public string Version;
            }
        }
    }
}
