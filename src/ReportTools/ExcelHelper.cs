namespace CloudReporter.ReportTools
{
    using System;

    internal class ExcelHelper
    {
        public string CreateExcelFile(ReportPrint.ReportContent content)
        {
            return null;
        }

        public string CreateMonthlyExcelFile(int kind, DateTime month)
        {
            return null;
        }
    }
}
