// Stand-in for the sign-in service (an OAuth2 token service) and the Sync API, which can't be had
// here: one HttpListener on 127.0.0.1. Its users, clients, refresh tokens and tenants' broker
// queue states come from a JSON data file; access tokens are issued at run time.
//   usage: SyncApi.exe <port> <data file>
// Sign-in, under /oauth2/v1/ (form bodies as VALNEVIK.Common's OAuthHelper sends them):
//   POST authorize               grant_type=password or refresh_token -> {access_token, refresh_token, expires_in}
//   GET  validate                Bearer access token -> {uid, username, expires_at}
//   POST revoke                  refresh_token -> "OK"
//   POST exchangeToken           Bearer access token -> {code}
//   POST authenticationexchange  Bearer access token -> {code}
// Sync API:
//   GET /syncapi/tenants/{tenant id}/brokerprocessingqueue/status, x-myobapi-accesstoken header -> {Status}
// An unknown client, user, password or token gets 400 or 401 with {error}.
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyncApi
{
    public class Program
    {
        private readonly JObject _data;
        private readonly int _lifetimeSeconds;
        private readonly ConcurrentDictionary<string, Tuple<string, DateTime>> _accessTokens = new ConcurrentDictionary<string, Tuple<string, DateTime>>();
        private readonly HttpListener _listener = new HttpListener();

        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: SyncApi.exe <port> <data file>");
                Environment.Exit(2);
            }

            Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("SyncApi stand-in listening on 127.0.0.1:" + args[0]);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Starts serving on its own thread and returns at once.
        /// </summary>
        public static Program Start(int port, string dataFile)
        {
            var program = new Program(JObject.Parse(File.ReadAllText(dataFile)));
            program._listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            program._listener.Start();
            new System.Threading.Thread(program.Serve) { IsBackground = true }.Start();
            return program;
        }

        private Program(JObject data)
        {
            _data = data;
            _lifetimeSeconds = (int?)data["accessTokenLifetimeSeconds"] ?? 3600;
            foreach (var token in (JObject)data["accessTokens"] ?? new JObject())
            {
                _accessTokens[token.Key] = Tuple.Create((string)token.Value["user"], (DateTime)token.Value["expiresUtc"]);
            }
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                var context = _listener.GetContext();
                int status;
                object answer;
                try
                {
                    answer = Handle(context.Request, out status);
                }
                catch (Exception ex)
                {
                    status = 500;
                    answer = new { error = ex.Message };
                }

                var body = Encoding.UTF8.GetBytes(answer as string ?? JsonConvert.SerializeObject(answer));
                context.Response.StatusCode = status;
                context.Response.ContentType = answer is string ? "text/plain" : "application/json";
                try
                {
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                catch (IOException)
                {
                    // The client went away before its answer was written; serve the next one.
                }
            }
        }

        private object Handle(HttpListenerRequest request, out int status)
        {
            var path = request.Url.AbsolutePath.TrimEnd('/').ToLowerInvariant();
            var form = ParseForm(new StreamReader(request.InputStream).ReadToEnd());
            var bearer = (request.Headers["Authorization"] ?? "").Replace("Bearer ", "");
            status = 200;

            if (path.StartsWith("/syncapi/tenants/") && path.EndsWith("/brokerprocessingqueue/status"))
            {
                if (UserOf(request.Headers["x-myobapi-accesstoken"]) == null) return Refuse(out status, 401, "invalid_token");
                var tenant = path.Split('/')[3];
                var state = (string)_data["tenants"]?[tenant];
                return state == null ? Refuse(out status, 404, "unknown_tenant") : (object)new { Status = state };
            }

            switch (path)
            {
                case "/oauth2/v1/authorize":
                    if ((string)_data["clients"]?[form["client_id"] ?? ""] != form["client_secret"]) return Refuse(out status, 401, "invalid_client");
                    var user = form["grant_type"] == "password" ? CheckPassword(form["username"], form["password"]) : (string)_data["refreshTokens"]?[form["refresh_token"] ?? ""];
                    if (user == null) return Refuse(out status, 400, "invalid_grant");
                    var accessToken = Guid.NewGuid().ToString("N");
                    _accessTokens[accessToken] = Tuple.Create(user, DateTime.UtcNow.AddSeconds(_lifetimeSeconds));
                    var refreshToken = form["grant_type"] == "password" ? IssueRefreshToken(user) : form["refresh_token"];
                    return new { access_token = accessToken, refresh_token = refreshToken, expires_in = _lifetimeSeconds, token_type = "Bearer" };
                case "/oauth2/v1/validate":
                    var owner = UserOf(bearer);
                    if (owner == null) return Refuse(out status, 401, "invalid_token");
                    return new { uid = (string)UserRecord(owner)["uid"], username = owner, expires_at = _accessTokens[bearer].Item2 };
                case "/oauth2/v1/revoke":
                    var refreshTokens = (JObject)_data["refreshTokens"];
                    return refreshTokens != null && refreshTokens.Remove(form["refresh_token"] ?? "") ? "OK" : Refuse(out status, 400, "invalid_grant");
                case "/oauth2/v1/exchangetoken":
                case "/oauth2/v1/authenticationexchange":
                    if (UserOf(bearer) == null) return Refuse(out status, 401, "invalid_token");
                    if (string.IsNullOrEmpty(form["client_id"])) return Refuse(out status, 400, "invalid_request");
                    return new { code = Guid.NewGuid().ToString("N") };
                default:
                    return Refuse(out status, 404, "not_found");
            }
        }

        /// <summary>
        /// Reads a URL-encoded form body (System.Web is left out: under Mono it swaps the host
        /// process's configuration for a web one).
        /// </summary>
        private static NameValueCollection ParseForm(string body)
        {
            var form = new NameValueCollection();
            foreach (var pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                form[Decode(parts[0])] = parts.Length > 1 ? Decode(parts[1]) : string.Empty;
            }

            return form;
        }

        private static string Decode(string value) => Uri.UnescapeDataString(value.Replace('+', ' '));

        private static object Refuse(out int status, int code, string error)
        {
            status = code;
            return new { error };
        }

        private JToken UserRecord(string username)
        {
            foreach (var user in (JArray)_data["users"] ?? new JArray())
            {
                if (string.Equals((string)user["username"], username, StringComparison.OrdinalIgnoreCase)) return user;
            }

            return null;
        }

        private string CheckPassword(string username, string password)
        {
            var user = UserRecord(username);
            return user != null && (string)user["password"] == password ? (string)user["username"] : null;
        }

        private string IssueRefreshToken(string user)
        {
            var token = Guid.NewGuid().ToString("N");
            if (_data["refreshTokens"] == null) _data["refreshTokens"] = new JObject();
            _data["refreshTokens"][token] = user;
            return token;
        }

        /// <summary>
        /// The user an access token was issued to, or null when it is unknown or expired.
        /// </summary>
        private string UserOf(string accessToken)
        {
            Tuple<string, DateTime> issued;
            return accessToken != null && _accessTokens.TryGetValue(accessToken, out issued) && issued.Item2 > DateTime.UtcNow ? issued.Item1 : null;
        }
    }
}
