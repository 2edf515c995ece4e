// Stand-in for the cloud report service: builds the SalesData lines of every report number from the sales records
// (data layout in Program.cs). Line shapes are the ones the report boxes parse: FinancialWin `Text;Qty;Amount`,
// FunctionWin `KeyNo;Text;Qty;Amount`, ItemWin `Code;Text;Qty;Amount;Discount;HouseBon`, TableWin `Label;Qty;Amount`,
// StockWin `Code;Name;Qty`, DiagramWin 211 one number per line and 215/216 `No;Label;Value`. Quantities have 4 decimals,
// amounts 2, decimal point '.'.
namespace CloudService
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Collect reads each till's day files from the range start through the day after its end,
    /// since a record before dayStart belongs to the previous business day, and gives every record
    /// that day and its minute offset from dayStart. Build switches on the day report number and
    /// mostly groups the records through Sum, sorting codes numerically with Num, which puts codes
    /// that are not numbers last. With no records, Build returns no lines for every report except
    /// stock (64). HourlyFile makes the per-hour sales and receipt lines of report 10019.
    /// </summary>
    internal static class Reports
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        // Month report -> day report with the same lines; a month report covers the calendar month of FromDaySales.
        public static readonly Dictionary<int, int> MonthReports = new Dictionary<int, int>
        {
            { 111, 11 }, { 112, 12 }, { 114, 14 }, { 1114, 1014 }, { 2114, 2014 }, { 3114, 3014 }, { 1214, 214 }, { 1314, 314 },
            { 1414, 414 }, { 1514, 514 }, { 115, 15 }, { 116, 16 }, { 117, 17 }, { 125, 25 }, { 1125, 1025 },
            { 211, 211 }, { 215, 215 }, { 216, 216 }
        };

        private static readonly int[] DayReports = { 11, 311, 211, 12, 17, 14, 1014, 2014, 3014, 214, 314, 414, 514, 15, 16, 215, 216, 25, 1025, 64, 20 };

        public static bool Known(int reportNo)
        {
            return DayReports.Contains(reportNo);
        }

        public class Rec
        {
            public string Till, Receipt, ClerkNo, ClerkName, Plu, Item, DeptNo, DeptName, GroupNo, GroupName, Payment;
            public TimeSpan Time;
            public decimal Qty, Amount, Discount;
            public int Table;
            public DateTime Day;  // business day
            public int Minute;    // minutes after the business-day start
            public string Key { get { return Till + "/" + Day.ToString("yyyyMMdd") + "/" + Receipt; } }
        }

        private class Agg
        {
            public string Code, Name;
            public decimal Qty, Amount, Discount;
            public int Receipts, First;
        }

        /// <summary>
        /// Reads the records of the tills whose business day lies in from..to. A record before dayStart belongs to the
        /// business day before its file's day.
        /// </summary>
        public static List<Rec> Collect(string dataDir, IEnumerable<string> tills, DateTime from, DateTime to, TimeSpan dayStart)
        {
            List<Rec> recs = new List<Rec>();
            foreach (string till in tills)
            {
                string dir = Path.Combine(dataDir, "sales", till);
                if (!Directory.Exists(dir))
                {
                    continue;
                }
                foreach (string file in Directory.GetFiles(dir, "*.txt"))
                {
                    DateTime fileDay;
                    if (!DateTime.TryParseExact(Path.GetFileNameWithoutExtension(file), "yyyyMMdd", Inv, DateTimeStyles.None, out fileDay)
                        || fileDay < from || fileDay > to.AddDays(1))
                    {
                        continue;
                    }
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] f = line.Split(';');
                        if (f.Length < 15)
                        {
                            continue;
                        }
                        Rec r = new Rec
                        {
                            Till = till, Time = TimeSpan.Parse(f[0], Inv), Receipt = f[1], ClerkNo = f[2], ClerkName = f[3], Plu = f[4], Item = f[5],
                            DeptNo = f[6], DeptName = f[7], GroupNo = f[8], GroupName = f[9], Qty = decimal.Parse(f[10], Inv),
                            Amount = decimal.Parse(f[11], Inv), Discount = decimal.Parse(f[12], Inv), Table = int.Parse(f[13]), Payment = f[14]
                        };
                        r.Day = r.Time < dayStart ? fileDay.AddDays(-1) : fileDay;
                        r.Minute = ((int)(r.Time - dayStart).TotalMinutes + 1440) % 1440;
                        if (r.Day >= from && r.Day <= to)
                        {
                            recs.Add(r);
                        }
                    }
                }
            }
            return recs.OrderBy(r => r.Day).ThenBy(r => r.Minute).ThenBy(r => r.Till).ToList();
        }

        private static string Q(decimal v)
        {
            return v.ToString("0.0000", Inv);
        }

        private static string A(decimal v)
        {
            return v.ToString("0.00", Inv);
        }

        private static long Num(string s)
        {
            long n;
            return long.TryParse(s, out n) ? n : long.MaxValue;
        }

        private static string HourLabel(int h)
        {
            return h.ToString("00") + ":00 --> " + ((h + 1) % 24).ToString("00") + ":00";
        }

        private static List<Agg> Sum(IEnumerable<Rec> recs, Func<Rec, string> code, Func<Rec, string> name)
        {
            return recs.GroupBy(code).Select(g => new Agg
            {
                Code = g.Key, Name = name(g.First()), Qty = g.Sum(r => r.Qty), Amount = g.Sum(r => r.Amount),
                Discount = g.Sum(r => r.Discount), Receipts = g.Select(r => r.Key).Distinct().Count(), First = g.Min(r => r.Minute)
            }).ToList();
        }

        private static IEnumerable<Agg> ByCode(IEnumerable<Agg> list)
        {
            return list.OrderBy(a => Num(a.Code)).ThenBy(a => a.Code);
        }

        private static IEnumerable<IGrouping<int, Rec>> ByHour(IEnumerable<Rec> recs)
        {
            return recs.GroupBy(r => r.Time.Hours).OrderBy(g => g.Min(r => r.Minute));
        }

        private static string ItemLine(Agg a)
        {
            return a.Code + ";" + a.Name + ";" + Q(a.Qty) + ";" + A(a.Amount) + ";" + A(a.Discount) + ";0.00";
        }

        // Sales total, discounts and each payment key (receipts and amount).
        private static void Totals(List<Rec> recs, List<string> lines, string prefix)
        {
            lines.Add(prefix + "Umsatz;" + Q(recs.Sum(r => r.Qty)) + ";" + A(recs.Sum(r => r.Amount)));
            List<Rec> disc = recs.Where(r => r.Discount != 0).ToList();
            if (disc.Count > 0)
            {
                lines.Add(prefix + "Nachlass;" + Q(disc.Count) + ";" + A(disc.Sum(r => r.Discount)));
            }
            lines.AddRange(Payments(recs).Select(p => prefix + p.Name + ";" + Q(p.Receipts) + ";" + A(p.Amount)));
        }

        private static IEnumerable<Agg> Payments(List<Rec> recs)
        {
            return Sum(recs, r => r.Payment, r => r.Payment).OrderBy(p => p.Code);
        }

        public static List<string> Build(int no, List<Rec> recs, DateTime from, DateTime to, TimeSpan dayStart, string dataDir, List<string> tills)
        {
            List<string> lines = new List<string>();
            if (recs.Count == 0 && no != 64)
            {
                return lines;
            }
            switch (no)
            {
                case 11: // financial: totals, payments, receipts
                    Totals(recs, lines, "");
                    lines.Add("Bons;" + Q(recs.Select(r => r.Key).Distinct().Count()) + ";" + A(recs.Sum(r => r.Amount)));
                    break;

                case 311: // hourly: sales per hour of the business day
                    foreach (var h in ByHour(recs))
                    {
                        lines.Add(HourLabel(h.Key) + ";" + Q(h.Sum(r => r.Qty)) + ";" + A(h.Sum(r => r.Amount)));
                    }
                    break;

                case 211: // net sales of each day of the month, one number per day
                    for (DateTime d = from; d <= to; d = d.AddDays(1))
                    {
                        lines.Add(A(recs.Where(r => r.Day == d).Sum(r => r.Amount)));
                    }
                    break;

                case 12: // functions: one key per payment, then the discount key
                    int keyNo = 1;
                    foreach (Agg p in Payments(recs))
                    {
                        lines.Add((keyNo++) + ";" + p.Name + ";" + Q(p.Receipts) + ";" + A(p.Amount));
                    }
                    if (recs.Any(r => r.Discount != 0))
                    {
                        lines.Add(keyNo + ";Nachlass;" + Q(recs.Count(r => r.Discount != 0)) + ";" + A(recs.Sum(r => r.Discount)));
                    }
                    break;

                case 17: // clerks: heading per clerk, then sales, discounts and payments
                    foreach (var c in recs.GroupBy(r => r.ClerkNo).OrderBy(g => Num(g.Key)))
                    {
                        lines.Add("  ;  Bediener " + c.Key + " " + c.First().ClerkName);
                        Totals(c.ToList(), lines, " ;");
                    }
                    break;

                case 14: // items by PLU
                    lines.AddRange(ByCode(Sum(recs, r => r.Plu, r => r.Item)).Select(ItemLine));
                    break;

                case 1014: // items by name
                    lines.AddRange(Sum(recs, r => r.Plu, r => r.Item).OrderBy(a => a.Name).Select(ItemLine));
                    break;

                case 2014: // items under each department (Warengruppe)
                case 3014: // items under each group
                    foreach (var g in recs.GroupBy(r => no == 2014 ? r.DeptNo : r.GroupNo).OrderBy(g => Num(g.Key)))
                    {
                        lines.Add(g.Key + ";" + (no == 2014 ? g.First().DeptName : g.First().GroupName));
                        lines.AddRange(ByCode(Sum(g, r => r.Plu, r => r.Item)).Select(ItemLine));
                    }
                    break;

                case 214: // top 10 by quantity
                    lines.AddRange(Sum(recs, r => r.Plu, r => r.Item).OrderByDescending(a => a.Qty).ThenBy(a => Num(a.Code)).Take(10).Select(ItemLine));
                    break;

                case 314: // top 10 by amount
                    lines.AddRange(Sum(recs, r => r.Plu, r => r.Item).OrderByDescending(a => a.Amount).ThenBy(a => Num(a.Code)).Take(10).Select(ItemLine));
                    break;

                case 414: // item by time: each hour, the items sold in it
                    foreach (var h in ByHour(recs))
                    {
                        lines.Add(";" + HourLabel(h.Key));
                        lines.AddRange(ByCode(Sum(h, r => r.Plu, r => r.Item)).Select(ItemLine));
                    }
                    break;

                case 514: // time by item: each item, the hours it sold in
                    foreach (var i in recs.GroupBy(r => r.Plu).OrderBy(g => Num(g.Key)))
                    {
                        lines.Add(i.Key + ";" + i.First().Item);
                        foreach (var h in ByHour(i))
                        {
                            lines.Add(ItemLine(Sum(h, r => " ", r => HourLabel(h.Key))[0]));
                        }
                    }
                    break;

                case 15: // departments
                    lines.AddRange(ByCode(Sum(recs, r => r.DeptNo, r => r.DeptName)).Select(ItemLine));
                    break;

                case 16: // groups
                    lines.AddRange(ByCode(Sum(recs, r => r.GroupNo, r => r.GroupName)).Select(ItemLine));
                    break;

                case 215: // department pie: quantity per department
                case 216: // group pie: quantity per group
                    lines.AddRange(ByCode(no == 215 ? Sum(recs, r => r.DeptNo, r => r.DeptName) : Sum(recs, r => r.GroupNo, r => r.GroupName))
                        .Select(a => a.Code + ";" + a.Name + ";" + Q(a.Qty)));
                    break;

                case 25: // tables by amount
                    lines.AddRange(Sum(recs.Where(r => r.Table != 0), r => r.Table.ToString(), r => "Tisch " + r.Table)
                        .OrderByDescending(a => a.Amount).Select(a => a.Name + ";" + Q(a.Qty) + ";" + A(a.Amount)));
                    break;

                case 1025: // tables by time: each hour, the tables served in it
                    foreach (var h in ByHour(recs.Where(r => r.Table != 0)))
                    {
                        lines.Add(HourLabel(h.Key));
                        lines.AddRange(Sum(h, r => r.Table.ToString(), r => "Tisch " + r.Table).OrderBy(a => a.First)
                            .Select(a => a.Name + ";" + Q(a.Qty) + ";" + A(a.Amount)));
                    }
                    break;

                case 64: // stock: start quantity of stock.txt minus the quantity sold up to the end day
                    Dictionary<string, string> names = new Dictionary<string, string>();
                    Dictionary<string, decimal> stock = new Dictionary<string, decimal>();
                    foreach (string till in tills)
                    {
                        string file = Path.Combine(dataDir, "sales", till, "stock.txt");
                        foreach (string[] f in (File.Exists(file) ? File.ReadAllLines(file) : new string[0]).Select(l => l.Split(';')).Where(f => f.Length >= 3))
                        {
                            names[f[0]] = f[1];
                            stock[f[0]] = (stock.ContainsKey(f[0]) ? stock[f[0]] : 0) + decimal.Parse(f[2], Inv)
                                - recs.Where(r => r.Till == till && r.Plu == f[0]).Sum(r => r.Qty);
                        }
                    }
                    lines.AddRange(stock.Keys.OrderBy(Num).ThenBy(k => k).Select(k => k + ";" + names[k] + ";" + Q(stock[k])));
                    break;

                case 20: // journal of one register: each receipt with its items and total
                    foreach (var b in recs.GroupBy(r => r.Key))
                    {
                        Rec h = b.First();
                        lines.Add("Bon " + h.Receipt + "   " + h.Day.ToString("dd.MM.yyyy", Inv) + " " + h.Time.ToString("hh\\:mm") + "   Bediener " + h.ClerkNo + " " + h.ClerkName
                            + (h.Table != 0 ? "   Tisch " + h.Table : ""));
                        foreach (Rec r in b)
                        {
                            lines.Add("   " + r.Qty.ToString("0.###", Inv) + " x " + r.Item + " (" + r.Plu + ")   " + A(r.Amount) + (r.Discount != 0 ? "   Nachlass " + A(r.Discount) : ""));
                        }
                        lines.Add("   Summe " + A(b.Sum(r => r.Amount)) + "   " + h.Payment);
                    }
                    break;
            }
            return lines;
        }

        /// <summary>
        /// Report 10019 of one till and day: raw hourly lines dd.MM.yyyy;HH:mm;recNo;name;qty;amount (record 1 sales,
        /// record 2 customers = receipts).
        /// </summary>
        public static List<string> HourlyFile(List<Rec> recs)
        {
            List<string> lines = new List<string>();
            foreach (var h in ByHour(recs))
            {
                string head = h.First().Day.ToString("dd.MM.yyyy", Inv) + ";" + h.Key.ToString("00") + ":00;";
                lines.Add(head + "1;Umsatz;" + Q(h.Sum(r => r.Qty)) + ";" + A(h.Sum(r => r.Amount)));
                lines.Add(head + "2;Kunden;" + Q(h.Select(r => r.Key).Distinct().Count()) + ";0.00");
            }
            return lines;
        }
    }
}
