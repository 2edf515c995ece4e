namespace CloudReporter.Tools
{
    public static class DatevLogFile
    {
        public static void CreateLogFileEntry(string entry)
        {
        }

        public static bool existTenantID()
        {
            return false;
        }
    }
}
