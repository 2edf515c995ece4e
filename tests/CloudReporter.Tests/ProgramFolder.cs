namespace CloudReporter.Tests
{
    using System;
    using System.IO;

    /// <summary>
    /// Runs each test in a fresh copy of the program's output folder (settings and language
    /// files), as the program runs from its own folder.
    /// </summary>
    public class ProgramFolder : IDisposable
    {
        private readonly string previous = Directory.GetCurrentDirectory();

        public ProgramFolder()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cr-test-" + Guid.NewGuid().ToString("N"));
            string source = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string dir in new[] { "Config", "Language" })
            {
                Directory.CreateDirectory(System.IO.Path.Combine(Path, dir));
                foreach (string file in Directory.GetFiles(System.IO.Path.Combine(source, dir)))
                {
                    File.Copy(file, System.IO.Path.Combine(Path, dir, System.IO.Path.GetFileName(file)));
                }
            }
            Directory.SetCurrentDirectory(Path);
        }

        public string Path { get; }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(previous);
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
