namespace CloudReporter.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// Puts the register tool stand-in (stubs/ZalteRex) into the program folder, where the program
    /// starts it, with a register data folder of the test's own (ZALTEREX_DATA).
    /// </summary>
    public class RegisterStandIn : IDisposable
    {
        private readonly string previous = Environment.GetEnvironmentVariable("ZALTEREX_DATA");

        public RegisterStandIn(string programFolder, string data = null)
        {
            string bin = Path.Combine(CloudStandIn.RepoRoot(), "stubs", "ZalteRex", "bin", "Debug", "net48");
            foreach (string name in new[] { "ZalteRex.exe", "ZalteRex.exe.config" })
            {
                File.Copy(Path.Combine(bin, name), Path.Combine(programFolder, name), true);
            }
            // Mono starts the tool only with the executable bit set.
            Process.Start("/bin/chmod", "+x \"" + Path.Combine(programFolder, "ZalteRex.exe") + "\"").WaitForExit();
            Data = data ?? Path.Combine(programFolder, "registers");
            Environment.SetEnvironmentVariable("ZALTEREX_DATA", Data);
        }

        public string Data { get; }

        /// <summary>
        /// Writes a register's password and its sales of one day (shared sales-record lines).
        /// </summary>
        public void WriteSales(string ip, string password, DateTime day, params string[] lines)
        {
            string sales = Path.Combine(Data, ip, "sales");
            Directory.CreateDirectory(sales);
            File.WriteAllText(Path.Combine(Data, ip, "password.txt"), password);
            File.WriteAllLines(Path.Combine(sales, day.ToString("yyyyMMdd") + ".txt"), lines);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("ZALTEREX_DATA", previous);
        }
    }
}
