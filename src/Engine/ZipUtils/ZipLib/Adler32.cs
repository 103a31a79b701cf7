/*
 * Computes an Adler-32 checksum over Len bytes of Buffer from Pos, continuing from an earlier
 * checksum so data can be summed in pieces.
 */
using System;

namespace MeldeRix.Engine.ZipUtils.ZipLib
{
    /// <summary>
    /// This class Implements Adler32 checksum.
    /// </summary>

    public static class Adler32
    {
        public static uint Checksum(uint AdlerValue, byte[] Buffer, int Pos, int Len)
        {
            uint s1 = AdlerValue & 0xffff;
            uint s2 = AdlerValue >> 16;

            while (Len > 0)
            {
                // 5552 bytes is the longest run whose sums cannot overflow 32 bits before the
                // modulo.
                int n = (Len < 5552) ? Len : 5552;
                Len -= n;
                while (--n >= 0)
                {
                    s1 = s1 + (uint)(Buffer[Pos++] & 0xff);
                    s2 = s2 + s1;
                }
                s1 %= 65521;
                s2 %= 65521;
            }
            return (s2 << 16) | s1;
        }
    }
}
