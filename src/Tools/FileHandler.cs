namespace CloudReporter.Tools
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.Json;
    using CloudReporter.Cloud;
    using LicenseClient;

    /// <summary>
    /// Reads and writes the program's settings and report files. Settings live in Config\ under the
    /// working folder (the program's folder); the licence file lives in Config\ under the
    /// application folder, as Lizenz writes it.
    /// </summary>
    public class FileHandler
    {
        private const string ConfigName = "CloudReporter.CFG";
        private const string TillName = "Tills.CFG";
        private const string CloudUrlName = "Cloud.URL";
        /// <summary>
        /// Main config lines 3 to 10 hold the printed header and the company lines, line 11 the logo.
        /// </summary>
        private const int CompanyFirst = 3;
        private const int CompanyLines = 8;
        private const int CompanyImage = 11;

        private static string ConfigPath(string name)
        {
            return Path.Combine(Directory.GetCurrentDirectory(), "Config", name);
        }

        private static List<string> ReadLines(string path)
        {
            return File.Exists(path) ? File.ReadAllLines(path).ToList() : null;
        }

        private static void WriteLines(string path, List<string> lines)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, lines);
        }

        /// <summary>
        /// The main settings, one value a line; the shipped file holds the 17 lines the program reads.
        /// </summary>
        public static List<string> ReadConfigFile()
        {
            return ReadLines(ConfigPath(ConfigName));
        }

        public static void WriteConfigFile(List<string> lines)
        {
            WriteLines(ConfigPath(ConfigName), lines);
        }

        /// <summary>
        /// Returns the named settings file as lines, or null when it does not exist.
        /// </summary>
        public List<string> GetConfigFile(string name)
        {
            return ReadLines(ConfigPath(name));
        }

        public void SetConfigFile(string name, List<string> lines)
        {
            WriteLines(ConfigPath(name), lines);
        }

        /// <summary>
        /// Till lines No:Name:IP:KeyID:Password[:Su:Mo:Tu:We:Th:Fr:Sa], blank lines left out.
        /// </summary>
        public static List<string> ReadTillConfigFile()
        {
            return (ReadLines(ConfigPath(TillName)) ?? new List<string>()).Where(l => l.Trim().Length > 0).ToList();
        }

        /// <summary>
        /// Writes the till lines. The Filialen dialog writes -HIDDEN for the password, so the
        /// password stored for that till number is kept in its place.
        /// </summary>
        public static void WriteTillConfigFile(List<string> lines)
        {
            Dictionary<string, string> stored = new Dictionary<string, string>();
            foreach (string line in ReadTillConfigFile())
            {
                string[] fields = line.Split(':');
                if (fields.Length >= 5)
                {
                    stored[fields[0]] = fields[4];
                }
            }
            List<string> result = new List<string>();
            foreach (string line in lines)
            {
                string[] fields = line.Split(':');
                if (fields.Length >= 5 && fields[4] == "-HIDDEN")
                {
                    fields[4] = stored.TryGetValue(fields[0], out string password) ? password : string.Empty;
                }
                result.Add(string.Join(":", fields));
            }
            WriteLines(ConfigPath(TillName), result);
        }

        /// <summary>
        /// Base address of the cloud service, without a trailing slash; empty when not set.
        /// </summary>
        public static string ReadCloudFile()
        {
            try
            {
                List<string> lines = ReadLines(ConfigPath(CloudUrlName));
                return lines == null || lines.Count == 0 ? string.Empty : lines[0].Trim().TrimEnd('/');
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static List<string> ReadBatchFile(string fullPath)
        {
            return ReadLines(fullPath) ?? new List<string>();
        }

        /// <summary>
        /// The batch files in BatchReports under the working folder, or null without that folder.
        /// </summary>
        public static string[] GetBatchFiles()
        {
            string dir = Path.Combine(Directory.GetCurrentDirectory(), "BatchReports");
            return Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f).ToArray() : null;
        }

        /// <summary>
        /// The last part of a path with its extension, split at \ as well as /.
        /// </summary>
        public static string GetFileName(string path)
        {
            return path.Split('\\', '/').Last();
        }

        /// <summary>
        /// The folder of a file, ending in a separator.
        /// </summary>
        public static string GetDirectory(string file)
        {
            return file.Substring(0, file.LastIndexOfAny(new[] { '\\', '/' }) + 1);
        }

        /// <summary>
        /// The register's files of that day (under Berichte\ShopNo\ECRNo\yyyyMMdd, Temp included)
        /// whose name contains the given name.
        /// </summary>
        public static List<string> GetReports(Shops.Shop shop, string name, DateTime date)
        {
            string dir = Path.Combine(Directory.GetCurrentDirectory(), "Berichte", shop.ShopNo.ToString(), shop.ECRNo.ToString(), date.ToString("yyyyMMdd"));
            if (!Directory.Exists(dir))
            {
                return new List<string>();
            }
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => GetFileName(f).Contains(name)).OrderBy(f => f).ToList();
        }

        /// <summary>
        /// Deletes a folder with all it holds; a missing folder is left alone.
        /// </summary>
        public static void deleteDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        /// <summary>
        /// The printed header and company lines, empty lines at the end left out. The print layout
        /// takes up to 2 lines or at least 6, so 3 to 5 lines are filled up to 6.
        /// </summary>
        public static List<string> GetCompanyInfo()
        {
            List<string> info = ReadConfigFile().Skip(CompanyFirst).Take(CompanyLines).ToList();
            while (info.Count > 0 && info[info.Count - 1].Trim().Length == 0)
            {
                info.RemoveAt(info.Count - 1);
            }
            while (info.Count > 2 && info.Count < 6)
            {
                info.Add(string.Empty);
            }
            return info;
        }

        /// <summary>
        /// Path of the logo printed on reports, or an empty string.
        /// </summary>
        public static string GetCompanyImage()
        {
            return ReadConfigFile()[CompanyImage];
        }

        /// <summary>
        /// The stored licence (Config\Lizenz.TXT under the application folder), or null when there
        /// is none or it cannot be read.
        /// </summary>
        public static Lizenz.License GetLicenseFromFile()
        {
            try
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Lizenz.TXT");
                if (!File.Exists(path))
                {
                    return null;
                }
                string json = new AESConverter().Decrypt(Encoding.Default.GetString(File.ReadAllBytes(path)));
                return JsonSerializer.Deserialize<Lizenz.License>(json);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Stores the token state that DatevUpload reads from Config\archivestate.log.
        /// </summary>
        public void saveArchivestate(string json)
        {
            WriteLines(ConfigPath("archivestate.log"), new List<string> { json });
        }
    }
}
