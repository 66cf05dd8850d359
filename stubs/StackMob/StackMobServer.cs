// Stand-in for the StackMob backend (a dead service): a small HTTP server on 127.0.0.1 that answers what the
// game's own StackMob client (LorlaZa.Data.Stackmob) sends, from a data file of schemas ("user", "spin", ...):
//   POST /user/accessToken  form body username, password, token_type=mac, mac_algorithm=hmac-sha-1
//        -> 200 {access_token, mac_key, expires_in, refresh_token, stackmob: {user}} or 401 {error}
//   GET  /<schema>          -> 200 [objects of the schema] (users without their password) or 404 {error}
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace StackMob
{
    /// <summary>
    /// Start reads the data file once, then serves requests one at a time on a background thread.
    /// Stop closes the listener, which makes GetContext throw and ends that loop. Log-in hands out
    /// fresh GUIDs as tokens, and nothing here checks them afterwards. A GET returns every row of
    /// the schema, and any other request gets a 404.
    /// </summary>
    public static class StackMobServer
    {
        private static HttpListener _listener;
        private static JObject _data;

        /// <summary>The data file, read by Start; default StackMob/stackmob-data.json next to Stubs.dll.</summary>
        public static string DataFile { get; set; } = Path.Combine(
                Path.GetDirectoryName(typeof(StackMobServer).Assembly.Location), "StackMob", "stackmob-data.json");

        public static void Start(int port)
        {
            _data = JObject.Parse(File.ReadAllText(DataFile));
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            _listener = listener;
            new Thread(() => Serve(listener)) { IsBackground = true, Name = "StackMobServer" }.Start();
        }

        public static void Stop()
        {
            if (_listener == null) return;
            _listener.Close();
            _listener = null;
        }

        private static void Serve(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                catch (InvalidOperationException) { return; }

                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                var status = Answer(context.Request.HttpMethod, context.Request.Url.AbsolutePath, body, out var answer);

                var bytes = Encoding.UTF8.GetBytes(answer.ToString(Newtonsoft.Json.Formatting.None));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static int Answer(string method, string path, string body, out JToken answer)
        {
            var parts = path.Trim('/').Split('/');
            if (method == "POST" && parts.Length == 2 && parts[0] == "user" && parts[1] == "accessToken")
                return LogIn(ParseForm(body), out answer);

            if (method == "GET" && parts.Length == 1 && _data[parts[0]] is JArray rows)
            {
                answer = new JArray(rows.Select(r => WithoutPassword((JObject)r)));
                return 200;
            }

            answer = new JObject { { "error", method + " " + path + " is not known" } };
            return 404;
        }

        private static int LogIn(Dictionary<string, string> form, out JToken answer)
        {
            form.TryGetValue("username", out var username);
            form.TryGetValue("password", out var password);
            var user = (_data["user"] as JArray ?? new JArray()).OfType<JObject>().FirstOrDefault(u =>
                    (string)u["username"] == username && (string)u["password"] == password);
            if (user == null)
            {
                answer = new JObject { { "error", "Invalid username or password" } };
                return 401;
            }

            answer = new JObject
            {
                { "access_token", Guid.NewGuid().ToString("N") },
                { "mac_key", Guid.NewGuid().ToString("N") },
                { "expires_in", 3600 },
                { "refresh_token", Guid.NewGuid().ToString("N") },
                { "stackmob", new JObject { { "user", WithoutPassword(user) } } },
            };
            return 200;
        }

        private static Dictionary<string, string> ParseForm(string body)
        {
            return body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                       .Select(pair => pair.Split(new[] { '=' }, 2))
                       .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
        }

        private static JObject WithoutPassword(JObject row)
        {
            var copy = (JObject)row.DeepClone();
            copy.Remove("password");
            return copy;
        }
    }
}
