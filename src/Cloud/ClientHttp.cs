/*
 * Wraps the calls this client makes to a cloud reporting web API: sign-on, password reset, shop
 * lookup, sales report retrieval, and archive file upload, listing, download and deletion. Every
 * endpoint address is built by appending a path to the base address read from the cloud file. The
 * sign-on methods store the returned key in the static ApiKey, and every later request sends that
 * key, so a sign-on must succeed before the other calls return useful data. The synchronous
 * methods block on .Result and report failure through a bool, a count or the ErrorCode of a
 * SalesResponce rather than by throwing.
 */
using CloudReporter.ReportTools;
using CloudReporter.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using static CloudReporter.Cloud.ClientHttp;
using static CloudReporter.Views.SignOn;
using static CloudReporter.Cloud.Shops;

namespace CloudReporter.Cloud
{
    internal class ClientHttp
    {
        public const string url = "https://localhost:44347/api";
        /// <summary>
        /// Shared by all instances because it is static. It is overwritten by ClientSignOn,
        /// ClientPasswordReset and ClientAutoSignOn, and read by every request method, either into
        /// the JSON body (ApiKey or Client_ID) or into a Client_ID or API_Id header.
        /// </summary>
        public static string ApiKey = " ";

        /// <summary>
        /// Reads the base address again on each call, so a change to the cloud file takes effect on
        /// the next request without a restart.
        /// </summary>
        private static string GetUrl()
        {
            return CloudReporter.Tools.FileHandler.ReadCloudFile();
        }

        /// <summary>
        /// Guards file writes against names that climb out of a folder. Trimming and re-adding one
        /// separator makes "C:\Temp" and "C:\Temp\" give the same root, and stops "C:\Temp2\a.pdf"
        /// from matching "C:\Temp". "C:\Temp\..\a.pdf" resolves to "C:\a.pdf" and is rejected. The
        /// comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string path)
        {
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Builds a new client for each call. The callback accepts a server certificate only when
        /// the platform reports no policy errors. Manual means no client certificate is picked
        /// automatically.
        /// </summary>
        public static HttpClient GetHttpClient()
        {
            return new HttpClient(new HttpClientHandler
            {
                ClientCertificateOptions = ClientCertificateOption.Manual,
                ServerCertificateCustomValidationCallback =
                    (httpRequestMessage, cert, cetChain, policyErrors) =>
                    {
                        return policyErrors == SslPolicyErrors.None;
                    }
            });
        }


        /// <summary>
        /// The JSON keys sent for all of these types are the property names exactly as written,
        /// because no naming policy is set on the serializer. Renaming a property therefore changes
        /// what the server receives.
        /// </summary>
        public class UserSignOn
        {
            public string Mail { get; set; }
            public string Password { get; set; }
        }

        public class PasswordReset
        {
            public string Mail { get; set; }
            public string OldPassword { get; set; }
            public string NewPassword { get; set; }
        }

        /// <summary>
        /// The body sent to /Shops. GetShops always sets Activ to true.
        /// </summary>
        public class UserID
        {
            public string ApiKey { get; set; }
            public bool Activ { get; set; }
        }

        /// <summary>
        /// Used for /GetDailyNewSales. The day fields are formatted as day.month.year with dots,
        /// and SalesHour as 24-hour "HH:mm".
        /// </summary>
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

        /// <summary>
        /// Shared result type for the report and file-list calls. When the request fails locally,
        /// Success stays false and SalesData stays null, so callers must check Success before
        /// reading SalesData.
        /// </summary>
        public class SalesResponce
        {
            public bool Success { get; set; }
            public int ErrorCode { get; set; }
            public string Message { get; set; }
            public string Till_ID { get; set; }
            public string[] SalesData { get; set; }
        }

        /// <summary>
        /// The body for /GetSingleReport. Its FromDaySales is an eight-digit year-month-day string,
        /// unlike the dotted format used by SalesDataRequest.
        /// </summary>
        public class ReportData
        {
            public string ApiKey { get; set; }
            public string Till_ID { get; set; }
            public int ShopNo { get; set; }
            public int EcrNo { get; set; }
            public int ReportNo { get; set; }
            public string FromDaySales { get; set; }
        }

        public class ReportResponce
        {
            public bool Success { get; set; }
            public int ErrorCode { get; set; }
            public string Message { get; set; }
            public string Till_ID { get; set; }
            public string[] SalesData { get; set; }
        }

        /// <summary>
        /// Returns true only for an HTTP 200 whose body deserializes. In that case userAccount and
        /// ApiKey are both replaced. Any other status returns false, and so does any exception,
        /// including a network error or bad JSON.
        /// </summary>
        public bool ClientSignOn(string Mail, string Password)
        {
            HttpClient httpClient = GetHttpClient();

            //build the password hash
            string HashPassword = string.Empty;
            using (SHA256 sha256Hash = SHA256.Create())
            {
                // The server receives the Base64 of the 32-byte SHA-256 digest, always 44
                // characters, not the password itself. ASCII encoding turns every non-ASCII
                // character into '?', so passwords differing only in such characters hash the
                // same.
                HashPassword = Convert.ToBase64String(sha256Hash.ComputeHash(Encoding.ASCII.GetBytes(Password)));
            }

            UserSignOn userSignOn = new UserSignOn();
            userSignOn.Mail = Mail;
            userSignOn.Password = HashPassword;

            using (var content = new StringContent(JsonSerializer.Serialize(userSignOn), Encoding.UTF8, "application/json"))
            {
                try
                {
                    var response = httpClient.PostAsync(GetUrl() + "/SignOn", content).Result;
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        userAccount = JsonSerializer.Deserialize<UserAccount>(response.Content.ReadAsStringAsync().Result);
                        ApiKey = userAccount.ApiKey;
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Hashes both passwords exactly as ClientSignOn does, so the old hash must match the one
        /// the server stored at sign-on. On success the response is treated as a fresh sign-on and
        /// replaces userAccount and ApiKey.
        /// </summary>
        public bool ClientPasswordReset(string Mail, string OldPassword, string NewPassword)
        {
            HttpClient httpClient = GetHttpClient();

            //build the password hash
            string HashPasswordOld = string.Empty;
            string HashPasswordNew = string.Empty;

            using (SHA256 sha256Hash = SHA256.Create())
            {
                // One SHA256 instance can be reused for both hashes because ComputeHash handles
                // each input separately.
                HashPasswordOld = Convert.ToBase64String(sha256Hash.ComputeHash(Encoding.ASCII.GetBytes(OldPassword)));
                HashPasswordNew = Convert.ToBase64String(sha256Hash.ComputeHash(Encoding.ASCII.GetBytes(NewPassword)));
            }

            PasswordReset Reset = new PasswordReset();
            Reset.Mail = Mail;
            Reset.OldPassword = HashPasswordOld;
            Reset.NewPassword = HashPasswordNew;

            using (var content = new StringContent(JsonSerializer.Serialize(Reset), Encoding.UTF8, "application/json"))
            {
                try
                {
                    var response = httpClient.PostAsync(GetUrl() + "/SignOn/Reset", content).Result;
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        userAccount = JsonSerializer.Deserialize<UserAccount>(response.Content.ReadAsStringAsync().Result);
                        ApiKey = userAccount.ApiKey;
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Needs a valid ApiKey from an earlier sign-on. Returns the count produced by
        /// Shops.ConvertShop from the response body, or 0 on a non-200 status or any exception.
        /// </summary>
        public int GetShops()
        {
            int tills = 0;

            HttpClient httpClient = GetHttpClient();
            UserID userID = new UserID();
            userID.ApiKey = ApiKey;
            userID.Activ = true;
            using (var content = new StringContent(JsonSerializer.Serialize(userID), Encoding.UTF8, "application/json"))
            {
                try
                {
                    var response = httpClient.PostAsync(GetUrl() + "/Shops", content).Result;
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        string ergebnis = response.Content.ReadAsStringAsync().Result;
                        Shops shops = new Shops();
                        tills = shops.ConvertShop(ergebnis);
                    }
                }
                catch (Exception)
                {
                    return tills;
                }
            }
            return tills;
        }

        /// <summary>
        /// Collects the sales lines for the currently selected shop and merges them into one hourly
        /// report. ShopNo 0 asks every entry in ClientShops, ECRNo 0 asks every entry with the same
        /// ShopNo, and otherwise only the selected shop itself is asked.
        /// </summary>
        public SalesResponce GetCloudReportFiles(int ReportNo)
        {
            List<string> lSalesData = new List<string>();
            SalesResponce responce = new SalesResponce();

            Shop shop = Main.getCurShop();

            // Each per-till response is kept only if Success is true, so a failed till is skipped
            // silently rather than ending the loop.
            if (shop.ShopNo == 0)
            {
                foreach (Shop cshop in ClientShops)
                {
                    responce = _GetCloudReportFiles(ReportNo, cshop);
                    if (responce.Success == true)
                    {
                        lSalesData.AddRange(responce.SalesData.ToList());
                    }
                }
            }
            else
            {
                if (shop.ECRNo == 0)
                {
                    foreach (Shop cshop in ClientShops)
                    {
                        if (cshop.ShopNo == shop.ShopNo)
                        {
                            responce = _GetCloudReportFiles(ReportNo, cshop);
                            if (responce.Success == true)
                            {
                                lSalesData.AddRange(responce.SalesData.ToList());
                            }
                        }
                    }
                }
                else
                {
                    {
                        responce = _GetCloudReportFiles(ReportNo, shop);
                        if (responce.Success == true)
                        {
                            lSalesData.AddRange(responce.SalesData.ToList());
                        }
                    }
                }
            }

            // The returned object is the response from the last call made, with its SalesData
            // replaced by the merged hourly report. Its Success and ErrorCode therefore describe
            // only that last till. If no call was made, it is the fresh default object with
            // Success false.
            responce.SalesData = ReportHelper.CreateHourlyReport(lSalesData);

            return responce;
        }

        /// <summary>
        /// Requests one report for one till, starting from the main window's start time. A 400
        /// status gives ErrorCode 400. Any other non-200 status gives 500. An exception leaves the
        /// default object with ErrorCode 0 and Success false.
        /// </summary>
        public SalesResponce _GetCloudReportFiles(int ReportNo, Shop shop)
        {

            HttpClient httpClient = GetHttpClient();
            SalesResponce salesResponce = new SalesResponce();



            ReportData Data = new ReportData();
            Data.ApiKey = ApiKey;
            Data.Till_ID = shop.API_Id;
            Data.ShopNo = shop.ShopNo;
            Data.ReportNo = ReportNo;
            // Eight digits, year then month then day, with no separators.
            Data.FromDaySales = Main.GetStartTime().ToString("yyyyMMdd");

            using (var content = new StringContent(JsonSerializer.Serialize<ReportData>(Data), Encoding.UTF8, "application/json"))
            {
                try
                {
                    var response = httpClient.PostAsync(GetUrl() + "/GetSingleReport", content).Result;
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        salesResponce = JsonSerializer.Deserialize<SalesResponce>(response.Content.ReadAsStringAsync().Result);
                    }
                    else if (response.StatusCode == HttpStatusCode.BadRequest)
                    {
                        salesResponce.ErrorCode = 400;
                    }
                    else
                    {
                        salesResponce.ErrorCode = 500;
                    }
                }
                catch (Exception)
                {

                }
                return salesResponce;
            }
        }

        /// <summary>
        /// Requests a report for the selected shop and till across the selected start and end days
        /// and hour. ErrorCode follows the same 400/500/0 scheme as _GetCloudReportFiles.
        /// </summary>
        public SalesResponce GetCloudReport(int ReportNo)
        {
            HttpClient httpClient = GetHttpClient();

            SalesResponce salesResponce = new SalesResponce();

            Shop shop = Main.getCurShop();

            SalesDataRequest requestData = new SalesDataRequest();
            requestData.Client_ID = ApiKey;
            requestData.ShopNo = shop.ShopNo;
            requestData.TillNo = shop.ECRNo;
            requestData.ReportNo = ReportNo;
            requestData.FromDaySales = Main.GetStartTime().ToString("dd.MM.yyyy");
            requestData.ToDaySales = Main.GetEndTime().ToString("dd.MM.yyyy");
            // Only the hour and minute of the time selection are sent. Its date part is ignored.
            requestData.SalesHour = Main.GetTimeSelection().ToString("HH:mm");

            using (var content = new StringContent(JsonSerializer.Serialize(requestData), Encoding.UTF8, "application/json"))
            {
                try
                {
                    var response = httpClient.PostAsync(GetUrl() + "/GetDailyNewSales", content).Result;
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        salesResponce = JsonSerializer.Deserialize<SalesResponce>(response.Content.ReadAsStringAsync().Result);
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                    {
                        salesResponce.ErrorCode = 400;

                    }
                    else
                    {
                        salesResponce.ErrorCode = 500;
                    }
                }
                catch (Exception)
                {

                }
                return salesResponce;
            }
        }


        /// <summary>
        /// Same endpoint as GetCloudReport, but for an explicit shop and a single day. ToDaySales
        /// and SalesHour are left null and are serialized as JSON null, because the serializer is
        /// not set to omit nulls.
        /// </summary>
        public SalesResponce GetCloudJMem(int ReportNo, DateTime CurTime, Shop _shop)
        {
            HttpClient httpClient = GetHttpClient();

            SalesResponce salesResponce = new SalesResponce();


            SalesDataRequest requestData = new SalesDataRequest();
            requestData.Client_ID = ApiKey;
            requestData.ShopNo = _shop.ShopNo;
            requestData.TillNo = _shop.ECRNo;
            requestData.ReportNo = ReportNo;
            requestData.FromDaySales = CurTime.ToString("dd.MM.yyyy");

            using (var content = new StringContent(JsonSerializer.Serialize(requestData), Encoding.UTF8, "application/json"))
            {
                try
                {
                    var response = httpClient.PostAsync(GetUrl() + "/GetDailyNewSales", content).Result;
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        salesResponce = JsonSerializer.Deserialize<SalesResponce>(response.Content.ReadAsStringAsync().Result);
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                    {
                        salesResponce.ErrorCode = 400;

                    }
                    else
                    {
                        salesResponce.ErrorCode = 500;
                    }
                }
                catch (Exception)
                {

                }
                return salesResponce;
            }
        }

        // Account Daten : 0:ApiKey; 1:Till_ID; 2:ShopNo; 3:TillNo; 4:Mail; 5:HashPassword
        public bool ClientAutoSignOn(List<string> Config)
        {
            // Signs on from stored settings instead of typed input. Config must hold at least six
            // entries. Fewer entries, or an entry 4 that is not valid Base64, throws inside the
            // outer try and returns false.
            HttpClient httpClient = GetHttpClient();
            try
            {
                UserSignOn userSignOn = new UserSignOn();
                // The mail is stored as Base64 of its UTF-8 bytes and is decoded here. The
                // password entry is already the Base64 SHA-256 hash, so it is sent unchanged and
                // matches what ClientSignOn would send.
                userSignOn.Mail = Encoding.UTF8.GetString(Convert.FromBase64String(Config[4]));
                userSignOn.Password = Config[5];

                using (var content = new StringContent(JsonSerializer.Serialize(userSignOn), Encoding.UTF8, "application/json"))
                {
                    try
                    {
                        var response = httpClient.PostAsync(GetUrl() + "/SignOn", content).Result;
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            userAccount = JsonSerializer.Deserialize<UserAccount>(response.Content.ReadAsStringAsync().Result);
                            ApiKey = userAccount.ApiKey;
                            // GetShops must run after ApiKey is assigned on the line above,
                            // because it sends that key. Sign-on counts as successful only if at
                            // least one shop comes back. If none do, false is returned even though
                            // ApiKey and userAccount have already been replaced.
                            if (GetShops() > 0)
                            {
                                return true;
                            }
                        }
                    }
                    catch 
                    {
                        return false;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Uploads one file as multipart form data under the field name "File", with the key sent
        /// in a Client_ID header. Returns 0 for HTTP 200 and otherwise the numeric status, for
        /// example 404. Because there is no try block, missing-file and network exceptions reach
        /// the caller.
        /// </summary>
        public async Task<int> SendFile(string pdffile)
        {
            // A plain HttpClient, not GetHttpClient, so the platform's default handler settings
            // apply here.
            using var client = new HttpClient();
            using var request = new HttpRequestMessage(HttpMethod.Post, GetUrl() + "/UploadFiles");
            request.Headers.Add("Client_ID", ApiKey);
            var formData = new MultipartFormDataContent();
            // FileShare.ReadWrite lets the file be read even while another process has it open for
            // writing.
            var image = new StreamContent(File.Open(pdffile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            formData.Add(image, "File", FileHandler.GetFileName(pdffile));
            request.Content = formData;
            using var response = await client.SendAsync(request);
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return 0;
            }
            Console.WriteLine(await response.Content.ReadAsStringAsync());
            return (int)response.StatusCode;
        }

        public class FileInfoRequest
        {
            public string Client_ID {  get; set; }
            public string DirName { get; set; }
        }

        /// <summary>
        /// Asks /DirFiles for the listing of DirName and returns the server's SalesResponce on HTTP
        /// 200. A 400 status gives ErrorCode 400, and any other failed status gives 500. An
        /// exception inside the inner block returns the default object with Success false and
        /// ErrorCode 0.
        /// </summary>
        public async Task<SalesResponce> GetFileInfo(string DirName)
        {
            var client = new HttpClient();
            SalesResponce responce = new SalesResponce(); 

            try
            {
                FileInfoRequest fileInfoRequest = new FileInfoRequest();
                fileInfoRequest.Client_ID = ApiKey;
                fileInfoRequest.DirName = DirName;
         
                using (var content = new StringContent(JsonSerializer.Serialize(fileInfoRequest), Encoding.UTF8, "application/json"))
                {
                    try
                    {
                        var response = client.PostAsync(GetUrl() + "/DirFiles", content).Result;
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {

                            responce = JsonSerializer.Deserialize<SalesResponce>(await response.Content.ReadAsStringAsync());


                        }
                        else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                        {
                            responce.Success = false;
                            responce.ErrorCode = 400;


                        }
                        else
                        {
                            responce.Success = false;
                            responce.ErrorCode = 500;
                        }
                    }
                    catch (Exception)
                    {

                    }
                    return responce;
                }
            }
            catch (Exception)
            {
               
            }
            // ErrorCode 800 is reached only when an exception escapes before the inner block
            // returns.
            responce.Success = false;
            responce.ErrorCode = 800;
            return responce;
        }



        /// <summary>
        /// Refuses any name that would resolve outside the temp folder, such as one starting with
        /// "..\", and returns null. On HTTP 200 it writes the response bytes there, overwriting any
        /// existing file, and returns the full path. Any other status returns null.
        /// </summary>
        public async Task<string> DownloadFile(string filename, string Folder)
        {
            // The temp path ends with a separator, so simple concatenation yields a file directly
            // inside it.
            if (!IsInsideFolder(Path.GetTempPath(), Path.GetTempPath() + filename))
            {
                return null;
            }
            var client = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Get, GetUrl() + "/GetArchiveFile");
            request.Headers.Add("API_Id", ApiKey);
            request.Headers.Add("FileName", filename);
            request.Headers.Add("PathName", Folder);
            var response = await client.SendAsync(request);
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var imageBytes = await response.Content.ReadAsByteArrayAsync();
                File.WriteAllBytes(Path.GetTempPath() + filename, imageBytes);
                return Path.GetTempPath() + filename;
            }

            return null;
        }

        /// <summary>
        /// Same as the overload above, but writes into dir using a backslash separator. The target
        /// directory is created before the status is checked, so it exists afterwards even when the
        /// download fails and null is returned.
        /// </summary>
        public async Task<string> DownloadFile(string filename, string Folder, string dir)
        {
            if (!IsInsideFolder(dir + "\\", dir + "\\" + filename))
            {
                return null;
            }
            var client = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Get, GetUrl() + "/GetArchiveFile");
            request.Headers.Add("API_Id", ApiKey);
            request.Headers.Add("FileName", filename);
            request.Headers.Add("PathName", Folder);
            var response = await client.SendAsync(request);
            if (Directory.Exists(dir) == false)
            {
                Directory.CreateDirectory(dir);
            }
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var imageBytes = await response.Content.ReadAsByteArrayAsync();
                File.WriteAllBytes(dir + "\\" + filename, imageBytes);
                return dir + "\\" + filename;
            }
            return null;
        }


        /// <summary>
        /// Sends the key and file name as headers on a POST with no body. Only HTTP 200 counts as
        /// deleted, and exceptions propagate to the caller.
        /// </summary>
        public async Task<bool> DeleteFile(string filename)
        {
            var client = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Post, GetUrl() + "/DelArchivFile");
            request.Headers.Add("API_Id", ApiKey);
            request.Headers.Add("FileName", filename);
            var response = await client.SendAsync(request);
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Passes CurDate unchanged in the YearMonth header. Returns the response body for HTTP
        /// 200, otherwise an empty string, so callers cannot tell a failure from an empty answer.
        /// </summary>
        public async Task<string> GetDsFinVKFileInfo(string CurDate)
        {
            var client = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Get, GetUrl() + "/GetFiscalInfo");
            request.Headers.Add("API_Id", ApiKey);
            request.Headers.Add("YearMonth", CurDate);
            var response = await client.SendAsync(request);
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return await response.Content.ReadAsStringAsync();
            }

            return string.Empty;
        }


    }
}
