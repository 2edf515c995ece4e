/*
 * Uploads files to a cloud cash-register archive over HTTP. The token state is kept as JSON lines
 * in Config\archivestate.log. cloud_archive_state_load trades the stored refresh token at the
 * token endpoint for new tokens and passes the result to FileHandler.saveArchivestate.
 * DoFileUpload reads the stored access token and the tenant id, then posts a file as multipart
 * form data together with a JSON metadata part. That metadata comes from createECRMetaData or
 * createTSEMetaData, which fill the nested classes below from fixed positions of the Datev.cfg
 * config file and serialize them with System.Text.Json.
 */
using CloudReporter.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace CloudReporter.Cloud
{
    public class DatevUpload
    {

		/// <summary>
		/// Joined as id:secret and sent Base64-encoded in a Basic Authorization header when tokens
		/// are refreshed.
		/// </summary>
		private string Client_id = "<CLIENT_ID>";
		private string Client_secret = "<CLIENT_SECRET>";

		/// <summary>
		/// Token endpoint and archive tenants address: lines 0 and 1 of Config\Datev.URL, or the
		/// written addresses when that file is absent.
		/// </summary>
		public static List<string> ServiceUrls()
		{
			// The fallback is used when the file is missing or has fewer than two lines. This
			// class reads only indexes 0 and 1.
			List<string> urls = new FileHandler().GetConfigFile("Datev.URL");
			if (urls == null || urls.Count < 2)
			{
				urls = new List<string> { "https://api.datev.de/token", "https://api.datev-business.de/karo/api/cash-register/v1/tenants/" };
			}
			return urls;
		}

		/// <summary>
		/// Date is copied as given, with no formatting, into the note, date_from and date_to
		/// fields. It reads indexes 0 and 11–14 of Datev.cfg, so the file needs at least 15 lines
		/// or the indexing throws.
		/// </summary>
		private string createTSEMetaData(string Date)
        {
			List<string> ECRInfo = new FileHandler().GetConfigFile("Datev.cfg");
			cloudArchiveTSEMetadata _tseMetadata = new cloudArchiveTSEMetadata();
			_tseMetadata.document_type = "TSE";
			_tseMetadata.note = "TAR file vom " + Date;
			_tseMetadata.extensions = new cloudArchiveTSEMetadata.Extensions();
			_tseMetadata.extensions.date_from = Date;
			_tseMetadata.extensions.date_to = Date;
			_tseMetadata.extensions.tse_properties = new cloudArchiveTSEMetadata.Tse_properties();
			// Index 12 supplies the model type and 13 the manufacturer. The register serial at
			// index 0 is listed as the only connected register.
			_tseMetadata.extensions.tse_properties.serial_number = ECRInfo[11];
			_tseMetadata.extensions.tse_properties.manufacturer = ECRInfo[13];
			_tseMetadata.extensions.tse_properties.model_type = ECRInfo[12];
			_tseMetadata.extensions.tse_properties.name = ECRInfo[14];
			_tseMetadata.extensions.tse_properties.connected_cash_registers = new string[1];
			_tseMetadata.extensions.tse_properties.connected_cash_registers[0] = ECRInfo[0];
			_tseMetadata.extensions.client_application = new client_application();

			_tseMetadata.extensions.client_application.client_application_name = "EasyReporter";
			_tseMetadata.extensions.client_application.client_application_vendor = "EltaRo GmbH";
			_tseMetadata.extensions.client_application.client_application_version = Main.VersioNo;

			return JsonSerializer.Serialize(_tseMetadata);

		}
		/// <summary>
		/// A type of 1 marks a miscellaneous document and any other value a cash point closing;
		/// DoFileUpload passes 1 for kind 3 and 0 for kind 1. Indexes 0–8 of Datev.cfg fill the
		/// register and its address, and the note is always the literal "note".
		/// </summary>
		public string createECRMetaData(string Date, int type)
		{

			List<string> ECRInfo = new FileHandler().GetConfigFile("Datev.cfg");
			cloudArchiveECRMetadata _ecrMetadata = new cloudArchiveECRMetadata();
			if (type == 1)
			{
				_ecrMetadata.document_type = "CASH_REGISTER_MISC_DOCUMENT";
			}else
            {
				_ecrMetadata.document_type = "CASH_POINT_CLOSING";
			}
			_ecrMetadata.note = "note";
			_ecrMetadata.extensions = new cloudArchiveECRMetadata.Extensions();
			_ecrMetadata.extensions.date_from = Date;
			_ecrMetadata.extensions.date_to = Date;
			_ecrMetadata.extensions.cash_register = new cash_register();
			_ecrMetadata.extensions.cash_register.serial_number = ECRInfo[0];
			_ecrMetadata.extensions.cash_register.manufacturer = ECRInfo[1];
			_ecrMetadata.extensions.cash_register.model_type = ECRInfo[2];
			_ecrMetadata.extensions.cash_register.name = ECRInfo[3];
			_ecrMetadata.extensions.cash_register.description = ECRInfo[4];
			_ecrMetadata.extensions.cash_register.address = new address();
			_ecrMetadata.extensions.cash_register.address.street = ECRInfo[5];
			_ecrMetadata.extensions.cash_register.address.postal_code = ECRInfo[6];
			_ecrMetadata.extensions.cash_register.address.city = ECRInfo[7];
			_ecrMetadata.extensions.cash_register.address.country_code = ECRInfo[8];
			_ecrMetadata.extensions.client_application = new client_application();
			_ecrMetadata.extensions.client_application.client_application_name = "EasyReporter";
			_ecrMetadata.extensions.client_application.client_application_vendor = "EltaRo GmbH";
			_ecrMetadata.extensions.client_application.client_application_version = Main.VersioNo;

			return JsonSerializer.Serialize(_ecrMetadata);
		}

		/// <summary>
		/// Returns 400 without sending any request when the state file is missing or any of its
		/// lines lacks a refresh token. Otherwise it returns the status code of the token call, for
		/// example 200 after a successful refresh.
		/// </summary>
		public async Task<int> cloud_archive_state_load()
		{
			token curToken = new token();
			string StateFile = Directory.GetCurrentDirectory() + "\\Config\\archivestate.log";

			if (File.Exists(StateFile))
			{
				// Every line is parsed and the last one supplies the refresh token.
				foreach (string line in File.ReadLines(StateFile))
				{
					line.Trim();
					curToken = JsonSerializer.Deserialize<token>(line.Trim()); ;

					if (string.IsNullOrEmpty(curToken.refresh_token))
					{
						return 400;
					}
				}
			}
			else
			{
				return 400;

			}

			string plainUserAndPass = Client_id + ":" + Client_secret;
			byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainUserAndPass);
			string IdandSecret = "Basic " + System.Convert.ToBase64String(plainTextBytes).Replace(" ", ""); ;
			string urlparams = "grant_type=refresh_token&refresh_token=" + curToken.refresh_token;

			using HttpClient client = new HttpClient();
			HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, ServiceUrls()[0].Trim());
			message.Headers.Add("Authorization", IdandSecret);
			message.Headers.Add("Accept", "application/x-www-form-urlencoded");
			StringContent body = new StringContent(urlparams, null, "application/x-www-form-urlencoded");
			message.Content = body;
			message.Content.Headers.Add("Content-Length", urlparams.Length.ToString());

			using HttpResponseMessage response = await client.SendAsync(message);

			// Only a 200 response updates the state. The returned access and refresh tokens
			// replace the stored ones, and the other response fields are dropped.
			if (response.StatusCode == System.Net.HttpStatusCode.OK)
			{
				requesttoken newtoken = new requesttoken();
				newtoken = JsonSerializer.Deserialize<requesttoken>(await response.Content.ReadAsStringAsync());

				curToken.access_token = newtoken.access_token;
				curToken.refresh_token = newtoken.refresh_token;

				string sState = JsonSerializer.Serialize(curToken);
				new FileHandler().saveArchivestate(sState);
			}
			// The response body is printed for every status.
			Console.WriteLine(await response.Content.ReadAsStringAsync());
			return (int)response.StatusCode;

		}

		/// <summary>
		/// Returns 0 on HTTP 200. Returns 1 when the tenant file or state file is missing, or when
		/// a stored line has no access token. Otherwise it returns the HTTP status code, for
		/// example 401.
		/// </summary>
		public async Task<int> DoFileUpload(string fromDate,string FileName, int KindOfFile)
		{
			

			token curToken = new token();
			string Url = ServiceUrls()[1].Trim();
			string Service = "/files/import";
			string Tenantids = Directory.GetCurrentDirectory() + "\\Config\\tenantId.log";
			string tenantId = string.Empty;
			if (File.Exists(Tenantids))
			{
				// The last line of tenantId.log is the tenant. The request goes to urls[1] +
				// tenant + "/files/import".
				foreach (string line in File.ReadLines(Tenantids))
				{
					 tenantId = line.Trim(); 
					 
				}
			}
			else
			{
				return 1;
			}



				string StateFile = Directory.GetCurrentDirectory() + "\\Config\\archivestate.log";

				if (File.Exists(StateFile))
				{
					foreach (string line in File.ReadLines(StateFile))
					{
						line.Trim();
						curToken = JsonSerializer.Deserialize<token>(line.Trim()); ;

						if (string.IsNullOrEmpty(curToken.access_token))
						{
							return 1;
						}
					}
				}else
                {
					return 1;
                }

			using HttpClient client = new HttpClient();
			using HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post,Url+tenantId+Service);
				message.Headers.Add("Accept", "application/json");
				message.Headers.Add("request-id", "1580132356949");
				message.Headers.Add("Authorization", "Bearer " + curToken.access_token);

			MultipartFormDataContent content = new MultipartFormDataContent();
			// Kinds 1 and 3 send register metadata (closing and miscellaneous document), and kind
			// 2 sends signature-unit metadata. Any other value sends the file with no metadata
			// part.
			switch (KindOfFile)
			{
				case 1:
					content.Add(new StringContent(this.createECRMetaData(fromDate, 0)), "metadata");
					break;
				case 2:
					content.Add(new StringContent(this.createTSEMetaData(fromDate)), "metadata");
					break;
				case 3:
					content.Add(new StringContent(this.createECRMetaData(fromDate, 1)), "metadata");
					break;
			}

			// The file is streamed from disk, and its full path is given as the part's file name.
			content.Add(new StreamContent(File.OpenRead(FileName)), "file", FileName);
			message.Content = content;

			using HttpResponseMessage response = await client.SendAsync(message);
			Console.WriteLine(response.StatusCode);
			if (response.StatusCode == System.Net.HttpStatusCode.OK)
			{
				return 0;
			}
			Console.WriteLine(response.StatusCode);
			return (int)response.StatusCode;
		}

		/// <summary>
		/// Shape of each JSON line in archivestate.log.
		/// </summary>
		public class token
        {
			public string access_token { get; set; }
			public string refresh_token { get; set; }
		}
		/// <summary>
		/// Token endpoint response; only access_token and refresh_token are carried into the stored
		/// state.
		/// </summary>
		public class requesttoken
		{
			public string refresh_token { get; set; }
			public int refresh_token_expires_in { get; set; }
			public string id_token { get; set; }
			public string access_token { get; set; }
			public string token_type { get; set; }
			public int expires_in { get; set; }
		}

		public class cash_register
		{
			public string serial_number { get; set; }
			public string manufacturer { get; set; }
			public string model_type { get; set; }
			public string name { get; set; }
			public string description { get; set; }

			public address address { get; set; }
		}
		public class address
		{
			public string street { get; set; }
			public string postal_code { get; set; }
			public string city { get; set; }
			public string country_code { get; set; }
		}

		/// <summary>
		/// Property names serialize as written, so these lower-case members are the JSON field
		/// names the archive receives.
		/// </summary>
		public class cloudArchiveECRMetadata
		{
			public string document_type { get; set; }
			public string note { get; set; }
		
		public Extensions extensions { get; set; }
			public class Extensions
			{
				public string date_from { get; set; }
				public string date_to { get; set; }
				public cash_register cash_register { get; set; }
				public client_application client_application { get; set; }
			}

			

		}
		/// <summary>
		/// Same serialization rule as the register metadata, with the register block replaced by
		/// signature-unit properties.
		/// </summary>
		public class cloudArchiveTSEMetadata
		{
			public string document_type { get; set; }
			public string note { get; set; }
			
			public Extensions extensions { get; set; }
			
			public class Tse_properties
			{
				public string serial_number { get; set; }
				public string manufacturer { get; set; }
				public string model_type { get; set; }
				public string name { get; set; }
				public string[] connected_cash_registers { get; set; }

			}

			public class Extensions
			{
				public string date_from { get; set; }
				public string date_to { get; set; }
				public Tse_properties tse_properties { get; set; }
				public client_application client_application { get; set; }
			}

		}

		/// <summary>
		/// Shared by both metadata kinds and filled with fixed name and vendor strings plus
		/// Main.VersioNo.
		/// </summary>
		public class client_application
		{
			public string client_application_name { get; set; }
			public string client_application_vendor { get; set; }
			public string client_application_version { get; set; }
		}
	}


}
