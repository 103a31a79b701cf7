/*
 * Builds regular expressions from the platform's invalid path and file-name characters to test or
 * strip names, and wraps file, directory and process operations so that failures are logged
 * through GlobalObjects.oLogWriterNew instead of thrown. The constructor must run before any
 * validate or clean call, because it alone fills the regexes. The file-name validator is static,
 * so every new instance rebuilds the one that all instances share. DeleteDirectoryRecursive builds
 * on DeleteFile and DeleteDirectory. DeleteFileWithReboot repeats DeleteFile's retry, but when
 * that retry fails it hands the path to cNativeWin32Calls.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MeldeRix.Engine.Base;

namespace MeldeRix.Engine.Utility
{
    /// <summary>
    ///     This helper class helps create new directories to access resources in local computer
    /// </summary>
    public class cFileSystemHelper
    {
        /// <summary>
        /// These are character-class patterns. The path pattern and the path-cleaner pattern come
        /// from the same character set, and so do the two file-name patterns.
        /// </summary>
        private String sPathValidatorExpression = "";
        private String sPathCleanerExpression = "";
        private String sFileNameCleanerExpression = "";

        /// <summary>
        /// These are compiled once per instance. Each one stays null if the constructor's try block
        /// fails before reaching it, so a later call through that field throws
        /// NullReferenceException.
        /// </summary>
        private Regex sPathValidator;
        private Regex sPathCleaner;
        private Regex sFileNameCleaner;

        /// <summary>
        /// This is static and shared by all instances, yet it is only assigned inside the instance
        /// constructor, so ValidateFileName needs at least one cFileSystemHelper to have been
        /// constructed.
        /// </summary>
        private static string sFileNameValidatorExpression = "";
        private static Regex sFileNameValidator = null;

        //Default constructor
        public cFileSystemHelper()
        {
            // Each pattern escapes every invalid character and wraps the result in square
            // brackets, so a single match means one bad character anywhere in the input.
            try
            {
                //Building the validator
                this.sPathValidatorExpression = "[" + string.Join("", Array.ConvertAll(Path.GetInvalidPathChars(), x => Regex.Escape(x.ToString()))) + "]";
                this.sPathValidator = new Regex(this.sPathValidatorExpression, RegexOptions.Compiled);
                //Building the FileNameValidator
                cFileSystemHelper.sFileNameValidatorExpression = "[" + string.Join("", Array.ConvertAll(Path.GetInvalidFileNameChars(), x => Regex.Escape(x.ToString()))) + "]";
                cFileSystemHelper.sFileNameValidator = new Regex(cFileSystemHelper.sFileNameValidatorExpression, RegexOptions.Compiled);
                //Building the cleaner
                this.sPathCleanerExpression = "[" + string.Join("", Array.ConvertAll(Path.GetInvalidPathChars(), x => Regex.Escape(x.ToString()))) + "]";
                this.sPathCleaner = new Regex(this.sPathCleanerExpression, RegexOptions.Compiled);
                //Building the Filename cleaner
                this.sFileNameCleanerExpression = "[" + string.Join("", Array.ConvertAll(Path.GetInvalidFileNameChars(), x => Regex.Escape(x.ToString()))) + "]";
                this.sFileNameCleaner = new Regex(this.sFileNameCleanerExpression, RegexOptions.Compiled);
            }
            catch (Exception ex)
            {
                // A failure here is logged and swallowed. The object still exists, holding only
                // the regexes built before the exception.
                GlobalObjects.oLogWriterNew.LogException("cFileSystemHelper.Ctor", ex);
            }
        }//End Default Constructor

        #region Helper Functions
        //----HelperFunctions
        /// <summary>
        /// Checks for invalid characters
        /// </summary>
        /// <param name="sPath"></param>
        /// <returns></returns>
        internal bool ValidatePath(String sPath)
        {
            // True means the path contains at least one invalid character, so true is the bad
            // case.
            return sPathValidator.IsMatch(sPath);
        }

        /// <summary>
        /// This follows the same convention as ValidatePath: it returns true when the name contains
        /// a character from Path.GetInvalidFileNameChars and false when it contains none.
        /// </summary>
        internal bool ValidateFileName(String sFileName)
        {
            return sFileNameValidator.IsMatch(sFileName);
        }

        /// <summary>
        /// Cleans path of any invalid characters
        /// </summary>
        /// <param name="sPath"></param>
        /// <returns></returns>
        internal string CleanPath(String sPath)
        {
            // Every match is removed rather than replaced, so the result can be shorter than the
            // input. An input made only of invalid characters comes back as an empty string.
            return sPathCleaner.Replace(sPath, String.Empty);
        }

        /// <summary>
        /// The file-name set is wider than the path set and on Windows includes the directory
        /// separators and ':', so CleanFileName("a:b.txt") gives "ab.txt".
        /// </summary>
        internal string CleanFileName(String sFileName)
        {
            return sFileNameCleaner.Replace(sFileName, String.Empty);
        }
        //------------------------------------End HelperFunctions-----------------//
        #endregion

        #region FileDirectoryOperations

        /// <summary>
        ///  public function to check if the file exists
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <returns></returns>
        public bool FileExistsManaged(string sFilePath)
        {
            return File.Exists(sFilePath);
        }

        /// <summary>
        ///  function to check if the Directory Exists
        /// </summary>
        /// <param name="sDirectoryPath"></param>
        /// <returns></returns>
        public bool DirectoryExistsManaged(string sDirectoryPath)
        {
            return Directory.Exists(sDirectoryPath);
        }

        /// <summary>
        /// GetProcessesByName matches on the process name without the .exe extension, and the
        /// lookup here uses the lower-cased form of sProcessName.
        /// </summary>
        public void KillProcess(string sProcessName)
        {
            try
            {
                // All stops at the first false, so the delegate always returns true in order to
                // visit every matching process. A failed Kill is ignored, and the process object
                // is disposed either way.
                Process.GetProcessesByName(sProcessName.ToLower()).All(delegate (Process oProcess)
                {
                    try
                    {
                        oProcess.Kill();
                    }
                    catch (Exception)
                    {
                    }

                    oProcess.Dispose();
                    return true;
                });
            }
            catch (Exception ex)
            {
                // This is reached when the lookup itself throws, for example when a null
                // sProcessName fails at ToLower.
                GlobalObjects.oLogWriterNew.LogException("KillTheProcess", ex);
            }
        }

        /// <summary>
        /// Return true if the Os is xp
        /// </summary>
        /// <returns></returns>
        public bool IsWindowsXp()
        {
            // Only the major version is checked, so any version 5 or lower counts here. Version 5
            // also counts in IsWindowsXpOrAbove.
            OperatingSystem os = Environment.OSVersion;
            Version version = os.Version;
            return version.Major <= 5;
        }

        /// <summary>
        /// Return true if the Os is xp or above
        /// </summary>
        /// <returns></returns>
        public bool IsWindowsXpOrAbove()
        {
            OperatingSystem os = Environment.OSVersion;
            Version version = os.Version;
            return version.Major >= 5;
        }

        public bool IsWindows8Above()
        {
            OperatingSystem os = Environment.OSVersion;
            Version winVersion = os.Version;
            // Windows 8 is NT 6.2, so 6.2 or later, or any major version above 6, passes. For
            // example, 6.1 gives false and 10.0 gives true. Non-NT platforms always give false.
            return os.Platform == PlatformID.Win32NT && (winVersion.Major > 6 || (winVersion.Major == 6 && winVersion.Minor >= 2));
        }

        public void DeleteFile(string sFilePath)
        {
            try
            {
                // A missing file is a no-op. On any delete failure the attributes are reset to
                // Normal, which clears read-only, and the delete is retried once. A second failure
                // is logged and never thrown.
                if (FileExistsManaged(sFilePath))
                {
                    try
                    {
                        File.Delete(sFilePath);

                    }
                    catch (Exception) //  If we get Unauthorized Access exception then the file is read only. We need to reset the file attributes to normal and try again
                    {
                        File.SetAttributes(sFilePath, FileAttributes.Normal);
                        File.Delete(sFilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("DeleteFile", ex);
            }
        }

        public void DeleteDirectory(string sDirectoryPath)
        {
            try
            {
                if (DirectoryExistsManaged(sDirectoryPath))
                {
                    try
                    {
                        // The first attempt is non-recursive, so it succeeds only on an empty
                        // directory. On failure the attributes are reset and the directory is
                        // deleted with recursive set to true, which removes any contents.
                        Directory.Delete(sDirectoryPath);
                    }
                    catch (Exception) //  If we get Unauthorized Access exception then the file is read only. We need to reset the file attributes to normal and try again
                    {
                        // An error here or in the recursive delete falls through to the outer
                        // catch and is only logged.
                        File.SetAttributes(sDirectoryPath, FileAttributes.Normal);
                        Directory.Delete(sDirectoryPath, true);
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("DeleteDirectory", ex);
            }
        }

        /// <summary>
        /// Empties sDirectoryPath: it deletes the top-level files first, then empties each
        /// subfolder by recursion and removes it with DeleteDirectory. sDirectoryPath itself is
        /// left in place. For root\a\x.txt, x.txt is deleted inside the recursive call for a, then
        /// a is removed, leaving an empty root.
        /// </summary>
        public void DeleteDirectoryRecursive(string sDirectoryPath)
        {
            try
            {
                if (DirectoryExistsManaged(sDirectoryPath))
                {
                    var files = Directory.GetFiles(sDirectoryPath, "*",
                                                                              SearchOption.TopDirectoryOnly);
                    foreach (var file in files)
                    {
                        // Failures are caught per item, so one bad file or folder does not stop
                        // the loop over the rest.
                        try
                        {
                            DeleteFile(file);
                        }
                        catch (Exception ex1)
                        {
                            GlobalObjects.oLogWriterNew.LogException("Could not delete file: " + file, ex1);
                        }
                    }

                    // Then, delete all folders in the current folder
                    var folders = Directory.GetDirectories(sDirectoryPath, "*", SearchOption.TopDirectoryOnly);
                    foreach (var oFolder in folders)
                    {
                        try
                        {
                            // Recursing first empties the folder, so that DeleteDirectory's
                            // non-recursive first attempt can succeed.
                            DeleteDirectoryRecursive(oFolder);
                            DeleteDirectory(oFolder);
                        }
                        catch (Exception ex1)
                        {
                            GlobalObjects.oLogWriterNew.LogException("Could not delete folder: " + oFolder, ex1);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("DeleteDirectoryRecursive", ex);
            }
        }
        /// <summary>
        /// This uses the same existence check and attribute-reset retry as DeleteFile.
        /// </summary>
        public void DeleteFileWithReboot(string sFilePath)
        {
            try
            {
                if (FileExistsManaged(sFilePath))
                {
                    try
                    {
                        File.Delete(sFilePath);

                    }
                    catch (Exception)
                    {
                        File.SetAttributes(sFilePath, FileAttributes.Normal);
                        File.Delete(sFilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only a failure of the retry (or of the existence check) reaches here. The path
                // is handed to cNativeWin32Calls.MoveFileExForRebootClean, and then the exception
                // is logged.
                cNativeWin32Calls.MoveFileExForRebootClean(sFilePath);
                GlobalObjects.oLogWriterNew.LogException("DeleteFileWithReboot", ex);
            }
        }

        #endregion
    }
}
