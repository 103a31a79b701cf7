using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using MeldeRix.Engine.Base;

namespace MeldeRix.Engine
{
    /// <summary>
    /// Turns a font held as bytes into a FontFamily that can be used for drawing.
    /// </summary>
    public class cFontFile
    {
        /// <summary>
        /// The collections the returned families belong to; they are kept for the life of the
        /// program, since a family can't be used once its collection is disposed.
        /// </summary>
        private static readonly List<PrivateFontCollection> lstFontCollections = new List<PrivateFontCollection>();

        /// <summary>
        /// Returns null instead of throwing when the bytes cannot be loaded or hold no family.
        /// Callers must check for null.
        /// </summary>
        public FontFamily LoadFontFile(byte[] arrFontBuffer)
        {
            return LoadFontFamily(arrFontBuffer);
        }

        private FontFamily LoadFontFamily(byte[] arrFontBuffer)
        {
            FontFamily oFontFamily = null;
            GCHandle handle = new GCHandle();
            try
            {
                // The array is pinned so that the garbage collector cannot move it while GDI+
                // reads from its address. GDI+ reads a memory font there whenever it draws, so a
                // loaded font's array stays pinned, like its collection, for the life of the
                // program.
                handle = GCHandle.Alloc(arrFontBuffer, GCHandleType.Pinned);
                IntPtr pointer  = Marshal.UnsafeAddrOfPinnedArrayElement(arrFontBuffer, 0);

                PrivateFontCollection collection = new PrivateFontCollection();
                lstFontCollections.Add(collection);
                // The length is taken from the whole array, so the buffer must contain exactly
                // one font file and nothing else.
                collection.AddMemoryFont(pointer, arrFontBuffer.Length);
                // Only the first family is used. An empty collection throws here, and the
                // catch below turns that into a null result.
                oFontFamily = collection.Families[0];

                return oFontFamily;
            }
            catch (Exception ex)
            {
                // A buffer that gave no family is not used again, so it is unpinned here.
                if (handle.IsAllocated)
                    handle.Free();
                // Logs the exception and returns oFontFamily, which is still null unless the
                // failure happened after it was assigned.
                GlobalObjects.oLogWriterNew.LogException(SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(714331844 ^ -120288763 ^ -767124613), ex); return oFontFamily;
            }
        }
    }
}
