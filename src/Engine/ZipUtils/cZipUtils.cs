/*
 * Extracts zip archives into a destination folder through InflateZipFile: either all entries, all
 * entries under one given name, or only entries whose names contain some text. Every method
 * returns false when the archive path does not exist or when an exception reaches its outer catch,
 * which logs it. Its finally block calls MemoryManagement.FlushMemory on each exit. The two
 * per-entry methods open the archive, copy its entry headers and decompress them one at a time,
 * stopping once an entry has failed, then close the archive.
 */
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;
using MeldeRix.Engine.ZipUtils.ZipLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldeRix.Engine.ZipUtils
{
   public class cZipUtils
    {
        /// <summary>
        /// When sFileName is non-empty, every entry is passed to DecompressZipFile under that
        /// single name instead of its own; the trailing false and true sit in the positions where
        /// ExtractSpecificItem passes bCreateDirectory and bIsOverride.
        /// </summary>
        internal static Boolean ExtractZipFile(String sZipFilePath, String sDestinationDirectory, String sFileName)
        {
            Boolean bIsSuccess = true;
            InflateZipFile oInflateZipFile = null;
            List<FileHeader> oZipDir = null;
            try
            {
                if (System.IO.File.Exists(sZipFilePath))
                {
                    if (!System.IO.Directory.Exists(sDestinationDirectory))
                        System.IO.Directory.CreateDirectory(sDestinationDirectory);

                    oInflateZipFile = new InflateZipFile();
                    oInflateZipFile.OpenZipFile(sZipFilePath);

                    // Snapshots the entry headers that OpenZipFile read into a separate list for
                    // the loop.
                    oZipDir = new List<FileHeader>(oInflateZipFile.ZipDir);
                    if (oZipDir != null)
                    {
                        foreach (FileHeader aFileHeader in oZipDir)
                        {
                            try
                            {
                                // A failed entry only sets bIsSuccess to false inside the catch,
                                // so the loop exits at the start of the following entry; with
                                // three entries where the second throws, the third is never
                                // decompressed.
                                if (!bIsSuccess)
                                    break;
                                oInflateZipFile.DecompressZipFile(aFileHeader, sDestinationDirectory, String.IsNullOrEmpty(sFileName) ? aFileHeader.FileName : sFileName, false, true);
                            }
                            catch (Exception oFileEx)
                            {
                                bIsSuccess = false;
                                GlobalObjects.oLogWriterNew.LogException("b298fb32-ef18-4319-a098-84366982edd6 - Exception While Decompressing File : " + aFileHeader.FileName, oFileEx);
                            }
                        }
                    }
                    // Reached after the loop even when entries failed, because each entry's
                    // exception is caught inside the loop.
                    oInflateZipFile.CloseZipFile();
                }
                else
                {
                    // A missing archive yields false without any log entry.
                    bIsSuccess = false;
                }
                return bIsSuccess;
            }
            catch (Exception oEx)
            {
                bIsSuccess = false;
                GlobalObjects.oLogWriterNew.LogException("4bbd1be7-9ef4-404c-8b7f-f14b2d4cedb2 Exception While Extracting Zip", oEx);
                return bIsSuccess;
            }
            finally
            {
                oInflateZipFile = null;
                oZipDir = null;
                MemoryManagement.FlushMemory();
            }
        }
        /// <summary>
        /// Hands the whole archive to ExtractAll; bCreateDirectory only decides whether the
        /// destination is created here first, and bIsOverride is forwarded unchanged.
        /// </summary>
        internal static Boolean ExtractZipFile(String sZipFilePath, String sDestinationDirectory, Boolean bCreateDirectory = true, Boolean bIsOverride = true)
        {
            Boolean bIsSuccess = true;
            try
            {
                if (System.IO.File.Exists(sZipFilePath))
                {
                    if (bCreateDirectory && !System.IO.Directory.Exists(sDestinationDirectory))
                        System.IO.Directory.CreateDirectory(sDestinationDirectory);

                    InflateZipFile oInflateZipFile = new InflateZipFile();
                    oInflateZipFile.ExtractAll(sZipFilePath, sDestinationDirectory, bIsOverride);
                    oInflateZipFile.CloseZipFile();
                }
                else
                {
                    bIsSuccess = false;
                }
                return bIsSuccess;
            }
            catch (Exception oEx)
            {
                bIsSuccess = false;
                GlobalObjects.oLogWriterNew.LogException("f82c513a-d2c7-4abc-bd09-599c86a52b31 Exception While Extracting Zip", oEx);
                return bIsSuccess;
            }
            finally
            {
                MemoryManagement.FlushMemory();
            }
        }
        internal static Boolean ExtractSpecificItem(String sZipFilePath, String sDestinationDirectory, String sSpecificItemName, Boolean bCreateDirectory = true, Boolean bIsOverride = true)
        {
            Boolean bIsSuccess = true;
            InflateZipFile oInflateZipFile = null;
            List<FileHeader> oZipDir = null;
            try
            {
                if (System.IO.File.Exists(sZipFilePath))
                {
                    if (bCreateDirectory && !System.IO.Directory.Exists(sDestinationDirectory))
                        System.IO.Directory.CreateDirectory(sDestinationDirectory);
                    oInflateZipFile = new InflateZipFile();
                    oInflateZipFile.OpenZipFile(sZipFilePath);
                    // Keeps entries whose names contain sSpecificItemName, lowering both sides to
                    // ignore case; an item name of Data matches both data/a.txt and mydata.bin. A
                    // null sSpecificItemName throws here, which the outer catch logs and turns
                    // into false.
                    oZipDir = new List<FileHeader>(oInflateZipFile.ZipDir.Where((X => X.FileName.ToLower().Contains(sSpecificItemName.ToLower()))));
                    if (oZipDir != null)
                    {
                        foreach (FileHeader aFileHeader in oZipDir)
                        {
                            try
                            {
                                if (!bIsSuccess)
                                    break;
                                // Each matched entry keeps its own name, and the caller's
                                // bCreateDirectory and bIsOverride are forwarded rather than the
                                // fixed values of the first overload.
                                oInflateZipFile.DecompressZipFile(aFileHeader, sDestinationDirectory, aFileHeader.FileName, bCreateDirectory, bIsOverride);
                            }
                            catch (Exception oFileEx)
                            {
                                bIsSuccess = false;
                                GlobalObjects.oLogWriterNew.LogException("415eaf5f-0385-423b-aa3d-becfa6c5f269 - Exception While Decompressing File : " + aFileHeader.FileName, oFileEx);
                            }
                        }
                    }
                    oInflateZipFile.CloseZipFile();
                }
                else
                {
                    bIsSuccess = false;
                }
                return bIsSuccess;
            }
            catch (Exception oEx)
            {
                bIsSuccess = false;
                GlobalObjects.oLogWriterNew.LogException("261c6c8e-1db6-4b99-8d61-97a5666ae09f Exception While Extracting Zip", oEx);
                return bIsSuccess;
            }
            finally
            {
                oInflateZipFile = null;
                oZipDir = null;
                MemoryManagement.FlushMemory();
            }
        }

            }
}
