using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MeldeRix.Engine.Utility;

namespace MeldeRix.Engine.ZipUtils
{
    internal class cFileExtractor
    {
        private string _source;
        private string _temp;
        private string _infFileName;
        private List<string> _files;
        private List<string> _errors;
        private List<string> _extractedFilePathParts;

        public static string[] ArchiveFileExtentions = new string[] {
                                                                        ".rar",
                                                                        ".cab",
                                                                        ".tar",
                                                                        ".z",
                                                                        ".7z",
                                                                        ".zipx",
                                                                        ".wim",
                                                                        ".xz",
                                                                        ".zipsfx",
                                                                        ".case",
                                                                        ".caseencrypted",
                                                                        ".car"
        };

        public cFileExtractor()
        {
            _files = new List<string>();
            _errors = new List<string>();
        }
        /// <summary>
        /// Creates an extractor for the given archive and destination folder.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        public cFileExtractor(string infFile, string source, string destination)
        {
            // infFile is not checked here. If it is null, no file name matches in ExtractAllfiles.
            if (string.IsNullOrEmpty(source)
                || string.IsNullOrEmpty(destination) || !File.Exists(source))
                throw new ArgumentException();

            FileInfo fileInfo = new FileInfo(source);
            // The extension is compared in lower case against ArchiveFileExtentions. Any other
            // type is rejected before fields are set.
            if (!ArchiveFileExtentions.Contains(fileInfo.Extension.ToLowerInvariant()))
                throw new ArgumentException("Source is of invalid file type.");

            _source = source;
            _temp = destination;
            _files = new List<string>();
            _errors = new List<string>();
            _infFileName = infFile;
        }

        /// <summary>
        /// Get Path within temperory folder
        /// </summary>
        /// <param name="path">If not specified then return root temperory folder</param>
        /// <returns></returns>
        public string TempPath(string path = null)
        {
            if (!string.IsNullOrEmpty(path))
            {
                // This combines with the system temp folder, not with the destination passed to
                // the constructor.
                return System.IO.Path.Combine(System.IO.Path.GetTempPath(), path);
            }

            return System.IO.Path.GetTempPath();
        }
        /// <summary>
        /// Extracts all files.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        /// <returns></returns>
        public static bool ExtractFile(string source, string destination)
        {
            bool result = false;

            try
            {
                // The result is true only for the value 8, which ExecuteCommand returns when the
                // archiver reports "everything is ok". -y answers every prompt, since the archiver
                // runs hidden with no input. Any exception yields false.
                result = ExecuteCommand(string.Format("x \"{0}\" -o\"{1}\" -r -y", EscapeArgument(source), EscapeArgument(destination))) == 8;
            }
            catch (Exception) { }

            return result;
        }

        public static bool ExtractFileWithPassword(string source, string destination, string sPassword)
        {
            bool result = false;

            try
            {
                result = (ExecuteCommand(String.Format("x \"{0}\" -o\"{1}\" -p\"{2}\" -r -y", EscapeArgument(source), EscapeArgument(destination), EscapeArgument(sPassword)))==8);
            }
            catch (Exception)
            { }

            return result;
        }

        private static string EscapeArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            // A run of backslashes before a quote is doubled and the quote is escaped, so the
            // quote survives as a literal character in the archiver's argument.
            string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled so they don't escape the closing quote added by the
            // format string, e.g. C:\out\ becomes C:\out\\ and is read back as C:\out\.
            return Regex.Replace(escaped, @"(\\+)$", @"$1$1");
        }

        private static int ExecuteCommand(string command)
        {
            // An empty command starts no process and returns 0, which callers treat as failure.
            int exitCode = 0;
            if (!string.IsNullOrEmpty(command))
            {
                // 7-Zip's console archiver: the options and the "Everything is Ok" line are its own.
                var startInfo = new ProcessStartInfo()
                {
                    FileName = "7z.exe",
                    Arguments = command,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };


                using (var process = Process.Start(startInfo))
                {
                    // The error output is read alongside, so a full error pipe can't stall the archiver.
                    var oErrorOutput = process.StandardError.ReadToEndAsync();
                    string output = process.StandardOutput.ReadToEnd();
                    output += oErrorOutput.Result;


                    // WaitForExit runs only after both streams have been read to the end.
                    process.WaitForExit();
                    // A case-insensitive match on this text overrides the process exit code.
                    // Without it, the real exit code is returned.
                    if (output.ToLower().Contains("everything is ok"))
                    {
                        exitCode = 8;
                    }
                    else
                        exitCode = process.ExitCode;
                }
            }
            return exitCode;
        }

        public static void ClearDirectoryAttributes(string currentDirectory)
        {
            if (string.IsNullOrEmpty(currentDirectory))
                throw new ArgumentException();

            if (!Directory.Exists(currentDirectory))
                return;

            DirectoryInfo currentDirInfo = new DirectoryInfo(currentDirectory);
            currentDirInfo.Attributes = FileAttributes.Normal;

            // recursive call
            foreach (string currentSourceSubDirectory in Directory.GetDirectories(currentDirectory))
                ClearDirectoryAttributes(currentSourceSubDirectory);

            // clear attributes of files in the directory
            foreach (string currentSourceFile in Directory.GetFiles(currentDirectory))
                File.SetAttributes(currentSourceFile, FileAttributes.Normal);
        }

        public bool Extract(string relativePathToExtract = null)
        {
            try
            {
                Directory.CreateDirectory(_temp);
                // The top-level result is ignored. Extract succeeds only if the later scan adds
                // something to Files.
                ExtractFile(_source, _temp);

                // When no relative file path specified then extract all to new temperory folder
                if (string.IsNullOrEmpty(relativePathToExtract))
                    ExtractAllfiles(_temp);
                else
                {
                    // The path is split on backslashes only. ExtractSpecificFiles consumes this
                    // list from the front.
                    _extractedFilePathParts =
                        relativePathToExtract.Split(@"\".ToCharArray()).ToList();
                    ExtractSpecificFiles(_temp);
                }
            }
            catch (Exception ex)
            {
                _errors.Add(ex.Message);
            }

            return Files.Count > 0;
        }

        /// <summary>
        /// Extracts only specific folder on file.
        /// Actually this method works in recursion manner.
        /// At every step check whether file is archive file, if yes the first extract it
        /// and repeat again in new extracted folder.
        /// 
        /// Suppose new_packs.rar -> packs.rar -> pack/android.7z -> pack/files/x86/libthumbnail.so -> pack/libthumbnail.so
        /// </summary>
        /// <param name="strSourceDir"></param>
        private void ExtractSpecificFiles(string currentSourcePath)
        {
            // When there is no additional relative path, then no need to write any additional code
            // because the extraction is already done before this method invokes.
            if (_extractedFilePathParts.Count == 0)
            {
                // Once all parts are consumed, whatever path was reached is recorded, whether it
                // is a file, a folder or an extracted archive folder.
                Files.Add(currentSourcePath);
                return;
            }

            // new_assets.rar -> assets.rar -> assets/android.7z -> assets/files/core -> assets/service.apk

            // Suppose new_packs.rar -> packs.rar -> pack
            currentSourcePath = Path.Combine(currentSourcePath, _extractedFilePathParts[0]);

            // [pack, android.7z, files, x86, libthumbnail.so]
            // -> [android.7z, files, x86, libthumbnail.so]
            _extractedFilePathParts.RemoveAt(0);

            // When the currentSourcePath points to a directory, simply recall the current function
            if ((File.GetAttributes(currentSourcePath) & FileAttributes.Directory) == FileAttributes.Directory)
            {
                ExtractSpecificFiles(currentSourcePath);
                return;
            }

            string sourceFileExtension = Path.GetExtension(currentSourcePath).ToLowerInvariant();

            // Check whether the current source file is archive file
            if (ArchiveFileExtentions.Contains(sourceFileExtension))
            {
                // Extract in new folder without archive extension
                string newSourceDirectory = currentSourcePath.Substring(0, currentSourcePath.LastIndexOf('.'));

                // assets/android.7z -> assets/android
                if (!Directory.Exists(newSourceDirectory))
                {
                    ExtractFile(currentSourcePath, newSourceDirectory);
                }
                currentSourcePath = newSourceDirectory;
            }

            // pack/android -> 7z file -> pack/android/files/x86/libthumbnail.so (file) -> pack/libthumbnail.so
            ExtractSpecificFiles(currentSourcePath);
        }

        /// <summary>
        /// This method does the raw work, as in first it extract archive files and then
        /// recursively calls itself to extract more if any.
        /// </summary>
        /// <param name="strSourceDir"></param>
        private void ExtractAllfiles(string strSourceDir)
        {
            // The file list is taken once before any nested extraction. Archives unpacked into new
            // folders are reached through the recursive call, not this loop.
            foreach (FileInfo file in
                new DirectoryInfo(strSourceDir).GetFiles("*", SearchOption.AllDirectories).ToList())
            {
                if (ArchiveFileExtentions.Contains(file.Extension.ToLowerInvariant()))
                {
                    // Extract the archive file.
                    try
                    {
                        string strUnrarto = file.FullName.Substring(0, file.FullName.LastIndexOf('.'));
                        // An existing folder with the archive's name is treated as already
                        // extracted. This also keeps an archive from being unpacked twice.
                        if (!Directory.Exists(strUnrarto))
                        {
                            Directory.CreateDirectory(strUnrarto);

                            StringBuilder shortPath = new StringBuilder(strUnrarto);
                            // A nonzero return from GetShortPathName is taken as success, and the
                            // short form replaces the target path. The buffer holds as many
                            // characters as the long path plus one.
                            if (cNativeWin32Calls.GetShortPathName(strUnrarto, shortPath, strUnrarto.Length + 1) != 0)
                                strUnrarto = shortPath.ToString();

                            ExtractFile(file.FullName, strUnrarto);
                            ExtractAllfiles(strUnrarto);
                        }
                    }
                    catch (Exception ex)
                    {
                        _errors.Add(ex.Message);
                    }
                }

                // The name is compared case-insensitively against _infFileName, and each full path
                // is added only once.
                if (string.Compare(file.Name, _infFileName, true) == 0)
                {
                    if (!_files.Contains(file.FullName))
                        _files.Add(file.FullName);
                }

                // Every scanned file, archives included, ends up with only the Normal attribute,
                // which clears read-only.
                File.SetAttributes(file.FullName, FileAttributes.Normal);
            }
        }

        public string Source
        {
            get { return _source; }
        }
        public List<string> Files
        {
            get { return _files; }
        }
        public List<string> Errors
        {
            get { return _errors; }
        }
    }
}
