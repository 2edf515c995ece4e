/*
 * Checks, activates and deactivates this machine's license with a remote licensing service, and
 * keeps the encrypted license copy in Config/Lizenz.TXT in step with the answers. Each request is
 * a JSON-serialized NewECRLicense that names a command and identifies the device by the MAC of the
 * first active network interface, the machine name and the registry MachineId. GetLicenseInfo
 * reads the stored license and may call ActivateLicense first when a continuing license is close
 * to expiry. On error codes 604 or 611 it replaces the file with the record returned by
 * Searchlicenses. The static lastErrorCode carries the server's numeric error body back to callers
 * after a failed call.
 */
using LicenseClient;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.Json;
using System.Windows.Forms;
using CloudReporter.Tools;
using Microsoft.Win32;
using static System.Net.Mime.MediaTypeNames;

namespace CloudReporter.Cloud
{
    /// <summary>
    /// Every HTTP call blocks on .Result, so these methods run synchronously on the calling thread.
    /// </summary>
    public class Lizenz
    {
        public const string url = "https://localhost:44316/api/ecrlicense";
        /// <summary>
        /// Shared by all instances; failed responses set it via Int32.TryParse, which leaves 0 when
        /// the body is not a plain integer, and DeActivateLicense sets 603 for a null argument.
        /// </summary>
        public static int lastErrorCode = 0;
        /// <summary>
        /// Request body; serialized with default System.Text.Json options, so property names go out
        /// exactly as written, and Command carries an EECRCommand value cast to int.
        /// </summary>
        public class NewECRLicense
        {
            public int Command { get; set; }
            public string LicenseCode { get; set; }
            public string MainLicenseCode { get; set; }
            public string MacAdresse { get; set; }
            public string ModelName { get; set; }
            public string Manufacture { get; set; }
            public string ApiKey { get; set; }
        }

        /// <summary>
        /// Server license record; default System.Text.Json matching is case-sensitive, so these
        /// property names must match the JSON keys exactly. expireDate stays a string and is parsed
        /// with DateTime.Parse in GetLicenseInfo.
        /// </summary>
        public class License
        {
            public int id { get; set; }

            public string userName { get; set; }
            public int mainUserID { get; set; }
            public string apiKey { get; set; }

            public string customerName { get; set; }

            public string licenseCode { get; set; }

            public string mainLicenseCode { get; set; }

            public string lizenceName { get; set; }

            public int licenseId { get; set; }

            public int productId { get; set; }

            public DateTime createDate { get; set; }

            public string updateDate { get; set; }

            public DateTime activateDate { get; set; }

            public string expireDate { get; set; }

            public int expireTime { get; set; }

            public bool continues { get; set; }

            public bool activated { get; set; }

            public int activateCounter { get; set; }

            public string macAdresse { get; set; }

            public string modelName { get; set; }

            public string manufacture { get; set; }

            public int mainLicenseID { get; set; }

            public bool klarCashCH { get; set; }
            public bool eltaRoCH { get; set; }
            public bool drinkDispencer { get; set; }
            public bool eFT { get; set; }
            public bool gurado { get; set; }
            public bool reporter { get; set; }
            public bool network { get; set; }
            public bool floorplan { get; set; }
            public bool custDisplay { get; set; }
            public bool drinkDispClient { get; set; }
            public bool customer { get; set; }
            public bool fiscal { get; set; }
            public bool bakery { get; set; }

            public bool gastropack15 { get; set; }
            public bool gastropack16 { get; set; }
            public bool gastropack17 { get; set; }
            public bool gastropack18 { get; set; }
            public bool gastropack19 { get; set; }
            public bool gastropack20 { get; set; }
            public bool gastropack21 { get; set; }
            public bool gastropack22 { get; set; }
            public bool gastropack23 { get; set; }
            public bool gastropack24 { get; set; }
            public bool gastropack25 { get; set; }
            public bool gastropack26 { get; set; }
            public bool gastropack27 { get; set; }
            public bool gastropack28 { get; set; }
            public bool gastropack29 { get; set; }
        }

        /// <summary>
        /// Returns true only when the server answers 200 to the AktiveLocal command; a missing
        /// license file, any other status or an exception gives false.
        /// </summary>
        public bool GetLicenseInfo()
        {
            var lic = FileHandler.GetLicenseFromFile();

            if (lic == null)
                return false;
            if (lic.continues)
            {
                // Whole days left at most one triggers reactivation: expiry tomorrow 10:00 checked
                // today 12:00 is 22 hours, Days 0, so it reactivates, and an already expired date
                // gives a negative value and also reactivates. The parse sits outside the try
                // block, so a bad date propagates to the caller, and the check below still uses
                // the license loaded before reactivation.
                if ((DateTime.Parse(lic.expireDate) - DateTime.Now).Days <= 1)
                {
                    ActivateLicense(lic.licenseCode);
                }
            }
            using (StringContent formContent = new StringContent(JsonSerializer.Serialize(new NewECRLicense
            {
                Command = (int)EECRCommand.AktiveLocal,
                LicenseCode = lic.licenseCode,
                MainLicenseCode = lic.mainLicenseCode,
                MacAdresse = GetMacAdress(),
                ModelName = Environment.MachineName,
                Manufacture = getDeviceId(),
                ApiKey = lic.apiKey
            }), Encoding.UTF8, "application/json"))
            {

                try
                {
                    var client = ClientHttp.GetHttpClient();

                    var response = client.PostAsync(GetUrl(), formContent).Result;
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return true;
                    }
                    else
                    {
                        // The failure body is expected to be a bare integer error code.
                        Int32.TryParse(response.Content.ReadAsStringAsync().Result, out lastErrorCode);
                        // For these two codes the local file is replaced by the server's search
                        // result, but the method still returns false.
                        if (lastErrorCode == 604 || lastErrorCode == 611)
                        {
                            var restlicense = Searchlicenses(lic.licenseCode);
                            if (!String.IsNullOrEmpty(restlicense))
                            {
                                var license = JsonSerializer.Deserialize<License>(restlicense);
                                // Same path that ActivateLicense writes and DeActivateLicense
                                // deletes.
                                var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Lizenz.TXT");
                                if (File.Exists(path))
                                {
                                    File.Delete(path); // Delete the previous license
                                }
                                // The old file is deleted first because FileMode.OpenOrCreate does
                                // not truncate, so shorter new content would otherwise leave old
                                // bytes at the end.
                                var encrypted = new AESConverter().Encrypt(restlicense);
                                var fs = new FileStream(path, FileMode.OpenOrCreate);
                                byte[] wBuffer = Encoding.Default.GetBytes(encrypted);
                                fs.Write(wBuffer, 0, wBuffer.Length);
                                fs.Close();
                            }
                        }
                        return false;
                    }
                }
                catch (Exception e)
                {
                    // Logged with the license code appended; execution then falls through to
                    // return false.
                    WriteException.ErrorLogging(e, "GetLicence" + lic.licenseCode);
                }
                return false;
            }
        }

        /// <summary>
        /// All three POST commands (AktiveLocal, AktivateWitch, DeAktiveLocal) go to this address.
        /// </summary>
        private static string GetUrl()
        {
            return "https://licensing.example/api/ecrlicense";
        }

        /// <summary>
        /// Looks up a license by the first six characters of the code; a code shorter than six
        /// characters makes Substring throw. Returns an empty string on any non-OK status.
        /// </summary>
        public string Searchlicenses(string License)
        {
            string restlicense = String.Empty;
            HttpClient client = ClientHttp.GetHttpClient();
            string queryString = "?licenseString=" + License.Substring(0, 6) + "&UserID=5";
            // The key is sent as an ApiKey request header.
            client.DefaultRequestHeaders.Add("ApiKey", "<API_KEY>");
            HttpResponseMessage response = client.GetAsync(("https://licensing.example/api/client/Licenses/Search" + queryString)).Result;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                restlicense = response.Content.ReadAsStringAsync().Result;
                // Removing every square bracket turns a one-element JSON array like [{...}] into a
                // single object that GetLicenseInfo deserializes as one License.
                restlicense = restlicense.Replace("[", String.Empty).Replace("]", String.Empty);
            }
            return restlicense;
        }

        /// <summary>
        /// Sends AktivateWitch with empty MainLicenseCode and ApiKey; on 200 the response body
        /// itself is the license JSON and is stored encrypted. Returns the server status, or
        /// BadGateway when an exception occurs before a response arrives.
        /// </summary>
        public HttpStatusCode ActivateLicense(string licenseCode)
        {
            HttpStatusCode Result = System.Net.HttpStatusCode.BadGateway;
            using (StringContent formContent = new StringContent(System.Text.Json.JsonSerializer.Serialize(new NewECRLicense
            {
                Command = (int)EECRCommand.AktivateWitch,
                LicenseCode = licenseCode,
                MainLicenseCode = "",
                MacAdresse = GetMacAdress(),
                ModelName = Environment.MachineName,
                Manufacture = getDeviceId(),
                ApiKey = ""
            }), Encoding.UTF8, "application/json"))
            {

                try
                {
                    // Reset so that a successful activation leaves no stale code from an earlier
                    // call.
                    lastErrorCode = 0;
                    var client = ClientHttp.GetHttpClient();

                    var response = client.PostAsync(GetUrl(), formContent).Result;
                    Result = response.StatusCode;
                    if (response.StatusCode == HttpStatusCode.OK)  // Activation successfully
                    {
                        string licCode = response.Content.ReadAsStringAsync().Result;
                        var license = System.Text.Json.JsonSerializer.Deserialize<License>(licCode);
                        var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Lizenz.TXT");
                        if (File.Exists(path))
                        {
                            File.Delete(path); // Delete the previous license
                        }
                        // Stored the same way as in GetLicenseInfo: delete, encrypt, write with
                        // Encoding.Default bytes.
                        var encrypted = new AESConverter().Encrypt(licCode);
                        var fs = new FileStream(path, FileMode.OpenOrCreate);
                        byte[] wBuffer = Encoding.Default.GetBytes(encrypted);
                        fs.Write(wBuffer, 0, wBuffer.Length);
                        
                        fs.Close();
                    }
                    else
                    {
                        Int32.TryParse(response.Content.ReadAsStringAsync().Result, out lastErrorCode);
                        return response.StatusCode;
                    }
                    return response.StatusCode;
                }
                catch (Exception e)
                {
                    WriteException.ErrorLogging(e, "GetLicence" + licenseCode);
                }
                // BadGateway if the request itself failed; if the exception came after a response
                // (for example while writing the file), the status already received is returned.
                return Result;
            }
        }

        /// <summary>
        /// A null license sets code 603 and returns BadRequest without contacting the server. On
        /// 200 the local license file is removed; unlike ActivateLicense, lastErrorCode is neither
        /// reset nor read from a failure body.
        /// </summary>
        public HttpStatusCode DeActivateLicense(License AllLicense)
        {
            if (AllLicense == null)
            {
                lastErrorCode = 603;
                return System.Net.HttpStatusCode.BadRequest;
            }
            var data = new NewECRLicense
            {
                Command = (int)EECRCommand.DeAktiveLocal,
                LicenseCode = AllLicense.licenseCode,
                MainLicenseCode = "",
                MacAdresse = GetMacAdress(),
                ModelName = Environment.MachineName,
                Manufacture = getDeviceId(),
                ApiKey = AllLicense.apiKey
            };
            HttpStatusCode Result = System.Net.HttpStatusCode.BadGateway;
            using (StringContent formContent = new StringContent(System.Text.Json.JsonSerializer.Serialize(data), Encoding.UTF8, "application/json"))
            {

                try
                {
                    var client = ClientHttp.GetHttpClient();

                    var response = client.PostAsync(GetUrl(), formContent).Result;
                    Result = response.StatusCode;
                    if (response.StatusCode == HttpStatusCode.OK)  // Deactivation successful
                    {
                        var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Lizenz.TXT");
                        if (File.Exists(path))
                        {
                            File.Delete(path); // Delete the license
                        }
                    }
                    else
                    {
                        return response.StatusCode;
                    }
                }
                catch (Exception e)
                {
                    WriteException.ErrorLogging(e, "GetLicence" + AllLicense.licenseCode);
                }
            }
            return Result;
        }

        /// <summary>
        /// Picks the first interface reported as Up, in the order GetAllNetworkInterfaces returns
        /// them; PhysicalAddress.ToString gives hex digits without separators, such as
        /// 001A2B3C4D5E. Returns null when no interface is up.
        /// </summary>
        public string GetMacAdress()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                .Select(nic => nic.GetPhysicalAddress().ToString())
                .FirstOrDefault();
        }

        /// <summary>
        /// Returns the trimmed MachineId value from HKLM\SOFTWARE\Microsoft\SQMClient, or an empty
        /// string when that key does not exist; an existing key without the value makes ToString
        /// throw.
        /// </summary>
        public string getDeviceId()
        {
            string guid = string.Empty;
            RegistryKey r;
            // Opening the view that matches the OS keeps a 32-bit process on 64-bit Windows from
            // being redirected to WOW6432Node.
            if (Environment.Is64BitOperatingSystem)
                r = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            else
                r = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);

            RegistryKey sub = r.OpenSubKey(@"SOFTWARE\Microsoft\SQMClient");
            if (sub != null)
                guid = sub.GetValue("MachineId").ToString().Trim();
            return guid;
        }
    }
}
