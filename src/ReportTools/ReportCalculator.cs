/*
 * Builds period totals for till reports by reading per-day, semicolon-separated report files from
 * Berichte\ShopNo\ECRNo\yyyyMMdd under the working directory, with one file name per report kind.
 * It reads one shop, or every shop in Shops.ClientShops when the shop number is 0. Each
 * Get...Report method walks the days of the requested range or whole month and merges rows with
 * the same key into an accumulator, adding their numeric columns through AddValues. It then turns
 * each non-zero accumulated row into an output line of a SalesResponce. AddValues strips the dots
 * before summing, so all arithmetic is done in whole units of the last decimal place. Only
 * GetFinReport tries to fetch a missing day, through ClientOnline, guarded by IsReportDayClosed,
 * whose weekday flags are read once from the till config file and kept in a static field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CloudReporter.Reporter.Tools;
using CloudReporter.Cloud;
using CloudReporter.ReportBoxes;
using static CloudReporter.Cloud.Shops;
using System.IO;
using static CloudReporter.Cloud.ClientHttp;

namespace CloudReporter.ReportTools
{
    /// <summary>
    /// Has no instance state; the only shared state is the static shopConfig cache, which persists
    /// across all instances and calls.
    /// </summary>
    class ReportCalculator
    {
        /// <summary>
        /// Sums FinReport.TXT rows by record number over the chosen days and shops, then emits
        /// Description;qty;amount lines, where qty is FinQty plus CurQty and amount is FinAmt plus
        /// CurAmt. SalesData is filled and Success set only when at least one line survives the
        /// zero filter; otherwise the freshly constructed response is returned as it is.
        /// </summary>
        public SalesResponce GetFinReport(Shop _shop, DateTime FromDate, DateTime ToDate, int ReportNo)
        {
            SalesResponce myResponce = new SalesResponce();
            // The range covers the days from FromDate to ToDate, so 3 to 5 reads three days, and
            // 30 January to 2 February reads four.
            int SdStart = FromDate.Day;
            // Traced with day 30 of a 31-day month to day 2 of the next: SdStart is 30 and SdEnd
            // is 30 + 3 = 33, and day 33 counted from the first of the month is day 2 of the next
            // month. If ToDate is before FromDate, SdEnd falls below SdStart, the day loop never
            // runs and nothing is returned. Times of day are ignored because only the Date parts
            // are subtracted.
            int SdEnd = SdStart + (ToDate.Date - FromDate.Date).Days;
            // FirstDay anchors the day numbers: day i maps to FirstDay plus i - 1 days, which is
            // why SdStart and SdEnd can be plain integers.
            DateTime FirstDay = new DateTime(FromDate.Year, FromDate.Month, 1);
            // For the monthly report number the chosen range is replaced by the whole month of
            // FromDate and ToDate plays no part; a 30-day month gives days 1 to 30.
            if(ReportNo == BoxText.MonthlyFin)
            {
                SdStart = 1;
                SdEnd = DateTime.DaysInMonth(FromDate.Year, FromDate.Month);
            }
            //---Read all reports of selected period
            List<ReportHelper.TillFinReport> SalesAcc = new List<ReportHelper.TillFinReport>();
            //--Prepare Shop List
            List<Shop> loopShops = new List<Shop>();
            // Shop number 0 selects every shop in Shops.ClientShops and sums them together; any
            // other number reads only the shop passed in.
            if (_shop.ShopNo == 0) loopShops.AddRange(Shops.ClientShops); else loopShops.Add(_shop);
            //--Loop
            foreach (Shop loopShop in loopShops)
            {
                // Day numbers past the month length still work because AddDays rolls over into the
                // next month.
                for (int i = SdStart; i <= SdEnd; i++)
                {
                    // FromDate is overwritten for each day, counted from the first of its month,
                    // so a range that runs past the month's end goes on into the next month.
                    FromDate = FirstDay.AddDays(i - 1);
                    // The path is built relative to the current working directory, so changing the
                    // working directory changes which report files are found.
                    string ReportPath = "\\Berichte\\" + loopShop.ShopNo + "\\" + loopShop.ECRNo + "\\" + FromDate.ToString("yyyyMMdd");
                    string FullDir = Directory.GetCurrentDirectory() + ReportPath;
                    string FullFile = FullDir + "\\FinReport.TXT";
                    // A day whose midnight lies after now is in the future; later days are later
                    // still, so break ends this shop's loop instead of skipping one day. Today
                    // itself is read because its midnight is already past.
                    if (FromDate.CompareTo(DateTime.Now) > 0) break;
                    // Either a missing directory or a missing file counts as a missing day.
                    if (!Directory.Exists(FullDir) || !File.Exists(FullFile))
                    {
                        // A fetch is requested through ClientOnline only when the weekday flag for
                        // this day is not 1; on a flagged weekday a missing day is simply skipped.
                        if (!IsReportDayClosed(FromDate))
                        {
                            ClientOnline client = new ClientOnline();
                            client.GetOldDailyReport(FromDate);
                        }
                    }
                    // Existence is tested again instead of reusing the earlier check, so a file
                    // present after the fetch attempt is read in the same pass.
                    if (File.Exists(FullFile))
                    {
                        string[] ReportRead = File.ReadAllLines(FullFile);
                        foreach (string line in ReportRead)
                        {
                            ReportHelper.TillFinReport repTmp = new ReportHelper.TillFinReport();
                            // Each line needs at least six fields; a shorter line makes the
                            // indexing below throw IndexOutOfRangeException, which is not caught
                            // here.
                            var repline = line.Split(';');
                            // The record is found by StartsWith on RecNo with the line's first
                            // field, and the first match in insertion order wins. The object
                            // created on the line above is replaced by this lookup result.
                            repTmp = SalesAcc.FirstOrDefault(acc => acc.RecNo.StartsWith(repline[0]));
                            if (repTmp == null)
                            {
                                // On first sight of a record the raw field strings are kept as
                                // they are, so the text of the earliest day stays until a later
                                // day adds to it.
                                repTmp = new ReportHelper.TillFinReport();
                                repTmp.RecNo = repline[0];
                                repTmp.Description = repline[1];
                                repTmp.FinQty = repline[2];
                                repTmp.FinAmt = repline[3];
                                repTmp.CurQty = repline[4];
                                repTmp.CurAmt = repline[5];
                                SalesAcc.Add(repTmp);
                            }
                            else
                            {
                                // Quantities are summed with 4 decimals and amounts with 2. The
                                // stored string and the day's field are added as digit strings, so
                                // both must carry the same number of decimals for the sum to be
                                // right.
                                repTmp.FinQty = AddValues(repTmp.FinQty, repline[2], 4);
                                repTmp.FinAmt = AddValues(repTmp.FinAmt, repline[3], 2);
                                repTmp.CurQty = AddValues(repTmp.CurQty, repline[4], 4);
                                repTmp.CurAmt = AddValues(repTmp.CurAmt, repline[5], 2);
                            }
                        }
                    }
                }
            }

            //===Prepare output for printing or exporting
            List<string> reportSlips = new List<string>();
            // Output pass: one candidate line per accumulated record, in the order the records
            // were first seen across shops and days.
            foreach (ReportHelper.TillFinReport x in SalesAcc)
            {
                int ReportsCNO;
                // ReportsCNO stays 0 when RecNo is not a plain integer, which only matters for the
                // comparison below.
                int.TryParse(x.RecNo,out ReportsCNO);
                // The Fin and Cur columns are added into one total; for example FinAmt "10.00" and
                // CurAmt "2.50" give 1000 + 250 = 1250 hundredths.
                string outQty = AddValues(x.FinQty, x.CurQty, 4);
                string outAmt = AddValues(x.FinAmt, x.CurAmt, 2);
                int testQty;//---we want to check if there is a value in the whole result set 
                // Removing the dot turns "0.0000" into 0 and "12.50" into 1250, so any non-zero
                // digit makes the test value non-zero.
                int.TryParse(outQty.Replace(".",""), out testQty);
                int testValue;
                int.TryParse(outAmt.Replace(".", ""), out testValue);
                // Rows whose quantity and amount both total zero are left out; a row with only one
                // of them non-zero is kept.
                if (testQty != 0 || testValue != 0)
                {
                    string repLine = x.Description + ";" + outQty  + ";" + outAmt;
                    // For record number 12 the amount field is replaced by blanks, so only the
                    // quantity is shown.
                    if (ReportsCNO == 12)
                    {
                        repLine = x.Description + ";" + outQty + ";  ";
                    }
                    reportSlips.Add(repLine);
                }
            }
            // If no record passes the zero filter, Success keeps its initial value and SalesData
            // is not set.
            if (reportSlips.Count > 0)
            {
                myResponce.SalesData = reportSlips.ToArray();
                myResponce.Success = true;
            }
            return myResponce;
        }

        /// <summary>
        /// Walks the days and shops the same way as GetFinReport, but over FreeReport.TXT, whose
        /// lines have seven fields and are keyed by KeyID and KeyNo. A missing day is skipped
        /// without any fetch. The output lines are KeyNo;Description;qty;amount, and the same zero
        /// filter applies.
        /// </summary>
        public SalesResponce GetFreeReport(Shop _shop, DateTime FromDate, DateTime ToDate, int ReportNo)
        {
            SalesResponce myResponce = new SalesResponce();
            int SdStart = FromDate.Day;
            int SdEnd = SdStart + (ToDate.Date - FromDate.Date).Days;
            DateTime FirstDay = new DateTime(FromDate.Year, FromDate.Month, 1);
            if (ReportNo == BoxText.MonthlyFunc)
            {
                SdStart = 1;
                SdEnd = DateTime.DaysInMonth(FromDate.Year, FromDate.Month);
            }
            //---Read all reports of selected period
            List<ReportHelper.TillFreeReport> SalesAcc = new List<ReportHelper.TillFreeReport>();
            //--Prepare Shop List
            List<Shop> loopShops = new List<Shop>();
            if (_shop.ShopNo == 0) loopShops.AddRange(Shops.ClientShops); else loopShops.Add(_shop);
            //--Loop
            foreach (Shop loopShop in loopShops)
            {
                for (int i = SdStart; i <= SdEnd; i++)
                {
                    FromDate = FirstDay.AddDays(i - 1);
                    string ReportPath = "\\Berichte\\" + loopShop.ShopNo + "\\" + loopShop.ECRNo + "\\" + FromDate.ToString("yyyyMMdd");
                    string FullDir = Directory.GetCurrentDirectory() + ReportPath;
                    string FullFile = FullDir + "\\FreeReport.TXT";
                    if (FromDate.CompareTo(DateTime.Now) > 0) break;
                    // Unlike the financial report, nothing is requested for a missing day; it just
                    // adds nothing to the totals.
                    if (Directory.Exists(FullDir) && File.Exists(FullFile))
                    {
                        string[] ReportRead = File.ReadAllLines(FullFile);
                        foreach (string line in ReportRead)
                        {
                            ReportHelper.TillFreeReport repTmp = new ReportHelper.TillFreeReport();
                            var repline = line.Split(';');
                            // Both key fields must match by StartsWith. In the file the first
                            // field is KeyID and the second is KeyNo.
                            repTmp = SalesAcc.FirstOrDefault(acc => acc.KeyNo.StartsWith(repline[1]) && acc.KeyID.StartsWith(repline[0]));
                            if (repTmp == null)
                            {
                                repTmp = new ReportHelper.TillFreeReport();
                                repTmp.KeyID = repline[0];
                                repTmp.KeyNo = repline[1];
                                repTmp.Description = repline[2];
                                repTmp.FinQty = repline[3];
                                repTmp.FinAmt = repline[4];
                                repTmp.CurQty = repline[5];
                                repTmp.CurAmt = repline[6];
                                SalesAcc.Add(repTmp);
                            }
                            else
                            {
                                repTmp.FinQty = AddValues(repTmp.FinQty, repline[3], 4);
                                repTmp.FinAmt = AddValues(repTmp.FinAmt, repline[4], 2);
                                repTmp.CurQty = AddValues(repTmp.CurQty, repline[5], 4);
                                repTmp.CurAmt = AddValues(repTmp.CurAmt, repline[6], 2);
                            }
                        }
                    }
                }
            }

            //===Prepare output for printing or exporting
            List<string> reportSlips = new List<string>();
            foreach (ReportHelper.TillFreeReport x in SalesAcc)
            {
                string outQty = AddValues(x.FinQty, x.CurQty, 4);
                string outAmt = AddValues(x.FinAmt, x.CurAmt, 2);
                int testQty;//---we want to check if there is a value in the whole result set 
                int.TryParse(outQty.Replace(".", ""), out testQty);
                int testValue;
                int.TryParse(outAmt.Replace(".", ""), out testValue);
                if (testQty != 0 || testValue != 0)
                {
                    // KeyID is used only for matching and does not appear in the output line.
                    string repLine = x.KeyNo + ";" + x.Description + ";" + outQty + ";" + outAmt;
                    reportSlips.Add(repLine);
                }
            }
            if (reportSlips.Count > 0)
            {
                myResponce.SalesData = reportSlips.ToArray();
                myResponce.Success = true;
            }
            return myResponce;
        }

        /// <summary>
        /// Sums ItemReport.TXT lines of eleven fields, keyed by the trimmed RndCode and PrcSft
        /// pair. Quantity, amount, discount and house bon are added for both the Fin and Cur
        /// columns. The rows are sorted by numeric RndCode and emitted as six-field lines.
        /// </summary>
        public SalesResponce GetItemReport(Shop _shop, DateTime FromDate, DateTime ToDate, int ReportNo)
        {
            SalesResponce myResponce = new SalesResponce();
            int SdStart = FromDate.Day;
            int SdEnd = SdStart + (ToDate.Date - FromDate.Date).Days;
            DateTime FirstDay = new DateTime(FromDate.Year, FromDate.Month, 1);
            if (ReportNo == BoxText.MonthlyItem)
            {
                SdStart = 1;
                SdEnd = DateTime.DaysInMonth(FromDate.Year, FromDate.Month);
            }
            //---Read all reports of selected period
            List<ReportHelper.TillItemReport> SalesAcc = new List<ReportHelper.TillItemReport>();
            //--Prepare Shop List
            List<Shop> loopShops = new List<Shop>();
            if (_shop.ShopNo == 0) loopShops.AddRange(Shops.ClientShops); else loopShops.Add(_shop);
            //--Loop
            foreach (Shop loopShop in loopShops)
            {
                for (int i = SdStart; i <= SdEnd; i++)
                {
                    FromDate = FirstDay.AddDays(i - 1);
                    string ReportPath = "\\Berichte\\" + loopShop.ShopNo + "\\" + loopShop.ECRNo + "\\" + FromDate.ToString("yyyyMMdd");
                    string FullDir = Directory.GetCurrentDirectory() + ReportPath;
                    string FullFile = FullDir + "\\ItemReport.TXT";
                    if (FromDate.CompareTo(DateTime.Now) > 0) break;
                    //--Open ItemReport file , match rndcode and Add/Create entry in Accumulator
                    if (Directory.Exists(FullDir) && File.Exists(FullFile))
                    {
                        string[] ReportRead = File.ReadAllLines(FullFile);
                        foreach (string line in ReportRead)
                        {
                            ReportHelper.TillItemReport repTmp = new ReportHelper.TillItemReport();
                            var repline = line.Split(';');
                            // Keys are trimmed and compared with CompareTo == 0, so " 123" and
                            // "123" merge into one row, while "0123" and "123" remain separate
                            // rows.
                            repTmp = SalesAcc.FirstOrDefault(acc => acc.RndCode.CompareTo(repline[0].Trim()) == 0 && acc.PrcSft.CompareTo(repline[1].Trim()) == 0);
                            if (repTmp == null)
                            {
                                repTmp = new ReportHelper.TillItemReport();
                                // Stored trimmed, so later lookups compare trimmed against
                                // trimmed.
                                repTmp.RndCode = repline[0].Trim();
                                repTmp.PrcSft = repline[1].Trim();
                                repTmp.Description = repline[2];
                                repTmp.FinQty = repline[3];
                                repTmp.FinAmt = repline[4];
                                repTmp.FinDiscount = repline[5];
                                repTmp.FinHouseBon = repline[6];
                                repTmp.CurQty = repline[7];
                                repTmp.CurAmt = repline[8];
                                repTmp.CurDiscount = repline[9];
                                repTmp.CurHouseBon = repline[10];
                                SalesAcc.Add(repTmp);
                            }
                            else
                            {
                                repTmp.FinQty = AddValues(repTmp.FinQty, repline[3], 4);
                                repTmp.FinAmt = AddValues(repTmp.FinAmt, repline[4], 2);
                                repTmp.FinDiscount = AddValues(repTmp.FinDiscount, repline[5], 2);
                                repTmp.FinHouseBon = AddValues(repTmp.FinHouseBon, repline[6], 2);
                                repTmp.CurQty = AddValues(repTmp.CurQty, repline[7], 4);
                                repTmp.CurAmt = AddValues(repTmp.CurAmt, repline[8], 2);
                                repTmp.CurDiscount = AddValues(repTmp.CurDiscount, repline[9], 2);
                                repTmp.CurHouseBon = AddValues(repTmp.CurHouseBon, repline[10], 2);
                            }
                        }
                    }
                }
            }
            //====RndCode sortieren
            SalesAcc.Sort(delegate (ReportHelper.TillItemReport x, ReportHelper.TillItemReport y)
            {
                // Codes are compared as long values; a code that does not parse counts as 0 and
                // sorts with code 0. List.Sort is not stable, so rows with equal numeric codes may
                // come out in any order.
                long xv;
                long.TryParse(x.RndCode, out xv);
                long yv;
                long.TryParse(y.RndCode, out yv);
                if (xv > yv) return 1;
                else if (xv < yv) return -1;
                else return 0;
            });

            //===Prepare output for printing or exporting
            List<string> reportSlips = new List<string>();
            foreach (ReportHelper.TillItemReport repTmp in SalesAcc)
            {
                // The combined quantity and amount decide the zero filter; discount and house bon
                // are summed only when the line is built.
                string outQty = AddValues(repTmp.FinQty, repTmp.CurQty, 4);
                string outAmt = AddValues(repTmp.FinAmt, repTmp.CurAmt, 2);
                int testQty;//---we want to check if there is a value in the whole result set 
                int.TryParse(outQty.Replace(".", ""), out testQty);
                int testValue;
                int.TryParse(outAmt.Replace(".", ""), out testValue);
                if (testQty != 0 || testValue != 0)
                {
                    int preset;
                    // PrcSft is read as an integer. A value of 0, 1 or a non-number leaves the
                    // description as it is, while 3 turns "Bread" into "@3 Bread". The change is
                    // made on the accumulated object itself.
                    int.TryParse(repTmp.PrcSft, out preset);
                    if (preset > 1) repTmp.Description = "@" + preset.ToString() + " " + repTmp.Description;
                    // Line layout: RndCode;Description;qty;amount;discount total;house bon total.
                    // Each total is Fin plus Cur.
                    string repLine = repTmp.RndCode + ";" + repTmp.Description + ";" + outQty + ";" + outAmt + ";" +
                        AddValues(repTmp.FinDiscount, repTmp.CurDiscount, 2) + ";" +
                        AddValues(repTmp.FinHouseBon, repTmp.CurHouseBon, 2);
                    reportSlips.Add(repLine);
                }
            }
            if (reportSlips.Count > 0)
            {
                myResponce.SalesData = reportSlips.ToArray();
                myResponce.Success = true;
            }
            return myResponce;
        }

        /// <summary>
        /// Same flow as GetItemReport over DeptReport.TXT, whose lines have eight fields and no
        /// house bon. Rows are keyed by the first field alone, compared exactly and untrimmed, and
        /// sorted by numeric code.
        /// </summary>
        public SalesResponce GetDeptReport(Shop _shop, DateTime FromDate, DateTime ToDate, int ReportNo)
        {
            SalesResponce myResponce = new SalesResponce();
            int SdStart = FromDate.Day;
            int SdEnd = SdStart + (ToDate.Date - FromDate.Date).Days;
            DateTime FirstDay = new DateTime(FromDate.Year, FromDate.Month, 1);
            if (ReportNo == BoxText.MonthlyDept)
            {
                SdStart = 1;
                SdEnd = DateTime.DaysInMonth(FromDate.Year, FromDate.Month);
            }
            //---Read all reports of selected period
            List<ReportHelper.TillItemReport> SalesAcc = new List<ReportHelper.TillItemReport>();
            //--Prepare Shop List
            List<Shop> loopShops = new List<Shop>();
            if (_shop.ShopNo == 0) loopShops.AddRange(Shops.ClientShops); else loopShops.Add(_shop);
            //--Loop
            foreach (Shop loopShop in loopShops)
            {
                for (int i = SdStart; i <= SdEnd; i++)
                {
                    FromDate = FirstDay.AddDays(i - 1);
                    string ReportPath = "\\Berichte\\" + loopShop.ShopNo + "\\" + loopShop.ECRNo + "\\" + FromDate.ToString("yyyyMMdd");
                    string FullDir = Directory.GetCurrentDirectory() + ReportPath;
                    string FullFile = FullDir + "\\DeptReport.TXT";
                    if (FromDate.CompareTo(DateTime.Now) > 0) break;
                    if (Directory.Exists(FullDir) && File.Exists(FullFile))
                    {
                        string[] ReportRead = File.ReadAllLines(FullFile);
                        foreach (string line in ReportRead)
                        {
                            ReportHelper.TillItemReport repTmp = new ReportHelper.TillItemReport();
                            var repline = line.Split(';');
                            // Codes are not trimmed here, unlike in the item report, so a code
                            // written with extra spaces forms its own row.
                            repTmp = SalesAcc.FirstOrDefault(acc => acc.RndCode.CompareTo(repline[0]) == 0);
                            if (repTmp == null)
                            {
                                repTmp = new ReportHelper.TillItemReport();
                                repTmp.RndCode = repline[0];
                                repTmp.Description = repline[1];
                                repTmp.FinQty = repline[2];
                                repTmp.FinAmt = repline[3];
                                repTmp.FinDiscount = repline[4];
                                repTmp.CurQty = repline[5];
                                repTmp.CurAmt = repline[6];
                                repTmp.CurDiscount = repline[7];
                                SalesAcc.Add(repTmp);
                            }
                            else
                            {
                                repTmp.FinQty = AddValues(repTmp.FinQty, repline[2], 4);
                                repTmp.FinAmt = AddValues(repTmp.FinAmt, repline[3], 2);
                                repTmp.FinDiscount = AddValues(repTmp.FinDiscount, repline[4], 2);
                                repTmp.CurQty = AddValues(repTmp.CurQty, repline[5], 4);
                                repTmp.CurAmt = AddValues(repTmp.CurAmt, repline[6], 2);
                                repTmp.CurDiscount = AddValues(repTmp.CurDiscount, repline[7], 2);
                            }
                        }
                    }
                }
            }
            //====RndCode sortieren
            SalesAcc.Sort(delegate (ReportHelper.TillItemReport x, ReportHelper.TillItemReport y)
            {
                long xv;
                long.TryParse(x.RndCode, out xv);
                long yv;
                long.TryParse(y.RndCode, out yv);
                if (xv > yv) return 1;
                else if (xv < yv) return -1;
                else return 0;
            });

            //===Prepare output for printing or exporting
            List<string> reportSlips = new List<string>();
            foreach (ReportHelper.TillItemReport repTmp in SalesAcc)
            {
                string outQty = AddValues(repTmp.FinQty, repTmp.CurQty, 4);
                string outAmt = AddValues(repTmp.FinAmt, repTmp.CurAmt, 2);
                int testQty;//---we want to check if there is a value in the whole result set 
                int.TryParse(outQty.Replace(".", ""), out testQty);
                int testValue;
                int.TryParse(outAmt.Replace(".", ""), out testValue);
                if (testQty != 0 || testValue != 0)
                {
                    string repLine = repTmp.RndCode + ";" + repTmp.Description + ";" + outQty + ";" + outAmt + ";" +
                        AddValues(repTmp.FinDiscount, repTmp.CurDiscount, 2)+"; 0.00";
                    reportSlips.Add(repLine);
                }
            }
            if (reportSlips.Count > 0)
            {
                myResponce.SalesData = reportSlips.ToArray();
                myResponce.Success = true;
            }
            return myResponce;
        }

        /// <summary>
        /// Same flow and line layout as GetDeptReport, read from GroupReport.TXT.
        /// </summary>
        public SalesResponce GetGroupReport(Shop _shop, DateTime FromDate, DateTime ToDate, int ReportNo)
        {
            SalesResponce myResponce = new SalesResponce();
            int SdStart = FromDate.Day;
            int SdEnd = SdStart + (ToDate.Date - FromDate.Date).Days;
            DateTime FirstDay = new DateTime(FromDate.Year, FromDate.Month, 1);
            if (ReportNo == BoxText.MonthlyGroup)
            {
                SdStart = 1;
                SdEnd = DateTime.DaysInMonth(FromDate.Year, FromDate.Month);
            }
            //---Read all reports of selected period
            List<ReportHelper.TillItemReport> SalesAcc = new List<ReportHelper.TillItemReport>();
            //--Prepare Shop List
            List<Shop> loopShops = new List<Shop>();
            if (_shop.ShopNo == 0) loopShops.AddRange(Shops.ClientShops); else loopShops.Add(_shop);
            //--Loop
            foreach (Shop loopShop in loopShops)
            {
                for (int i = SdStart; i <= SdEnd; i++)
                {
                    FromDate = FirstDay.AddDays(i - 1);
                    string ReportPath = "\\Berichte\\" + loopShop.ShopNo + "\\" + loopShop.ECRNo + "\\" + FromDate.ToString("yyyyMMdd");
                    string FullDir = Directory.GetCurrentDirectory() + ReportPath;
                    string FullFile = FullDir + "\\GroupReport.TXT";
                    if (FromDate.CompareTo(DateTime.Now) > 0) break;
                    if (Directory.Exists(FullDir) && File.Exists(FullFile))
                    {
                        string[] ReportRead = File.ReadAllLines(FullFile);
                        foreach (string line in ReportRead)
                        {
                            ReportHelper.TillItemReport repTmp = new ReportHelper.TillItemReport();
                            var repline = line.Split(';');
                            repTmp = SalesAcc.FirstOrDefault(acc => acc.RndCode.CompareTo(repline[0]) == 0);
                            if (repTmp == null)
                            {
                                repTmp = new ReportHelper.TillItemReport();
                                repTmp.RndCode = repline[0];
                                repTmp.Description = repline[1];
                                repTmp.FinQty = repline[2];
                                repTmp.FinAmt = repline[3];
                                repTmp.FinDiscount = repline[4];
                                repTmp.CurQty = repline[5];
                                repTmp.CurAmt = repline[6];
                                repTmp.CurDiscount = repline[7];
                                SalesAcc.Add(repTmp);
                            }
                            else
                            {
                                repTmp.FinQty = AddValues(repTmp.FinQty, repline[2], 4);
                                repTmp.FinAmt = AddValues(repTmp.FinAmt, repline[3], 2);
                                repTmp.FinDiscount = AddValues(repTmp.FinDiscount, repline[4], 2);
                                repTmp.CurQty = AddValues(repTmp.CurQty, repline[5], 4);
                                repTmp.CurAmt = AddValues(repTmp.CurAmt, repline[6], 2);
                                repTmp.CurDiscount = AddValues(repTmp.CurDiscount, repline[7], 2);
                            }
                        }
                    }
                }
            }
            //====RndCode sortieren
            SalesAcc.Sort(delegate (ReportHelper.TillItemReport x, ReportHelper.TillItemReport y)
            {
                long xv;
                long.TryParse(x.RndCode, out xv);
                long yv;
                long.TryParse(y.RndCode, out yv);
                if (xv > yv) return 1;
                else if (xv < yv) return -1;
                else return 0;
            });

            //===Prepare output for printing or exporting
            List<string> reportSlips = new List<string>();
            foreach (ReportHelper.TillItemReport repTmp in SalesAcc)
            {
                string outQty = AddValues(repTmp.FinQty, repTmp.CurQty, 4);
                string outAmt = AddValues(repTmp.FinAmt, repTmp.CurAmt, 2);
                int testQty;//---we want to check if there is a value in the whole result set 
                int.TryParse(outQty.Replace(".", ""), out testQty);
                int testValue;
                int.TryParse(outAmt.Replace(".", ""), out testValue);
                if (testQty != 0 || testValue != 0)
                {
                    string repLine = repTmp.RndCode + ";" + repTmp.Description + ";" + outQty + ";" + outAmt + ";" +
                        AddValues(repTmp.FinDiscount, repTmp.CurDiscount, 2) + "; 0.00";
                    reportSlips.Add(repLine);
                }
            }
            if (reportSlips.Count > 0)
            {
                myResponce.SalesData = reportSlips.ToArray();
                myResponce.Success = true;
            }
            return myResponce;
        }

        /// <summary>
        /// Sums ClerkReport.TXT lines of ten fields, keyed by the trimmed clerk number and
        /// description. The rows are sorted by clerk number and a heading line is written before
        /// each clerk's rows.
        /// </summary>
        public SalesResponce GetClerkReport(Shop _shop, DateTime FromDate, DateTime ToDate, int ReportNo)
        {
            SalesResponce myResponce = new SalesResponce();
            int SdStart = FromDate.Day;
            int SdEnd = SdStart + (ToDate.Date - FromDate.Date).Days;
            DateTime FirstDay = new DateTime(FromDate.Year, FromDate.Month, 1);
            if (ReportNo == BoxText.MonthlyClerk)
            {
                SdStart = 1;
                SdEnd = DateTime.DaysInMonth(FromDate.Year, FromDate.Month);
            }
            //---Read all reports of selected period
            List<ReportHelper.TillClerkReport> SalesAcc = new List<ReportHelper.TillClerkReport>();
            //--Prepare Shop List
            List<Shop> loopShops = new List<Shop>();
            if (_shop.ShopNo == 0) loopShops.AddRange(Shops.ClientShops); else loopShops.Add(_shop);
            //--Loop
            foreach (Shop loopShop in loopShops)
            {
                for (int i = SdStart; i <= SdEnd; i++)
                {
                    FromDate = FirstDay.AddDays(i - 1);
                    string ReportPath = "\\Berichte\\" + loopShop.ShopNo + "\\" + loopShop.ECRNo + "\\" + FromDate.ToString("yyyyMMdd");
                    string FullDir = Directory.GetCurrentDirectory() + ReportPath;
                    string FullFile = FullDir + "\\ClerkReport.TXT";
                    // Only a day with a file reaches the future-date test; that test then ends
                    // this shop's day loop, just as in the other reports.
                    if (File.Exists(FullFile))
                    {
                        string[] ReportRead = File.ReadAllLines(FullFile);
                        if (FromDate.CompareTo(DateTime.Now) > 0) break;
                        if (Directory.Exists(FullDir))
                        {
                            foreach (string line in ReportRead)
                            {
                                ReportHelper.TillClerkReport repTmp = new ReportHelper.TillClerkReport();
                                var repline = line.Split(';');
                                // The key is the clerk plus the description, so one clerk gets one
                                // row per distinct description.
                                repTmp = SalesAcc.FirstOrDefault(acc => acc.ClerkNo.CompareTo(repline[0].Trim()) == 0 && acc.Description.CompareTo(repline[1].Trim()) == 0);
                                if (repTmp == null)
                                {
                                    repTmp = new ReportHelper.TillClerkReport();
                                    repTmp.ClerkNo = repline[0].Trim();
                                    repTmp.Description = repline[1].Trim();
                                    //---previous Columns
                                    repTmp.FinQty = repline[2];
                                    repTmp.FinAmt = repline[3];
                                    repTmp.FinPGM = repline[4];
                                    repTmp.FinLink = repline[5];
                                    repTmp.FinDiscount = repline[6];
                                    //----new Columns
                                    repTmp.CurQty = repline[7];
                                    repTmp.CurAmt = repline[8];
                                    repTmp.CurDiscount = repline[9];
                                    SalesAcc.Add(repTmp);
                                }
                                else
                                {
                                    // Only quantity, amount and discount are accumulated for later
                                    // days, from fields 2, 3 and 6 for Fin and fields 7, 8 and 9
                                    // for Cur.
                                    repTmp.FinQty = AddValues(repTmp.FinQty, repline[2], 4);
                                    repTmp.FinAmt = AddValues(repTmp.FinAmt, repline[3], 2);
                                    repTmp.FinDiscount = AddValues(repTmp.FinDiscount, repline[6], 2);
                                    //----new prices
                                    repTmp.CurQty = AddValues(repTmp.CurQty, repline[7], 4);
                                    repTmp.CurAmt = AddValues(repTmp.CurAmt, repline[8], 2);
                                    repTmp.CurDiscount = AddValues(repTmp.CurDiscount, repline[9], 2);
                                }
                            }
                        }
                    }
                }
            }

            // OrderBy compares the ClerkNo strings as text, so "10" comes before "2". OrderBy is
            // stable, so rows of one clerk keep their first-seen order.
            SalesAcc = SalesAcc.OrderBy(x => x.ClerkNo).ToList();
            //===Prepare output for printing or exporting
            List<string> reportSlips = new List<string>();
            // Because LastClerk starts at 0, rows of clerk 0 or of a non-numeric ClerkNo get no
            // heading line.
            int LastClerk = 0;
            foreach (ReportHelper.TillClerkReport repTmp in SalesAcc)
            {
                int ClerkNow;
                int.TryParse(repTmp.ClerkNo, out ClerkNow);
                // The heading is written whenever the numeric clerk changes, before the zero
                // filter runs. A clerk whose rows all total zero still gets a heading, and
                // headings alone are enough to make Success true.
                if (LastClerk != ClerkNow)
                {
                    LastClerk = ClerkNow;
                    // The heading holds its text, taken from the language handler and followed by
                    // the clerk number, in the second field, with the first field blank.
                    reportSlips.Add("  ;  " + Language.LangHandler.GetFieldString(63) + " " + LastClerk.ToString());
                }
                
                string outQty = AddValues(repTmp.FinQty, repTmp.CurQty, 4);
                string outAmt = AddValues(repTmp.FinAmt, repTmp.CurAmt, 2);
                int testQty;//---we want to check if there is a value in the whole result set 
                int.TryParse(outQty.Replace(".", ""), out testQty);
                int testValue;
                int.TryParse(outAmt.Replace(".", ""), out testValue);
                if (testQty != 0 || testValue != 0)
                {
                    // Detail lines leave the first field blank and carry description, quantity and
                    // amount; the clerk number appears only in the heading.
                    string repLine = " ;" + repTmp.Description + ";" + outQty + ";" + outAmt;
                    reportSlips.Add(repLine);
                }
            }
            if (reportSlips.Count > 0)
            {
                myResponce.SalesData = reportSlips.ToArray();
                myResponce.Success = true;
            }
            return myResponce;
        }

        /// <summary>
        /// Adds two decimal strings as whole numbers. A null becomes "0", the dots are removed and
        /// each side is parsed as a long, with an unparsable value counting as 0. For example,
        /// "1.50" and "2.25" give 150 + 225 = 375, which EBCD then formats with DpCt. Both inputs
        /// must carry the same number of decimals: "1.5" plus "1.50" gives 15 + 150. Commas are not
        /// removed, so "1,50" parses as 0.
        /// </summary>
        public static String AddValues(String src,String dest,int DpCt)
        {
            if (src == null) src = "0";
            if (dest == null) dest = "0";
            long srcValue;
            long.TryParse(src.Replace(".", ""), out srcValue);
            long destValue;
            long.TryParse(dest.Replace(".",""), out destValue);
            srcValue = srcValue + destValue;
            return new EBCD(srcValue).toFormatedDpString(DpCt, false);
        }

        /// <summary>
        /// Static cache of seven weekday flags indexed by DayOfWeek, 0 being Sunday and 6 Saturday;
        /// it stays null until the first IsReportDayClosed call.
        /// </summary>
        static byte[] shopConfig;
        /// <summary>
        /// Returns true when the cached flag for the date's weekday is 1; only the weekday of the
        /// date matters, never the date itself.
        /// </summary>
        public bool IsReportDayClosed(DateTime date)
        {
            if (shopConfig == null)
            {
                // The array is allocated before the file is read, so an empty config leaves all
                // seven flags at 0 and every day returns false. It is filled only once, so later
                // changes to the config file are not seen by this process.
                shopConfig = new byte[7];
                foreach (var item in Tools.FileHandler.ReadTillConfigFile())
                {
                    // Each config line overwrites all seven flags, so the last line decides. A
                    // line of exactly five fields clears every flag; any other line reads fields 5
                    // to 11, so one with fewer than twelve fields throws IndexOutOfRangeException.
                    var cfg = item.Split(':');

                    if (cfg.Length == 5)
                    {
                        shopConfig[0] = 0;
                        shopConfig[1] = 0;
                        shopConfig[2] = 0;
                        shopConfig[3] = 0;
                        shopConfig[4] = 0;
                        shopConfig[5] = 0;
                        shopConfig[6] = 0;
                    }
                    else
                    {
                        // Only the exact string "1" sets a flag; "0", " 1" or any other text
                        // clears it. Field 5 lands in index 0, the Sunday slot.
                        shopConfig[0] = (byte)(cfg[5] == "1" ? 1 : 0);
                        shopConfig[1] = (byte)(cfg[6] == "1" ? 1 : 0);
                        shopConfig[2] = (byte)(cfg[7] == "1" ? 1 : 0);
                        shopConfig[3] = (byte)(cfg[8] == "1" ? 1 : 0);
                        shopConfig[4] = (byte)(cfg[9] == "1" ? 1 : 0);
                        shopConfig[5] = (byte)(cfg[10] == "1" ? 1 : 0);
                        shopConfig[6] = (byte)(cfg[11] == "1" ? 1 : 0);
                    }
                }
            }

            // For example, a Saturday has DayOfWeek 6, so its answer comes from field 11 of the
            // last config line.
            return shopConfig[(int)date.DayOfWeek] == 1;
        }
    }

}
