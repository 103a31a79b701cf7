/*
 * Packs the log directory's .log files into a timestamped zip and sends it, or one of four named
 * data files, to an S3 bucket through Upload. uploadLogs calls CompressToZip first and passes the
 * returned zip name to Upload. CompressToZip writes the zip into the log directory and then
 * deletes the thread log files. UploadLog takes the folder and file name for its enum value from
 * GlobalObjects. Upload builds the object key from the folder and file name and counts only an
 * HTTP 200 response as success. Every public method logs exceptions through
 * GlobalObjects.oLogWriterNew and returns false instead of throwing.
 */
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;

namespace MeldeRix.Models
{
    /// <summary>
    /// Holds no state of its own; each call reads paths, names and credentials from GlobalObjects.
    /// </summary>
    public class BaseMethods
    {
        #region Constructor
        public BaseMethods()
        {

        }
        #endregion

        #region ZipFileUpload

        /// <summary>
        /// To zip log format and contained .zip file into the application dir
        /// </summary>
        /// <returns>Name of the zip file</returns>
        private string CompressToZip()
        {
            // Stays empty if reading the user or listing the files fails, so the caller then gets
            // an empty name back.
            string zipName = "";
            string Logspath = GlobalObjects.GetLogDirPath();
            try
            {


                string userProfile = GlobalObjects.usr.DisplayName;
                if (string.IsNullOrEmpty(userProfile))
                {
                    // A blank display name becomes "client", so the zip name always has a prefix.
                    userProfile = "client";
                }

                // Picks up .log files in every subfolder of the log directory, not just the top
                // level.
                string[] Logfiles = Directory.GetFiles(Logspath, "*.log", SearchOption.AllDirectories);
                // Example: user "client" gives a name like client-yyyyMMdd-HHmmss.zip in local
                // time. The name is set before any file is read, so a later failure in this method
                // still returns it.
                zipName = String.Format("{0}-{1:yyyyMMdd-HHmmss}.zip", userProfile, DateTime.Now);

                using (MemoryStream memoryZipStream = new MemoryStream())
                {
                    // leaveOpen is true so the memory stream survives disposing the archive. The
                    // archive must be disposed first, because that writes the zip's central
                    // directory, and only then is the stream copied to disk.
                    using (var archive = new ZipArchive(memoryZipStream, ZipArchiveMode.Create, true))
                    {
                        foreach (var filepath in Logfiles)
                        {
                            // Files whose full path contains "0_" anywhere, folder names included,
                            // are left out of the zip.
                            if (!filepath.Contains("0_"))
                            {
                                // Each file is read whole into memory. A file that cannot be read
                                // ends the whole method through the outer catch, and no zip is
                                // written.
                                byte[] fileByte = File.ReadAllBytes(filepath);
                                // The entry name is the path relative to the log directory, with
                                // forward slashes. With log directory C:\L, the file
                                // C:\L\sub\a.log becomes /sub/a.log.
                                var zipArchiveEntry = archive.CreateEntry(filepath.Replace(Logspath, "").Replace('\\', '/'));
                                using (var entryStream = zipArchiveEntry.Open())
                                    using (BinaryWriter copyDataStream = new BinaryWriter(entryStream))
                                    {
                                        copyDataStream.Write(fileByte);
                                    }
                            }
                        }
                    }
                    // The zip goes into the same directory it was built from. Its .zip extension
                    // keeps it out of the next *.log search.
                    using (var fileStream = new FileStream(Path.Combine(Logspath, zipName), FileMode.Create))
                    {
                        // Rewinds, because writing the archive left the position at the end of the
                        // stream.
                        memoryZipStream.Seek(0, SeekOrigin.Begin);
                        memoryZipStream.CopyTo(fileStream);
                    }

                    // Only files whose path contains "thread-" are removed, and only after the zip
                    // is on disk. A failed delete is ignored so the remaining files are still
                    // tried.
                    foreach (string file in Logfiles)
                    {
                        if (file.Contains("thread-"))
                        {
                            try
                            {
                                File.Delete(file);
                            }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("CompressToZip", ex);
                Logspath = "";
            }
            return zipName;
        }

        /// <summary>
        /// To upload log zip file to cloud
        /// </summary>
        /// <returns>true if the file was uploaded, otherwise false</returns>
        public bool uploadLogs()
        {
            bool IsUploaded = false;
            try
            {
                string LogFileName = "";
                // Zips first, then uploads from the log directory into the log upload folder
                // without deleting the local zip.
                LogFileName = CompressToZip();
                if ((Upload(GlobalObjects.GetLogDirPath(), GlobalObjects.GetLogUploadFolderName(), LogFileName, false)))
                {
                    IsUploaded = true;

                }
                else
                {
                    IsUploaded = false;
                }
            }
            catch (Exception ex)
            {
                IsUploaded = false;
                GlobalObjects.oLogWriterNew.LogException("uploadLogs", ex);
            }
            return IsUploaded;
        }

        #endregion

        /// <summary>
        /// Each of the four handled enum values uploads the file GlobalObjects names for it from
        /// the main directory and keeps the local copy. Any other value, or an exception, returns
        /// false.
        /// </summary>
        public bool UploadLog(cAppEnums.UploadingFileName oUploadingFileName)
        {
            try
            {
                switch (oUploadingFileName)
                {
                    case cAppEnums.UploadingFileName.attendance:
                        if (Upload(GlobalObjects.GetMainDirectoryPath(), GlobalObjects.GetCDN_Folder_PathUploadAttendance(cAppEnums.UploadingFileName.attendance), GlobalObjects.GetUploadingFileName(cAppEnums.UploadingFileName.attendance), false))
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("attendance upload completed...");
                            return true;
                        }
                        else
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("attendance upload canceled...");
                            return false;
                        }
                    case cAppEnums.UploadingFileName.chat:
                        if (Upload(GlobalObjects.GetMainDirectoryPath(), GlobalObjects.GetCDN_Folder_PathUploadAttendance(cAppEnums.UploadingFileName.chat), GlobalObjects.GetUploadingFileName(cAppEnums.UploadingFileName.chat), false))
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("chat upload completed...");
                            return true;
                        }
                        else
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("chat upload canceled...");
                            return false;
                        }
                    case cAppEnums.UploadingFileName.notification:
                        if (Upload(GlobalObjects.GetMainDirectoryPath(), GlobalObjects.GetCDN_Folder_PathUploadAttendance(cAppEnums.UploadingFileName.notification), GlobalObjects.GetUploadingFileName(cAppEnums.UploadingFileName.notification), false))
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("notification upload completed...");
                            return true;
                        }
                        else
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("notification upload canceled...");
                            return false;
                        }

                    case cAppEnums.UploadingFileName.CallLog:
                        if (Upload(GlobalObjects.GetMainDirectoryPath(), GlobalObjects.GetCDN_Folder_PathUploadAttendance(cAppEnums.UploadingFileName.CallLog), GlobalObjects.GetUploadingFileName(cAppEnums.UploadingFileName.CallLog), false))
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("CallLog upload completed...");
                            return true;
                        }
                        else
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("CallLog upload canceled...");
                            return false;
                        }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("UploadLog", ex);
            }
            return false;
        }

        /// <summary>
        /// Uploads localFolder/fileName to the bucket under the key cdnFolder/fileName; for
        /// example, folder "logs" and file "a.zip" give "logs/a.zip". The local file is deleted
        /// only when the upload returned 200 and deleteOnSuccess is true. true is the default, but
        /// every caller here passes false.
        /// </summary>
        public bool Upload(string localFolder, string cdnFolder, string fileName, bool deleteOnSuccess = true)
        {
            bool bIsUploaded = false;
            try
            {
                string localFileName = Path.Combine(localFolder, fileName);
                PutObjectResponse response = null;
                // A new client is created for each call and disposed after the request. The S3
                // service is the one of the settings, addressed path style.
                using (AmazonS3Client client = new AmazonS3Client(GlobalObjects.GetAwsAccessKeyId(), GlobalObjects.GetAwsSecretAccessKey(), new AmazonS3Config { ServiceURL = GlobalObjects.GetS3ServiceUrl(), ForcePathStyle = true }))
                {
                    response = client.PutObject(
                        new PutObjectRequest
                        {
                            BucketName = GlobalObjects.GetAwsS3Folder(),
                            Key = string.Join("/", new string[] { cdnFolder, fileName }),
                            FilePath = localFileName,
                            CannedACL = S3CannedACL.Private
                        }
                    );
                }

                // Any status other than 200 counts as failure. Error responses from the S3 client
                // arrive as exceptions and are caught below.
                bIsUploaded = (response.HttpStatusCode == HttpStatusCode.OK);

                if (bIsUploaded && deleteOnSuccess)
                    File.Delete(localFileName);

            }
            catch (Exception ex)
            {
                bIsUploaded = false;
                GlobalObjects.oLogWriterNew.LogException("Upload", ex);
            }
            return bIsUploaded;
        }
    }
}
