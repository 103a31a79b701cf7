using MeldeRix.Engine.Base;

namespace MeldeRix.Engine
{
    /// <summary>
    /// The body of a chat's summary request: how and when the chat ended.
    /// </summary>
    public class ChatEndReason
    {
        public string firstMessageTimeStamp { get; set; }
        public string LastMessageTimeStamp { get; set; }
        public int reason { get; set; }
        public cAppEnums.Platform ChatEndedFrom { get; set; }
        public int pausedSeconds { get; set; }
    }
}
