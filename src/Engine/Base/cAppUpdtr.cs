using System;

namespace MeldeRix.Engine.Base
{
    /// <summary>
    /// The update descriptor the server publishes (read and written as XML by
    /// GlobalObjects.ReadTextFile/WriteTextFile) and the state of its installer's download.
    /// </summary>
    [Serializable]
    public class cAppUpdtr
    {
        public string UpdateVersion { get; set; }
        public string UpgradeUrl { get; set; }
        public int UpdateType { get; set; }
        public bool IsMandtory { get; set; }
        public string Md5Hash { get; set; }
        public string ExeParams { get; set; }
        public long FileLength { get; set; }
        public string LocalSavePath { get; set; }
        public cAppEnums.eDownloadStatus Status { get; set; }
    }
}
