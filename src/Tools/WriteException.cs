namespace CloudReporter.Tools
{
    using System;
    using System.IO;

    /// <summary>
    /// Appends caught exceptions to ErrorLog.TXT in the working folder. It never throws, because
    /// it is called inside catch blocks.
    /// </summary>
    public static class WriteException
    {
        public static void ErrorLogging(Exception ex, string context)
        {
            try
            {
                File.AppendAllText(Path.Combine(Directory.GetCurrentDirectory(), "ErrorLog.TXT"),
                    DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + " " + context + ": " + ex.Message + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}
