// A stand-in of the service's server for local runs and tests. It listens on 127.0.0.1 with
// HttpListener and answers:
//   /api/...          the routes of src/Engine/Base/cAppEnums.cs, each in the shape its caller in
//                     src/ reads, from data.json and the writes made since the start;
//   /files/...        plain files of the files/ folder (update descriptor, installer, transcripts,
//                     attachments, pages), with HTTP Range support; "{{BaseUrl}}" in .json, .html
//                     and .xml files is replaced by the server's own address;
//   PUT /{bucket}/... S3 path-style uploads, kept under S3Folder (GET reads them back).
// Writes (status, chat type, charges, reach-outs) are kept in memory, uploads under S3Folder.
// Times are Unix seconds. Nothing here is the service's own code.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public class StubApiServer
    {
        private class Request
        {
            public string Method, Body, Token;
            public JObject Json;
            public Dictionary<string, string> Args = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public string Q(string key) { string s; return Query.TryGetValue(key, out s) ? s : null; }
        }

        private class Reply
        {
            public int Http;
            public JObject Body;
            public Reply(int http, JObject body) { Http = http; Body = body; }
        }

        private class Route
        {
            public string Method;
            public string[] Pattern;
            public bool Auth;
            public Func<Request, Reply> Handler;
        }

        private readonly object oLock = new object();
        private readonly List<Route> lstRoutes = new List<Route>();
        private readonly List<string> lstRequests = new List<string>();
        private readonly HashSet<string> setTokens = new HashSet<string>();
        private readonly HashSet<string> setReached = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<long> setActiveCalls;
        private readonly JObject oData;
        private readonly JObject oExpert;
        private readonly long nStartTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        private HttpListener oListener;
        private Thread oThread;
        private int nFailedLogins;

        public StubApiServer(int port, string rootFolder = null)
        {
            Port = port;
            RootFolder = rootFolder ?? AppDomain.CurrentDomain.BaseDirectory;
            S3Folder = Path.Combine(RootFolder, "s3", port.ToString());
            BaseUrl = "http://127.0.0.1:" + port + "/";

            oData = JObject.Parse(File.ReadAllText(Path.Combine(RootFolder, "data.json")));
            // "now", "now-N" and "now+N" stand for Unix seconds relative to the start, so that
            // dates stay inside the windows the client asks for.
            foreach (JValue v in oData.Descendants().OfType<JValue>().Where(x => x.Type == JTokenType.String).ToList())
            {
                Match m = Regex.Match((string)v.Value, @"^now([+-]\d+)?$");
                if (m.Success)
                    v.Value = nStartTime + (m.Groups[1].Success ? long.Parse(m.Groups[1].Value) : 0);
            }
            oExpert = (JObject)oData["expert"];
            setTokens.Add((string)oExpert["accessToken"]);
            setActiveCalls = new HashSet<long>(oData["activeCallIds"].Values<long>());
            CurrentStatus = (int)oExpert["onlineStatus"];
            CurrentChatType = (int)oExpert["chatType"];
            AddRoutes();
        }

        public int Port { get; }
        public string RootFolder { get; }
        public string FilesFolder => Path.Combine(RootFolder, "files");
        /// <summary>Where S3 uploads are stored, as S3Folder/{bucket}/{key}. Set it before Start.</summary>
        public string S3Folder { get; set; }
        public string BaseUrl { get; }
        public string ApiUrl => BaseUrl + "api/";

        /// <summary>The token the login hands out (also valid from the start).</summary>
        public string ExpertAccessToken => (string)oExpert["accessToken"];
        public int CurrentStatus { get; private set; }
        public int CurrentChatType { get; private set; }
        public string LastAppVersion { get; private set; }
        public string LastChargedRoom { get; private set; }
        public double LastRoomCharge { get; private set; }
        /// <summary>Every request seen, as "METHOD /path?query".</summary>
        public IList<string> Requests { get { lock (oLock) return lstRequests.ToList(); } }

        public static int GetFreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Start()
        {
            oListener = new HttpListener();
            oListener.Prefixes.Add(BaseUrl);
            oListener.Start();
            HttpListener listener = oListener;
            oThread = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); }
                    catch { break; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true, Name = "StubApiServer" };
            oThread.Start();
        }

        public void Stop()
        {
            HttpListener listener = oListener;
            oListener = null;
            if (listener == null) return;
            try { listener.Stop(); listener.Close(); } catch { }
            oThread?.Join(2000);
        }

        private void AddRoutes()
        {
            // Accounts and sign-in
            Add("POST", "accounts/me/tokens", false, Login);
            Add("DELETE", "accounts/me/tokens", true, Logout);
            Add("GET", "accounts/me/tokens/firebase", true, r => Ok(new JObject { ["status_code"] = 200,
                ["firebase_id_token"] = oExpert["firebaseToken"], ["refresh_token"] = oExpert["refreshToken"] }));
            Add("POST", "accounts/UpdateStatusBL/{role}/{flag}", false, ForceClean);
            Add("*", "accounts/me/setonlinestatus", true, SetStatus);
            Add("*", "accounts/me/onlinestatus", true, SetStatus);
            Add("*", "psychic/markstatus/{status}/{flag}", true, SetStatus);
            Add("POST", "accounts/me/appupdate", true, r => Ok(new JObject { ["statuscode"] = 200, ["status"] = 200 }));
            Add("GET", "psychic/GetPsychicDetailsById", true, PsychicDetails);
            Add("PUT", "psychic/me/chatStatus", true, ChatStatus);
            Add("GET", "allcategories", true, r => Ok(new JObject { ["status"] = 200, ["content"] = oData["categories"].DeepClone() }));
            // History
            Add("GET", "psychic/getcustomershistory", true, History);
            Add("GET", "psychic/getcustomersummary", true, ChatDetail);
            Add("GET", "psychic/getchathist", true, Transcript);
            Add("POST", "chats/{room}/summary", true, RoomSummary);
            Add("POST", "chats/{room}/charge", true, RoomCharge);
            Add("POST", "chats/{room}/response", true, InviteResponse);
            // Missed calls and chats
            Add("GET", "call/getmissedcall", false, r => Missed(r, oData["missedCalls"]));
            Add("GET", "missedchatexp/{id}", false,
                r => Missed(r, r.Args["id"] == (string)oExpert["psychicId"] ? oData["missedChats"] : new JArray()));
            Add("GET", "SessionDetails/getbyid/{prefid}", false, CallerDetails);
            Add("GET", "Call/reachoutv1", true, CallReachOut);
            // Messages, issues, calls, records
            Add("POST", "messages", true, PostMessage);
            Add("POST", "chats/{chat}/issue", true, ReportIssue);
            Add("GET", "Call/forceend", true, ForceEndCall);
            Add("POST", "Attendance/PunchAttendance", true, r => Ok(new JObject { ["status"] = 200, ["statusCode"] = 200 }));
            Add("GET", "psychic/hirecount", true, r => Ok(new JObject { ["HttpStatus"] = 200, ["Status"] = 200,
                ["Result"] = oData["hireOffers"].DeepClone() }));
        }

        private void Add(string method, string pattern, bool auth, Func<Request, Reply> handler)
        {
            lstRoutes.Add(new Route { Method = method, Pattern = pattern.Split('/'), Auth = auth, Handler = handler });
        }

        #region Handlers

        private Reply Login(Request r)
        {
            JObject user = r.Json?["user"] as JObject ?? r.Json;
            string email = (string)user?["email"], password = (string)user?["password"];
            lock (oLock)
            {
                if (nFailedLogins >= 5)
                    return Fail(400, "Too many login attempts, try again later");
                if (!string.Equals(email, (string)oExpert["email"], StringComparison.OrdinalIgnoreCase) ||
                    password != (string)oExpert["password"])
                {
                    nFailedLogins++;
                    return Fail(401, "Invalid email or password");
                }
                nFailedLogins = 0;
                // 417 (signed in on another device) goes in the body with HTTP 200: an HTTP 417
                // would be taken by HttpWebRequest as a refused "Expect: 100-continue".
                if ((bool)oExpert["loggedInElsewhere"])
                    return new Reply(200, Codes(417, "Signed in on another device"));
                setTokens.Add((string)oExpert["accessToken"]);
            }
            return Ok(new JObject
            {
                ["status"] = 200,
                ["content"] = new JObject
                {
                    ["user"] = new JObject
                    {
                        ["id"] = oExpert["userId"], ["email"] = oExpert["email"],
                        ["role"] = new JObject { ["id"] = 3, ["name"] = oExpert["roleAllowed"] },
                        ["blocked"] = oExpert["blocked"], ["test"] = oExpert["test"],
                        ["FirebaseToken"] = oExpert["firebaseToken"],
                        ["accessToken"] = new JObject { ["token"] = oExpert["accessToken"], ["expired"] = Now() + 30 * 86400 },
                        ["refreshToken"] = new JObject { ["token"] = oExpert["refreshToken"], ["expired"] = Now() + 60 * 86400 },
                    },
                    ["psychic"] = new JObject { ["id"] = oExpert["psychicId"], ["slug"] = oExpert["slug"] },
                    ["msWebsocketDevice"] = new JObject { ["id"] = oExpert["deviceId"] },
                    ["userDet"] = new JObject { ["displayName"] = oExpert["displayName"] },
                }
            });
        }

        private Reply Logout(Request r)
        {
            lock (oLock) setTokens.Remove(r.Token);
            return Ok(new JObject { ["status"] = 200, ["statusCode"] = 200 });
        }

        private Reply ForceClean(Request r)
        {
            if (!string.Equals((string)r.Json?["email"], (string)oExpert["email"], StringComparison.OrdinalIgnoreCase) ||
                (string)r.Json?["password"] != (string)oExpert["password"])
                return Fail(401, "Invalid email or password");
            lock (oLock) oExpert["loggedInElsewhere"] = false;
            return Ok(new JObject { ["status"] = 200 });
        }

        private Reply SetStatus(Request r)
        {
            string sValue;
            if (!r.Args.TryGetValue("status", out sValue)) sValue = r.Q("onlineStatus");
            int n;
            if (!int.TryParse(sValue, out n))
                n = Array.IndexOf(new[] { "available", "busy", "unavailable" }, (sValue ?? "").ToLowerInvariant()) + 1;
            if (n < 1 || n > 3)
                return Fail(400, "onlineStatus must be 1 (Available), 2 (Busy) or 3 (Unavailable)");
            lock (oLock) { CurrentStatus = n; LastAppVersion = r.Q("AppVer") ?? LastAppVersion; }
            return Ok(new JObject { ["status"] = 200, ["statusCode"] = 200, ["code"] = 204, ["onlineStatus"] = n });
        }

        private Reply PsychicDetails(Request r)
        {
            if (r.Q("psychicId") != (string)oExpert["psychicId"]) return Fail(404, "No such psychic");
            return Ok(new JObject
            {
                ["status"] = 200,
                ["content"] = new JObject
                {
                    ["data"] = new JObject { ["id"] = oExpert["psychicId"], ["displayName"] = oExpert["displayName"],
                        ["slug"] = oExpert["slug"], ["charging_pricing_strategy"] = oExpert["chargePerMinute"] }
                }
            });
        }

        private Reply ChatStatus(Request r)
        {
            int n;
            if (!int.TryParse(r.Q("entertainCustomers"), out n) || n < 1 || n > 3)
                return Fail(400, "entertainCustomers must be 1, 2 or 3");
            lock (oLock) CurrentChatType = n;
            return Ok(new JObject { ["status"] = 200, ["statusCode"] = 200, ["entertainCustomers"] = n });
        }

        private Reply History(Request r)
        {
            string sCustomer = r.Q("CustomerId");
            var items = new JArray(oData["chats"].Where(c => string.IsNullOrEmpty(sCustomer) || sCustomer == "0" ||
                                                             (string)c["cid"] == sCustomer).Select(c => c.DeepClone()));
            return Ok(new JObject
            {
                ["responseCode"] = 200, ["statusCode"] = 200, ["success"] = true, ["currentTime"] = Now(),
                ["result"] = new JObject { ["page"] = 1, ["pageSize"] = 100, ["totalPages"] = 1, ["items"] = items,
                    ["totalRecords"] = items.Count }
            });
        }

        private Reply ChatDetail(Request r)
        {
            JToken chat = oData["chats"].FirstOrDefault(c => (string)c["chatid"] == r.Q("ChatId"));
            if (chat == null) return Fail(404, "No such chat");
            return Ok(new JObject { ["status"] = 200, ["statusCode"] = 200, ["success"] = true,
                ["result"] = chat.DeepClone(), ["currentTime"] = Now() });
        }

        private Reply Transcript(Request r)
        {
            string sName = string.Format("{0}_{1}_{2}.json", r.Q("psychicId"), r.Q("custId"), r.Q("chatid"));
            string sPath = SafePath(Path.Combine(FilesFolder, "transcripts"), new[] { sName });
            if (sPath == null || !File.Exists(sPath)) return Fail(404, "No transcript");
            return Ok(JObject.Parse(File.ReadAllText(sPath).Replace("{{BaseUrl}}", BaseUrl)));
        }

        private Reply RoomSummary(Request r)
        {
            JToken room = oData["rooms"][r.Args["room"]];
            if (room == null) return Fail(404, "No such room");
            return Ok(new JObject { ["statusCode"] = 200, ["data"] = room.DeepClone() });
        }

        private Reply RoomCharge(Request r)
        {
            if (r.Json?["charge"] == null) return Fail(400, "charge is required");
            lock (oLock)
            {
                LastChargedRoom = r.Args["room"];
                LastRoomCharge = (double)r.Json["charge"];
            }
            return Ok(new JObject { ["statusCode"] = 200, ["status"] = 200, ["success"] = true });
        }

        /// <summary>
        /// The answer to an invite, under the placeholder keys the program reads it by: the
        /// posted isAccepted, the room's client, balance, currency, charge and free minutes, and
        /// the server's time.
        /// </summary>
        private Reply InviteResponse(Request r)
        {
            JToken room = oData["rooms"][r.Args["room"]];
            if (room == null) return new Reply(404, new JObject { ["$lowername$"] = 404, ["message"] = "No such room" });
            JToken currency = room["userCurrency"];
            return Ok(new JObject
            {
                ["$rawname$"] = 200,
                ["$responsesname$"] = new JObject { ["$isacceptedname$"] = (bool?)r.Json?["isAccepted"] ?? false },
                ["$customer_calldetailsname$"] = new JObject { ["$onload_revenuename$"] = room["chargePerMinute"],
                    ["$freeminutesname$"] = room["freeMinutes"] },
                ["$infoname$"] = new JObject { ["$clientidname$"] = room["userId"] },
                ["$clientdatadetailsname$"] = new JObject { ["$balancename$"] = new JObject { ["$amountname$"] = room["balance"] },
                    ["$nickname$"] = room["firstName"], ["$currencyratename$"] = currency["currencyRate"],
                    ["$currencyid$"] = currency["currencyId"] },
                ["$datadetailsname$"] = new JObject { ["$platformname$"] = room["platform"], ["$currencyid$"] = currency["currencyId"] },
                ["$serverutctimename$"] = Now(),
                ["data"] = new JObject { ["endReason"] = room["endReason"] }
            });
        }

        /// <summary>The missed items whose request date lies between the asked from and to.</summary>
        private Reply Missed(Request r, JToken items)
        {
            long nFrom, nTo;
            long.TryParse(r.Q("from"), out nFrom);
            if (!long.TryParse(r.Q("to"), out nTo)) nTo = long.MaxValue;
            var list = new JArray(items.Where(i => (long)i["reqdate"] >= nFrom && (long)i["reqdate"] <= nTo).Select(i =>
            {
                JToken c = i.DeepClone();
                lock (oLock) c["reachout"] = setReached.Contains((string)i["id"]) || setReached.Contains((string)i["callId"]) ? 1 : 0;
                return c;
            }));
            return Ok(new JObject
            {
                ["code"] = 200, ["statusCode"] = 200, ["success"] = true, ["currentTime"] = Now(),
                ["result"] = new JObject
                {
                    ["callConfig"] = new JObject { ["min"] = 5 },
                    ["data"] = new JObject { ["page"] = 1, ["pageSize"] = 5000, ["totalPages"] = 1, ["items"] = list,
                        ["totalRecords"] = list.Count }
                }
            });
        }

        private Reply CallerDetails(Request r)
        {
            JToken d = oData["callerDetails"][r.Args["prefid"]];
            if (d == null) return Fail(404, "No such preference");
            // The missed-calls view reads code/data, the call popup reads Status/Data.
            return Ok(new JObject { ["code"] = 200, ["status"] = 200, ["Status"] = 200, ["data"] = d.DeepClone(), ["Data"] = d.DeepClone() });
        }

        private Reply CallReachOut(Request r)
        {
            string sId = r.Q("Id");
            if (!oData["missedCalls"].Any(c => (string)c["callId"] == sId)) return Fail(404, "No such missed call");
            lock (oLock) setReached.Add(sId);
            return Ok(new JObject { ["status"] = 200, ["statusCode"] = 200 });
        }

        private Reply PostMessage(Request r)
        {
            string sContent = (string)r.Json?["content"];
            if (string.IsNullOrWhiteSpace(sContent)) return Fail(400, "content is required");
            if (r.Q("operationType") == "1" && r.Q("refrenceId") != null)
                lock (oLock) setReached.Add(r.Q("refrenceId"));
            return Ok(new JObject { ["statusCode"] = 200, ["code"] = 200, ["status"] = 200, ["success"] = true });
        }

        private Reply ReportIssue(Request r)
        {
            string sIssue = (string)r.Json?["Issue"];
            if (string.IsNullOrWhiteSpace(sIssue)) return Fail(400, "Issue is required");
            // 204 goes in the body: an HTTP 204 would carry no body to read.
            return Ok(new JObject { ["status_code"] = 204, ["status"] = 204 });
        }

        private Reply ForceEndCall(Request r)
        {
            long nId;
            lock (oLock)
            {
                if (!long.TryParse(r.Q("Id"), out nId) || !setActiveCalls.Remove(nId))
                    return Fail(409, "The call can't be ended");
            }
            return Ok(new JObject { ["StatusCode"] = 200, ["statusCode"] = 200, ["code"] = 200, ["status"] = 200 });
        }

        #endregion

        #region Plumbing

        private long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        private static Reply Ok(JObject body) => new Reply(200, body);

        private static Reply Fail(int code, string message) => new Reply(code, Codes(code, message));

        /// <summary>An answer carrying the code under every key some caller reads.</summary>
        private static JObject Codes(int code, string message)
        {
            var o = new JObject();
            foreach (string k in new[] { "status", "statusCode", "statuscode", "status_code", "code", "responseCode",
                                         "StatusCode", "Status", "HttpStatus" })
                o[k] = code;
            o["success"] = code < 300;
            o["message"] = message;
            return o;
        }

        private void Handle(HttpListenerContext ctx)
        {
            try
            {
                HttpListenerRequest req = ctx.Request;
                lock (oLock) lstRequests.Add(req.HttpMethod + " " + req.Url.PathAndQuery);
                string[] parts = req.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                                    .Select(Uri.UnescapeDataString).ToArray();
                string sFirst = parts.FirstOrDefault() ?? "";
                bool bGet = req.HttpMethod.Equals("GET", StringComparison.OrdinalIgnoreCase);
                if (sFirst.Equals("api", StringComparison.OrdinalIgnoreCase))
                    ServeApi(ctx, parts.Skip(1).ToArray());
                else if (sFirst.Equals("files", StringComparison.OrdinalIgnoreCase) && bGet)
                    ServeFile(ctx, SafePath(FilesFolder, parts.Skip(1).ToArray()));
                else if (parts.Length >= 2 && req.HttpMethod.Equals("PUT", StringComparison.OrdinalIgnoreCase))
                    PutObject(ctx, parts);
                else if (parts.Length >= 2 && bGet)
                    ServeFile(ctx, SafePath(S3Folder, parts));
                else
                    Send(ctx.Response, 404, "application/json", Encoding.UTF8.GetBytes(Codes(404, "Not found").ToString()));
            }
            catch (Exception ex)
            {
                try { Send(ctx.Response, 500, "application/json", Encoding.UTF8.GetBytes(Codes(500, ex.Message).ToString())); }
                catch { }
            }
        }

        private void ServeApi(HttpListenerContext ctx, string[] parts)
        {
            var r = new Request { Method = ctx.Request.HttpMethod };
            r.Body = Encoding.UTF8.GetString(ReadAll(ctx.Request.InputStream));
            try { r.Json = JObject.Parse(r.Body); } catch { }
            string sAuth = ctx.Request.Headers["Authorization"];
            if (!string.IsNullOrEmpty(sAuth))
                r.Token = sAuth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? sAuth.Substring(7).Trim() : sAuth.Trim();
            foreach (string pair in ctx.Request.Url.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split(new[] { '=' }, 2);
                r.Query[Uri.UnescapeDataString(kv[0].Replace('+', ' '))] =
                    kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
            }

            Reply reply = null;
            foreach (Route route in lstRoutes)
            {
                if (route.Method != "*" && !route.Method.Equals(r.Method, StringComparison.OrdinalIgnoreCase)) continue;
                if (!Match(route.Pattern, parts, r.Args)) continue;
                bool bValid;
                lock (oLock) bValid = r.Token != null && setTokens.Contains(r.Token);
                reply = route.Auth && !bValid ? Fail(401, "Missing or invalid bearer token") : route.Handler(r);
                break;
            }
            reply = reply ?? Fail(404, "No such route");
            Send(ctx.Response, reply.Http, "application/json; charset=utf-8",
                 Encoding.UTF8.GetBytes(reply.Body.ToString(Formatting.None)));
        }

        private static bool Match(string[] pattern, string[] parts, Dictionary<string, string> args)
        {
            if (pattern.Length != parts.Length) return false;
            args.Clear();
            for (int i = 0; i < pattern.Length; i++)
            {
                if (pattern[i].StartsWith("{")) args[pattern[i].Trim('{', '}')] = parts[i];
                else if (!pattern[i].Equals(parts[i], StringComparison.OrdinalIgnoreCase)) return false;
            }
            return true;
        }

        /// <summary>The file under root named by parts, or null when a part would leave root.</summary>
        private static string SafePath(string root, string[] parts)
        {
            if (parts.Length == 0 || parts.Any(p => p == ".." || p == "." || p.IndexOfAny(new[] { '/', '\\', ':' }) >= 0))
                return null;
            return Path.Combine(root, Path.Combine(parts));
        }

        private void ServeFile(HttpListenerContext ctx, string sPath)
        {
            // Objects read back from S3Folder through this method get no ETag or Last-Modified
            // header, while S3 sends both on a GET.
            HttpListenerResponse resp = ctx.Response;
            if (sPath == null || !File.Exists(sPath))
            {
                Send(resp, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
                return;
            }
            string sExt = Path.GetExtension(sPath).ToLowerInvariant();
            byte[] bytes = File.ReadAllBytes(sPath);
            // For an uploaded .json, .html or .xml object read back from S3Folder, "{{BaseUrl}}"
            // is replaced here. S3 returns an object byte for byte.
            if (sExt == ".json" || sExt == ".html" || sExt == ".xml")
                bytes = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(bytes).Replace("{{BaseUrl}}", BaseUrl));
            // The type follows only the file extension, and the Content-Type sent with the upload
            // is never kept. S3 answers a GET with the Content-Type stored at upload.
            string sType = sExt == ".json" ? "application/json" : sExt == ".html" ? "text/html; charset=utf-8" :
                           sExt == ".txt" ? "text/plain; charset=utf-8" : sExt == ".xml" ? "application/xml" :
                           sExt == ".png" ? "image/png" : "application/octet-stream";
            resp.AddHeader("Accept-Ranges", "bytes");

            Match m = Regex.Match(ctx.Request.Headers["Range"] ?? "", @"^bytes=(\d*)-(\d*)$");
            if (!m.Success || (m.Groups[1].Value == "" && m.Groups[2].Value == ""))
            {
                Send(resp, 200, sType, bytes);
                return;
            }
            long nLen = bytes.Length, nStart, nEnd;
            if (m.Groups[1].Value == "")
            {
                nStart = Math.Max(0, nLen - long.Parse(m.Groups[2].Value));
                nEnd = nLen - 1;
            }
            else
            {
                nStart = long.Parse(m.Groups[1].Value);
                nEnd = m.Groups[2].Value == "" ? nLen - 1 : Math.Min(nLen - 1, long.Parse(m.Groups[2].Value));
            }
            if (nStart >= nLen || nEnd < nStart)
            {
                resp.AddHeader("Content-Range", "bytes */" + nLen);
                Send(resp, 416, "text/plain", new byte[0]);
                return;
            }
            resp.AddHeader("Content-Range", string.Format("bytes {0}-{1}/{2}", nStart, nEnd, nLen));
            Send(resp, 206, sType, bytes.Skip((int)nStart).Take((int)(nEnd - nStart + 1)).ToArray());
        }

        /// <summary>
        /// Every PUT is stored here without reading the Authorization header, while S3 checks each
        /// PUT's signature and rejects one that fails. Query parameters such as partNumber or
        /// uploadId are ignored, so a multipart part PUT overwrites the whole object at its key.
        /// </summary>
        private void PutObject(HttpListenerContext ctx, string[] parts)
        {
            HttpListenerRequest req = ctx.Request;
            string sPath = SafePath(S3Folder, parts);
            // A key segment containing ':' gets a 400 with a plain-text body here. S3 accepts
            // colons in keys and sends its errors as XML.
            if (sPath == null)
            {
                Send(ctx.Response, 400, "text/plain", Encoding.UTF8.GetBytes("Bad key"));
                return;
            }
            byte[] data = ReadAll(req.InputStream);
            if ((req.Headers["Content-Encoding"] ?? "").Contains("aws-chunked") ||
                (req.Headers["x-amz-content-sha256"] ?? "").StartsWith("STREAMING-"))
                data = DecodeAwsChunked(data);
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            File.WriteAllBytes(sPath, data);
            using (MD5 md5 = MD5.Create())
                ctx.Response.AddHeader("ETag", "\"" + BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLowerInvariant() + "\"");
            ctx.Response.AddHeader("x-amz-request-id", Guid.NewGuid().ToString("N"));
            Send(ctx.Response, 200, "application/xml", new byte[0]);
        }

        /// <summary>Removes the framing "hex-size;chunk-signature=...\r\n data \r\n" of an aws-chunked body.</summary>
        private static byte[] DecodeAwsChunked(byte[] raw)
        {
            var ms = new MemoryStream();
            int i = 0;
            while (i < raw.Length)
            {
                int eol = i;
                while (eol + 1 < raw.Length && !(raw[eol] == '\r' && raw[eol + 1] == '\n')) eol++;
                if (eol + 1 >= raw.Length) break;
                int size = Convert.ToInt32(Encoding.ASCII.GetString(raw, i, eol - i).Split(';')[0].Trim(), 16);
                i = eol + 2;
                // Chunk signatures are dropped without being checked. A body that ends early keeps
                // its whole chunks and silently loses the rest, where S3 verifies each
                // chunk-signature and refuses an incomplete body.
                if (size == 0 || i + size > raw.Length) break;
                ms.Write(raw, i, size);
                i += size + 2;
            }
            return ms.ToArray();
        }

        private static byte[] ReadAll(Stream s)
        {
            using (var ms = new MemoryStream())
            {
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }

        private static void Send(HttpListenerResponse resp, int status, string type, byte[] body)
        {
            resp.StatusCode = status;
            resp.ContentType = type;
            resp.ContentLength64 = body.Length;
            if (body.Length > 0) resp.OutputStream.Write(body, 0, body.Length);
            resp.OutputStream.Close();
            resp.Close();
        }

        #endregion
    }
}
