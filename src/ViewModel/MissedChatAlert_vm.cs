/*
 * Defines plain classes for a missed-chat reply: MissedChatRoot carries a status code, a success
 * flag, an optional time and a list of ChatResult entries, each describing one chat invite and the
 * people in it.
 */
using System.Collections.Generic;

namespace MeldeRix.ViewModel
{
    /// <summary>
    /// Members typed object accept a value of any shape, and the nullable numbers stay null when no
    /// value is set.
    /// </summary>
    [Newtonsoft.Json.JsonObject(Title = "Result")]
    public class ChatResult
    {
        public string id { get; set; }
        public string customerName { get; set; }
        public object email { get; set; }
        public string expertName { get; set; }
        public object inviteStatus { get; set; }
        public long? inviteDate { get; set; }
        public string inviteTime { get; set; }
        public object status { get; set; }
        public object endEndReason { get; set; }
        public double? paidMinutes { get; set; }
        public double? chargePerMinute { get; set; }
        public int missedChatReply { get; set; }
        public bool isCustomerNotified { get; set; }
        public bool isExpertNotified { get; set; }
        public int customerId { get; set; }
        public int psychicId { get; set; }
        public int prefId { get; set; }
        public long? invitetimestamp { get; set; }
    }

    public class MissedChatRoot
    {
        public int statusCode { get; set; }
        public bool success { get; set; }
        public List<ChatResult> result { get; set; }
        public long? currentTime { get; set; }
    }



}
