#region Using directives

using System.Security;

#endregion

namespace MeldeRix.Engine.ZipUtils.ZipLib
{
    /// <summary>
    /// Literal is value 0 and is the default of an unset field.
    /// </summary>
    public enum TreeType
    {
        Literal,
        Distance,
        BitLen
    }
}
