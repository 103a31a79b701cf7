// A stand-in for the TAFactory.IconPack library, which can't be had here, with only the member the
// program calls: IconHelper.ExtractAllIcons(string), which reads the images of an .ico file.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace TAFactory.IconPack
{
    public static class IconHelper
    {
        private const int DirSize = 6;
        private const int EntrySize = 16;

        /// <summary>
        /// One Icon per image of the .ico file, in the file's order. Each image is copied into a
        /// one-image .ico in memory, from which the Icon is made. A file that is not an .ico (or
        /// whose directory points outside the file) throws InvalidDataException.
        /// </summary>
        public static List<Icon> ExtractAllIcons(string fileName)
        {
            byte[] data = File.ReadAllBytes(fileName);
            if (data.Length < DirSize || ReadUInt16(data, 0) != 0 || ReadUInt16(data, 2) != 1)
                throw new InvalidDataException(fileName + " is not an icon file.");
            int count = ReadUInt16(data, 4);
            if (data.Length < DirSize + count * EntrySize)
                throw new InvalidDataException(fileName + " has a cut icon directory.");

            var icons = new List<Icon>(count);
            for (int i = 0; i < count; i++)
            {
                int entry = DirSize + i * EntrySize;
                long size = ReadUInt32(data, entry + 8);
                long offset = ReadUInt32(data, entry + 12);
                if (size == 0 || offset + size > data.Length)
                    throw new InvalidDataException(fileName + ": image " + i + " lies outside the file.");

                var single = new byte[DirSize + EntrySize + size];
                single[2] = 1;                                              // type: icon
                single[4] = 1;                                              // one image
                Buffer.BlockCopy(data, entry, single, DirSize, 12);         // width … bytes in resource
                WriteUInt32(single, DirSize + 12, DirSize + EntrySize);     // the image follows the entry
                Buffer.BlockCopy(data, (int)offset, single, DirSize + EntrySize, (int)size);

                using (var stream = new MemoryStream(single))
                    icons.Add(new Icon(stream));
            }
            return icons;
        }

        private static int ReadUInt16(byte[] b, int at)
        {
            return b[at] | (b[at + 1] << 8);
        }

        private static long ReadUInt32(byte[] b, int at)
        {
            return (uint)(b[at] | (b[at + 1] << 8) | (b[at + 2] << 16) | (b[at + 3] << 24));
        }

        private static void WriteUInt32(byte[] b, int at, int value)
        {
            b[at] = (byte)value;
            b[at + 1] = (byte)(value >> 8);
            b[at + 2] = (byte)(value >> 16);
            b[at + 3] = (byte)(value >> 24);
        }
    }
}
