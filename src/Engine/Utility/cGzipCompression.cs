/*
 * Packs and unpacks files in two ways: as a custom record stream inside a single GZip stream, and
 * as password-protected zip archives through SharpZipLib. In the GZip format each file becomes one
 * record: an int32 character count, the relative path as 2-byte chars, an int32 content length and
 * the raw content. CompressFile writes one record, and DecompressFile reads one back.
 * DecompressToDirectory keeps looping until a read comes up short. Both extraction paths check
 * each target with IsPathInsideDirectory and skip entries that would land outside the destination.
 * The zip helpers log failures and report them as false instead of throwing.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;
using MeldeRix.Engine.Base;
using ICSharpCode.SharpZipLib.Zip;
using ZipFile = ICSharpCode.SharpZipLib.Zip.ZipFile;

namespace MeldeRix.Engine.Utility
{
    public class cGzipCompression
    {
        /// <summary>
        /// Receives each file's relative path or name, just before its record is written or right
        /// after its name is read.
        /// </summary>
        public delegate void ProgressDelegate(String sMessage);

        /// <summary>
        /// Creates or truncates sDir/sSourceFile and writes one record for sDir/sRelativePath into
        /// it. The nested usings dispose the GZipStream before the FileStream, so the GZip trailer
        /// is flushed into the file.
        /// </summary>
        public static void CompressSingleFile(string sDir, String sRelativePath, String sSourceFile)
        {
            using (FileStream fileStream = new FileStream(Path.Combine(sDir, sSourceFile), FileMode.Create, FileAccess.Write, FileShare.None))
            {
                using (GZipStream zipStream = new GZipStream(fileStream, CompressionMode.Compress))
                {
                    CompressFile(sDir, sRelativePath, zipStream);
                }
            }
        }

        /// <summary>
        /// Integers and chars go through BitConverter, so they are written in the machine's byte
        /// order, and DecompressFile reads them the same way. For example, "a\b.txt" (7 chars) with
        /// 10 bytes of content gives 4 + 14 + 4 + 10 = 32 uncompressed bytes. The whole file is
        /// read into memory first.
        /// </summary>
        private static void CompressFile(String sDir, string sRelativePath, GZipStream zipStream)
        {
            //Compress file name
            char[] chars = sRelativePath.ToCharArray();
            zipStream.Write(BitConverter.GetBytes(chars.Length), 0, sizeof(int));


            foreach (char c in chars)
            {
                zipStream.Write(BitConverter.GetBytes(c), 0, sizeof(char));
            }

            //Compress File content
            byte[] bytes = GlobalObjects.FileReadAllByte(Path.Combine(sDir, sRelativePath));
            zipStream.Write(BitConverter.GetBytes(bytes.Length), 0, sizeof(int));
            zipStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Returns false when the stream ends or a record is cut short, which stops the caller's
        /// loop. Returns true after a record is written or deliberately skipped.
        /// </summary>
        private static bool DecompressFile(string sDir, GZipStream zipStream, ProgressDelegate progress)
        {
            //Decompress file name
            byte[] bytes = new byte[sizeof(int)];

            // An archive that ends before a whole value is read ends the extraction; this is how
            // DecompressToDirectory's loop stops.
            if (!ReadFully(zipStream, bytes))
                return false;/*enf of file*/

            // nameLength is used as read. A zero value yields an empty name, which combines to
            // sDir itself; that target is then skipped by the inside-directory check because it
            // lacks the trailing separator.
            int nameLength = BitConverter.ToInt32(bytes, 0);

            bytes = new byte[sizeof(char)];
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < nameLength; i++)
            {
                if (!ReadFully(zipStream, bytes))
                    return false;
                char c = BitConverter.ToChar(bytes, 0);
                sb.Append(c);
            }
            string sFileName = sb.ToString();
            // The name is reported before the content is read, so it is reported even when the
            // record then proves truncated or lies outside sDir.
            if (progress != null)
            {
                progress(sFileName);
            }
            //Decompress file content
            bytes = new byte[sizeof(int)];
            if (!ReadFully(zipStream, bytes))
                return false;
            int contentLength = BitConverter.ToInt32(bytes, 0);
            bytes = new byte[contentLength];
            int totalRead = 0;
            // GZipStream.Read can return fewer bytes than requested, so the loop keeps reading
            // until the buffer is full or the stream ends.
            while (totalRead < bytes.Length)
            {
                int read = zipStream.Read(bytes, totalRead, bytes.Length - totalRead);
                if (read <= 0)
                    break;
                totalRead += read;
            }
            // Content cut short is not written out.
            if (totalRead < contentLength)
                return false;

            string sFileToWrite = Path.Combine(sDir, sFileName);

            // A record whose path escapes sDir, such as ..\x.txt, is skipped but returns true, so
            // extraction carries on with the next record.
            if (!IsPathInsideDirectory(sDir, sFileToWrite))
                return true;

            String sDirectory = Path.GetDirectoryName(sFileToWrite);
            // This creates any intermediate folders named in the relative path. An existing file
            // at the target is overwritten because of FileMode.Create.
            if (!Directory.Exists(sDirectory))
                Directory.CreateDirectory(sDirectory);

            using (FileStream fileStream = new FileStream(sFileToWrite, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                fileStream.Write(bytes, 0, contentLength);
            }
            return true;
        }

        /// <summary>
        /// Fills bytes from the stream, which may hand back fewer bytes than asked; false when the
        /// stream ends first.
        /// </summary>
        private static bool ReadFully(GZipStream zipStream, byte[] bytes)
        {
            int totalRead = 0;
            while (totalRead < bytes.Length)
            {
                int read = zipStream.Read(bytes, totalRead, bytes.Length - totalRead);
                if (read <= 0)
                    return false;
                totalRead += read;
            }
            return true;
        }

        private static bool IsPathInsideDirectory(string sBaseDir, string sPath)
        {
            // Both paths are resolved with GetFullPath so that ".." segments collapse before
            // comparing. The appended separator stops a sibling such as C:\out2\x from matching
            // the base C:\out. An empty base means the current directory, and the comparison
            // ignores case.
            string sBase = Path.GetFullPath(string.IsNullOrEmpty(sBaseDir) ? "." : sBaseDir);
            if (!sBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
                sBase += Path.DirectorySeparatorChar;
            return Path.GetFullPath(sPath).StartsWith(sBase, StringComparison.OrdinalIgnoreCase);
        }

        public static void CompressDirectory(String sInDir, String sOutFile, ProgressDelegate progress)
        {
            // Files in every subfolder are included. Empty folders produce no record, so they are
            // not recreated on extraction.
            String[] files = Directory.GetFiles(sInDir, "*.*", SearchOption.AllDirectories);
            // This is the length of the prefix to strip, including one separator. Both "C:\in" (5)
            // and "C:\in\" (6) give 6, so "C:\in\x\y.txt" becomes "x\y.txt". An empty sInDir
            // throws IndexOutOfRangeException here.
            int dirLen = sInDir[sInDir.Length - 1] == Path.DirectorySeparatorChar ? sInDir.Length : sInDir.Length + 1;
            using (FileStream fileStream = new FileStream(sOutFile, FileMode.Create, FileAccess.Write, FileShare.None))
            using (GZipStream writer = new GZipStream(fileStream, CompressionMode.Compress))
                foreach (String file in files)
                {
                    String sRelativeFile = file.Substring(dirLen);
                    if (progress != null)
                    {
                        progress(sRelativeFile);
                    }
                    CompressFile(sInDir, sRelativeFile, writer);

                }
        }

        public static void DecompressToDirectory(String sCompressedFile, String sDir, ProgressDelegate progress)
        {
            // Because leaveOpen is true, sourceFile is closed by its own using. The empty-bodied
            // while reads records until DecompressFile returns false.
            using (FileStream sourceFile = new FileStream(sCompressedFile, FileMode.Open, FileAccess.Read, FileShare.None))
            using (GZipStream inStream = new GZipStream(sourceFile, CompressionMode.Decompress, true))
                while (DecompressFile(sDir, inStream, progress)) ;
        }

        /// <summary>
        /// Zips only the top-level files of sSecureDirPath, not its subfolders, at level 9 with the
        /// given password. The archive goes to sSecureDirPath + ".zip" unless another path is
        /// given. Entries are stored by bare file name and stamped with the current time. Any
        /// failure is logged and returns false.
        /// </summary>
        internal static bool CompressDiWithPw(string sSecureDirPath, string sPassword, string sZipFilePath = "")
        {
            bool bReturn = true;
            try
            {
                string[] filenames = Directory.GetFiles(sSecureDirPath);
                if (string.IsNullOrEmpty(sZipFilePath))
                    sZipFilePath = sSecureDirPath + ".zip";

                using (ZipOutputStream s = new ZipOutputStream(File.Create(sZipFilePath)))
                {
                    // The password is set before any entry is added, so it applies to every entry
                    // written afterwards.
                    s.Password = sPassword;
                    s.SetLevel(9);

                    // 0-9, 9 being the highest compression

                    byte[] buffer = new byte[4096];

                    foreach (string file in filenames)
                    {
                        // Using GetFileName makes the result compatible with XP
                        // as the resulting path is not absolute.
                        ZipEntry entry = new ZipEntry(Path.GetFileName(file));

                        // Setup the entry data as required.

                        // Crc and size are handled by the library for seakable streams
                        // so no need to do them here.

                        // Could also use the last write time or similar for the file.
                        entry.DateTime = DateTime.Now;
                        s.PutNextEntry(entry);

                        // Each file is read fully into memory before it is written, so memory use
                        // grows with the largest file.
                        var fileByte = GlobalObjects.FileReadAllByte(file);
                        s.Write(fileByte, 0, fileByte.Length);

                    }

                    // Finish/Close arent needed strictly as the using statement does this automatically

                    // Finish is important to ensure trailing information for a Zip file is appended.  Without this
                    // the created file would be invalid.
                    s.Finish();

                    // Close is important to wrap things up and unlock the file.
                    s.Close();
                }
            }
            catch (Exception ex)
            {
                bReturn = false;
                GlobalObjects.oLogWriterNew.LogException("CompressDiWithPw", ex);
            }
            return bReturn;

        }

        /// <summary>
        /// Creates or overwrites sDestinationPath as a level-9, password-protected zip holding one
        /// entry named by the source's file name. Any failure is logged and returns false.
        /// </summary>
        internal static bool CompressFileWithPassword(string sSourceFile, string sDestinationPath, string sPassword)
        {

            bool bReturn = true;
            try
            {

                using (ZipOutputStream s = new ZipOutputStream(File.Create(sDestinationPath)))
                {
                    s.Password = sPassword;
                    s.SetLevel(9);

                    byte[] buffer = new byte[4096];


                    ZipEntry entry = new ZipEntry(Path.GetFileName(sSourceFile));

                    // Setup the entry data as required.
                    entry.DateTime = DateTime.Now;
                    s.PutNextEntry(entry);

                    using (FileStream fs = File.OpenRead(sSourceFile))
                    {
                        int sourceBytes;
                        // Copies the file in 4096-byte chunks. The last pass writes zero bytes
                        // when Read returns 0, and then the loop ends.
                        do
                        {
                            sourceBytes = fs.Read(buffer, 0, buffer.Length);
                            s.Write(buffer, 0, sourceBytes);
                        } while (sourceBytes > 0);
                    }


                    // Finish/Close arent needed strictly as the using statement does this automatically

                    // Finish is important to ensure trailing information for a Zip file is appended.  Without this
                    // the created file would be invalid.
                    s.Finish();

                    // Close is important to wrap things up and unlock the file.
                    s.Close();
                }
            }
            catch (Exception ex)
            {
                bReturn = false;
                GlobalObjects.oLogWriterNew.LogException("CompressFileWithPassword", ex);
            }
            return bReturn;
        }

        /// <summary>
        /// Extracts every file entry of sArchiveFileName under sDestination, creating folders as
        /// needed and overwriting existing files. It returns false if anything throws, and any
        /// entries written before the failure stay on disk.
        /// </summary>
        internal static bool ExtractZipFile(string sArchiveFileName, string sDestination)
        {
            ZipFile zf = null;
            try
            {
                using (FileStream fs = File.OpenRead(sArchiveFileName))
                {
                    zf = new ZipFile(fs);
                    foreach (ZipEntry zipEntry in zf)
                    {
                        // Directory entries are skipped. Their folders appear only when a file
                        // inside them is extracted.
                        if (!zipEntry.IsFile)
                        {
                            continue;
                            // Ignore directories
                        }

                        String entryFileName = zipEntry.Name;

                        String fullZipToPath = Path.Combine(sDestination, entryFileName);
                        // Entries whose names resolve outside sDestination are skipped without
                        // logging.
                        if (!IsPathInsideDirectory(sDestination, fullZipToPath))
                            continue;

                        byte[] oDat = new byte[4096];
                        Stream zipStream = zf.GetInputStream(zipEntry);
                        string directoryName = Path.GetDirectoryName(fullZipToPath);

                        if (directoryName.Length > 0)
                            Directory.CreateDirectory(directoryName);

                        using (zipStream)
                        using (FileStream streamWriter = File.Create(fullZipToPath))
                            ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(zipStream, streamWriter, oDat);

                    }

                }

                return true;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ExtractZipFile", ex);
                return false;
            }
            finally
            {

                // This runs on both success and failure, so the ZipFile is closed even when an
                // entry fails partway.
                if (zf != null)
                {
                    zf.IsStreamOwner = true; // Makes close also shut the underlying stream

                    // Ensure we release resources

                    zf.Close();
                }
            }
        }

        /// <summary>
        /// Adds sSourceFile to data.zip, joined to sZipFolderPath with a backslash, passing
        /// sSourceFile as both the source and the entry name. Nothing is applied until
        /// CommitUpdate. If an exception occurs, the archive is closed, the error is logged and
        /// false is returned.
        /// </summary>
        public static Boolean AddFileToZip(String sSourceFile, String sZipFolderPath, String sPassword)
        {
            Boolean returnValue = true;
            ZipFile m_zFile = null;

            try
            {
                m_zFile = new ZipFile(sZipFolderPath + "\\" + "data.zip") { Password = sPassword };
                m_zFile.BeginUpdate();
                // Zip64 lets the archive go past the classic 4 GB size and 65535-entry limits.
                m_zFile.UseZip64 = UseZip64.On;
                m_zFile.Add(sSourceFile, sSourceFile);
                m_zFile.CommitUpdate();

                m_zFile.IsStreamOwner = true; // Makes close also shut the underlying stream

                // Ensure we release resources

                m_zFile.Close();

                return returnValue;
            }
            catch (Exception ex)
            {
                returnValue = false;
                GlobalObjects.oLogWriterNew.LogException("AddFileToZip", ex);
                if (m_zFile != null)
                    m_zFile.Close();
                return returnValue;
            }


        }
    }
}
