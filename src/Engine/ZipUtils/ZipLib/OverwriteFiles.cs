#region Using directives

using System.Security;

#endregion

namespace MeldeRix.Engine.ZipUtils.ZipLib
{
    /// <summary>
    /// Whether or not to overwrite existing files, or ask the user.
    /// </summary>
    public enum OverwriteFiles
    {
        /// <summary>
        /// Yes is value 0, so it is the default of an unset OverwriteFiles field.
        /// </summary>
        Yes,
        No,
        Ask
    }
}
