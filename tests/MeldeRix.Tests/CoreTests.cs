/*
 * Tests the shared helpers under the windows: date conversions, saved login details, text masking,
 * the API caller, the current user's startup entry and the log writer. The API test runs against
 * TestServer.Server. After each call, that server's request log and its recorded status, chat type
 * and version are read back. The login test works in the temp folder, the registry test in the
 * current user's Run key, and the log test in the program's log directory. The login and registry
 * tests delete the file or value they add.
 */
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Network;
using MeldeRix.Engine.Utility;
using MeldeRix.Models;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using Xunit;

namespace MeldeRix.Tests
{
    public class CoreTests
    {
        [Fact]
        public void UnixTimeAndCustomDateRoundTrip()
        {
            DateTime dtNow = new DateTime(2026, 12, 14, 10, 30, 15, DateTimeKind.Local);
            long lUnix = GlobalObjects.ToUnixTime(dtNow);
            Assert.Equal(dtNow, GlobalObjects.UnixTimeToDateTime(lUnix));
            // The epoch given in UTC must convert to 0, so the count starts at the Unix epoch in
            // UTC; the round trip above shows that a local time comes back equal to itself.
            Assert.Equal(0, GlobalObjects.ToUnixTime(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)));

            string sCustom = GlobalObjects.ToCustomDate(dtNow);
            // Convert.ToDateTime reads the custom string with the current culture, and it must get
            // back the same time.
            Assert.Equal(dtNow, Convert.ToDateTime(sCustom));
            // Convert.ToDateTime(null) gives DateTime.MinValue, which ToCustomDate must turn into
            // an empty string.
            Assert.Equal("", GlobalObjects.ToCustomDate(Convert.ToDateTime(null)));
        }

        [Fact]
        public void LoginDetailsWrittenAreReadBackAndAMissingFileIsRefused()
        {
            // A new GUID name in the temp folder keeps this file apart from any other run's file.
            string sPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            LoginDetails oDetails = new LoginDetails { UserId = "expert@example.com", PsychicId = 1001, AccessTokenExpiry = new DateTime(2027, 1, 2), IsTest = true };
            Assert.True(GlobalObjects.WriteTextFile(ref oDetails, sPath));

            LoginDetails oRead = null;
            // The reference starts as null, and ReadTextFile fills it with an object read from the
            // file.
            Assert.True(GlobalObjects.ReadTextFile(ref oRead, sPath));
            Assert.Equal("expert@example.com", oRead.UserId);
            Assert.Equal(1001, oRead.PsychicId);
            Assert.Equal(new DateTime(2027, 1, 2), oRead.AccessTokenExpiry);
            Assert.True(oRead.IsTest);

            LoginDetails oMissing = null;
            // A missing file gives false and leaves the reference null rather than an empty
            // object.
            Assert.False(GlobalObjects.ReadTextFile(ref oMissing, sPath + ".none"));
            Assert.Null(oMissing);
            File.Delete(sPath);
        }

        [Fact]
        public void MaskedContentHidesPhonesMailsAndLinks()
        {
            // A phone number, a mail address and a link sit in one sentence, and only the words
            // around them must be left whole.
            string sMasked = GlobalObjects.GetMaskedContent("Call +91 98765 43210, mail me@site.com or see www.site.com/x today");
            Assert.DoesNotContain("98765", sMasked);
            Assert.DoesNotContain("me@site.com", sMasked);
            Assert.DoesNotContain("www.site.com", sMasked);
            Assert.StartsWith("Call ", sMasked);
            Assert.EndsWith(" today", sMasked);
            // A lone small number is not taken for a phone number, so plain text comes back
            // unchanged.
            Assert.Equal("Read your chart for 2 days", GlobalObjects.GetMaskedContent("Read your chart for 2 days"));
        }

        [Fact]
        public void CallApiSendsTokenMethodAndQueryAndReturnsErrorBodies()
        {
            // The shared test server logs each request as its method, path and query. It also
            // keeps the last status, chat type and version sent to it.
            var oServer = TestServer.Server;
            // The user's token opens the protected route; without it the 401 body comes back.
            string sReply = GlobalObjects.oCallApi.PostRequest("", string.Format(cEnumHelper.TitleOf(cAppEnums.ApiChatFunc.EntertainCustomersAPI), 2), cAppEnums.RequestType.PUT, true);
            Assert.Equal(200, (int)JObject.Parse(sReply)["status"]);
            // The server saw chat type 2, the value formatted into the route.
            Assert.Equal(2, oServer.CurrentChatType);
            Assert.Contains("PUT /api/psychic/me/chatStatus?entertainCustomers=2", oServer.Requests);

            // This is the same call with the token flag left at its default, so no token is sent.
            sReply = GlobalObjects.oCallApi.PostRequest("", string.Format(cEnumHelper.TitleOf(cAppEnums.ApiChatFunc.EntertainCustomersAPI), 1), cAppEnums.RequestType.PUT);
            Assert.Equal(401, (int)JObject.Parse(sReply)["status"]);

            // Data that starts with ? is sent as the query string of a GET.
            sReply = GlobalObjects.oCallApi.GetRequest(cEnumHelper.TitleOf(cAppEnums.ApiAccountsFunc.GetFireBaseToken), oServer.ExpertAccessToken);
            Assert.Equal(200, (int)JObject.Parse(sReply)["status_code"]);
            // The reply is not read; only the request log is checked for the query built from the
            // data.
            GlobalObjects.oCallApi.PostRequest("?Id=9001", "Call/forceend", cAppEnums.RequestType.GET, true);
            Assert.Contains("GET /api/Call/forceend?Id=9001", oServer.Requests);

            // The status route carries the status and the program's version.
            JObject oStatus = JObject.Parse(GlobalObjects.oCallApi.SetExpertStatusIn_DB(cAppEnums.OnlineStatus.Busy));
            Assert.Equal(200, (int)oStatus["status"]);
            Assert.Equal((int)cAppEnums.OnlineStatus.Busy, oServer.CurrentStatus);
            // The status call must send the version that GetApplicationVersion reports.
            Assert.Equal(GlobalObjects.GetApplicationVersion(), oServer.LastAppVersion);
            Assert.NotNull(GlobalObjects.GetServerCurrentDate());

            // With no server to answer, the caller gets an empty reply.
            Assert.Equal("", GlobalObjects.oCallApi.GetRequest("http://127.0.0.1:" + ApiServer.StubApiServer.GetFreePort() + "/api/accounts/me/tokens/firebase"));
        }

        [Fact]
        public void StartupEntryOfTheCurrentUserIsFoundWithoutAMachineRunKey()
        {
            // The machine Run key is absent here, so the current user's key is the one to find.
            string sName = "MeldeRix-" + Guid.NewGuid().ToString("N");
            // Registry.SetValue creates the Run key if it is missing. The value has a GUID name,
            // so no existing entry is touched.
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run", sName, "MeldeRix.exe");
            try
            {
                Assert.True(new MeldeRix.TaskScheduler().IsStartupEntryOnXP(sName));
            }
            finally
            {
                // The value is removed in finally, so even a failed assertion leaves no startup
                // entry behind.
                Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true).DeleteValue(sName);
            }
        }

        [Fact]
        public void LoggerWritesFormattedAndBracedLines()
        {
            // The arguments fill the placeholders, so the log must hold the formatted text.
            GlobalObjects.oLogWriterNew.WriteLogVerbose("Formatted {0} and {1}", "first", 2);
            // A message with braces and no arguments must be written as it stands, not read as
            // placeholders.
            GlobalObjects.oLogWriterNew.WriteLogVerbose("Braced {json: true} kept");
            GlobalObjects.oLogWriterNew.LogException("Failed here", new InvalidOperationException("boom"));
            string sLog;
            // FileShare.ReadWrite lets this read open the log while another handle may hold it
            // open for writing.
            using (var oStream = new FileStream(Path.Combine(GlobalObjects.GetLogDirPath(), "MeldeRix.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                sLog = new StreamReader(oStream).ReadToEnd();
            Assert.Contains("Formatted first and 2", sLog);
            Assert.Contains("Braced {json: true} kept", sLog);
            Assert.Contains("boom", sLog);
        }
    }
}
