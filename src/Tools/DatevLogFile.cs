namespace CloudReporter.Tools
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// The DATEV log: one dated line per entry in Config\Datev.log under the working folder.
    /// </summary>
    public static class DatevLogFile
    {
        public static string LogFilePath
        {
            get { return Path.Combine(Directory.GetCurrentDirectory(), "Config", "Datev.log"); }
        }

        public static void CreateLogFileEntry(string entry)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));
            File.AppendAllText(LogFilePath, DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + "  " + entry + Environment.NewLine);
        }

        /// <summary>
        /// True when Config\tenantId.log exists and its last line holds a tenant id, as DatevUpload
        /// reads it.
        /// </summary>
        public static bool existTenantID()
        {
            List<string> lines = new FileHandler().GetConfigFile("tenantId.log");
            return lines != null && !string.IsNullOrWhiteSpace(lines.LastOrDefault());
        }
    }
}
