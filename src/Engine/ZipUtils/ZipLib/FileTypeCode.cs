#region Using directives


#endregion

namespace MeldeRix.Engine.ZipUtils.ZipLib
{
    public enum FileTypeCode
    {
        /// <summary>
        /// NoHeader = 0 is also the default, so an unset code means no header.
        /// </summary>
        NoHeader = 0,
        ZLib = 1,
        Zip = 2
    }
}
