/*
 * Reports attachment upload failures to the user and downloads chat attachments in the background,
 * opening a download window when done. downloadingAttachment stores the url, file name and sender
 * id in properties, then starts a BackgroundWorker. Its DoWork saves the file under a per-invite
 * folder in the user profile, and its completed handler opens the window on the UI thread.
 * GetAttachmentPath keeps the saved file inside that folder. Errors are logged, not thrown.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using MeldeRix.BaseClasses;
using MeldeRix.Dictionaries;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;
using MeldeRix.View;
using Application = System.Windows.Application;

namespace MeldeRix.Models
{
    class ChatAttachment
    {
        /// <summary>
        /// Set only while the completed handler shows a window, and cleared in that handler's
        /// finally block.
        /// </summary>
        frmAttachmentDownload frmDownload = null;
        BackgroundWorker bgDownloadFile;
        #region Constructor
        public ChatAttachment()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// Read by the worker and the completed handler, so these must hold the current download's
        /// values before the worker starts.
        /// </summary>
        public string _url { get; set; }
        public string _fileName { get; set; }
        public string _UserId { get; set; }

        #endregion

        #region Method

        /// <summary>
        /// Shows an error dialog only when fileName differs from the last name stored in
        /// GlobalObjects.usr.AttFileName, so repeated reports for the same file show once. The name
        /// is stored even for values other than 1 and 2, which show nothing.
        /// </summary>
        public void uploadingAttachment(int value, string fileName)
        {
            try
            {
                if (GlobalObjects.usr.AttFileName != fileName)
                {
                    GlobalObjects.usr.AttFileName = fileName;

                    // Dialogs are created on the UI thread through the application dispatcher.
                    cUIThread.UIThread(Application.Current.Dispatcher, () =>
                    {
                        try
                        {
                            if (value == 1)
                            {
                                GlobalObjects.oLogWriterNew.WriteLogVerbose("File is not uploaded...");
                                cDialogNotifier.MessageDialog(Dictionary.ApplicationErrorMessage, Convert.ToInt32(cAppEnums.eMessageType.Error), Dictionary.S_FP_UPLOAD_INCOMPLETE_TEXT, Dictionary.S_FP_UPLOAD_INCOMPLETE_TEXT, 0, false);
                            }
                            else if (value == 2)
                            {
                                GlobalObjects.oLogWriterNew.WriteLogVerbose("File is not uploaded because interner connection problem...");
                                cDialogNotifier.MessageDialog(Dictionary.ApplicationErrorMessage, Convert.ToInt32(cAppEnums.eMessageType.Error), Dictionary.UPLOAD_ERROR_NO_CONNECTION, Dictionary.UPLOAD_ERROR_NO_CONNECTION, 0, false);
                            }
                        }
                        catch (Exception ex)
                        {
                            GlobalObjects.oLogWriterNew.LogException("Attachment usr.AttFileName:", ex);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("usr.AttFileName:", ex);
            }
        }

        public void downloadingAttachment(string url, string fileName,string UserId)
        {
            try
            {
                _url = url;
                _fileName = fileName;
                _UserId = UserId;

                // A new worker is made for each call, and DoWork runs on a thread-pool thread.
                bgDownloadFile = new BackgroundWorker();
                bgDownloadFile.DoWork += bgDownloadFile_DoWork;
                bgDownloadFile.RunWorkerAsync();
                bgDownloadFile.RunWorkerCompleted += bgDownloadFile_RunWorkerCompleted;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("chatAttachment", ex);
            }
        }

        #region background_worker

        void bgDownloadFile_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            string Subpath = string.Empty;
            try
            {
                // Must build the same folder that DoWork saved into, or the window is given a path
                // to a file that is not there.
                Subpath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "MeldeRixAppData", GlobalObjects.GetMainDirectoryPath(), "libs", GlobalObjects.usr.ClNameInvite != null ? GlobalObjects.usr.ClNameInvite.Trim():"");
                cUIThread.UIThread(Application.Current.Dispatcher, () =>
                {
                    try
                    {
                        // No window is shown for the user's own attachments, nor for a failed
                        // download. _UserId must be numeric, or Convert throws and the error is
                        // only logged.
                        if (cAppEnums.eDownloadStatus.Success.Equals(e.Result) && Convert.ToInt32(_UserId) != GlobalObjects.usr.PsychicId)
                        {
                            frmDownload = new frmAttachmentDownload(GetAttachmentPath(Subpath, _fileName));
                            frmDownload.Show();
                        }
                    }
                    catch (Exception ex)
                    {
                        GlobalObjects.oLogWriterNew.LogException("_Form.Show", ex);
                    }
                });

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("FileDownload", ex);
            }
            finally
            {
                Subpath = string.Empty;
                frmDownload = null;
            }
        }


        /// <summary>
        /// Runs off the UI thread. The value set in e.Result reaches the completed handler's
        /// e.Result.
        /// </summary>
        void bgDownloadFile_DoWork(object sender, DoWorkEventArgs e)
        {
            DownloadManager oDownloadContent = new DownloadManager();
            string Subpath = string.Empty;
            try
            {
                // Folder is UserProfile\MeldeRixAppData\<main directory>\libs\<trimmed
                // ClNameInvite>, with an empty last part when ClNameInvite is null. If
                // GetMainDirectoryPath returns a rooted path, Path.Combine drops the parts before
                // it.
                Subpath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "MeldeRixAppData", GlobalObjects.GetMainDirectoryPath(), "libs", GlobalObjects.usr.ClNameInvite!=null? GlobalObjects.usr.ClNameInvite.Trim():"");
                // If GetAttachmentPath throws for a file name that leaves the folder, e.Result
                // stays null, and Success.Equals(null) is false, so no window opens.
                try
                {
                    //create the directory
                    if (!Directory.Exists(Subpath))
                        Directory.CreateDirectory(Subpath);

                    // Download errors are logged and not rethrown; the result tells the completed
                    // handler whether to open the window.
                    e.Result = oDownloadContent.DownloadFileFromURL(_url, GetAttachmentPath(Subpath, _fileName));
                }
                catch (Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("FileDownload", ex);
                }

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("FileDownload", ex);
            }
            finally
            {
                Subpath = string.Empty;
            }
        }

        /// <summary>
        /// Resolves folder and fileName to full paths and throws UnauthorizedAccessException unless
        /// the file lies under the folder. The base gets exactly one trailing separator, so libs\ab
        /// does not pass as being under libs\a. The comparison ignores case. Example: folder C:\A\x
        /// with fileName ..\y.txt resolves to C:\A\y.txt, which does not start with C:\A\x\, so it
        /// throws. A rooted fileName replaces the folder in Path.Combine and fails the same way.
        /// </summary>
        private static string GetAttachmentPath(string folder, string fileName)
        {
            string basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(folder, fileName));
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                throw new UnauthorizedAccessException("Attachment path is outside the attachment folder: " + fileName);
            return fullPath;
        }

        #endregion

        #endregion
    }
}
