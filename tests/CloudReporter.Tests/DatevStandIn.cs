namespace CloudReporter.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// Starts the DATEV service stand-in (stubs/DatevService) on a free loopback port with a copy
    /// of its data folder, and points the program folder's Config\Datev.URL at it.
    /// </summary>
    public class DatevStandIn : IDisposable
    {
        private readonly Process process;

        public DatevStandIn(string programFolder)
        {
            string stub = Path.Combine(CloudStandIn.RepoRoot(), "stubs", "DatevService");
            // The "N" format gives 32 hex digits without dashes, so every instance gets its own
            // folder.
            DataFolder = Path.Combine(Path.GetTempPath(), "datev-data-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            // Only top-level files are copied; subfolders of data are not.
            foreach (string file in Directory.GetFiles(Path.Combine(stub, "data")))
            {
                File.Copy(file, Path.Combine(DataFolder, Path.GetFileName(file)));
            }
            int port = CloudStandIn.FreePort();
            process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(stub, "bin", "Debug", "net48", "DatevService.exe") + "\" \"" + DataFolder + "\" " + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            string line;
            // Blocks until a line starting with "listening" arrives, or until the output ends
            // because the process closed it.
            while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("listening"))
            {
            }
            // Drains later output without awaiting it, so the child never stalls on a full pipe.
            process.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
            // Token endpoint first, tenants base path (ending in '/') second.
            File.WriteAllLines(Path.Combine(programFolder, "Config", "Datev.URL"), new[]
            {
                "http://127.0.0.1:" + port + "/token",
                "http://127.0.0.1:" + port + "/karo/api/cash-register/v1/tenants/"
            });
        }

        public string DataFolder { get; }

        public void Dispose()
        {
            // Kill throws on a process that has already exited. WaitForExit lets the process
            // release the folder before it is deleted.
            if (!process.HasExited)
            {
                process.Kill();
            }
            process.WaitForExit();
            // If the folder is still locked, it stays in the temp path.
            try { Directory.Delete(DataFolder, true); } catch (IOException) { }
        }
    }
}
