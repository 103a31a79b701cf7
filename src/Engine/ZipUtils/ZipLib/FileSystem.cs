#region Using directives

using System.Security;

#endregion

namespace MeldeRix.Engine.ZipUtils.ZipLib
{
    /// <summary>
    /// Values are implicit, so each member's number is its position from DOS = 0. Inserting or
    /// reordering members shifts every later value.
    /// </summary>
    public enum FileSystem
    {
        /// <summary>
        /// The DOS filesystem; this is the most common on Windows.
        /// </summary>
        DOS,

        Amiga,

        /// <summary>
        /// This value indicates that the host is VAX/VMS, and is not clearly documented.
        /// </summary>
        OpenVMS,

        /// <summary>
        /// The filesystem where '/' has special meaning.
        /// </summary>
        Unix,

        VMCMS,
        Atari,
        OS2,
        Mac,
        ZSys,
        CPM,
        NTFS,
        MVS,
        VSE,
        Acorn,
        VFAT,
        ALTMVS,
        BeOS,
        Tandem,
        OS400,
        OSX,
        Unused
    }
}
