using MeldeRix.Engine.Base;
using MeldeRix.Engine.Business;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MeldeRix.Tests
{
    [CollectionDefinition("ChatBridge", DisableParallelization = true)]
    public class ChatBridgeCollection
    {
    }

    /// <summary>
    /// What of the chat window's work runs below the windows: the charge update of a running
    /// chat.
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
    }
}
