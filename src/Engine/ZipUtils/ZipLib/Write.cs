#region Using directives

using System;
using System.Security;

#endregion

namespace MeldeRix.Engine.ZipUtils.ZipLib
{
    /// <summary>
    /// Count is a number of bits, not bytes.
    /// </summary>
    public delegate void WriteBits(Int32 Bits, Int32 Count);
}
