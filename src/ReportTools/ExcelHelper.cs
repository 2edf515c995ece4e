namespace CloudReporter.ReportTools
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using CloudReporter.Cloud;
    using CloudReporter.ReportBoxes;
    using MiniExcel = MiniExcelLibs.MiniExcel;

    /// <summary>
    /// Writes report spreadsheets (xlsx) to Excel\ under the working folder and returns their paths.
    /// Fields that read as invariant decimals become number cells.
    /// </summary>
    internal class ExcelHelper
    {
        /// <summary>
        /// One workbook per report: title, date and column titles, then one row per report line.
        /// </summary>
        public string CreateExcelFile(ReportPrint.ReportContent content)
        {
            List<string> rows = new List<string> { content.ReportName, content.CurDate.ToString("dd.MM.yyyy"), string.Join(";", content.header) };
            rows.AddRange(content.lines ?? new string[0]);
            return Write("Report_" + content.ReportNo + "_" + content.CurDate.ToString("yyyyMMdd") + ".xlsx", rows);
        }

        /// <summary>
        /// The month's item list (report 114 of the current input mode, for the month of the chosen
        /// start day): kind REP_ITEMS_PAYED_IN_EUR the items sold with a positive quantity,
        /// REP_RETURNED_ITEMS_IN_EUR those with a negative quantity (returns). The sales data holds no
        /// currency, so REP_ITEMS_PAYED_IN_USD gives the paid items again.
        /// </summary>
        public string CreateMonthlyExcelFile(int kind, DateTime month)
        {
            ClientHttp.SalesResponce response = Main.CurDataInput == Main.INPUT_DIRECTLY ? new ClientOnline().GetReport(BoxText.MonthlyItem) : new ClientHttp().GetCloudReport(BoxText.MonthlyItem);
            List<string> rows = new List<string> { BoxText.getHeadText(BoxText.MonthlyItem), month.ToString("MM.yyyy") };
            foreach (string line in response.SalesData ?? new string[0])
            {
                string[] fields = line.Split(';');
                if (fields.Length > 3 && decimal.TryParse(fields[2], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal qty)
                    && (kind == BoxText.REP_RETURNED_ITEMS_IN_EUR ? qty < 0 : qty > 0))
                {
                    rows.Add(line);
                }
            }
            return Write("Items_" + kind + "_" + month.ToString("yyyyMM") + ".xlsx", rows);
        }

        private static string Write(string name, List<string> rows)
        {
            string[][] cells = rows.Select(r => (r ?? string.Empty).Split(';')).ToArray();
            int columns = cells.Max(c => c.Length);
            List<Dictionary<string, object>> sheet = new List<Dictionary<string, object>>();
            foreach (string[] row in cells)
            {
                Dictionary<string, object> values = new Dictionary<string, object>();
                for (int i = 0; i < columns; i++)
                {
                    string text = i < row.Length ? row[i].Trim() : string.Empty;
                    values[((char)('A' + i)).ToString()] = decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal number) ? (object)number : text;
                }
                sheet.Add(values);
            }
            string dir = Path.Combine(Directory.GetCurrentDirectory(), "Excel");
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            MiniExcel.SaveAs(path, sheet, printHeader: false, overwriteFile: true);
            return path;
        }
    }
}
