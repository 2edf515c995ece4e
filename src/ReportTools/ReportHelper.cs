/*
 * Builds day report text files for one shop and register from semicolon-separated till report
 * files, inside the working directory's folder Berichte, then ShopNo, ECRNo and the date as
 * yyyyMMdd. DevideReportFile first cuts a combined day report into one file per section, named
 * after the section's -<#9 marker line. The Create*Report methods then sum each section's rows
 * into FinReport, FreeReport, ItemReport, DeptReport, GroupReport and ClerkReport TXT files and
 * fill the current-till columns with zero strings. For the start day, DevideTempReport instead
 * cuts Temp\FILE0998.KRF into 7xxxxxx.KRF files, and the Add*Report methods copy those values into
 * the current-till columns of the same TXT files before the Temp folder is removed.
 * CreateHourlyReport groups timestamped rows by hour and record number, and each nested
 * Till*Report class holds one TXT line with every number kept as a formatted string.
 */
using CloudReporter.Cloud;
using CloudReporter.Tools;
using CloudReporter.Reporter.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace CloudReporter.ReportTools
{
    /// <summary>
    /// Keeps no state of its own: data passes between its methods only through files on disk, so
    /// the order of calls matters. A later Create*Report call deletes and rebuilds its TXT file
    /// with zero current-till columns, which discards what the Add*Report methods wrote into it.
    /// </summary>
    class ReportHelper
    {
        /// <summary>
        /// Splits each file found under the name "Tagesbericht" into section files, then rebuilds
        /// all six TXT totals for the date. The splitting must come first, because the section
        /// names passed below are exactly the file names DevideReportFile(String) gives to the
        /// sections it writes.
        /// </summary>
        public void CreateDailyReport(Cloud.Shops.Shop shop, DateTime date)
        {

            List<string> files = FileHandler.GetReports(shop, "Tagesbericht", date);

            if (files.Count > 0)
            {

                foreach (string file in files)
                {
                    // DevideReportFile deletes the source file once its sections are written, so
                    // each "Tagesbericht" file is used up here.
                    DevideReportFile(file);
                }
            }
            // Each Create call deletes its TXT file before summing, so running CreateDailyReport
            // again rebuilds the totals from the section files instead of adding onto an earlier
            // result.
            CreateFinReport(shop, date, "Finanzen");

            CreateFreeReport(shop, date, "Freie Funktionen");
            CreateItemReport(shop, date, "Artikel");
            CreateDepartmentReport(shop, date, "Warengruppen");
            CreateGroupReport(shop, date, "Hauptgruppen");
            // "Bediener Gesamt" is the name DevideReportFile(String) gives to rows under a
            // -<#9000017 marker line.
            CreateClerkReport(shop, date, "Bediener Gesamt");
        }
        /// <summary>
        /// Works on the Temp folder of the day returned by Main.GetStartTime. While today is still
        /// that day, the temp report is split and its values go into the current-till columns. Once
        /// the day has changed, a missing day folder makes it request the day report through
        /// ClientOnline.GetDailyReport and then delete Temp. On a new day with the folder already
        /// present, it does nothing.
        /// </summary>
        public void DevideTempReport(Cloud.Shops.Shop shop)
        {

            // Formatting both dates as yyyyMMdd and comparing the strings compares only the
            // calendar day. A start at 23:59 and a check at 00:01 count as different days, while
            // any two times on the same day count as equal.
            if (DateTime.Now.ToString("yyyyMMdd").CompareTo(Main.GetStartTime().ToString("yyyyMMdd")) != 0)
            {
                //if date start ist only one daym, means can be a new report on the same day
                if (!Directory.Exists(Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + Main.GetStartTime().ToString("yyyyMMdd") + "\\"))
                {
                    // The request uses the start time, not the current time, so the day being
                    // closed is the day the program started.
                    ClientOnline online = new ClientOnline();
                    online.GetDailyReport(Main.GetStartTime(), shop);

                    FileHandler.deleteDirectory(Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + Main.GetStartTime().ToString("yyyyMMdd") + "\\Temp\\");
                }
            }
            else
            {
                // Splits Temp\FILE0998.KRF into one 7xxxxxx.KRF file per section in the same Temp
                // folder and deletes FILE0998.KRF. The Add calls below then read those files by
                // their fixed names.
                DevideReportFile(Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + Main.GetStartTime().ToString("yyyyMMdd") + "\\Temp\\", "FILE0998.KRF");

                // Each Add call rereads its TXT file and overwrites only the current-till columns,
                // so repeated runs during the day replace the till values instead of adding them
                // up.
                AddFinReport(shop);
                AddFreeReport(shop);
                AddItemReport(shop);
                AddDepartmentReport(shop);
                AddGroupReport(shop);
                AddClerkReport(shop);
                // After this, a new FILE0998.KRF must be in place before the next same-day call,
                // because File.ReadAllLines in DevideReportFile throws when its file or folder is
                // missing.
                FileHandler.deleteDirectory(Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + Main.GetStartTime().ToString("yyyyMMdd") + "\\Temp\\");
            }
        }

        #region CreateReport

        /// <summary>
        /// Sums the financial rows of every section file found for FileName into FinReport.TXT, one
        /// line per record number, in the form RecNo;Description;FinQty;FinAmt;CurQty;CurAmt. The
        /// TXT file is written after each source file and read back before the next one, so the
        /// file on disk carries the running totals from one source file to the next.
        /// </summary>
        private void CreateFinReport(Cloud.Shops.Shop shop, DateTime date, String FileName)
        {
            // FileName is a section name such as "Finanzen", matching the file names
            // DevideReportFile(String) writes.
            List<String> Files = FileHandler.GetReports(shop, FileName, date);

            String FinReportFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + date.ToString("yyyyMMdd") + "\\FinReport.TXT";
            List<TillFinReport> FinRepAr = new List<TillFinReport>();

            if (File.Exists(FinReportFile))
            {
                // Deleting first makes the first source file start from an empty list, not from
                // totals left by an earlier run.
                File.Delete(FinReportFile);
            }

            foreach (String file in Files)
            {
                // Paths containing "ZZ" are skipped, and the next check also skips paths
                // containing "_NET"; only the remaining files are summed.
                if (!file.Contains("ZZ"))
                {
                    if (!file.Contains("_NET"))
                    {
                        List<String> line = new List<String>();

                        // From the second file on, the totals written so far are loaded back. The
                        // list is cleared first so records are not doubled, and the current-till
                        // columns are set back to zero strings.
                        if (File.Exists(FinReportFile))
                        {
                            string[] txtlines = File.ReadAllLines(FinReportFile);
                            FinRepAr.Clear();

                            foreach (string fintxt in txtlines)
                            {
                                TillFinReport FinRep = new TillFinReport();
                                string[] txtline = fintxt.Split(';');
                                FinRep.RecNo = txtline[0];
                                FinRep.Description = txtline[1];
                                FinRep.FinQty = txtline[2];
                                FinRep.FinAmt = txtline[3];
                                FinRep.CurQty = "0.0000";
                                FinRep.CurAmt = "0.00";
                                FinRepAr.Add(FinRep);
                            }
                        }

                        // A section file still holds the marker lines that DevideReportFile put in
                        // front of its data, which is why the loop below checks for the "-<#"
                        // prefix.
                        string[] lines = File.ReadAllLines(file);

                        line = new List<string>();

                        foreach (String str in lines)
                        {
                            // Marker lines are not data and are skipped, but the -<#9000800>
                            // marker ends the summing for this file, so rows after it are not
                            // counted.
                            if (str.StartsWith("-<#"))
                            {
                                if (str.StartsWith("-<#9000800>")) break;
                                continue;
                            }

                            // Section rows hold the record number in field 2, the description in
                            // 3, the quantity in 4 and the amount in 5; fields 0 and 1 are not
                            // read. A row with fewer than six fields throws
                            // IndexOutOfRangeException.
                            String[] repline = str.Split(';');
                            // A stored RecNo counts as a match when it starts with the incoming
                            // number, and the first such record in list order is the one that gets
                            // the values.
                            TillFinReport FinRep = FinRepAr.FirstOrDefault(acc => acc.RecNo.StartsWith(repline[2]));

                            if (FinRep == null)
                            {
                                FinRep = new TillFinReport();
                                FinRep.RecNo = repline[2];
                                FinRep.Description = repline[3];
                                FinRepAr.Add(FinRep);
                            }

                            // AddValues gets the number of decimals for each column: 4 for
                            // quantities and 2 for amounts, the same widths as the "0.0000" and
                            // "0.00" strings used for the current-till columns.
                            FinRep.FinQty = ReportCalculator.AddValues(FinRep.FinQty, repline[4].Trim(), 4);
                            FinRep.FinAmt = ReportCalculator.AddValues(FinRep.FinAmt, repline[5].Trim(), 2);
                            FinRep.CurQty = "0.0000";
                            FinRep.CurAmt = "0.00";
                        }

                        // The whole list is written, including records taken over from earlier
                        // files, so the TXT file always holds every record seen so far for the
                        // date.
                        foreach (TillFinReport FinRep in FinRepAr)
                        {
                            line.Add(FinRep.RecNo + ";" + FinRep.Description + ";" + FinRep.FinQty + ";" + FinRep.FinAmt + ";" + FinRep.CurQty + ";" + FinRep.CurAmt);
                        }

                        File.WriteAllLines(FinReportFile, line.ToArray());
                    }
                }
            }



        }

        /// <summary>
        /// Does the same accumulation as CreateFinReport for the free-function section, keyed by
        /// KeyID and KeyNo together, and writes seven columns:
        /// KeyID;KeyNo;Description;FinQty;FinAmt;CurQty;CurAmt. There is no "_NET" filter and no
        /// stop marker, so every non-marker line of each file is summed.
        /// </summary>
        private void CreateFreeReport(Cloud.Shops.Shop shop, DateTime date, String FileName)
        {
            List<String> Files = FileHandler.GetReports(shop, FileName, date);

            String FreeReportFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + date.ToString("yyyyMMdd") + "\\FreeReport.TXT";
            List<TillFreeReport> FreeRepAr = new List<TillFreeReport>();

            if (File.Exists(FreeReportFile))
            {
                File.Delete(FreeReportFile);
            }

            foreach (String file in Files)
            {
                if (!file.Contains("ZZ"))
                {

                    List<String> line = new List<String>();

                    // The reload expects seven fields per line, which holds for lines this method
                    // wrote itself; the current-till columns are reset to zero strings, as in the
                    // financial report.
                    if (File.Exists(FreeReportFile))
                    {
                        string[] txtlines = File.ReadAllLines(FreeReportFile);
                        FreeRepAr.Clear();

                        foreach (string freetxt in txtlines)
                        {
                            TillFreeReport FreeRep = new TillFreeReport();
                            string[] txtline = freetxt.Split(';');
                            FreeRep.KeyID = txtline[0];
                            FreeRep.KeyNo = txtline[1];
                            FreeRep.Description = txtline[2];
                            FreeRep.FinQty = txtline[3];
                            FreeRep.FinAmt = txtline[4];
                            FreeRep.CurQty = "0.0000";
                            FreeRep.CurAmt = "0.00";
                            FreeRepAr.Add(FreeRep);
                        }
                    }


                    string[] lines = File.ReadAllLines(file);

                    line = new List<string>();

                    foreach (String str in lines)
                    {
                        // All marker lines are skipped here; unlike the financial section, none of
                        // them ends the loop.
                        if (str.StartsWith("-<#"))
                        {
                            continue;
                        }

                        // Free-function rows hold KeyID in field 2, KeyNo in 3, the description in
                        // 4, the quantity in 5 and the amount in 6.
                        String[] repline = str.Split(';');
                        Boolean Exist = true;
                        // Both keys are matched by prefix: the stored KeyNo and KeyID must each
                        // start with the incoming value.
                        TillFreeReport FreeRep = FreeRepAr.FirstOrDefault(acc => acc.KeyNo.StartsWith(repline[3]) && acc.KeyID.StartsWith(repline[2]));

                        if (FreeRep == null)
                        {
                            Exist = false;
                            FreeRep = new TillFreeReport();
                            FreeRep.KeyID = repline[2];
                            FreeRep.KeyNo = repline[3];
                            FreeRep.Description = repline[4];
                        }

                        FreeRep.FinQty = ReportCalculator.AddValues(FreeRep.FinQty, repline[5].Trim(), 4);
                        FreeRep.FinAmt = ReportCalculator.AddValues(FreeRep.FinAmt, repline[6].Trim(), 2);
                        FreeRep.CurQty = "0.0000";
                        FreeRep.CurAmt = "0.00";

                        // A new record joins the list only after its values are set. A repeated
                        // key later in the same file then finds it and adds onto it, so no second
                        // record appears.
                        if (!Exist)
                        {
                            FreeRepAr.Add(FreeRep);
                        }
                    }

                    line.Clear();

                    foreach (TillFreeReport fretxt in FreeRepAr)
                    {

                        line.Add(fretxt.KeyID + ";" + fretxt.KeyNo + ";" + fretxt.Description + ";" + fretxt.FinQty + ";" + fretxt.FinAmt + ";" + fretxt.CurQty + ";" + fretxt.CurAmt);

                    }

                    // The free-function totals are written in full after each source file,
                    // overwriting the previous version.
                    File.WriteAllLines(FreeReportFile, line.ToArray());

                }
            }
        }

        /// <summary>
        /// Sums item rows into ItemReport.TXT, with one record per RndCode and PrcSft pair. Each
        /// line has eleven columns: RndCode;PrcSft;Description, then FinQty, FinAmt, FinDiscount
        /// and FinHouseBon, then the four matching Cur columns filled with zero strings.
        /// </summary>
        private void CreateItemReport(Cloud.Shops.Shop shop, DateTime date, String FileName)
        {

            List<String> Files = FileHandler.GetReports(shop, FileName, date);

            String ItemReportFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + date.ToString("yyyyMMdd") + "\\ItemReport.TXT";
            List<TillItemReport> ItemAr = new List<TillItemReport>();

            if (File.Exists(ItemReportFile))
            {
                File.Delete(ItemReportFile);
            }

            foreach (String file in Files)
            {
                if (!file.Contains("ZZ"))
                {

                    List<String> line = new List<String>();

                    // Reloaded lines need at least eleven fields, which holds for lines this
                    // method wrote; a shorter line throws IndexOutOfRangeException.
                    if (File.Exists(ItemReportFile))
                    {
                        string[] txtlines = File.ReadAllLines(ItemReportFile);
                        ItemAr.Clear();

                        foreach (string itemtxt in txtlines)
                        {
                            TillItemReport ItemRep = new TillItemReport();
                            string[] txtline = itemtxt.Split(';');
                            ItemRep.RndCode = txtline[0];
                            ItemRep.PrcSft = txtline[1];
                            ItemRep.Description = txtline[2];
                            ItemRep.FinQty = txtline[3];
                            ItemRep.FinAmt = txtline[4];
                            ItemRep.FinDiscount = txtline[5];
                            ItemRep.FinHouseBon = txtline[6];
                            ItemRep.CurQty = txtline[7];
                            ItemRep.CurAmt = txtline[8];
                            ItemRep.CurDiscount = txtline[9];
                            ItemRep.CurHouseBon = txtline[10];


                            ItemAr.Add(ItemRep);
                        }
                    }

                    // Reads the current section file whole; its marker lines are filtered out by
                    // the prefix check below.
                    string[] lines = File.ReadAllLines(file);

                    line = new List<string>();

                    foreach (String str in lines)
                    {
                        if (!str.StartsWith("-<#"))
                        {
                            // Item rows hold RndCode in field 2, PrcSft in 3 and the description
                            // in 4, then the quantity, amount, discount and FinHouseBon in fields
                            // 5 to 8.
                            String[] repline = str.Split(';');
                            Boolean Exist = true;
                            // Both keys are matched by prefix, so a stored RndCode or PrcSft that
                            // begins with the incoming value counts as the same record.
                            TillItemReport ItemRep = ItemAr.FirstOrDefault(acc => acc.RndCode.StartsWith(repline[2]) && acc.PrcSft.StartsWith(repline[3]));

                            if (ItemRep == null)
                            {
                                Exist = false;
                                ItemRep = new TillItemReport();
                                ItemRep.RndCode = repline[2];
                                ItemRep.PrcSft = repline[3];
                                ItemRep.Description = repline[4];
                            }

                            // The quantity is added with 4 decimals, and the amount, discount and
                            // FinHouseBon with 2 decimals each.
                            ItemRep.FinQty = ReportCalculator.AddValues(ItemRep.FinQty, repline[5].Trim(), 4);
                            ItemRep.FinAmt = ReportCalculator.AddValues(ItemRep.FinAmt, repline[6].Trim(), 2);
                            ItemRep.FinDiscount = ReportCalculator.AddValues(ItemRep.FinDiscount, repline[7].Trim(), 2);
                            ItemRep.FinHouseBon = ReportCalculator.AddValues(ItemRep.FinHouseBon, repline[8].Trim(), 2);
                            ItemRep.CurQty = "0.0000";
                            ItemRep.CurAmt = "0.00";
                            ItemRep.CurDiscount = "0.00";
                            ItemRep.CurHouseBon = "0.00";


                            if (!Exist)
                            {
                                ItemAr.Add(ItemRep);
                            }
                        }
                    }

                    line.Clear();

                    foreach (TillItemReport itemtxt in ItemAr)
                    {

                        line.Add(itemtxt.RndCode + ";" + itemtxt.PrcSft + ";" + itemtxt.Description + ";" + itemtxt.FinQty + ";" +
                            itemtxt.FinAmt + ";" + itemtxt.FinDiscount + ";" + itemtxt.FinHouseBon + ";" + itemtxt.CurQty + ";" +
                            itemtxt.CurAmt + ";" + itemtxt.CurDiscount + ";" + itemtxt.CurHouseBon);
                    }

                    // The item list is written after every source file, so the next file starts
                    // from these totals.
                    File.WriteAllLines(ItemReportFile, line.ToArray());
                }
            }
        }

        /// <summary>
        /// Works like CreateItemReport but is keyed by RndCode alone, without PrcSft and
        /// FinHouseBon. DeptReport.TXT gets eight columns:
        /// RndCode;Description;FinQty;FinAmt;FinDiscount;CurQty;CurAmt;CurDiscount. TillItemReport
        /// is reused here, with its PrcSft and house bon properties left unset.
        /// </summary>
        private void CreateDepartmentReport(Cloud.Shops.Shop shop, DateTime date, String FileName)
        {


            List<String> Files = FileHandler.GetReports(shop, FileName, date);

            String ItemReportFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + date.ToString("yyyyMMdd") + "\\DeptReport.TXT";
            List<TillItemReport> ItemAr = new List<TillItemReport>();

            if (File.Exists(ItemReportFile))
            {
                File.Delete(ItemReportFile);
            }

            foreach (String file in Files)
            {
                if (!file.Contains("ZZ"))
                {

                    List<String> line = new List<String>();

                    if (File.Exists(ItemReportFile))
                    {
                        string[] txtlines = File.ReadAllLines(ItemReportFile);
                        ItemAr.Clear();

                        foreach (string itemtxt in txtlines)
                        {
                            TillItemReport ItemRep = new TillItemReport();
                            string[] txtline = itemtxt.Split(';');
                            // The TXT line has no PrcSft column, so field 1 is the description
                            // here, not PrcSft as in ItemReport.TXT.
                            ItemRep.RndCode = txtline[0];
                            ItemRep.Description = txtline[1];
                            ItemRep.FinQty = txtline[2];
                            ItemRep.FinAmt = txtline[3];
                            ItemRep.FinDiscount = txtline[4];
                            ItemRep.CurQty = txtline[5];
                            ItemRep.CurAmt = txtline[6];
                            ItemRep.CurDiscount = txtline[7];

                            ItemAr.Add(ItemRep);
                        }
                    }
                    string[] lines = File.ReadAllLines(file);

                    line = new List<string>();

                    foreach (String str in lines)
                    {
                        if (!str.StartsWith("-<#"))
                        {
                            // Department rows hold RndCode in field 2 and the description in 3,
                            // then the quantity, amount and discount in fields 4 to 6.
                            String[] repline = str.Split(';');
                            // The key must match exactly (CompareTo returns 0), not by prefix as
                            // in the item report.
                            TillItemReport ItemRep = ItemAr.FirstOrDefault(acc => acc.RndCode.CompareTo(repline[2]) == 0);
                            Boolean Exist = true;

                            if (ItemRep == null)
                            {
                                Exist = false;
                                ItemRep = new TillItemReport();
                                ItemRep.RndCode = repline[2];
                                ItemRep.Description = repline[3];
                            }

                            ItemRep.FinQty = ReportCalculator.AddValues(ItemRep.FinQty, repline[4].Trim(), 4);
                            ItemRep.FinAmt = ReportCalculator.AddValues(ItemRep.FinAmt, repline[5].Trim(), 2);
                            ItemRep.FinDiscount = ReportCalculator.AddValues(ItemRep.FinDiscount, repline[6].Trim(), 2);
                            ItemRep.CurQty = "0.0000";
                            ItemRep.CurAmt = "0.00";
                            ItemRep.CurDiscount = "0.00";

                            if (!Exist)
                            {
                                ItemAr.Add(ItemRep);
                            }
                        }
                    }

                    line.Clear();

                    foreach (TillItemReport itemtxt in ItemAr)
                    {

                        line.Add(itemtxt.RndCode + ";" + itemtxt.Description + ";" + itemtxt.FinQty + ";" +
                            itemtxt.FinAmt + ";" + itemtxt.FinDiscount + ";" + itemtxt.CurQty + ";" + itemtxt.CurAmt + ";" + itemtxt.CurDiscount);
                    }
                    // Written after each source file, like the other Create methods, so
                    // DeptReport.TXT holds the running totals.
                    File.WriteAllLines(ItemReportFile, line.ToArray());
                }
            }
        }

        /// <summary>
        /// Works the same way as CreateDepartmentReport, with the same eight-column layout and
        /// exact RndCode matching. It reads the files found for FileName and writes
        /// GroupReport.TXT.
        /// </summary>
        private void CreateGroupReport(Cloud.Shops.Shop shop, DateTime date, String FileName)
        {
            List<String> Files = FileHandler.GetReports(shop, FileName, date);

            String ItemReportFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + date.ToString("yyyyMMdd") + "\\GroupReport.TXT";
            List<TillItemReport> ItemAr = new List<TillItemReport>();

            if (File.Exists(ItemReportFile))
            {
                File.Delete(ItemReportFile);
            }

            foreach (String file in Files)
            {
                if (!file.Contains("ZZ"))
                {

                    List<String> line = new List<String>();

                    if (File.Exists(ItemReportFile))
                    {
                        string[] txtlines = File.ReadAllLines(ItemReportFile);
                        ItemAr.Clear();

                        foreach (string itemtxt in txtlines)
                        {
                            TillItemReport ItemRep = new TillItemReport();
                            string[] txtline = itemtxt.Split(';');
                            ItemRep.RndCode = txtline[0];
                            ItemRep.Description = txtline[1];
                            ItemRep.FinQty = txtline[2];
                            ItemRep.FinAmt = txtline[3];
                            ItemRep.FinDiscount = txtline[4];
                            ItemRep.CurQty = txtline[5];
                            ItemRep.CurAmt = txtline[6];
                            ItemRep.CurDiscount = txtline[7];

                            ItemAr.Add(ItemRep);
                        }
                    }
                    // Group section files use the same row layout as the department ones: RndCode,
                    // description, quantity, amount and discount from field 2 on.
                    string[] lines = File.ReadAllLines(file);

                    line = new List<string>();

                    foreach (String str in lines)
                    {
                        if (!str.StartsWith("-<#"))
                        {
                            String[] repline = str.Split(';');
                            Boolean Exist = true;
                            // Exact key match, as in CreateDepartmentReport.
                            TillItemReport ItemRep = ItemAr.FirstOrDefault(acc => acc.RndCode.CompareTo(repline[2]) == 0);

                            if (ItemRep == null)
                            {
                                Exist = false;
                                ItemRep = new TillItemReport();
                                ItemRep.RndCode = repline[2];
                                ItemRep.Description = repline[3];
                            }

                            ItemRep.FinQty = ReportCalculator.AddValues(ItemRep.FinQty, repline[4].Trim(), 4);
                            ItemRep.FinAmt = ReportCalculator.AddValues(ItemRep.FinAmt, repline[5].Trim(), 2);
                            ItemRep.FinDiscount = ReportCalculator.AddValues(ItemRep.FinDiscount, repline[6].Trim(), 2);
                            ItemRep.CurQty = "0.0000";
                            ItemRep.CurAmt = "0.00";
                            ItemRep.CurDiscount = "0.00";

                            if (!Exist)
                            {
                                ItemAr.Add(ItemRep);
                            }
                        }
                    }

                    line.Clear();

                    foreach (TillItemReport itemtxt in ItemAr)
                    {

                        line.Add(itemtxt.RndCode + ";" + itemtxt.Description + ";" + itemtxt.FinQty + ";" +
                            itemtxt.FinAmt + ";" + itemtxt.FinDiscount + ";" + itemtxt.CurQty + ";" + itemtxt.CurAmt + ";" + itemtxt.CurDiscount);
                    }

                    // The full group list replaces GroupReport.TXT after each source file.
                    File.WriteAllLines(ItemReportFile, line.ToArray());
                }
            }

        }

        /// <summary>
        /// Sums clerk rows into ClerkReport.TXT with ten columns:
        /// ClerkNo;Description;FinQty;FinAmt;FinPGM;FinLink;FinDiscount;CurQty;CurAmt;CurDiscount.
        /// A record is identified by clerk number and description together, so the same number with
        /// a different description gets its own line.
        /// </summary>
        private void CreateClerkReport(Cloud.Shops.Shop shop, DateTime date, String FileName)
        {
            List<String> Files = FileHandler.GetReports(shop, FileName, date);

            String ClerkReportFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + date.ToString("yyyyMMdd") + "\\ClerkReport.TXT";
            List<TillClerkReport> ClerkAr = new List<TillClerkReport>();
            // The output buffer is declared once for all files and cleared before each write; the
            // other Create methods make a new one per file, with the same result.
            List<String> line = new List<String>();

            if (File.Exists(ClerkReportFile))
            {
                File.Delete(ClerkReportFile);
            }

            foreach (String file in Files)
            {
                if (!file.Contains("ZZ"))
                {

                    if (File.Exists(ClerkReportFile))
                    {
                        // Reloaded lines need ten fields, as written by this method.
                        string[] txtlines = File.ReadAllLines(ClerkReportFile);
                        ClerkAr.Clear();

                        foreach (string clerktxt in txtlines)
                        {
                            TillClerkReport ClerkRep = new TillClerkReport();
                            string[] txtline = clerktxt.Split(';');
                            ClerkRep.ClerkNo = txtline[0];
                            ClerkRep.Description = txtline[1];
                            ClerkRep.FinQty = txtline[2];
                            ClerkRep.FinAmt = txtline[3];
                            ClerkRep.FinPGM = txtline[4];
                            ClerkRep.FinLink = txtline[5];
                            ClerkRep.FinDiscount = txtline[6];
                            ClerkRep.CurQty = txtline[7];
                            ClerkRep.CurAmt = txtline[8];
                            ClerkRep.CurDiscount = txtline[9];


                            ClerkAr.Add(ClerkRep);
                        }
                    }

                    // Clerk section files are read whole; marker lines are skipped by the check
                    // below.
                    string[] lines = File.ReadAllLines(file);

                    foreach (String str in lines)
                    {
                        if (!str.StartsWith("-<#"))
                        {
                            String[] repline = str.Split(';');
                            Boolean Exist = true;

                            // Both the clerk number and the description must match exactly.
                            TillClerkReport ClerkRep = ClerkAr.FirstOrDefault(acc => acc.ClerkNo.CompareTo(repline[2]) == 0 && acc.Description.CompareTo(repline[3]) == 0);
                            if (ClerkRep == null)
                            {
                                Exist = false;
                                ClerkRep = new TillClerkReport();
                                ClerkRep.ClerkNo = repline[2];
                                ClerkRep.Description = repline[3];
                            }

                            // Clerk rows hold the number in field 2, the description in 3, the
                            // quantity in 4, the amount in 5, FinPGM in 6, FinLink in 7 and the
                            // discount in 8.
                            ClerkRep.FinQty = ReportCalculator.AddValues(ClerkRep.FinQty, repline[4].Trim(), 4);
                            ClerkRep.FinAmt = ReportCalculator.AddValues(ClerkRep.FinAmt, repline[5].Trim(), 2);
                            // FinPGM and FinLink are not summed. Each row overwrites them, so the
                            // values written are those of the last matching row read.
                            ClerkRep.FinPGM = repline[6].Trim();
                            ClerkRep.FinLink = repline[7].Trim();
                            ClerkRep.FinDiscount = ReportCalculator.AddValues(ClerkRep.FinDiscount, repline[8].Trim(), 2);
                            ClerkRep.CurQty = "0.0000";
                            ClerkRep.CurAmt = "0.00";
                            ClerkRep.CurDiscount = "0.00";


                            if (!Exist)
                            {
                                ClerkAr.Add(ClerkRep);
                            }
                        }
                    }

                    line.Clear();

                    foreach (TillClerkReport clerktxt in ClerkAr)
                    {

                        line.Add(clerktxt.ClerkNo + ";" + clerktxt.Description + ";" + clerktxt.FinQty + ";" +
                            clerktxt.FinAmt + ";" + clerktxt.FinPGM + ";" + clerktxt.FinLink + ";" + clerktxt.FinDiscount + ";" + clerktxt.CurQty + ";" +
                            clerktxt.CurAmt + ";" + clerktxt.CurDiscount);
                    }

                    // ClerkReport.TXT is rewritten after every source file with all clerks seen so
                    // far.
                    File.WriteAllLines(ClerkReportFile, line.ToArray());
                }
            }

        }

        #endregion

        #region Add CurrentTill to the day report

        /// <summary>
        /// Writes the current-till financial values from Temp\7000001.KRF into the CurQty and
        /// CurAmt columns of the start day's FinReport.TXT. Fin columns are kept as read. Records
        /// found only in the temp file are added with FinQty "0.0000" and FinAmt "0.00". When
        /// neither file exists, an empty FinReport.TXT is written.
        /// </summary>
        private void AddFinReport(Cloud.Shops.Shop shop)
        {
            // 7000001.KRF is the name DevideReportFile(String, String) builds from a -<#9000001
            // marker line: "7" followed by the six characters after "-<#9".
            String CurrentFinFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + Main.GetStartTime().ToString("yyyyMMdd") + "\\Temp\\7000001.KRF";
            String FinReportFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + Main.GetStartTime().ToString("yyyyMMdd") + "\\FinReport.TXT";
            List<TillFinReport> FinRepAr = new List<TillFinReport>();
            List<String> line = new List<String>();

            // Unlike CreateFinReport, the Cur columns are read from the file as well, so records
            // absent from the temp file keep the till values of an earlier call.
            if (File.Exists(FinReportFile))
            {
                string[] txtlines = File.ReadAllLines(FinReportFile);

                foreach (string fintxt in txtlines)
                {
                    TillFinReport FinRep = new TillFinReport();
                    string[] txtline = fintxt.Split(';');
                    FinRep.RecNo = txtline[0];
                    FinRep.Description = txtline[1];
                    FinRep.FinQty = txtline[2];
                    FinRep.FinAmt = txtline[3];
                    FinRep.CurQty = txtline[4];
                    FinRep.CurAmt = txtline[5];
                    FinRepAr.Add(FinRep);
                }
            }


            // Without a temp file the existing lines are written back unchanged.
            if (File.Exists(CurrentFinFile))
            {
                string[] lines = File.ReadAllLines(CurrentFinFile);


                line = new List<string>();

                foreach (String str in lines)
                {
                    if (!str.StartsWith("-<#"))
                    {
                        String[] repline = str.Split(';');
                        // Uses the same prefix matching as CreateFinReport, so till values land on
                        // the records the day totals were summed into.
                        TillFinReport FinRep = FinRepAr.FirstOrDefault(acc => acc.RecNo.StartsWith(repline[2]));

                        if (FinRep == null)
                        {
                            FinRep = new TillFinReport();
                            FinRep.RecNo = repline[2];
                            FinRep.Description = repline[3];
                            FinRep.FinQty = "0.0000";
                            FinRep.FinAmt = "0.00";
                            FinRepAr.Add(FinRep);
                        }

                        // The stored value is replaced, not added to, so calling this twice with
                        // the same temp file gives the same result.
                        FinRep.CurQty = repline[4].Trim();
                        FinRep.CurAmt = repline[5].Trim();
                    }
                }
            }

            foreach (TillFinReport FinRep in FinRepAr)
            {
                line.Add(FinRep.RecNo + ";" + FinRep.Description + ";" + FinRep.FinQty + ";" + FinRep.FinAmt + ";" + FinRep.CurQty + ";" + FinRep.CurAmt);
            }

            // FinReport.TXT is overwritten with the merged list.
            File.WriteAllLines(FinReportFile, line.ToArray());
        }

        /// <summary>
        /// Performs the same merge as AddFinReport, taking Temp\7000002.KRF into FreeReport.TXT. It
        /// matches records by the KeyID and KeyNo prefixes and overwrites only CurQty and CurAmt,
        /// with fields 5 and 6 of each temp row.
        /// </summary>
        private void AddFreeReport(Cloud.Shops.Shop shop)
        {
            String CurrentFreeFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + Main.GetStartTime().ToString("yyyyMMdd") + "\\Temp\\7000002.KRF";
            String FreeReportFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + Main.GetStartTime().ToString("yyyyMMdd") + "\\FreeReport.TXT";
            List<TillFreeReport> FreeRepAr = new List<TillFreeReport>();
            List<String> line = new List<String>();

            if (File.Exists(FreeReportFile))
            {
                string[] txtlines = File.ReadAllLines(FreeReportFile);

                foreach (string freetxt in txtlines)
                {
                    TillFreeReport FreeRep = new TillFreeReport();
                    string[] txtline = freetxt.Split(';');
                    FreeRep.KeyID = txtline[0];
                    FreeRep.KeyNo = txtline[1];
                    FreeRep.Description = txtline[2];
                    FreeRep.FinQty = txtline[3];
                    FreeRep.FinAmt = txtline[4];
                    FreeRep.CurQty = txtline[5];
                    FreeRep.CurAmt = txtline[6];

                    FreeRepAr.Add(FreeRep);
                }
            }


            // A missing temp file leaves the loaded lines unchanged.
            if (File.Exists(CurrentFreeFile))
            {
                string[] lines = File.ReadAllLines(CurrentFreeFile);

                line = new List<string>();

                foreach (String str in lines)
                {
                    if (!str.StartsWith("-<#"))
                    {
                        String[] repline = str.Split(';');
                        // Prefix matching on both keys, as in CreateFreeReport, so the till values
                        // reach the same records.
                        TillFreeReport FreeRep = FreeRepAr.FirstOrDefault(acc => acc.KeyNo.StartsWith(repline[3]) && acc.KeyID.StartsWith(repline[2]));

                        if (FreeRep == null)
                        {
                            FreeRep = new TillFreeReport();
                            FreeRep.KeyID = repline[2];
                            FreeRep.KeyNo = repline[3];
                            FreeRep.Description = repline[4];
                            // New records get zero day totals in the same widths the Create
                            // methods use, 4 decimals for quantity and 2 for amount.
                            FreeRep.FinQty = "0.0000";
                            FreeRep.FinAmt = "0.00";
                            FreeRepAr.Add(FreeRep);
                        }

                        FreeRep.CurQty = repline[5].Trim();
                        FreeRep.CurAmt = repline[6].Trim();
                    }
                }
            }

            foreach (TillFreeReport FreeRep in FreeRepAr)
            {
                line.Add(FreeRep.KeyID + ";" + FreeRep.KeyNo + ";" + FreeRep.Description + ";" + FreeRep.FinQty + ";" + FreeRep.FinAmt + ";" + FreeRep.CurQty + ";" + FreeRep.CurAmt);
            }

            File.WriteAllLines(FreeReportFile, line.ToArray());
        }

        /// <summary>
        /// Merges Temp\7000004.KRF into ItemReport.TXT, matching by the RndCode and PrcSft
        /// prefixes. Fields 5 to 8 of each temp row replace CurQty, CurAmt, CurDiscount and
        /// CurHouseBon. Records new to the file get zero Fin columns.
        /// </summary>
        private void AddItemReport(Cloud.Shops.Shop shop)
        {
            String CurrentItemFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + Main.GetStartTime().ToString("yyyyMMdd") + "\\Temp\\7000004.KRF";
            String ItemReportFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + Main.GetStartTime().ToString("yyyyMMdd") + "\\ItemReport.TXT";
            List<TillItemReport> ItemAr = new List<TillItemReport>();
            List<String> line = new List<String>();

            if (File.Exists(ItemReportFile))
            {
                string[] txtlines = File.ReadAllLines(ItemReportFile);

                foreach (string itemtxt in txtlines)
                {
                    TillItemReport ItemRep = new TillItemReport();
                    string[] txtline = itemtxt.Split(';');
                    ItemRep.RndCode = txtline[0];
                    ItemRep.PrcSft = txtline[1];
                    ItemRep.Description = txtline[2];
                    ItemRep.FinQty = txtline[3];
                    ItemRep.FinAmt = txtline[4];
                    ItemRep.FinDiscount = txtline[5];
                    ItemRep.FinHouseBon = txtline[6];
                    ItemRep.CurQty = txtline[7];
                    ItemRep.CurAmt = txtline[8];
                    ItemRep.CurDiscount = txtline[9];
                    ItemRep.CurHouseBon = txtline[10];

                    ItemAr.Add(ItemRep);
                }
            }


            // Without the temp file the item lines are written back as read.
            if (File.Exists(CurrentItemFile))
            {
                string[] lines = File.ReadAllLines(CurrentItemFile);

                line = new List<string>();

                foreach (String str in lines)
                {
                    if (!str.StartsWith("-<#"))
                    {
                        String[] repline = str.Split(';');
                        TillItemReport ItemRep = ItemAr.FirstOrDefault(acc => acc.RndCode.StartsWith(repline[2]) && acc.PrcSft.StartsWith(repline[3]));

                        if (ItemRep == null)
                        {
                            ItemRep = new TillItemReport();
                            ItemRep.RndCode = repline[2];
                            ItemRep.PrcSft = repline[3];
                            ItemRep.Description = repline[4];
                            ItemRep.FinQty = "0.0000";
                            ItemRep.FinAmt = "0.00";
                            ItemRep.FinDiscount = "0.00";
                            ItemRep.FinHouseBon = "0.00";
                            ItemAr.Add(ItemRep);
                        }

                        // The field positions match the section rows summed in CreateItemReport,
                        // so each value lands in the Cur counterpart of the column that method
                        // fills.
                        ItemRep.CurQty = repline[5].Trim();
                        ItemRep.CurAmt = repline[6].Trim();
                        ItemRep.CurDiscount = repline[7].Trim();
                        ItemRep.CurHouseBon = repline[8].Trim();
                    }
                }
            }

            foreach (TillItemReport ItemRep in ItemAr)
            {
                line.Add(ItemRep.RndCode + ";" + ItemRep.PrcSft + ";" + ItemRep.Description + ";" + ItemRep.FinQty + ";" +
                    ItemRep.FinAmt + ";" + ItemRep.FinDiscount + ";" + ItemRep.FinHouseBon + ";" + ItemRep.CurQty + ";" +
                    ItemRep.CurAmt + ";" + ItemRep.CurDiscount + ";" + ItemRep.CurHouseBon);
            }

            // ItemReport.TXT is overwritten with the merged list.
            File.WriteAllLines(ItemReportFile, line.ToArray());
        }

        /// <summary>
        /// Merges Temp\7000005.KRF into DeptReport.TXT, matching RndCode exactly, and replaces the
        /// three Cur columns with fields 4 to 6 of each temp row.
        /// </summary>
        private void AddDepartmentReport(Cloud.Shops.Shop shop)
        {
            String CurrentItemFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + Main.GetStartTime().ToString("yyyyMMdd") + "\\Temp\\7000005.KRF";
            String ItemReportFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + Main.GetStartTime().ToString("yyyyMMdd") + "\\DeptReport.TXT";
            List<TillItemReport> ItemAr = new List<TillItemReport>();
            List<String> line = new List<String>();

            if (File.Exists(ItemReportFile))
            {
                string[] txtlines = File.ReadAllLines(ItemReportFile);

                foreach (string itemtxt in txtlines)
                {
                    TillItemReport ItemRep = new TillItemReport();
                    string[] txtline = itemtxt.Split(';');
                    ItemRep.RndCode = txtline[0];
                    ItemRep.Description = txtline[1];
                    ItemRep.FinQty = txtline[2];
                    ItemRep.FinAmt = txtline[3];
                    ItemRep.FinDiscount = txtline[4];
                    ItemRep.CurQty = txtline[5];
                    ItemRep.CurAmt = txtline[6];
                    ItemRep.CurDiscount = txtline[7];

                    ItemAr.Add(ItemRep);
                }
            }


            // A missing temp file leaves DeptReport.TXT with its loaded content.
            if (File.Exists(CurrentItemFile))
            {
                string[] lines = File.ReadAllLines(CurrentItemFile);


                line = new List<string>();

                foreach (String str in lines)
                {
                    if (!str.StartsWith("-<#"))
                    {
                        String[] repline = str.Split(';');

                        // Exact match, as in CreateDepartmentReport.
                        TillItemReport ItemRep = ItemAr.FirstOrDefault(acc => acc.RndCode.CompareTo(repline[2]) == 0);

                        if (ItemRep == null)
                        {
                            ItemRep = new TillItemReport();
                            ItemRep.RndCode = repline[2];
                            ItemRep.Description = repline[3];
                            // New department records start with zero day totals and no PrcSft,
                            // matching the eight-column layout.
                            ItemRep.FinQty = "0.0000";
                            ItemRep.FinAmt = "0.00";
                            ItemRep.FinDiscount = "0.00";
                            ItemAr.Add(ItemRep);
                        }

                        ItemRep.CurQty = repline[4].Trim();
                        ItemRep.CurAmt = repline[5].Trim();
                        ItemRep.CurDiscount = repline[6].Trim();
                    }
                }
            }

            foreach (TillItemReport ItemRep in ItemAr)
            {
                line.Add(ItemRep.RndCode + ";" + ItemRep.Description + ";" + ItemRep.FinQty + ";" +
                    ItemRep.FinAmt + ";" + ItemRep.FinDiscount + ";" + ItemRep.CurQty + ";" + ItemRep.CurAmt + ";" + ItemRep.CurDiscount);
            }

            // DeptReport.TXT is overwritten with the merged list.
            File.WriteAllLines(ItemReportFile, line.ToArray());
        }

        /// <summary>
        /// Performs the same merge as AddDepartmentReport, taking Temp\7000006.KRF into
        /// GroupReport.TXT.
        /// </summary>
        private void AddGroupReport(Cloud.Shops.Shop shop)
        {
            String CurrentItemFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + Main.GetStartTime().ToString("yyyyMMdd") + "\\Temp\\7000006.KRF";
            String ItemReportFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + Main.GetStartTime().ToString("yyyyMMdd") + "\\GroupReport.TXT";
            List<TillItemReport> ItemAr = new List<TillItemReport>();
            List<String> line = new List<String>();



            if (File.Exists(ItemReportFile))
            {
                string[] txtlines = File.ReadAllLines(ItemReportFile);

                foreach (string itemtxt in txtlines)
                {
                    TillItemReport ItemRep = new TillItemReport();
                    string[] txtline = itemtxt.Split(';');
                    ItemRep.RndCode = txtline[0];
                    ItemRep.Description = txtline[1];
                    ItemRep.FinQty = txtline[2];
                    ItemRep.FinAmt = txtline[3];
                    ItemRep.FinDiscount = txtline[4];
                    ItemRep.CurQty = txtline[5];
                    ItemRep.CurAmt = txtline[6];
                    ItemRep.CurDiscount = txtline[7];

                    ItemAr.Add(ItemRep);
                }
            }


            // Without the temp file, GroupReport.TXT is rewritten from the loaded lines only.
            if (File.Exists(CurrentItemFile))
            {
                string[] lines = File.ReadAllLines(CurrentItemFile);

                line = new List<string>();

                foreach (String str in lines)
                {
                    if (!str.StartsWith("-<#"))
                    {
                        String[] repline = str.Split(';');
                        // Exact RndCode match, as in CreateGroupReport.
                        TillItemReport ItemRep = ItemAr.FirstOrDefault(acc => acc.RndCode.CompareTo(repline[2]) == 0);

                        if (ItemRep == null)
                        {
                            ItemRep = new TillItemReport();
                            ItemRep.RndCode = repline[2];
                            ItemRep.Description = repline[3];
                            ItemRep.FinQty = "0.0000";
                            ItemRep.FinAmt = "0.00";
                            ItemRep.FinDiscount = "0.00";
                            ItemAr.Add(ItemRep);
                        }

                        ItemRep.CurQty = repline[4].Trim();
                        ItemRep.CurAmt = repline[5].Trim();
                        ItemRep.CurDiscount = repline[6].Trim();
                    }
                }
            }

            foreach (TillItemReport ItemRep in ItemAr)
            {
                line.Add(ItemRep.RndCode + ";" + ItemRep.Description + ";" + ItemRep.FinQty + ";" +
                    ItemRep.FinAmt + ";" + ItemRep.FinDiscount + ";" + ItemRep.CurQty + ";" + ItemRep.CurAmt + ";" + ItemRep.CurDiscount);
            }

            // GroupReport.TXT is overwritten with the merged list.
            File.WriteAllLines(ItemReportFile, line.ToArray());
        }

        /// <summary>
        /// Merges Temp\7000007.KRF into ClerkReport.TXT, matching clerk number and description
        /// exactly. CurQty and CurAmt come from fields 4 and 5 and CurDiscount from field 8; fields
        /// 6 and 7 are not taken over.
        /// </summary>
        private void AddClerkReport(Cloud.Shops.Shop shop)
        {
            String CurrentClerkFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + Main.GetStartTime().ToString("yyyyMMdd") + "\\Temp\\7000007.KRF";
            String ClerkReportFile = Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + Main.GetStartTime().ToString("yyyyMMdd") + "\\ClerkReport.TXT";
            List<TillClerkReport> ClerkAr = new List<TillClerkReport>();
            List<String> line = new List<String>();

            if (File.Exists(ClerkReportFile))
            {
                string[] txtlines = File.ReadAllLines(ClerkReportFile);

                foreach (string clerktxt in txtlines)
                {
                    TillClerkReport ClerkRep = new TillClerkReport();
                    string[] txtline = clerktxt.Split(';');
                    ClerkRep.ClerkNo = txtline[0];
                    ClerkRep.Description = txtline[1];
                    ClerkRep.FinQty = txtline[2];
                    ClerkRep.FinAmt = txtline[3];
                    ClerkRep.FinPGM = txtline[4];
                    ClerkRep.FinLink = txtline[5];
                    ClerkRep.FinDiscount = txtline[6];
                    ClerkRep.CurQty = txtline[7];
                    ClerkRep.CurAmt = txtline[8];
                    ClerkRep.CurDiscount = txtline[9];

                    ClerkAr.Add(ClerkRep);
                }
            }


            // A missing temp file leaves the clerk lines as loaded.
            if (File.Exists(CurrentClerkFile))
            {
                string[] lines = File.ReadAllLines(CurrentClerkFile);


                line = new List<string>();

                foreach (String str in lines)
                {
                    if (!str.StartsWith("-<#"))
                    {
                        String[] repline = str.Split(';');
                        TillClerkReport ClerkRep = ClerkAr.FirstOrDefault(acc => acc.ClerkNo.CompareTo(repline[2]) == 0 && acc.Description.CompareTo(repline[3]) == 0);

                        if (ClerkRep == null)
                        {
                            ClerkRep = new TillClerkReport();
                            ClerkRep.ClerkNo = repline[2];
                            ClerkRep.Description = repline[3];
                            ClerkRep.FinQty = "0.0000";
                            ClerkRep.FinAmt = "0.00";
                            // New records get FinPGM "0" and FinLink as a single space, since the
                            // temp row's fields 6 and 7 are not copied.
                            ClerkRep.FinPGM = "0";
                            ClerkRep.FinLink = " ";
                            ClerkRep.FinDiscount = "0.00";
                            ClerkAr.Add(ClerkRep);
                        }

                        ClerkRep.CurQty = repline[4].Trim();
                        ClerkRep.CurAmt = repline[5].Trim();
                        // Field 8 is the discount position that CreateClerkReport sums into
                        // FinDiscount.
                        ClerkRep.CurDiscount = repline[8].Trim();
                    }
                }
            }

            foreach (TillClerkReport ClerkRep in ClerkAr)
            {
                line.Add(ClerkRep.ClerkNo + ";" + ClerkRep.Description + ";" + ClerkRep.FinQty + ";" +
                    ClerkRep.FinAmt + ";" + ClerkRep.FinPGM + ";" + ClerkRep.FinLink + ";" + ClerkRep.FinDiscount + ";" + ClerkRep.CurQty + ";" +
                    ClerkRep.CurAmt + ";" + ClerkRep.CurDiscount);
            }

            // ClerkReport.TXT is overwritten with the merged list.
            File.WriteAllLines(ClerkReportFile, line.ToArray());
        }

        #endregion

        /// <summary>
        /// Cuts one combined report file into section files in the same folder, deletes the
        /// combined file and returns the number of lines read. Marker lines are collected and
        /// written just before the next data line, so every section file starts with its own
        /// markers. Each data line is appended to the current target with a CRLF ending. A -&lt;#9
        /// line names the next section, and the following -&lt;#D line switches the target to that
        /// name and removes any older file of that name.
        /// </summary>
        public int DevideReportFile(String TempDir, String TempName)
        {
            String filename = String.Empty;
            // filename is set only by -<#9 lines and writeFile only by -<#D lines. So a section's
            // -<#9 line must come before its -<#D line, and a -<#D line must come before the first
            // data line, because writeFile starts out empty.
            String writeFile = String.Empty;
            List<String> lines_of_text = new List<string>();

            String[] txtRead = File.ReadAllLines(TempDir + TempName);

            foreach (String txtline in txtRead)
            {
                //Lines that starts with '-<#T', need for the function to recognize timestamps for the reports
                if (txtline.StartsWith("-<#I"))
                {
                    lines_of_text.Add(txtline);
                    continue;
                }
                if (txtline.StartsWith("-<#T"))
                {
                    lines_of_text.Add(txtline);
                    continue;
                }
                //Ignore line prefixed by '-<#end'
                if (txtline.StartsWith("-<#end"))
                    continue;
                //Save the removed files.KRF
                if (txtline.StartsWith("-<#D"))
                {
                    // Takes the name from the most recent -<#9 line; if none came before, filename
                    // is still empty and the path is TempDir itself.
                    writeFile = TempDir + filename;//Create the new file.KRF path

                    if (File.Exists(writeFile))// verify if exists a file with the path of 'writeFile'
                        File.Delete(writeFile);//If exists will be deleted to avoid doubling of registration

                    // The -<#D line is buffered as well, so it is written at the top of the new
                    // file together with the markers before it, in the order they arrived.
                    lines_of_text.Add(txtline);
                    continue;
                }

                if (txtline.StartsWith("-<#9"))
                {
                    // For a line starting "-<#9000004", Substring(4, 6) is "000004", which gives
                    // "7000004.KRF", the file AddItemReport reads. A -<#9 line shorter than ten
                    // characters throws ArgumentOutOfRangeException.
                    filename = "7" + txtline.Substring(4, 6) + ".KRF";
                    lines_of_text.Add(txtline);
                    continue;
                }


                // Buffered markers are written just before the first data line of a block. Markers
                // that follow the last data line of the file are never written.
                if (lines_of_text.Count > 0)
                {
                    File.AppendAllLines(writeFile, lines_of_text);
                    lines_of_text.Clear();
                }
                // AppendAllText creates writeFile when it is missing, which is how the first data
                // line of a section starts its file.
                File.AppendAllText(writeFile, txtline + "\r\n");

            }
            // The source is deleted only after every line was handled; if a write throws before
            // this point, the combined file stays in place.
            File.Delete(TempDir + TempName);
            // The count includes marker and skipped lines, not only data lines.
            return txtRead.Length;
        }
        /// <summary>
        /// Splits the file the same way as the two-argument overload, but writes the section files
        /// into the folder returned by FileHandler.GetDirectory. Sections are named by a fixed
        /// table of -&lt;#9 codes: 9000001 "Finanzen", 9000002 "Freie Funktionen", 9000004
        /// "Artikel", 9000005 "Warengruppen", 9000006 "Hauptgruppen" and 9000017 "Bediener Gesamt",
        /// each with ".KRF".
        /// </summary>
        public int DevideReportFile(String FileName)
        {
            String filename = String.Empty;
            String writeFile = String.Empty;
            List<String> lines_of_text = new List<string>();

            String dir = FileHandler.GetDirectory(FileName);

            String[] txtRead = File.ReadAllLines(FileName);

            foreach (String txtline in txtRead)
            {
                //Lines that starts with '-<#T', need for the function to recognize timestamps for the reports
                if (txtline.StartsWith("-<#I"))
                {
                    lines_of_text.Add(txtline);
                    continue;
                }
                if (txtline.StartsWith("-<#T"))
                {
                    lines_of_text.Add(txtline);
                    continue;
                }
                //Ignore line prefixed by '-<#end'
                if (txtline.StartsWith("-<#end"))
                    continue;
                //Save the removed files.KRF
                if (txtline.StartsWith("-<#D"))
                {
                    // dir is joined by plain concatenation, so it has to end with a separator for
                    // the file to land inside that folder.
                    writeFile = dir + filename;//Create the new file.KRF path

                    if (File.Exists(writeFile))// verify if exists a file with the path of 'writeFile'
                        File.Delete(writeFile);//If exists will be deleted to avoid doubling of registration

                    lines_of_text.Add(txtline);
                    continue;
                }

                if (txtline.StartsWith("-<#9"))
                {
                    // A -<#9 line whose code is not in this table leaves filename at the value it
                    // had before.
                    if (txtline.StartsWith("-<#9000001"))
                        filename = "Finanzen.KRF";
                    if (txtline.StartsWith("-<#9000002"))
                        filename = "Freie Funktionen.KRF";
                    if (txtline.StartsWith("-<#9000004"))
                        filename = "Artikel.KRF";
                    if (txtline.StartsWith("-<#9000005"))
                        filename = "Warengruppen.KRF";
                    if (txtline.StartsWith("-<#9000006"))
                        filename = "Hauptgruppen.KRF";
                    if (txtline.StartsWith("-<#9000017"))
                        filename = "Bediener Gesamt.KRF";

                    lines_of_text.Add(txtline);
                    continue;
                }


                if (lines_of_text.Count > 0)
                {
                    File.AppendAllLines(writeFile, lines_of_text);
                    lines_of_text.Clear();
                }
                File.AppendAllText(writeFile, txtline + "\r\n");

            }
            // This deletes the "Tagesbericht" file passed in by CreateDailyReport.
            File.Delete(FileName);
            return txtRead.Length;
        }

        /// <summary>
        /// Copies, in order, the lines that do not start with "-&lt;#", which drops the marker
        /// lines; a null array gives an empty list instead of an exception.
        /// </summary>
        public static List<String> ToList(String[] strings)
        {
            List<String> line = new List<string>();

            if (strings == null)
                return line;

            foreach (String str in strings)
            {
                if (!str.StartsWith("-<#"))
                {
                    line.Add(str);
                }
            }

            return line;

        }

        /// <summary>
        /// Each entry must have the form "dd.MM.yyyy;HH:mm;recNo;name;qty;amt". Entries with the
        /// same hour of day and the same record number are merged by adding their quantities and
        /// amounts. The date is not part of the key, so entries from different days in the same
        /// hour fall together. The output lines have the form "HH:mm --&gt; HH:mm;name;qty;amt",
        /// ordered by hour.
        /// </summary>
        public static string[] CreateHourlyReport(List<string> repList)
        {
            List<String> FinalRep = new List<string>();
            List<hourlyRec> hourly = new List<hourlyRec>();

            foreach (String entry in repList)
            {
                hourlyRec rec = new hourlyRec(entry);

                // The first entry of a group stays in the list and collects the others, so its
                // time and name are the ones printed. For entries at 09:40 and then 09:10 with
                // record number 3, the line starts "09:40 --> 10:40".
                if (hourly.Any(item => item.time.Hour == rec.time.Hour && item.recNo == rec.recNo))
                {

                    int index = hourly.FindIndex(item => item.time.Hour == rec.time.Hour && item.recNo == rec.recNo);
                    hourly[index].addValue(rec);
                }
                else
                {
                    hourly.Add(rec);
                }
            }

            // OrderBy is stable, so within one hour the records keep the order in which their
            // record numbers first appeared.
            hourly = hourly.OrderBy(x => x.time.Hour).ToList();
            foreach (hourlyRec rec in hourly)
            {
                // The end time is one hour after the group's first entry and wraps past midnight
                // in this format, so a group starting at 23:30 prints "23:30 --> 00:30".
                String line = rec.time.ToString("HH:mm") + " --> " + rec.time.AddHours(1).ToString("HH:mm") + ";" + rec.name + ";" + rec.finQty.toFormatedQuantityString() + ";" + rec.finAmt.toFormatedAmountString();
                FinalRep.Add(line);
            }
            return FinalRep.ToArray();
        }






        /// <summary>
        /// One parsed entry of the hourly report; after merging, it also holds the running total of
        /// its group.
        /// </summary>
        private class hourlyRec
        {
            /// <summary>
            /// Holds date and minute, but only Hour is used for grouping and sorting.
            /// </summary>
            public DateTime time { get; set; }
            public int recNo { get; set; }
            public String name { get; set; }
            public EBCD finQty { get; set; }
            public EBCD finAmt { get; set; }

            public hourlyRec(String value)
            {
                String[] part = value.Split(';');
                // The date and time fields are joined without a separator to fit the
                // "dd.MM.yyyyHH:mm" pattern. The invariant culture makes parsing independent of
                // machine settings, and a field in any other shape throws FormatException.
                this.time = DateTime.ParseExact(part[0] + part[1], "dd.MM.yyyyHH:mm", System.Globalization.CultureInfo.InvariantCulture);
                // recNo is compared as a number, so "03" and "3" count as the same record; text
                // that is not a number throws FormatException.
                this.recNo = int.Parse(part[2]);
                this.name = part[3];
                this.finQty = new EBCD(part[4]);
                this.finAmt = new EBCD(part[5]);
            }

            /// <summary>
            /// The results of Add are not assigned back, so the merge depends on Add changing this
            /// record's finQty and finAmt itself; time and name stay unchanged.
            /// </summary>
            public void addValue(hourlyRec other)
            {
                this.finQty.Add(other.finQty);
                this.finAmt.Add(other.finAmt);
            }
        }

        /// <summary>
        /// One line of FinReport.TXT. Fin holds the summed day totals and Cur the current-till
        /// values, all kept as strings as read or as returned by ReportCalculator.AddValues.
        /// </summary>
        public class TillFinReport
        {
            public String RecNo { get; set; }
            public String Description { get; set; }
            public String FinQty { get; set; }
            public String FinAmt { get; set; }
            public String CurQty { get; set; }
            public String CurAmt { get; set; }
        }

        /// <summary>
        /// One line of FreeReport.TXT, identified by its KeyID and KeyNo pair.
        /// </summary>
        public class TillFreeReport
        {
            public String KeyID { get; set; }
            public String KeyNo { get; set; }
            public String Description { get; set; }
            public String FinQty { get; set; }
            public String FinAmt { get; set; }
            public String CurQty { get; set; }
            public String CurAmt { get; set; }
        }

        /// <summary>
        /// One line of ItemReport.TXT; DeptReport.TXT and GroupReport.TXT use it too, leaving
        /// PrcSft, FinHouseBon and CurHouseBon unset.
        /// </summary>
        public class TillItemReport
        {
            public String RndCode { get; set; }
            public String PrcSft { get; set; }
            public String Description { get; set; }
            public String FinQty { get; set; }
            public String FinAmt { get; set; }
            public String FinDiscount { get; set; }
            public String FinHouseBon { get; set; }
            public String CurQty { get; set; }
            public String CurAmt { get; set; }
            public String CurDiscount { get; set; }
            public String CurHouseBon { get; set; }
        }

        /// <summary>
        /// One line of ClerkReport.TXT. FinPGM and FinLink hold the last values read, not sums, and
        /// have no current-till counterpart.
        /// </summary>
        public class TillClerkReport
        {
            public String ClerkNo { get; set; }
            public String Description { get; set; }
            public String FinQty { get; set; }
            public String FinAmt { get; set; }
            public String FinPGM { get; set; }
            public String FinLink { get; set; }
            public String FinDiscount { get; set; }
            public String CurQty { get; set; }
            public String CurAmt { get; set; }
            public String CurDiscount { get; set; }
        }

    }
}
