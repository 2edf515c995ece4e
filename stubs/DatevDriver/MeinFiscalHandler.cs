// Stand-in for the DATEV sign-in driver ("Mit DATEV verbinden"): instead of the browser sign-in it gets a token
// pair for client_id/client_secret (grant_type=client_credentials) from the token endpoint and the tenant from
// the archive's tenants address (both from DatevUpload.ServiceUrls), and leaves them where DatevUpload reads them:
// Config\tenantId.log and Config\archivestate.log. ExecuteDriver returns 0 or the DatevErrMsg code of what failed.
namespace CloudReporter.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Net;
    using System.Net.Http;
    using System.Text;
    using System.Text.Json;
    using System.Windows.Forms;
    using CloudReporter.Cloud;

    public class MeinFiscalHandler : Form
    {
        public string client_id;
        public string client_secret;
        public int command;

        public class tenant
        {
            public string id { get; set; }
        }

        public MeinFiscalHandler()
        {
            Text = "DATEV Anmeldung";
            ClientSize = new Size(360, 60);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(new Label { Text = "Verbindung zum Kassenarchiv online wird hergestellt ...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }

        /// <summary>
        /// Blocks until done; runs on a worker thread and touches no control.
        /// </summary>
        public int ExecuteDriver()
        {
            List<string> urls = DatevUpload.ServiceUrls();
            try
            {
                HttpClient client = new HttpClient();
                HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, urls[0].Trim());
                message.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(client_id + ":" + client_secret)));
                message.Content = new StringContent("grant_type=client_credentials", Encoding.UTF8, "application/x-www-form-urlencoded");
                HttpResponseMessage response = client.SendAsync(message).Result;
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return DatevErrMsg.CLOUD_ARCHIVE_ERROR_HTTP_INVALID_CLIENT_ID_OR_SECRET;
                }
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    return DatevErrMsg.CLOUD_ARCHIVE_ERROR_HTTP_INVALID_SERVER_RESPONSE;
                }
                DatevUpload.requesttoken token = JsonSerializer.Deserialize<DatevUpload.requesttoken>(response.Content.ReadAsStringAsync().Result);

                message = new HttpRequestMessage(HttpMethod.Get, urls[1].Trim().TrimEnd('/'));
                message.Headers.Add("Authorization", "Bearer " + token.access_token);
                response = client.SendAsync(message).Result;
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    return DatevErrMsg.CLOUD_ARCHIVE_ERROR_INVALID_AUTHENTICATION_TOKEN;
                }
                List<tenant> tenants = JsonSerializer.Deserialize<List<tenant>>(response.Content.ReadAsStringAsync().Result);
                if (tenants.Count == 0)
                {
                    return DatevErrMsg.CLOUD_ARCHIVE_ERROR_NO_TENANTS;
                }
                if (tenants.Count > 1)
                {
                    return DatevErrMsg.CLOUD_ARCHIVE_ERROR_MULTIPLE_TENANTS;
                }
                new FileHandler().SetConfigFile("tenantId.log", new List<string> { tenants[0].id });
                new FileHandler().saveArchivestate(JsonSerializer.Serialize(new DatevUpload.token { access_token = token.access_token, refresh_token = token.refresh_token }));
                return DatevErrMsg.CLOUD_ARCHIVE_ERROR_NOERROR;
            }
            catch (AggregateException)
            {
                return DatevErrMsg.CLOUD_ARCHIVE_ERROR_HTTP_REQUEST_FAILED;
            }
            catch (JsonException)
            {
                return DatevErrMsg.CLOUD_ARCHIVE_ERROR_HTTP_INVALID_SERVER_RESPONSE;
            }
        }
    }
}
