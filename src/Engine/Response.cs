namespace MeldeRix.Engine
{
    /// <summary>
    /// The body of the expert's answer to a chat invite.
    /// </summary>
    public class Response
    {
        public bool isAccepted { get; set; }
        public int platform { get; set; }
        public bool showDetails { get; set; }
    }
}
