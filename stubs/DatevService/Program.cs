// Stand-in for the DATEV token service (POST /token) and the DATEV cash-register archive
// (/karo/api/cash-register/v1/...), listening on 127.0.0.1 only. It issues and refreshes token
// pairs for the clients in <data>\clients.json, keeps them in <data>\tokens.json and stores every
// imported file with its metadata under <data>\files\<tenantId>\<n>\.
// Usage: mono DatevService.exe [dataFolder=data] [port=5090]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace DatevService
{
    public class Client
    {
        public string client_id { get; set; }
        public string client_secret { get; set; }
        public List<string> tenants { get; set; }
    }

    public class Token
    {
        public string client_id { get; set; }
        public List<string> tenants { get; set; }
        public string access_token { get; set; }
        public DateTime access_expires { get; set; }
        public string refresh_token { get; set; }
        public DateTime refresh_expires { get; set; }
    }

    public static class Program
    {
        private const string Archive = "/karo/api/cash-register/v1";
        private const int AccessSeconds = 900;
        private const int RefreshSeconds = 30 * 24 * 3600;
        private static string dataDir;

        private class Part
        {
            public string Name;
            public string FileName;
            public byte[] Data;
        }

        public static int Main(string[] args)
        {
            dataDir = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
            int port = args.Length > 1 ? int.Parse(args[1]) : 5090;
            string prefix = "http://127.0.0.1:" + port + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("listening on " + prefix + " (data " + dataDir + ")");
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                string body;
                int status;
                try
                {
                    status = Handle(ctx.Request, out body);
                }
                catch (Exception ex)
                {
                    status = 500;
                    body = Error(ex.Message);
                }
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " -> " + status);
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        private static int Handle(HttpListenerRequest req, out string body)
        {
            string path = req.Url.AbsolutePath.TrimEnd('/');
            if (req.HttpMethod == "POST" && path == "/token")
            {
                return TokenGrant(req, out body);
            }
            if (req.HttpMethod == "GET" && path == Archive + "/tenants")
            {
                Token token = Bearer(req);
                if (token == null)
                {
                    body = Error("invalid_token");
                    return 401;
                }
                body = JsonSerializer.Serialize(token.tenants.Select(t => new { id = t }));
                return 200;
            }
            if (path.StartsWith(Archive + "/tenants/"))
            {
                string[] rest = path.Substring(Archive.Length + 9).Split('/');
                if (req.HttpMethod == "POST" && rest.Length == 3 && rest[1] == "files" && rest[2] == "import")
                {
                    Token token = Bearer(req);
                    if (token == null || !token.tenants.Contains(rest[0]))
                    {
                        body = Error("invalid_token");
                        return 401;
                    }
                    return Import(req, rest[0], out body);
                }
            }
            body = Error("not_found");
            return 404;
        }

        // grant_type=refresh_token (DatevUpload) or client_credentials (first pair for the sign-in driver).
        // Any known client may refresh a pair: DatevUpload and the sign-in driver carry separate id/secret settings.
        private static int TokenGrant(HttpListenerRequest req, out string body)
        {
            Client client = BasicClient(req);
            if (client == null)
            {
                body = Error("invalid_client");
                return 401;
            }
            Dictionary<string, string> form = ReadForm(req);
            string grant, refresh;
            form.TryGetValue("grant_type", out grant);
            form.TryGetValue("refresh_token", out refresh);
            DateTime now = DateTime.UtcNow;
            List<Token> tokens = Load<List<Token>>("tokens.json") ?? new List<Token>();
            List<string> tenants;
            if (grant == "client_credentials")
            {
                tenants = client.tenants ?? new List<string>();
            }
            else if (grant == "refresh_token")
            {
                Token old = string.IsNullOrEmpty(refresh) ? null
                    : tokens.Find(t => t.refresh_token == refresh && t.refresh_expires > now);
                if (old == null)
                {
                    body = Error("invalid_grant");
                    return 400;
                }
                old.refresh_token = null;   // used: a refresh token works once
                tenants = old.tenants;
            }
            else
            {
                body = Error("unsupported_grant_type");
                return 400;
            }
            Token tok = new Token
            {
                client_id = client.client_id,
                tenants = tenants,
                access_token = NewToken(),
                access_expires = now.AddSeconds(AccessSeconds),
                refresh_token = NewToken(),
                refresh_expires = now.AddSeconds(RefreshSeconds)
            };
            tokens.RemoveAll(t => t.access_expires <= now && (t.refresh_token == null || t.refresh_expires <= now));
            tokens.Add(tok);
            Save("tokens.json", tokens);
            body = JsonSerializer.Serialize(new
            {
                refresh_token = tok.refresh_token,
                refresh_token_expires_in = RefreshSeconds,
                id_token = NewToken(),
                access_token = tok.access_token,
                token_type = "Bearer",
                expires_in = AccessSeconds
            });
            return 200;
        }

        private static int Import(HttpListenerRequest req, string tenant, out string body)
        {
            MemoryStream ms = new MemoryStream();
            req.InputStream.CopyTo(ms);
            List<Part> parts = Multipart(req.ContentType, ms.ToArray());
            Part file = parts.Find(p => p.Name == "file" && p.FileName != null);
            Part meta = parts.Find(p => p.Name == "metadata");
            if (file == null)
            {
                body = Error("file part missing");
                return 400;
            }
            try
            {
                JsonDocument.Parse(meta == null ? new byte[0] : meta.Data).Dispose();
            }
            catch (Exception)
            {
                body = Error("invalid_metadata");
                return 400;
            }
            string dir = Path.Combine(dataDir, "files", tenant);
            Directory.CreateDirectory(dir);
            int n = Numbered(dir).DefaultIfEmpty(0).Max() + 1;
            string target = Path.Combine(dir, n.ToString());
            Directory.CreateDirectory(target);
            // DatevUpload sends the full (Windows) path as file name: keep its last part only.
            string name = file.FileName.Substring(file.FileName.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            File.WriteAllBytes(Path.Combine(target, name == "" || name == "metadata.json" ? "file" : name), file.Data);
            File.WriteAllBytes(Path.Combine(target, "metadata.json"), meta.Data);
            body = JsonSerializer.Serialize(new { id = n.ToString() });
            return 200;
        }

        private static Client BasicClient(HttpListenerRequest req)
        {
            string auth = req.Headers["Authorization"];
            if (auth == null || !auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            string pair;
            try
            {
                pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim()));
            }
            catch (FormatException)
            {
                return null;
            }
            int colon = pair.IndexOf(':');
            List<Client> clients = Load<List<Client>>("clients.json") ?? new List<Client>();
            return colon < 0 ? null : clients.Find(c => c.client_id == pair.Substring(0, colon) && c.client_secret == pair.Substring(colon + 1));
        }

        private static Token Bearer(HttpListenerRequest req)
        {
            string auth = req.Headers["Authorization"];
            if (auth == null || !auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            string access = auth.Substring(7).Trim();
            List<Token> tokens = Load<List<Token>>("tokens.json") ?? new List<Token>();
            return tokens.Find(t => t.access_token == access && t.access_expires > DateTime.UtcNow);
        }

        private static Dictionary<string, string> ReadForm(HttpListenerRequest req)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            string text = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
            foreach (string pair in text.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                {
                    form[Uri.UnescapeDataString(pair.Substring(0, eq).Replace('+', ' '))] = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                }
            }
            return form;
        }

        private static List<Part> Multipart(string contentType, byte[] data)
        {
            List<Part> parts = new List<Part>();
            Match m = Regex.Match(contentType ?? "", "boundary=\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                return parts;
            }
            // A CRLF in front lets the first delimiter match like all the others.
            byte[] all = new byte[data.Length + 2];
            all[0] = (byte)'\r';
            all[1] = (byte)'\n';
            Array.Copy(data, 0, all, 2, data.Length);
            byte[] delim = Encoding.ASCII.GetBytes("\r\n--" + m.Groups[1].Value);
            byte[] headEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            int pos = IndexOf(all, delim, 0);
            while (pos >= 0)
            {
                int start = pos + delim.Length;
                int next = IndexOf(all, delim, start);
                int head = IndexOf(all, headEnd, start);
                if (next < 0 || head < 0 || head > next)
                {
                    break;
                }
                string headers = Encoding.UTF8.GetString(all, start, head - start);
                string disposition = Regex.Match(headers, "^content-disposition:.*$", RegexOptions.IgnoreCase | RegexOptions.Multiline).Value;
                byte[] body = new byte[next - head - 4];
                Array.Copy(all, head + 4, body, 0, body.Length);
                parts.Add(new Part { Name = Param(disposition, "name"), FileName = FileName(disposition), Data = body });
                pos = next;
            }
            return parts;
        }

        private static string FileName(string disposition)
        {
            string star = Param(disposition, "filename\\*");
            if (star != null && star.Contains("''"))
            {
                return Uri.UnescapeDataString(star.Substring(star.IndexOf("''") + 2));
            }
            string name = Param(disposition, "filename");
            Match mime = Regex.Match(name ?? "", "^=\\?utf-8\\?B\\?(.*)\\?=$", RegexOptions.IgnoreCase);
            return mime.Success ? Encoding.UTF8.GetString(Convert.FromBase64String(mime.Groups[1].Value)) : name;
        }

        private static string Param(string disposition, string key)
        {
            Match m = Regex.Match(disposition, ";\\s*" + key + "\\s*=\\s*(?:\"([^\"]*)\"|([^;\\s]*))", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value + m.Groups[2].Value : null;
        }

        private static int IndexOf(byte[] data, byte[] find, int from)
        {
            for (int i = from; i <= data.Length - find.Length; i++)
            {
                int j = 0;
                while (j < find.Length && data[i + j] == find[j])
                {
                    j++;
                }
                if (j == find.Length)
                {
                    return i;
                }
            }
            return -1;
        }

        private static IEnumerable<int> Numbered(string dir)
        {
            foreach (string d in Directory.GetDirectories(dir))
            {
                int n;
                if (int.TryParse(Path.GetFileName(d), out n))
                {
                    yield return n;
                }
            }
        }

        private static string NewToken()
        {
            byte[] bytes = new byte[32];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private static string Error(string error)
        {
            return JsonSerializer.Serialize(new { error });
        }

        private static T Load<T>(string file) where T : class
        {
            string path = Path.Combine(dataDir, file);
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path)) : null;
        }

        private static void Save<T>(string file, T value)
        {
            File.WriteAllText(Path.Combine(dataDir, file), JsonSerializer.Serialize(value, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
