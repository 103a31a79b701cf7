using MeldeRix.Engine.Base;
using MeldeRix.Engine.Business;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Runtime.Serialization;
using Xunit;

namespace MeldeRix.Tests
{
    [CollectionDefinition("ChatBridge", DisableParallelization = true)]
    public class ChatBridgeCollection
    {
    }

    /// <summary>
    /// What of the chat window's jobs runs below the windows: the charge update of a running
    /// chat and the files the page's logout removes.
    /// </summary>
    [Collection("ChatBridge")]
    public class ChatBridgeTests
    {
        [Fact]
        public void ChargeUpdateOfAChatReachesTheRoomsChargeRoute()
        {
            var oServer = TestServer.Server;

            string sReply = new roomCheckWeb().UpdateExpertDetailsAPI("room-601", 30.5, 0, false);

            Assert.Equal(200, (int)JObject.Parse(sReply)["statusCode"]);
            Assert.Equal("room-601", oServer.LastChargedRoom);
            Assert.Equal(30.5, oServer.LastRoomCharge);
            Assert.Contains(oServer.Requests, s => s.StartsWith("POST ") && s.Contains("chats/room-601/charge"));
        }

        [Fact]
        public void LogoutFromThePageDeletesTheSavedDetailsAndSettings()
        {
            string sDetails = GlobalObjects.GetUserDetailsFilePath();
            string sSettings = GlobalObjects.GetSettingsFilePath();
            string sDetailsBackup = sDetails + ".bak", sSettingsBackup = sSettings + ".bak";
            if (File.Exists(sDetails)) File.Copy(sDetails, sDetailsBackup, true);
            if (File.Exists(sSettings)) File.Copy(sSettings, sSettingsBackup, true);
            try
            {
                File.WriteAllText(sDetails, "<LoginDetails />");
                File.WriteAllText(sSettings, "<SettingsSave />");

                // The handler of the page's logout runs on the UI thread; its file step is
                // reached without the window the constructor subscribes through.
                Type oType = typeof(GlobalObjects).Assembly.GetType("MeldeRix.Models.FirebaseMethods");
                object oFirebaseMethods = FormatterServices.GetUninitializedObject(oType);
                oType.GetMethod("DeleteFiles").Invoke(oFirebaseMethods, null);

                Assert.False(File.Exists(sDetails));
                Assert.False(File.Exists(sSettings));
            }
            finally
            {
                if (File.Exists(sDetailsBackup)) { File.Copy(sDetailsBackup, sDetails, true); File.Delete(sDetailsBackup); }
                if (File.Exists(sSettingsBackup)) { File.Copy(sSettingsBackup, sSettings, true); File.Delete(sSettingsBackup); }
            }
        }
    }
}
