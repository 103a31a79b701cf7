namespace MeldeRix.Engine.Upgrader
{
    /// <summary>
    /// An update offered to the expert: what the update window downloads and runs.
    /// </summary>
    public class cUpgrade
    {
        public string UpgradeUrl { get; set; }
        public eUpgradeType UpdateType { get; set; }
        public string LocalSavePath { get; set; }
        public bool IsMandtory { get; set; }
        public string UpdateVersion { get; set; }
        public string ExeParams { get; set; }
        public long FileLength { get; set; }
        public string Md5Hash { get; set; }
    }
}
