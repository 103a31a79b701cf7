/*
 * Builds, at construction, a lowercased list of operating-system folders a scan should skip, and
 * offers checks that flag hidden or reparse-point directories and a filter that drops hidden files
 * from a list. Callers compare their paths against lstExclusion and call the checks per directory
 * or file. Nearly every step logs exceptions through the global log writer and returns a default
 * result instead of throwing, so a failure reads as "not excluded".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MeldeRix.Engine.Utility
{
    public class cScanExclusion
    {
        /// <summary>
        /// Stays null if the constructor's lookup throws, so readers should expect a null list and
        /// not just an empty one.
        /// </summary>
        public List<string> lstExclusion;

        public cScanExclusion()
        {
            try
            {
                // Wraps the returned list in a new List, so lstExclusion does not alias the
                // method's local list.
                lstExclusion = new List<string>(GetOSDirectoryExclusion());                
            }
            catch (Exception ex)
            {
                Base.GlobalObjects.oLogWriterNew.LogException("cScanExclusion - cScanExclusion-001 - ", ex);
            }
        }

        /// <summary>
        /// Returns every entry lowercased with duplicates dropped; a lookup that finds nothing adds
        /// none. If a step throws, the entries added before it are returned after logging.
        /// </summary>
        internal List<string> GetOSDirectoryExclusion()
        {
            List<string> oRet = null;

            try
            {
                oRet = new List<string>();

                // A few of these may be redundant, but let's focus first on making sure we're not missing any potential scanning areas
                // that might be problematic.                
                oRet.Add(Path.GetDirectoryName(Base.GlobalObjects.oAppSettings.UserAppDataPath));
                // A missing environment variable yields null here; nulls are removed by the final
                // filter rather than rejected as they are added.
                oRet.Add(Environment.GetEnvironmentVariable("homepath"));
                oRet.Add(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));
                oRet.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Windows\INetCache\Content.IE5"));
                oRet.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Microsoft\Windows\Cookies"));
                oRet.Add(Path.Combine(@Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Windows", @"Cookies\low\"));
                oRet.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Microsoft\Windows\History"));
                // specific windows OS’s exclusion will be managed here
                oRet.Add(cNativeWin32Calls.GetLongPathName(Environment.GetEnvironmentVariable("temp")));
                oRet.Add(cNativeWin32Calls.GetShFolderPath(cNativeWin32Calls.CSIDL.CSIDL_INTERNET_CACHE));
                oRet.Add(cNativeWin32Calls.GetShFolderPath(cNativeWin32Calls.CSIDL.CSIDL_HISTORY));
                oRet.Add(cNativeWin32Calls.GetShFolderPath(cNativeWin32Calls.CSIDL.CSIDL_COOKIES));
                // The system drive is added only on the NT platform type and is lowercased
                // immediately, e.g. "C:" becomes "c:".
                if (cNativeWin32Calls.GetPlatform() == cNativeWin32Calls.OsType.Win32NT)
                {
                    oRet.Add(Environment.GetEnvironmentVariable("SystemDrive").ToLower());
                }
                // Each drive has its own try, so a failure on one drive is logged and the loop
                // goes on to the next drive.
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    try
                    {
                        // drive.Name ends in a separator, so "C:\" gives "c:\$recycle.bin" and
                        // "c:\system volume information".
                        oRet.Add((drive.Name + @"$Recycle.Bin").ToLower());
                        oRet.Add((drive.Name + "System Volume Information").ToLower());
                    }
                    catch (Exception exDrive)
                    {
                        Base.GlobalObjects.oLogWriterNew.LogException("cScanExclusion - GetOSDirectoryExclusion-002 - ", exDrive);
                    }
                }
                // Nulls are filtered before ToLower so a failed lookup cannot throw here; Distinct
                // then merges paths that differ only in case, but "x\" and "x" stay separate
                // entries.
                oRet = oRet.Where(x => x != null).Select(x => x.ToLower()).Distinct().ToList();
                return oRet;
            }
            catch (Exception ex)
            {
                Base.GlobalObjects.oLogWriterNew.LogException("cScanExclusion - GetOSDirectoryExclusion-001 - ", ex);
                return oRet;
            }
            finally
            {
                // Clearing the local in finally does not affect the caller, because the return
                // value was already taken.
                oRet = null;
            }
        }

        internal bool IsDirectoryHidden(string sDir)
        {
            // Built before the try, so a path DirectoryInfo rejects throws to the caller instead
            // of being logged.
            DirectoryInfo oDirectory = new DirectoryInfo(sDir);
            bool oRet = false;
            try
            {
                bool boolDriveExclude = false;
                // A root such as "C:\" has no parent and is never reported hidden, even if its
                // Hidden attribute is set.
                if (oDirectory.Parent == null)
                {
                    boolDriveExclude = true;
                }
                if (!boolDriveExclude)
                {
                    if ((oDirectory.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden) //If the attribute for this directory is hidden
                    {
                        oRet = true;
                    }
                }
                return oRet;
            }
            catch (Exception ex)
            {
                Base.GlobalObjects.oLogWriterNew.LogException("cScanExclusion - IsDirectoryHidden-001 - ", ex);
                // Unreadable attributes, such as a missing directory, are logged and treated as
                // not hidden.
                return false;
            }
            finally
            {
                if (oDirectory != null)
                {
                    oDirectory = null;
                }
            }
            
        }

        internal bool IsJunctionDirectory(string sDir)
        {
            bool oRet = false;
            DirectoryInfo oDirectory = new DirectoryInfo(sDir);
            try
            {
                // The ReparsePoint flag is set for junctions and also for symbolic links and other
                // reparse points, so all of them return true.
                if ((oDirectory.Attributes & System.IO.FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint) //If this directory is a reparse point
                {
                    oRet = true;
                }
                return oRet;
            }
            catch (Exception ex)
            {
                Base.GlobalObjects.oLogWriterNew.LogException("cScanExclusion - IsJunctionDirectory-001 - ", ex);
                // On failure oRet is still false, so an unreadable directory is treated as not a
                // junction.
                return oRet;
            }
            finally
            {
                oDirectory = null;
            }
        }

        /// <summary>
        /// When IsScanHiddenFile is false, hidden files are removed from lstFiles in place. A file
        /// whose attributes can't be read is logged and kept.
        /// </summary>
        internal void ExludeAllHiddenFile(bool IsScanHiddenFile, List<string> lstFiles)
        {
            try
            {
                if (!IsScanHiddenFile)
                {
                    // RemoveAll changes the caller's list in place; a null list throws inside the
                    // try and is only logged.
                    lstFiles.RemoveAll(sFile =>
                    {
                        try
                        {
                            return (File.GetAttributes(sFile) & FileAttributes.Hidden) == FileAttributes.Hidden;
                        }
                        catch (Exception exFile)
                        {
                            Base.GlobalObjects.oLogWriterNew.LogException("cScanExclusion - ExludeAllHiddenFile-002 - ", exFile);
                            return false;
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Base.GlobalObjects.oLogWriterNew.LogException("cScanExclusion - ExludeAllHiddenFile-001 - ", ex);
            }
        }
    }
}
