/*
 * Tests the logic behind the chat-history and missed-call windows. The first two tests read
 * TestServer.Server so that GlobalObjects.oCallApi and the expert's details are set before any
 * request is made. They then check what cChatHistoryUtils makes of the transcripts and history
 * rows the server serves. The last test counts the handlers on the private static reach-out event
 * through reflection.
 */
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;
using MeldeRix.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

namespace MeldeRix.Tests
{
    /// <summary>
    /// The logic below the history and missed-call windows. The send-message and
    /// technical-issue view models call cDialogNotifier, whose fields hold windows, so they
    /// can't run here.
    /// </summary>
    public class WindowsLogicTests
    {
        [Fact]
        public void FullChatHistoryReadsTheTranscriptAndMarksTheExpertsMessages()
        {
            var oServer = TestServer.Server;
            var oUtils = new cChatHistoryUtils();

            // The request checked below shows how the transcript path is built from the first
            // three arguments, joined with underscores: 1001_2001_chat-501.json. The last argument
            // supplies the name on rows that aren't the expert's.
            List<cFullChatHistory> lstMessages = oUtils.GetChatHistory(1001, 2001, "chat-501", "Ravi Kumar");

            Assert.Equal(new[] { "m1", "m2", "m3", "m4" }, lstMessages.Select(m => m.id));
            Assert.Equal(new[] { false, true, false, true }, lstMessages.Select(m => m.IsExpert));
            Assert.Equal("Ravi Kumar", lstMessages[2].name);
            Assert.Equal("Asha Verma", lstMessages[1].name);
            Assert.Equal("birth-chart.txt", lstMessages[2].fileName);
            Assert.Equal("m3", lstMessages[3].rtid);
            Assert.Contains(oServer.Requests, r => r.StartsWith("GET /files/transcripts/1001_2001_chat-501.json"));

            // A chat without a transcript on the server gives an empty list rather than an error.
            Assert.Empty(oUtils.GetChatHistory(1001, 2001, "chat-503", "Ravi Kumar"));
        }

        [Fact]
        public void ChatHistoryRowsTellRefundsFromCompletedChats()
        {
            _ = TestServer.Server;
            // The endpoint's URL template comes from the enum's title, filled with "0" and
            // "&istest=0".
            string sUrl = string.Format(cEnumHelper.TitleOf(cAppEnums.ApiPsychidDetails.GetChatHistory), "0", "&istest=0");
            ChatHistoryRoot oRoot = JsonConvert.DeserializeObject<ChatHistoryRoot>(
                GlobalObjects.oCallApi.PostRequest("", sUrl, cAppEnums.RequestType.GET, true));
            var oUtils = new cChatHistoryUtils();

            ChatHistoryItem oCompleted = oRoot.result.items.Single(i => i.chatid == "chat-501");
            // An end reason maps to both a status and whether details can be viewed: a completed
            // chat can open its details, and a refunded one can't.
            Assert.Equal("Completed", oUtils.GetChatStatus(oCompleted.endrsn));
            Assert.True(oUtils.IsEnableViewDetails(oCompleted.endrsn));
            Assert.Equal("Superb", oUtils.GetChatRating(oCompleted.rate));

            ChatHistoryItem oNotAnswered = oRoot.result.items.Single(i => i.chatid == "chat-503");
            Assert.Equal("Refund", oUtils.GetChatStatus(oNotAnswered.endrsn));
            Assert.False(oUtils.IsEnableViewDetails(oNotAnswered.endrsn));
            Assert.Equal("NotRated", oUtils.GetChatRating(oNotAnswered.rate));
        }

        [Fact]
        public void MissedCallChatWindowsStopListeningToReachOutsWhenClosed()
        {
            FieldInfo fiEvent = typeof(GlobalObjects).GetField("eMissedCallChatReachout", BindingFlags.Static | BindingFlags.NonPublic);
            // Reads the event's backing delegate; with no handlers it is null, which counts as 0.
            Func<int> fnHandlers = () => ((Delegate)fiEvent.GetValue(null))?.GetInvocationList().Length ?? 0;
            // Counts are taken relative to this baseline, so handlers added elsewhere in the run
            // don't affect the check.
            int nBefore = fnHandlers();

            var oFirst = new MissedCallChatViewModel();
            var oSecond = new MissedCallChatViewModel();
            // Each view model's constructor subscribes one handler.
            Assert.Equal(nBefore + 2, fnHandlers());

            oFirst.RemoveReachoutHandler();
            oSecond.RemoveReachoutHandler();
            Assert.Equal(nBefore, fnHandlers());
        }
    }
}
