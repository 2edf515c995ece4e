// Stand-in for the register communication tool ZalteRex.exe: it opens no connection. It looks the register up by
// the -IP: address in a folder of register data (appSetting "RegisterData" in ZalteRex.exe.config, relative to the
// exe's folder; the environment variable ZALTEREX_DATA overrides it): <data>/<ip>/password.txt, device.txt
// (key=value) and sales/<yyyyMMdd>.txt (shared sales-record format). Every file it writes is computed from that data.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace ZalteRex
{
    class Program
    {
        // One sold item: HH:mm;ReceiptNo;ClerkNo;ClerkName;PLU;ItemName;DeptNo;DeptName;GroupNo;GroupName;Qty;Amount;Discount;TableNo;Payment
        class Sale
        {
            public string[] F;
            public decimal Qty { get { return Dec(F[10]); } }
            public decimal Amount { get { return Dec(F[11]); } }
            // Discounts are reported negative, the amount before discount as Gross.
            public decimal Discount { get { return -Math.Abs(Dec(F[12])); } }
            public decimal Gross { get { return Amount - Discount; } }
        }

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly string[] Keys = { "-X:", "-Z:", "-R:", "-IP:", "-d:", "-r:", "-D:" };

        static int Main(string[] args)
        {
            try
            {
                return Run(args);
            }
            catch (Exception ex)
            {
                return Fail(60, "Can't write File: " + ex.Message);
            }
        }

        static int Fail(int code, string message)
        {
            // The caller reads only the first line of stderr.
            Console.Error.WriteLine(message.Replace("\r", " ").Replace("\n", " "));
            return code;
        }

        static int Run(string[] args)
        {
            Dictionary<string, string> opt = new Dictionary<string, string>();
            string password = "";
            string last = null;
            for (int i = 0; i < args.Length; i++)
            {
                string key = Keys.FirstOrDefault(k => args[i].StartsWith(k, StringComparison.Ordinal));
                if (key != null)
                {
                    opt[key] = args[i].Substring(key.Length);
                    last = key;
                }
                else if (i == args.Length - 1)
                {
                    password = args[i];
                }
                else if (last == "-d:")
                {
                    // An unquoted folder name with a space arrives split into two arguments.
                    opt[last] += " " + args[i];
                }
                else
                {
                    return Fail(10, "Wrong Parameter: " + args[i]);
                }
            }
            string cmd = new[] { "-X:", "-Z:", "-R:" }.Where(k => opt.ContainsKey(k)).Select(k => k.Substring(1) + opt[k]).FirstOrDefault();
            if (cmd == null || !opt.ContainsKey("-IP:") || !opt.ContainsKey("-d:"))
            {
                return Fail(10, "Wrong Parameter");
            }

            string data = Environment.GetEnvironmentVariable("ZALTEREX_DATA");
            if (string.IsNullOrEmpty(data))
            {
                data = ConfigurationManager.AppSettings["RegisterData"] ?? "registers";
            }
            string reg = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, data), opt["-IP:"]);
            if (!Directory.Exists(reg))
            {
                return Fail(83, "Can't connect to " + opt["-IP:"]);
            }
            if (File.ReadAllText(Path.Combine(reg, "password.txt")).Trim() != password)
            {
                return Fail(11, "Wrong Password");
            }
            string target = opt["-d:"].Trim();
            if (Path.DirectorySeparatorChar == '/')
            {
                target = target.Replace('\\', '/');
            }
            Dictionary<string, string> device = ReadDevice(reg);

            if (cmd == "X:0998")
            {
                DateTime today = DateTime.Today;
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                WriteLines(target, Report(LoadSales(reg, today), today, DateTime.Now.ToString("HH:mm"), device, "9000007 Bediener", null));
                return 0;
            }
            if (cmd == "R:0031")
            {
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                WriteLines(target, new List<string>
                {
                    "-<#I " + Dev(device, "model") + ";x;SN: " + Dev(device, "serial") + ";x;x;" + Dev(device, "tse") + ">;" + Dev(device, "manufacturer") + ";" + Dev(device, "name") + ">",
                    "-u;x;" + Dev(device, "street") + ";" + Dev(device, "postal") + " " + Dev(device, "town") + ";x",
                    "-<#end>"
                });
                return 0;
            }

            DateTime day;
            if (!opt.ContainsKey("-D:") || !DateTime.TryParseExact(opt["-D:"], "ddMMyyyy", Inv, DateTimeStyles.None, out day))
            {
                return Fail(10, "Wrong Parameter: -D:");
            }
            // A Z export exists only for a closed day; today's sales are the running totals of -X:0998.
            List<Sale> sales = day < DateTime.Today ? LoadSales(reg, day) : new List<Sale>();
            if (sales.Count == 0)
            {
                return Fail(80, "No Data for " + day.ToString("dd.MM.yyyy"));
            }
            Directory.CreateDirectory(target);
            string ymd = day.ToString("yyyyMMdd");
            switch (cmd)
            {
                case "Z:0025":
                    int zNo = Directory.GetFiles(Path.Combine(reg, "sales"), "*.txt").Count(f => string.CompareOrdinal(Path.GetFileNameWithoutExtension(f), ymd) <= 0);
                    WriteLines(Path.Combine(target, "Tagesbericht.KRF"), Report(sales, day, sales.Max(s => s.F[0]), device, "9000017 Bediener Gesamt", Dev(device, "name") + ";Z " + zNo.ToString("0000")));
                    return 0;
                case "Z:0026":
                    WriteTar(Path.Combine(target, "TAR_" + ymd + ".tar"), "log_" + ymd + ".txt", ReceiptLog(sales, day, device));
                    return 0;
                case "Z:0027":
                    WriteDsfinvk(Path.Combine(target, "DSFinVK_" + ymd + ".zip"), sales);
                    return 0;
                case "Z:0028":
                    List<string> fin = new List<string> { "NR;BEZEICHNUNG;MENGE;BETRAG" };
                    fin.AddRange(Financial(sales, device));
                    WriteLines(Path.Combine(target, "FIN_" + ymd + ".csv"), fin);
                    return 0;
            }
            return Fail(21, "Wrong Report: " + cmd);
        }

        static decimal Dec(string s)
        {
            return decimal.Parse(s.Trim(), NumberStyles.Number, Inv);
        }

        // Quantities with 4 decimals, amounts with 2, as the program adds them digit by digit.
        static string Q(decimal d)
        {
            return (d == 0 ? 0m : d).ToString("0.0000", Inv);
        }

        static string A(decimal d)
        {
            return (d == 0 ? 0m : d).ToString("0.00", Inv);
        }

        static string Dev(Dictionary<string, string> device, string key)
        {
            string value;
            return device.TryGetValue(key, out value) ? value : "";
        }

        static Dictionary<string, string> ReadDevice(string reg)
        {
            Dictionary<string, string> device = new Dictionary<string, string>();
            string file = Path.Combine(reg, "device.txt");
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0 && !line.StartsWith("#"))
                    {
                        device[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
            }
            return device;
        }

        static List<Sale> LoadSales(string reg, DateTime day)
        {
            string file = Path.Combine(Path.Combine(reg, "sales"), day.ToString("yyyyMMdd") + ".txt");
            if (!File.Exists(file))
            {
                return new List<Sale>();
            }
            return File.ReadAllLines(file).Where(l => l.Trim().Length > 0).Select(l => new Sale { F = l.Split(';') }).ToList();
        }

        static void WriteLines(string file, IEnumerable<string> lines)
        {
            File.WriteAllText(file, string.Join("\r\n", lines) + "\r\n");
        }

        // Payment keys in the order of device.txt "payments", then any other name in the order met.
        static List<string> Payments(List<Sale> sales, Dictionary<string, string> device)
        {
            List<string> keys = Dev(device, "payments").Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
            keys.AddRange(sales.Select(s => s.F[14]).Distinct().Where(p => !keys.Contains(p)).ToList());
            return keys;
        }

        // Financial records RecNo;Description;Qty;Amount, numbers two digits wide (the program matches by prefix).
        static List<string> Financial(List<Sale> sales, Dictionary<string, string> device)
        {
            List<string> fin = new List<string>();
            fin.Add("01;Umsatz;" + Q(sales.Sum(s => s.Qty)) + ";" + A(sales.Sum(s => s.Amount)));
            fin.Add("02;Nachlass;" + Q(sales.Count(s => s.Discount != 0)) + ";" + A(sales.Sum(s => s.Discount)));
            fin.Add("12;Kunden;" + Q(sales.Select(s => s.F[1]).Distinct().Count()) + ";" + A(sales.Sum(s => s.Amount)));
            List<string> keys = Payments(sales, device);
            for (int i = 0; i < keys.Count; i++)
            {
                List<Sale> paid = sales.Where(s => s.F[14] == keys[i]).ToList();
                if (paid.Count > 0)
                {
                    fin.Add((21 + i).ToString("00") + ";" + keys[i] + ";" + Q(paid.Select(s => s.F[1]).Distinct().Count()) + ";" + A(paid.Sum(s => s.Amount)));
                }
            }
            return fin;
        }

        // Totals per code (field 'code', name in 'code + 1'): Code;Name;Qty;Gross;Discount, sorted by number.
        static IEnumerable<string> Totals(List<Sale> sales, int code, int width)
        {
            return sales.GroupBy(s => s.F[code].Trim()).OrderBy(g => decimal.Parse(g.Key, Inv)).Select(g =>
                g.Key.PadLeft(width, '0') + ";" + g.First().F[code + 1] + ";" + Q(g.Sum(s => s.Qty)) + ";" + A(g.Sum(s => s.Gross)) + ";" + A(g.Sum(s => s.Discount)));
        }

        // The register export: financial, free functions (payment keys), items, departments, groups and clerks.
        static List<string> Report(List<Sale> sales, DateTime day, string time, Dictionary<string, string> device, string clerkHeader, string info)
        {
            List<string> lines = new List<string>();
            if (info != null)
            {
                lines.Add("-<#I " + info + ">");
            }
            lines.Add("-<#T" + day.ToString("dd.MM.yyyy") + " " + time + ">");
            lines.Add("-<#9000001 Finanzen>");
            lines.Add("-<#D>");
            lines.AddRange(Financial(sales, device).Select(l => "F;0;" + l));
            lines.Add("-<#9000002 Freie Funktionen>");
            lines.Add("-<#D>");
            List<string> keys = Payments(sales, device);
            for (int i = 0; i < keys.Count; i++)
            {
                List<Sale> paid = sales.Where(s => s.F[14] == keys[i]).ToList();
                if (paid.Count > 0)
                {
                    lines.Add("P;0;1;" + (i + 1).ToString("00") + ";" + keys[i] + ";" + Q(paid.Select(s => s.F[1]).Distinct().Count()) + ";" + A(paid.Sum(s => s.Amount)));
                }
            }
            lines.Add("-<#9000004 Artikel>");
            lines.Add("-<#D>");
            // PLUs four digits wide, price level 1, house bon 0.
            lines.AddRange(Totals(sales, 4, 4).Select(l =>
            {
                string[] t = l.Split(';');
                return "A;0;" + t[0] + ";1;" + t[1] + ";" + t[2] + ";" + t[3] + ";" + t[4] + ";0.00";
            }));
            lines.Add("-<#9000005 Warengruppen>");
            lines.Add("-<#D>");
            lines.AddRange(Totals(sales, 6, 0).Select(l => "W;0;" + l));
            lines.Add("-<#9000006 Hauptgruppen>");
            lines.Add("-<#D>");
            lines.AddRange(Totals(sales, 8, 0).Select(l => "H;0;" + l));
            lines.Add("-<#" + clerkHeader + ">");
            lines.Add("-<#D>");
            lines.AddRange(Totals(sales, 2, 0).Select(l =>
            {
                string[] t = l.Split(';');
                return "B;0;" + t[0] + ";" + t[1] + ";" + t[2] + ";" + t[3] + ";0;;" + t[4];
            }));
            lines.Add("-<#end>");
            return lines;
        }

        // One line per receipt: ReceiptNo;Time;ClerkNo;TableNo;Total;Payment
        static IEnumerable<string> Receipts(List<Sale> sales)
        {
            return sales.GroupBy(s => s.F[1]).Select(g => g.Key + ";" + g.First().F[0] + ";" + g.First().F[2] + ";" + g.First().F[13] + ";" + A(g.Sum(s => s.Amount)) + ";" + g.First().F[14]);
        }

        static string ReceiptLog(List<Sale> sales, DateTime day, Dictionary<string, string> device)
        {
            StringBuilder log = new StringBuilder();
            log.Append("TSE " + Dev(device, "tse") + " Kasse " + Dev(device, "serial") + " " + day.ToString("dd.MM.yyyy") + "\r\n");
            log.Append("BON;ZEIT;BEDIENER;TISCH;BETRAG;ZAHLART\r\n");
            foreach (string line in Receipts(sales))
            {
                log.Append(line + "\r\n");
            }
            return log.ToString();
        }

        // A ustar archive holding one file.
        static void WriteTar(string file, string name, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            byte[] header = new byte[512];
            Action<int, string> put = (pos, s) => Encoding.ASCII.GetBytes(s, 0, s.Length, header, pos);
            put(0, name);
            put(100, "0000644\0");
            put(108, "0000000\0");
            put(116, "0000000\0");
            put(124, Convert.ToString(body.Length, 8).PadLeft(11, '0') + "\0");
            put(136, Convert.ToString(DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 8).PadLeft(11, '0') + "\0");
            put(148, "        ");
            put(156, "0");
            put(257, "ustar\0" + "00");
            put(148, Convert.ToString(header.Sum(b => (int)b), 8).PadLeft(6, '0') + "\0 ");
            using (FileStream fs = File.Create(file))
            {
                fs.Write(header, 0, 512);
                fs.Write(body, 0, body.Length);
                fs.Write(new byte[(512 - body.Length % 512) % 512 + 1024], 0, (512 - body.Length % 512) % 512 + 1024);
            }
        }

        // DSFinV-K style export: lines.csv (every sold item) and transactions.csv (every receipt).
        static void WriteDsfinvk(string file, List<Sale> sales)
        {
            using (ZipArchive zip = new ZipArchive(File.Create(file), ZipArchiveMode.Create))
            {
                List<string> lines = new List<string> { "BON_ID;ZEIT;BEDIENER_ID;ART_NR;ARTIKELTEXT;WARENGR_ID;MENGE;BETRAG;RABATT;TISCH;ZAHLART" };
                lines.AddRange(sales.Select(s => s.F[1] + ";" + s.F[0] + ";" + s.F[2] + ";" + s.F[4] + ";" + s.F[5] + ";" + s.F[6] + ";" + Q(s.Qty) + ";" + A(s.Amount) + ";" + A(s.Discount) + ";" + s.F[13] + ";" + s.F[14]));
                List<string> receipts = new List<string> { "BON_ID;ZEIT;BEDIENER_ID;TISCH;BETRAG;ZAHLART" };
                receipts.AddRange(Receipts(sales));
                foreach (KeyValuePair<string, List<string>> entry in new Dictionary<string, List<string>> { { "lines.csv", lines }, { "transactions.csv", receipts } })
                {
                    using (StreamWriter w = new StreamWriter(zip.CreateEntry(entry.Key).Open()))
                    {
                        w.Write(string.Join("\r\n", entry.Value) + "\r\n");
                    }
                }
            }
        }
    }
}
