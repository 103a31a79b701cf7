// The part of the program's vendored zip library (namespace MeldeRix.Engine.ZipUtils.ZipLib) that
// isn't in src/Engine/ZipUtils/ZipLib: InflateZipFile and FileHeader, with only the members
// cZipUtils calls. The reading and inflating is handed to System.IO.Compression.ZipArchive.

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace MeldeRix.Engine.ZipUtils.ZipLib
{
    /// <summary>One entry of the zip directory.</summary>
    public class FileHeader
    {
        internal FileHeader(ZipArchiveEntry entry)
        {
            Entry = entry;
            FileName = entry.FullName;
        }

        internal ZipArchiveEntry Entry { get; }

        /// <summary>The entry's name as stored in the archive, with its folders.</summary>
        public string FileName { get; }

        internal bool IsDirectory
        {
            get { return FileName.EndsWith("/") || FileName.EndsWith("\\"); }
        }
    }

    /// <summary>Reads a zip file and writes its entries to disk.</summary>
    public class InflateZipFile
    {
        private ZipArchive _archive;
        private List<FileHeader> _zipDir = new List<FileHeader>();

        /// <summary>The entries of the open zip file (empty when none is open).</summary>
        public IReadOnlyList<FileHeader> ZipDir
        {
            get { return _zipDir; }
        }

        /// <summary>Opens the zip file and reads its directory into ZipDir.</summary>
        public void OpenZipFile(string zipFileName)
        {
            if (string.IsNullOrEmpty(zipFileName))
                throw new ArgumentException("A zip file name is needed.", nameof(zipFileName));
            CloseZipFile();
            var stream = new FileStream(zipFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            try
            {
                _archive = new ZipArchive(stream, ZipArchiveMode.Read, false);
            }
            catch
            {
                stream.Dispose();
                throw;
            }
            var headers = new List<FileHeader>();
            foreach (ZipArchiveEntry entry in _archive.Entries)
                headers.Add(new FileHeader(entry));
            _zipDir = headers;
        }

        /// <summary>
        /// Writes one entry to rootPathName\newFileName (the entry's own name when newFileName is
        /// empty). With createPath the missing folders of the target are made; without it they
        /// must exist. An existing file is replaced only with overWrite; otherwise it is left and
        /// false is returned. A folder entry makes its folder. A target outside rootPathName is
        /// refused.
        /// </summary>
        public bool DecompressZipFile(FileHeader fileHeader, string rootPathName, string newFileName, bool createPath, bool overWrite)
        {
            if (fileHeader == null)
                throw new ArgumentNullException(nameof(fileHeader));
            if (_archive == null || !ReferenceEquals(fileHeader.Entry.Archive, _archive))
                throw new InvalidOperationException("The entry does not belong to the open zip file.");
            if (string.IsNullOrEmpty(rootPathName))
                throw new ArgumentException("A destination folder is needed.", nameof(rootPathName));

            string target = TargetPath(rootPathName, string.IsNullOrEmpty(newFileName) ? fileHeader.FileName : newFileName);

            if (fileHeader.IsDirectory)
            {
                Directory.CreateDirectory(target);
                return true;
            }

            string folder = Path.GetDirectoryName(target);
            if (createPath && !string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);

            if (File.Exists(target))
            {
                if (!overWrite)
                    return false;
                File.SetAttributes(target, FileAttributes.Normal);
            }

            using (Stream input = fileHeader.Entry.Open())
            using (var output = new FileStream(target, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                input.CopyTo(output);
            }
            try
            {
                File.SetLastWriteTime(target, fileHeader.Entry.LastWriteTime.DateTime);
            }
            catch (ArgumentOutOfRangeException)
            {
                // A stored time the file system can't hold leaves the file's own time.
            }
            return true;
        }

        /// <summary>Writes every entry of the zip file under rootPathName, making folders as needed.</summary>
        public void ExtractAll(string zipFileName, string rootPathName, bool overWrite)
        {
            OpenZipFile(zipFileName);
            try
            {
                foreach (FileHeader header in _zipDir)
                    DecompressZipFile(header, rootPathName, header.FileName, true, overWrite);
            }
            finally
            {
                CloseZipFile();
            }
        }

        /// <summary>Closes the open zip file, if any, and empties ZipDir.</summary>
        public void CloseZipFile()
        {
            if (_archive != null)
            {
                _archive.Dispose();
                _archive = null;
            }
            _zipDir = new List<FileHeader>();
        }

        private static string TargetPath(string rootPathName, string name)
        {
            string relative = name.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar)
                                  .TrimStart(Path.DirectorySeparatorChar);
            string root = Path.GetFullPath(rootPathName).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string target = Path.GetFullPath(Path.Combine(root, relative));
            if (!(target + Path.DirectorySeparatorChar).StartsWith(root, StringComparison.OrdinalIgnoreCase))
                throw new IOException("The entry " + name + " would be written outside " + rootPathName + ".");
            return target.TrimEnd(Path.DirectorySeparatorChar);
        }
    }
}
