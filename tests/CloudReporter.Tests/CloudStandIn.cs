/*
 * Runs CloudService.exe under mono with a data folder and a free loopback port, waits until it
 * reports listening, and writes that address into the program folder's Config/Cloud.URL so the
 * program under test talks to it; Dispose stops the process.
 */
namespace CloudReporter.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;

    /// <summary>
    /// Starts the cloud service stand-in (stubs/CloudService) on a free loopback port with a data
    /// folder of the test's own, and points the program folder's Config\Cloud.URL at it.
    /// </summary>
    public class CloudStandIn : IDisposable
    {
        private readonly Process process;

        public CloudStandIn(string programFolder, string dataFolder)
        {
            int port = FreePort();
            string exe = Path.Combine(RepoRoot(), "stubs", "CloudService", "bin", "Debug", "net48", "CloudService.exe");
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" \"" + dataFolder + "\" " + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            string line;
            // Blocks until a line starting with "listening"; a null line, as when the process
            // exits first, also ends the wait.
            while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("listening"))
            {
            }
            // The rest of the output is drained in the background so a full pipe never stalls the
            // service.
            process.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
            File.WriteAllText(Path.Combine(programFolder, "Config", "Cloud.URL"), "http://127.0.0.1:" + port + "/api");
        }

        public static int FreePort()
        {
            // Port 0 lets the system choose an unused port, which is read back and released for
            // the caller.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static string RepoRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "CloudReporter.sln")))
            {
                // TrimEnd drops a trailing separator first, so GetDirectoryName returns the parent
                // rather than the same folder.
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return dir;
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
            }
            process.WaitForExit();
        }
    }
}
