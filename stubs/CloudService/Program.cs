// Stand-in for the cloud report service: serves the endpoints that src/Cloud/ClientHttp.cs calls (sign-on, password
// reset, shops, dashboard reports, journal, hourly report files and the fiscal archive) over plain HTTP on 127.0.0.1.
// Every answer is computed from the files in its data folder and the request.
//
// Start:  mono CloudService.exe <data folder> [port]      (port 5080 if left out; base URL http://127.0.0.1:<port>/api)
// Prints "listening on http://127.0.0.1:<port>/api" when ready; Ctrl+C or kill ends it.
//
// Data folder:
//   accounts.json                    array of accounts {Mail, Password = Base64(SHA-256(ASCII password)), ApiKey, MainCustNo,
//                                    CustomerNo, Company, CanOrder, Activ, Shops:[Shop records as the client's class: Id,
//                                    CustomerNo, ShopNo, ECRNo, Company, Firstname, Lastname, Street, CountryCode, Town,
//                                    Telephon, EMail, Password, API_Id (= till id), Activ]}, one Shop record per register
//   sales/<API_Id>/<yyyyMMdd>.txt    sales records of a till and day, one line per sold item:
//                                    HH:mm;ReceiptNo;ClerkNo;ClerkName;PLU;ItemName;DeptNo;DeptName;GroupNo;GroupName;Qty;Amount;Discount;TableNo;Payment
//   sales/<API_Id>/stock.txt         Code;Name;StartQuantity (report 64 = start quantity minus quantity sold up to the end day)
//   archive/<ApiKey>/Archiv/<file>   documents (/UploadFiles stores, /DirFiles lists, /GetArchiveFile serves, /DelArchivFile deletes)
//   fiscal/<ApiKey>/<ShopNo>/<ECRNo>/Fiscal/<yyyyMMdd>/<DSFinV-K file> and <TSE file>.tar   (/GetFiscalInfo, /GetArchiveFile)
namespace CloudService
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Text.Encodings.Web;
    using System.Text.Json;
    using System.Text.RegularExpressions;
    using System.Threading;

    /// <summary>
    /// Main serves each incoming request on a thread-pool thread, but Handle runs Route under one
    /// shared lock, so requests are handled one at a time and accounts.json is read again for every
    /// request. Route picks the handler by the lower-cased path after "/api" and finds the account
    /// through ByKey, which matches only active accounts, using a key taken from the JSON body or
    /// from a request header. DailySales turns a month report number into its day report and the
    /// calendar month of the start day, selects the tills, then passes the records from
    /// Reports.Collect to Reports.Build. Any exception becomes a 400 reply whose body is the
    /// exception's message.
    /// </summary>
    public class Shop
    {
        public int Id { get; set; }
        public int CustomerNo { get; set; }
        public int ShopNo { get; set; }
        public int ECRNo { get; set; }
        public string Company { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Street { get; set; }
        public string CountryCode { get; set; }
        public string Town { get; set; }
        public string Telephon { get; set; }
        public string EMail { get; set; }
        public string Password { get; set; }
        public string API_Id { get; set; }
        public bool Activ { get; set; }
    }

    public class UserAccount
    {
        public string ApiKey { get; set; }
        public int MainCustNo { get; set; }
        public int CustomerNo { get; set; }
        public string Company { get; set; }
        public int CanOrder { get; set; }
        public bool Activ { get; set; }
    }

    public class Account
    {
        public string Mail { get; set; }
        public string Password { get; set; }
        public string ApiKey { get; set; }
        public int MainCustNo { get; set; }
        public int CustomerNo { get; set; }
        public string Company { get; set; }
        public int CanOrder { get; set; }
        public bool Activ { get; set; }
        public List<Shop> Shops { get; set; } = new List<Shop>();
    }

    public class UserSignOn { public string Mail { get; set; } public string Password { get; set; } }
    public class PasswordReset { public string Mail { get; set; } public string OldPassword { get; set; } public string NewPassword { get; set; } }
    public class UserID { public string ApiKey { get; set; } public bool Activ { get; set; } }
    public class FileInfoRequest { public string Client_ID { get; set; } public string DirName { get; set; } }

    public class SalesDataRequest
    {
        public string Client_ID { get; set; }
        public int ShopNo { get; set; }
        public int TillNo { get; set; }
        public int ReportNo { get; set; }
        public string FromDaySales { get; set; }
        public string ToDaySales { get; set; }
        public string SalesHour { get; set; }
    }

    public class ReportData
    {
        public string ApiKey { get; set; }
        public string Till_ID { get; set; }
        public int ShopNo { get; set; }
        public int EcrNo { get; set; }
        public int ReportNo { get; set; }
        public string FromDaySales { get; set; }
    }

    public class SalesResponce
    {
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string Message { get; set; }
        public string Till_ID { get; set; }
        public string[] SalesData { get; set; } = new string[0];
    }

    public class dsfinprotocol
    {
        public long CurTime { get; set; }
        public int ShopNo { get; set; }
        public int ECRNo { get; set; }
        public string DSFinFileName { get; set; }
        public string TarFileName { get; set; }
    }

    public class DsfinResponce { public List<dsfinprotocol> InfoData { get; set; } = new List<dsfinprotocol>(); }

    internal class Program
    {
        private static string DataDir;
        private static readonly object Sync = new object();
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        private static void Main(string[] args)
        {
            DataDir = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
            int port = args.Length > 1 ? int.Parse(args[1]) : 5080;
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/api/");
            listener.Start();
            Console.WriteLine("listening on http://127.0.0.1:" + port + "/api (data " + DataDir + ")");
            Console.Out.Flush();
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        private class Reply
        {
            public int Status = 200;
            public byte[] Body = new byte[0];
            public string Type = "application/json; charset=utf-8";
        }

        private static void Handle(HttpListenerContext ctx)
        {
            Reply reply;
            try
            {
                HttpListenerRequest req = ctx.Request;
                byte[] data;
                using (MemoryStream ms = new MemoryStream())
                {
                    req.InputStream.CopyTo(ms);
                    data = ms.ToArray();
                }
                string path = req.Url.AbsolutePath.TrimEnd('/').ToLowerInvariant();
                lock (Sync)
                {
                    reply = Route(path.Substring(path.IndexOf("/api") + 4), req, data);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                reply = new Reply { Status = 400, Body = Encoding.UTF8.GetBytes(ex.Message), Type = "text/plain" };
            }
            ctx.Response.StatusCode = reply.Status;
            ctx.Response.ContentType = reply.Type;
            ctx.Response.ContentLength64 = reply.Body.Length;
            ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
            ctx.Response.Close();
        }

        private static Reply Json(object value)
        {
            return new Reply { Body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(value, value.GetType())) };
        }

        private static Reply Status(int status)
        {
            return new Reply { Status = status };
        }

        private static T Body<T>(byte[] data)
        {
            return JsonSerializer.Deserialize<T>(Encoding.UTF8.GetString(data));
        }

        private static Reply Route(string path, HttpListenerRequest req, byte[] data)
        {
            List<Account> accounts = LoadAccounts();
            Account acc;
            switch (path)
            {
                case "/signon":
                    UserSignOn signOn = Body<UserSignOn>(data);
                    acc = accounts.Find(a => string.Equals(a.Mail, signOn.Mail, StringComparison.OrdinalIgnoreCase) && a.Password == signOn.Password && a.Activ);
                    return acc == null ? Status(401) : Json(UserOf(acc));

                case "/signon/reset":
                    PasswordReset reset = Body<PasswordReset>(data);
                    acc = accounts.Find(a => string.Equals(a.Mail, reset.Mail, StringComparison.OrdinalIgnoreCase) && a.Password == reset.OldPassword && a.Activ);
                    if (acc == null)
                    {
                        return Status(401);
                    }
                    acc.Password = reset.NewPassword;
                    SaveAccounts(accounts);
                    return Json(UserOf(acc));

                case "/shops":
                    acc = ByKey(accounts, Body<UserID>(data).ApiKey);
                    return acc == null ? Status(401) : Json(acc.Shops.OrderBy(s => s.ShopNo).ThenBy(s => s.ECRNo).ToList());

                case "/getdailynewsales":
                    return DailySales(accounts, Body<SalesDataRequest>(data));

                case "/getsinglereport":
                    ReportData rd = Body<ReportData>(data);
                    acc = ByKey(accounts, rd.ApiKey);
                    if (acc == null || !acc.Shops.Any(s => s.API_Id == rd.Till_ID))
                    {
                        return Status(401);
                    }
                    if (rd.ReportNo != 10019)
                    {
                        return Status(400);
                    }
                    DateTime day = DateTime.ParseExact(rd.FromDaySales, "yyyyMMdd", Inv);
                    List<string> hourly = Reports.HourlyFile(Reports.Collect(DataDir, new[] { rd.Till_ID }, day, day, TimeSpan.Zero));
                    return Json(new SalesResponce { Success = hourly.Count > 0, Message = hourly.Count > 0 ? "" : "Keine Daten", Till_ID = rd.Till_ID, SalesData = hourly.ToArray() });

                case "/uploadfiles":
                    acc = ByKey(accounts, req.Headers["Client_ID"]);
                    if (acc == null)
                    {
                        return Status(401);
                    }
                    return SaveUpload(req.ContentType, data, Path.Combine(DataDir, "archive", acc.ApiKey, "Archiv")) ? Status(200) : Status(400);

                case "/dirfiles":
                    FileInfoRequest fir = Body<FileInfoRequest>(data);
                    acc = ByKey(accounts, fir.Client_ID);
                    if (acc == null)
                    {
                        return Json(new SalesResponce { ErrorCode = 401, Message = "Unbekannter Kunde" });
                    }
                    string dir = Path.Combine(DataDir, "archive", acc.ApiKey, fir.DirName ?? "Archiv");
                    string[] names = Directory.Exists(dir) ? Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n).ToArray() : new string[0];
                    return Json(new SalesResponce { Success = names.Length > 0, Message = names.Length > 0 ? "" : "Keine Dateien", SalesData = names });

                case "/getarchivefile":
                    acc = ByKey(accounts, req.Headers["API_Id"]);
                    if (acc == null)
                    {
                        return Status(401);
                    }
                    string pathName = (req.Headers["PathName"] ?? "Archiv").Replace('\\', '/').Trim('/');
                    string root = pathName == "Archiv" ? Path.Combine(DataDir, "archive", acc.ApiKey) : Path.Combine(DataDir, "fiscal", acc.ApiKey);
                    string file = Path.Combine(root, pathName.Replace('/', Path.DirectorySeparatorChar), Path.GetFileName(req.Headers["FileName"] ?? ""));
                    return File.Exists(file) ? new Reply { Body = File.ReadAllBytes(file), Type = "application/octet-stream" } : Status(404);

                case "/delarchivfile":
                    acc = ByKey(accounts, req.Headers["API_Id"]);
                    if (acc == null)
                    {
                        return Status(401);
                    }
                    string del = Path.Combine(DataDir, "archive", acc.ApiKey, "Archiv", Path.GetFileName(req.Headers["FileName"] ?? ""));
                    if (!File.Exists(del))
                    {
                        return Status(404);
                    }
                    File.Delete(del);
                    return Status(200);

                case "/getfiscalinfo":
                    acc = ByKey(accounts, req.Headers["API_Id"]);
                    return acc == null ? Status(401) : Json(FiscalInfo(acc.ApiKey, req.Headers["YearMonth"] ?? ""));
            }
            return Status(404);
        }

        private static Reply DailySales(List<Account> accounts, SalesDataRequest r)
        {
            Account acc = ByKey(accounts, r.Client_ID);
            if (acc == null)
            {
                return Status(401);
            }
            DateTime from = DateTime.ParseExact(r.FromDaySales, "dd.MM.yyyy", Inv);
            DateTime to = string.IsNullOrEmpty(r.ToDaySales) ? from : DateTime.ParseExact(r.ToDaySales, "dd.MM.yyyy", Inv);
            TimeSpan dayStart = string.IsNullOrEmpty(r.SalesHour) ? TimeSpan.Zero : TimeSpan.Parse(r.SalesHour.Replace('.', ':'), Inv);
            int baseNo;
            if (Reports.MonthReports.TryGetValue(r.ReportNo, out baseNo))
            {
                from = new DateTime(from.Year, from.Month, 1);
                to = from.AddMonths(1).AddDays(-1);
            }
            else
            {
                baseNo = r.ReportNo;
            }
            if (!Reports.Known(baseNo))
            {
                return Status(400);
            }
            List<Shop> tills = acc.Shops.Where(s => r.ShopNo == 0 || (s.ShopNo == r.ShopNo && (r.TillNo == 0 || s.ECRNo == r.TillNo))).ToList();
            List<string> ids = tills.Select(s => s.API_Id).ToList();
            // Stock counts every sale up to the end day; all other reports only the business days of the range.
            List<Reports.Rec> recs = Reports.Collect(DataDir, ids, baseNo == 64 ? DateTime.MinValue : from, to, dayStart);
            List<string> lines = Reports.Build(baseNo, recs, from, to, dayStart, DataDir, ids);
            return Json(new SalesResponce
            {
                Success = lines.Count > 0,
                Message = lines.Count > 0 ? "" : "Keine Daten",
                Till_ID = tills.Count == 1 ? tills[0].API_Id : "",
                SalesData = lines.ToArray()
            });
        }

        private static DsfinResponce FiscalInfo(string apiKey, string yearMonth)
        {
            DsfinResponce resp = new DsfinResponce();
            string root = Path.Combine(DataDir, "fiscal", apiKey);
            if (!Directory.Exists(root) || yearMonth.Length != 6)
            {
                return resp;
            }
            // <root>/<ShopNo>/<ECRNo>/Fiscal/<yyyyMMdd>/
            foreach (string dayDir in Directory.GetDirectories(root, yearMonth + "??", SearchOption.AllDirectories))
            {
                DirectoryInfo di = new DirectoryInfo(dayDir);
                int shopNo, ecrNo;
                DateTime day;
                if (di.Parent.Name != "Fiscal" || !int.TryParse(di.Parent.Parent.Name, out ecrNo) || !int.TryParse(di.Parent.Parent.Parent.Name, out shopNo)
                    || !DateTime.TryParseExact(di.Name, "yyyyMMdd", Inv, DateTimeStyles.None, out day))
                {
                    continue;
                }
                string[] files = Directory.GetFiles(dayDir).Select(Path.GetFileName).OrderBy(n => n).ToArray();
                resp.InfoData.Add(new dsfinprotocol
                {
                    CurTime = day.ToFileTime(),
                    ShopNo = shopNo,
                    ECRNo = ecrNo,
                    DSFinFileName = files.FirstOrDefault(f => !f.EndsWith(".tar", StringComparison.OrdinalIgnoreCase)) ?? "",
                    TarFileName = files.FirstOrDefault(f => f.EndsWith(".tar", StringComparison.OrdinalIgnoreCase)) ?? ""
                });
            }
            resp.InfoData = resp.InfoData.OrderBy(i => i.CurTime).ThenBy(i => i.ShopNo).ThenBy(i => i.ECRNo).ToList();
            return resp;
        }

        // Takes the multipart part named "File" and stores it under its file name (name only) in dir.
        private static bool SaveUpload(string contentType, byte[] data, string dir)
        {
            Match bm = Regex.Match(contentType ?? "", "boundary=\"?([^\";]+)\"?");
            if (!bm.Success)
            {
                return false;
            }
            Encoding latin1 = Encoding.GetEncoding(28591); // one char per byte, so the bytes survive the string round trip
            string body = latin1.GetString(data);
            foreach (string part in body.Split(new[] { "--" + bm.Groups[1].Value }, StringSplitOptions.None))
            {
                int head = part.IndexOf("\r\n\r\n");
                if (head < 0)
                {
                    continue;
                }
                string headers = part.Substring(0, head);
                Match fn = Regex.Match(headers, "\\bfilename=\"?([^\";\\r\\n]+)\"?");
                if (!Regex.IsMatch(headers, "\\bname=\"?File\"?(;|\\r|$)", RegexOptions.Multiline) || !fn.Success)
                {
                    continue;
                }
                string content = part.Substring(head + 4);
                if (content.EndsWith("\r\n"))
                {
                    content = content.Substring(0, content.Length - 2);
                }
                Directory.CreateDirectory(dir);
                File.WriteAllBytes(Path.Combine(dir, Path.GetFileName(fn.Groups[1].Value)), latin1.GetBytes(content));
                return true;
            }
            return false;
        }

        private static Account ByKey(List<Account> accounts, string apiKey)
        {
            return string.IsNullOrEmpty(apiKey) ? null : accounts.Find(a => a.ApiKey == apiKey && a.Activ);
        }

        private static UserAccount UserOf(Account a)
        {
            return new UserAccount { ApiKey = a.ApiKey, MainCustNo = a.MainCustNo, CustomerNo = a.CustomerNo, Company = a.Company, CanOrder = a.CanOrder, Activ = a.Activ };
        }

        private static List<Account> LoadAccounts()
        {
            return JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(Path.Combine(DataDir, "accounts.json")));
        }

        private static void SaveAccounts(List<Account> accounts)
        {
            JsonSerializerOptions options = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            File.WriteAllText(Path.Combine(DataDir, "accounts.json"), JsonSerializer.Serialize(accounts, options));
        }
    }
}
