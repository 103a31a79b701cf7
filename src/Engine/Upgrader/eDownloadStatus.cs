namespace MeldeRix.Engine.Upgrader
{
    /// <summary>
    /// NotStarted is value 0, so a status that was never set reads as not started.
    /// </summary>
    public enum eDownloadStatus
    {
        NotStarted,
        Success,
        Failed,
        PartialDownload,
        DownloadAborted
    }
}
