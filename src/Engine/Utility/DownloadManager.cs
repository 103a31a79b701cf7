using System;
using System.IO;
using System.Net;
using System.Net.Cache;

using MeldeRix.Engine.Base;
using MeldeRix.BaseClasses;


namespace MeldeRix.Engine.Utility
{
    /// <summary>
    /// Downloads run synchronously, and every event is raised on the calling thread. The Pause and
    /// Stop flags are meant to be set from another thread while a read loop runs.
    /// </summary>
    public class DownloadManager
    {
        public delegate void delDownloadInitiated(cAppUpdtr oUpdate);
        public event delDownloadInitiated DownloadInitiated;

        public delegate void delDownloadProgress(long totalFileSize, long downloadFileSize);
        public event delDownloadProgress DownloadProgress;

        public delegate void delDownloadCompleted(cAppUpdtr oUpdate, cAppEnums.eDownloadStatus DownloadStatus);
        public event delDownloadCompleted DownloadCompleted;

        /// <summary>
        /// Polled once per chunk in the read loops, so a stop takes effect after the current chunk
        /// is written, and the partial file stays on disk.
        /// </summary>
        private bool m_StopDownload = false;

        public bool StopDownload
        {
            get { return m_StopDownload; }
            set { m_StopDownload = value; }
        }

        /// <summary>
        /// While true, the read loop blocks the downloading thread in 250 ms sleeps.
        /// </summary>
        private bool m_PauseDownload = false;

        public bool PauseDownload
        {
            get { return m_PauseDownload; }
            set { m_PauseDownload = value; }
        }


        /// <summary>
        /// Constructor. Set to use TLS 1.2
        /// </summary>
        public DownloadManager()
        {
            // Both settings are process-wide on ServicePointManager and apply to every request in
            // the app, not just this instance. The assignment replaces the allowed protocols
            // rather than adding to them.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }


        /// <summary>
        /// Get a webresponse after trying not to get anything from cache.
        /// </summary>
        /// <param name="uri">The Url to get the webresponse from.</param>
        /// <param name="nMilliSecTimeOut">Timeout. Pass 0 or -1 to wait forever.</param>
        /// <returns></returns>
        public WebResponse GetWebResponseNoCache(Uri uri, int nMilliSecTimeOut)
        {
            WebRequest oWebRequest = WebRequest.Create(uri);
            // Zero or negative leaves the request's own default timeout in place.
            if (nMilliSecTimeOut > 0)
            {
                oWebRequest.Timeout = nMilliSecTimeOut;
            }
            // NoCacheNoStore neither answers from the cache nor writes to it, so each call reaches
            // the server.
            HttpRequestCachePolicy oCachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
            oWebRequest.CachePolicy = oCachePolicy;

            return oWebRequest.GetResponse();
        }


        /// <summary>
        /// Downloads the content of a web page as text.
        /// </summary>
        /// <param name="Url"></param>
        /// <param name="PageContent"></param>
        /// <returns></returns>
        public bool DownloadWebPage(string Url, out string PageContent)
        {

            // On any failure the method returns false, PageContent stays empty, and the exception
            // is only logged.
            PageContent = string.Empty;
            WebResponse response = null;
            Stream strm = null;
            StreamReader sr = null;

            try
            {
                response = GetWebResponseNoCache(new Uri(Url), 0);
                strm = response.GetResponseStream();
                sr = new System.IO.StreamReader(strm);
                PageContent = sr.ReadToEnd();
                return true;

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("Download - " + Url , ex);
                return false;
            }
            finally
            {
                // Closed in the order reader, stream, response. Each is still null if an earlier
                // step threw.
                if (sr != null)
                    sr.Close();
                if (strm != null)
                    strm.Close();
                if (response != null)
                    response.Close();
            }
        }

        /// <summary>
        /// Downloads the update file, resuming a partial download where possible.
        /// </summary>
        /// <param name="oUpdate"></param>
        /// <param name="bRaiseEvents"></param>
        /// <param name="bVerifyHash"></param>
        /// <returns></returns>
        public cAppEnums.eDownloadStatus DownloadResumableFile(cAppUpdtr oUpdate, bool bRaiseEvents = true, bool bVerifyHash = false)
        {
            /* Notstarted -->  No local file / file size is zero         
               Success    -->  file size & md5 hash matches          
               Failed     -->  Response failed         
               PartialDownload --> File size different.  Not considered if we do not verify md5 has
               DownloadAborted -->  User has chosen to stop
               */


            if (bRaiseEvents && DownloadInitiated != null)
            {
                // Raised before any file or network work, so it fires even when the local file
                // already matches.
                DownloadInitiated(oUpdate);
            }

            cAppEnums.eDownloadStatus DownloadStatus = cAppEnums.eDownloadStatus.NotStarted;
            long ContentLength = 0;
            // 1024 × 1000 = 1,024,000 bytes per read, slightly under 1 MiB.
            int nBufferSize = 1024;       // 1 KB
            nBufferSize *= 1000;          // 1 MB
            long localFileSize = 0;

            System.IO.FileStream FS = null;
            System.Net.HttpWebResponse Response = null;

            try
            {

                /* If file already exists
                        If condition matches at once 
                            We are done. Raise events as needed and return    
                        If file length is lesser than actual file length that is needed,                             
                            Open it in append mode
                            Else file length is more than actual length or equal to it, but chksum does not match                             
                            Truncate and create new file
                        Else file does not exist
                            Create new file
                    */


                if (System.IO.File.Exists(oUpdate.LocalSavePath))
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(oUpdate.LocalSavePath);
                    localFileSize = fi.Length;

                    // Only with hash verification can an existing file count as complete. Without
                    // it, the status stays NotStarted and the size test below decides.
                    if (bVerifyHash)
                    {
                        DownloadStatus = cExtensionMethods.GetMD5Hash(oUpdate.LocalSavePath).ToLower() == oUpdate.Md5Hash.ToLower()
                                                ? cAppEnums.eDownloadStatus.Success              // file exists and chksum matched -> We are done               
                                                : cAppEnums.eDownloadStatus.PartialDownload;     //chksum does not match. Probably a file of lesser length 
                    }
                }

                // The finally block still runs on this return, so DownloadCompleted fires with
                // Success. ContentLength is still 0 here, so the progress event carries (0, 0).
                if (DownloadStatus == cAppEnums.eDownloadStatus.Success)                //file exists and chksum matched -> We are done
                {
                    if (bRaiseEvents && DownloadProgress != null)
                    {
                        DownloadProgress(ContentLength, ContentLength);
                    }
                    return DownloadStatus;
                }
                else if (localFileSize > 0 && localFileSize < oUpdate.FileLength)    //If file length is lesser than actual file length that is needed,                             
                {
                    FS = new System.IO.FileStream(oUpdate.LocalSavePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);

                }
                else                                                                //If file length is same or greater than actual file length 
                {
                    // Create truncates, so a file at or past FileLength restarts from byte 0.
                    // Resetting the size keeps the range request in step with the emptied file.
                    FS = new System.IO.FileStream(oUpdate.LocalSavePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                    localFileSize = 0;
                }

                HttpWebRequest Req = (HttpWebRequest)HttpWebRequest.Create(oUpdate.UpgradeUrl);
                // The range starts at the current local length, e.g. 300,000 bytes on disk
                // requests "bytes=300000-".
                Req.AddRange((int)localFileSize);
                Response = (HttpWebResponse)Req.GetResponse();

                System.IO.Stream ReadStream = Response.GetResponseStream();

                // On a resumed request this is the length of the remaining part only. For example,
                // FileLength 5,000,000 with 2,000,000 on disk gives 3,000,000, and
                // DownloadedFileSize counts from 0 toward it.
                ContentLength = Response.ContentLength;

                int bytesSize;
                byte[] downBuffer = new byte[nBufferSize];
                long DownloadedFileSize = 0;

                while ((bytesSize = ReadStream.Read(downBuffer, 0, downBuffer.Length)) > 0)
                {
                    FS.Write(downBuffer, 0, bytesSize);
                    DownloadedFileSize += bytesSize;
                    if (bRaiseEvents && DownloadProgress != null)
                    {
                        DownloadProgress(ContentLength, DownloadedFileSize);
                    }

                    while (PauseDownload)
                    {
                        //Wait till user resumes the download or   closes app. Shell will kill it forcfully
                        System.Threading.Thread.Sleep(250);
                    }

                    if (this.StopDownload)
                    {
                        break;
                    }
                }

                // Closed before hashing so the hash reads the finished file. The Close calls in
                // finally repeat on already closed objects.
                FS.Close();
                Response.Close();
                System.Threading.Thread.Sleep(2000);

                if (bVerifyHash)
                {
                    //In windows explorer, file size may not change.This might happen because of buffered write not completed. Ensure no process is continuing to access it by waiting.
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("Verifying download signature {0}, {1}, {2}, {3}", cExtensionMethods.GetMD5Hash(oUpdate.LocalSavePath).ToLower(), oUpdate.Md5Hash.ToLower(), oUpdate.LocalSavePath, DownloadStatus);
                    DownloadStatus = cExtensionMethods.GetMD5Hash(oUpdate.LocalSavePath).ToLower() == oUpdate.Md5Hash.ToLower()
                                            ? cAppEnums.eDownloadStatus.Success
                                            : cAppEnums.eDownloadStatus.PartialDownload;
                    // At most two hash checks, 2 s apart. A file that still mismatches is reported
                    // as PartialDownload and left on disk for a later resume.
                    if (DownloadStatus == cAppEnums.eDownloadStatus.PartialDownload)
                    {
                        System.Threading.Thread.Sleep(2000); //again wait and re-verify
                        GlobalObjects.oLogWriterNew.WriteLogVerbose("Verifying download signature attempt 2 {0}, {1}, {2}, {3}", cExtensionMethods.GetMD5Hash(oUpdate.LocalSavePath).ToLower(), oUpdate.Md5Hash.ToLower(), oUpdate.LocalSavePath, DownloadStatus);
                        DownloadStatus = cExtensionMethods.GetMD5Hash(oUpdate.LocalSavePath).ToLower() == oUpdate.Md5Hash.ToLower()
                                                ? cAppEnums.eDownloadStatus.Success
                                                : cAppEnums.eDownloadStatus.PartialDownload;

                    }
                }
                else
                {
                    // Without hash verification, success only means the stream ended without a
                    // stop request. The file size is not checked.
                    DownloadStatus = this.StopDownload
                            ? cAppEnums.eDownloadStatus.DownloadAborted
                            : cAppEnums.eDownloadStatus.Success;
                }


                // Raised after aborts and hash mismatches too, whenever no exception occurred.
                if (bRaiseEvents && DownloadProgress != null)
                {
                    DownloadProgress(ContentLength, ContentLength);
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("Downloading resuming file", ex);
                DownloadStatus = cAppEnums.eDownloadStatus.Failed;
            }
            finally
            {
                if (FS != null)
                {
                    FS.Close();
                }
                if (Response != null)
                {
                    Response.Close();
                }
                // Raised on every outcome, including Failed and the early Success return, and
                // regardless of bRaiseEvents.
                if (DownloadCompleted != null)
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("Starting update {0},{1},{2},{3} by user instruction", cExtensionMethods.GetMD5Hash(oUpdate.LocalSavePath).ToLower(), oUpdate.Md5Hash?.ToLower(), oUpdate.LocalSavePath, DownloadStatus);
                    DownloadCompleted(oUpdate, DownloadStatus);
                }

            }

            return DownloadStatus;
        }

        /// <summary>
        /// Downloads file from URL to specified folder location.
        /// </summary>
        /// <param name="sDownloadUrl"></param>
        /// <param name="sDownloadLocation"></param>
        /// <returns></returns>
        public cAppEnums.eDownloadStatus DownloadFileFromURL(string sDownloadUrl, string sDownloadLocation)
        {
            // Always rewrites the whole file and raises no events. Only the Pause and Stop flags
            // affect it.
            cAppEnums.eDownloadStatus DownloadStatus = cAppEnums.eDownloadStatus.NotStarted;
            long ContentLength = 0;
            int nBufferSize = 1024;       // 1 KB
            nBufferSize *= 1000;          // 1 MB
            long localFileSize = 0;

            System.IO.FileStream FS = null;
            System.Net.HttpWebResponse Response = null;

            try
            {
                /*
                 1) If file alredy exist
                 2) Download & re:write the file (in every refresh cycle, we will download this files.)
                 */

                if (System.IO.File.Exists(sDownloadLocation))
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(sDownloadLocation);
                    localFileSize = fi.Length;
                }


                if (DownloadStatus == cAppEnums.eDownloadStatus.Success)
                {
                    return DownloadStatus;
                }
                else
                {
                    // Create truncates any existing file, and the range then starts at 0.
                    FS = new System.IO.FileStream(sDownloadLocation, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                    localFileSize = 0;
                }

                HttpWebRequest Req = (HttpWebRequest)HttpWebRequest.Create(sDownloadUrl);
                Req.AddRange((int)localFileSize);
                Response = (HttpWebResponse)Req.GetResponse();

                System.IO.Stream ReadStream = Response.GetResponseStream();

                ContentLength = Response.ContentLength;

                int bytesSize;
                byte[] downBuffer = new byte[nBufferSize];
                long DownloadedFileSize = 0;

                while ((bytesSize = ReadStream.Read(downBuffer, 0, downBuffer.Length)) > 0)
                {
                    FS.Write(downBuffer, 0, bytesSize);
                    DownloadedFileSize += bytesSize;


                    while (PauseDownload)
                    {
                        //Wait till user resumes the download or   closes app. Shell will kill it forcfully
                        System.Threading.Thread.Sleep(250);
                    }

                    if (this.StopDownload)
                    {
                        break;
                    }
                }

                FS.Close();
                Response.Close();
                System.Threading.Thread.Sleep(1000);


                // The status reflects only whether a stop was requested; there is no size or hash
                // check.
                DownloadStatus = this.StopDownload
                        ? cAppEnums.eDownloadStatus.DownloadAborted
                        : cAppEnums.eDownloadStatus.Success;

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("Downloading resuming file", ex);
                DownloadStatus = cAppEnums.eDownloadStatus.Failed;
            }
            finally
            {
                if (FS != null)
                {
                    FS.Close();
                }
                if (Response != null)
                {
                    Response.Close();
                }
            }


            return DownloadStatus;
        }

    }

}
