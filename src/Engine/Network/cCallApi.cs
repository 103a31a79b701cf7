/*
 * Sends HTTP requests to the service and returns each reply's body as text. GetRequest,
 * PostRequest and SetExpertStatusIn_DB all go through SendRequest. SendRequest joins a relative
 * route to GlobalObjects.GetApiBaseUrl(), adds a bearer token and writes a JSON body when the
 * method needs one. ReadResponse reads both normal and error replies, and each time it reads one
 * it also updates GlobalObjects.tsServerTimeOffset, a clock gap other code can read.
 */
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace MeldeRix.Engine.Network
{
    /// <summary>
    /// Codes the service puts in the status fields of its replies.
    /// </summary>
    public enum ResponseCode
    {
        /// <summary>
        /// 200 is the HTTP OK status number.
        /// </summary>
        Success = 200
    }

    /// <summary>
    /// Calls the service's API: the relative routes of cAppEnums are joined to the configured base
    /// URL and sent with the expert's bearer token. The reply's body is returned, also when the
    /// server answers with an error; "" when the server can't be reached.
    /// </summary>
    public class cCallApi
    {
        /// <summary>
        /// Copied into HttpWebRequest.Timeout on every request; 30000 ms is 30 seconds. The field
        /// is public, so a change to it applies to later requests.
        /// </summary>
        public int nTimeOutMilliSeconds = 30000;

        private string GetFullUrl(string sUrl)
        {
            // Absolute URLs of either scheme, in any letter case, are used as they are; anything
            // else is treated as a route.
            if (sUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || sUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return sUrl;
            }
            // Trimming on both sides leaves exactly one slash at the join: a base ending "/api/"
            // and the route "/chat/5" give ".../api/chat/5".
            return GlobalObjects.GetApiBaseUrl().TrimEnd('/') + "/" + sUrl.TrimStart('/');
        }

        public string GetRequest(string sUrl, string sToken = "", bool bUseUserToken = false)
        {
            // Empty data means GET never carries a body, and the method check in SendRequest skips
            // the request stream.
            return SendRequest("", sUrl, "GET", sToken, bUseUserToken);
        }

        public string PostRequest(string sData, string sUrl, cAppEnums.RequestType oRequestType, bool bUseUserToken = false)
        {
            // The enum's Title, upper-cased, becomes the HTTP method. No explicit token can be
            // passed here, so the user's token is the only one that can be attached.
            return SendRequest(sData, sUrl, cEnumHelper.TitleOf(oRequestType).ToUpperInvariant(), "", bUseUserToken);
        }

        /// <summary>
        /// Tells the service the expert's status, with the program's version.
        /// </summary>
        public string SetExpertStatusIn_DB(cAppEnums.OnlineStatus oOnlineStatus)
        {
            string sUrl = string.Format(cEnumHelper.TitleOf(cAppEnums.ApiAccountsFunc.UploadExpertStatusWithVersion), (int)oOnlineStatus, GlobalObjects.GetApplicationVersion());
            GlobalObjects.oLogWriterNew.WriteLogVerbose("SetExpertStatusIn_DB: " + oOnlineStatus);
            // POST with empty data still gets a zero-length JSON body from SendRequest.
            return SendRequest("", sUrl, "POST", "", true);
        }

        private string SendRequest(string sData, string sUrl, string sMethod, string sToken, bool bUseUserToken)
        {
            string sResult = "";
            try
            {
                string sFullUrl = GetFullUrl(sUrl);
                bool bHasBody = !string.IsNullOrEmpty(sData);
                // Data that starts with "?" is a query string, not a body: it is appended to the
                // URL and the request goes out with no body. If the URL already has a query, "&"
                // replaces the "?", so ".../rooms?a=1" plus "?b=2" gives ".../rooms?a=1&b=2".
                if (bHasBody && sData.StartsWith("?"))
                {
                    sFullUrl += sFullUrl.Contains("?") ? "&" + sData.Substring(1) : sData;
                    bHasBody = false;
                }

                HttpWebRequest oRequest = (HttpWebRequest)WebRequest.Create(sFullUrl);
                oRequest.Method = sMethod;
                oRequest.Timeout = nTimeOutMilliSeconds;
                oRequest.Accept = "application/json";
                // An explicit token wins. The user's access token is used only when no token was
                // passed and bUseUserToken is set; with neither, no Authorization header is sent.
                if (string.IsNullOrEmpty(sToken) && bUseUserToken)
                {
                    sToken = GlobalObjects.usr.AccessToken;
                }
                if (!string.IsNullOrEmpty(sToken))
                {
                    oRequest.Headers[HttpRequestHeader.Authorization] = "Bearer " + sToken;
                }

                // POST and PUT always get a body, empty if need be, so a Content-Length is sent.
                // Other non-GET methods get a body only when they carry data.
                if (sMethod != "GET" && (bHasBody || sMethod == "POST" || sMethod == "PUT"))
                {
                    // The null guard covers POST or PUT with null data. The length comes from the
                    // UTF-8 bytes, so multibyte characters are counted correctly.
                    byte[] bytes = Encoding.UTF8.GetBytes(sData ?? "");
                    oRequest.ContentType = "application/json";
                    oRequest.ContentLength = bytes.Length;
                    using (Stream oStream = oRequest.GetRequestStream())
                    {
                        oStream.Write(bytes, 0, bytes.Length);
                    }
                }

                // GetResponse throws a WebException for 4xx and 5xx statuses; the filtered catch
                // below reads the body of those replies.
                using (HttpWebResponse oResponse = (HttpWebResponse)oRequest.GetResponse())
                {
                    sResult = ReadResponse(oResponse);
                }
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse oErrorResponse)
            {
                // The error response is disposed after its body is read, as the success path does.
                using (oErrorResponse)
                {
                    sResult = ReadResponse(oErrorResponse);
                }
                // The log shows the route as passed, not the full URL.
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Api {0} {1} answered {2}", sMethod, sUrl, (int)oErrorResponse.StatusCode);
            }
            catch (Exception ex)
            {
                // Timeouts, name-resolution failures and other errors that come without an HTTP
                // response end here.
                sResult = "";
                GlobalObjects.oLogWriterNew.LogException("cCallApi " + sMethod + " " + sUrl, ex);
            }
            return sResult;
        }

        private static string ReadResponse(HttpWebResponse oResponse)
        {
            DateTime dtServer;
            // The Date header is parsed as UTC. The offset is server time minus local UTC, so a
            // server 3 seconds ahead gives +00:00:03. A missing or unparsable header leaves the
            // previous offset in place.
            if (DateTime.TryParse(oResponse.Headers[HttpResponseHeader.Date], System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out dtServer))
            {
                GlobalObjects.tsServerTimeOffset = dtServer - DateTime.UtcNow;
            }
            // The body is decoded as UTF-8 whatever charset the reply declares.
            using (StreamReader oReader = new StreamReader(oResponse.GetResponseStream(), Encoding.UTF8))
            {
                return oReader.ReadToEnd();
            }
        }
    }
}
