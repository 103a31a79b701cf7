/*
 * Checks a remote update descriptor and, when it names a newer version than the running assembly,
 * downloads and launches an installer. CheckForUpdate or windowsAppUpdate run on a thread-pool
 * task and call IsUpdateApp, which compares versions, shows notices and waits; a true result
 * starts the BackgroundWorker. Its DoWork shows a reconnecting popup and downloads the installer,
 * and its completion handler calls RunDownloadedExe. The shared oeDownloadStatus field carries
 * each download's result between these steps, and RunDownloadedExe resets it to NotStarted after
 * every attempt.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using static MeldeRix.Engine.Base.cAppEnums;

namespace MeldeRix.Models
{
    public class ExpertAppUpdate
    {
        /// <summary>
        /// One worker is reused by both update paths; RunWorkerAsync throws
        /// InvalidOperationException while it is still busy, and the callers' catch blocks log
        /// that.
        /// </summary>
        private BackgroundWorker bgPerformTaskUpdateList;
        /// <summary>
        /// Written by both the descriptor download and DownloadExe; RunDownloadedExe goes on only
        /// when it reads Success here.
        /// </summary>
        public eDownloadStatus oeDownloadStatus;

        public ExpertAppUpdate()
        {
            this.bgPerformTaskUpdateList = new BackgroundWorker();
            this.bgPerformTaskUpdateList.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgPerformTaskAppUpdate_DoWork);
            this.bgPerformTaskUpdateList.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(bgPerformTaskAppUpdate_RunWorkerCompleted);
        }
        
        /// <summary>
        /// Returns at once, because the descriptor download, version check and worker start all run
        /// on a thread-pool task. IsMessageShow controls only the "not found" and "no update"
        /// notices, not the update notice.
        /// </summary>
        public void CheckForUpdate(bool IsMessageShow = false)
        {
            cAppUpdtr ocAppUpdtr = new cAppUpdtr();
            DownloadManager oDownloadManager = new DownloadManager();

            Task.Run(() =>
            {
                try
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("Update file checking");

                    //CDN server
                    oeDownloadStatus = oDownloadManager.DownloadFileFromURL(GlobalObjects.GetCDN_UpdateFileUrl(), GlobalObjects.GetUpdateFileName());

                    // A failed descriptor download stops the check here, before any local
                    // descriptor file is read.
                    if (eDownloadStatus.Success != oeDownloadStatus)
                    {
                        if (IsMessageShow == true)
                            cDialogNotifier.MessageDialog("Update file not found", (int)eMessageType.Success, "", "btn-normal btn-yellow floatL", 0, false, 20);
                        return;
                    }

                    if (File.Exists(GlobalObjects.GetUpdateFileName()) == true)
                    {
                        GlobalObjects.ReadTextFile< cAppUpdtr>(ref ocAppUpdtr, GlobalObjects.GetUpdateFileName());

                        if (IsUpdateApp(ocAppUpdtr.UpdateVersion) == true)
                        {
                            bgPerformTaskUpdateList.RunWorkerAsync();
                        }
                        else if (IsMessageShow == true)
                            cDialogNotifier.MessageDialog("No software update avaliable", (int)eMessageType.Success, "", "btn-normal btn-yellow floatL", 0, false, 20);
                    }

                }
                catch (Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("CheckForUpdate", ex);
                }
                finally
                {
                    oDownloadManager = null;
                    ocAppUpdtr = null;
                }
            });
        }

        public bool IsUpdateApp(string appVersion)
        {
            bool bRes = false;

            try
            {
                Version CurrentVersion = new Version(Assembly.GetExecutingAssembly().GetName().Version.ToString());
                Version FileVersion = new Version(string.IsNullOrEmpty(appVersion) == true ? "1.0.0.1" : appVersion);

                if (FileVersion > CurrentVersion)
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("App update available.New Version : " + FileVersion + "");
                    cDialogNotifier.MessageDialog(string.Format("Software Update v{0} Now", FileVersion), Convert.ToInt32(eMessageType.Success), "Update", "btn-small btn-yellow btn-font-size-12 M0 floatL", 1, false, 5);
                    cDialogNotifier.MessageDialog(string.Format("App Update v{0} now", FileVersion), Convert.ToInt32(eMessageType.Success), "Update", "btn-normal btn-yellow floatL", 1, false, 5);
                    // Holds the calling thread for six seconds after the notices before reporting
                    // true; both callers run this on a thread-pool task, so the UI thread is not
                    // held.
                    Thread.Sleep(6000);
                    bRes = true;
                }

            }
            catch (Exception ex)
            {
                bRes = false;
                GlobalObjects.oLogWriterNew.LogException("isUpdateApp", ex);
            }
            return bRes;
        }

        /// <summary>
        /// Does what the second half of CheckForUpdate does, but takes the version from the caller
        /// instead of from a downloaded descriptor. It returns before the check finishes.
        /// </summary>
        public void windowsAppUpdate(string appVersion)
        {
            Task.Run(() =>
            {
                try
                {
                    if (IsUpdateApp(appVersion) == true)
                    {
                        bgPerformTaskUpdateList.RunWorkerAsync();
                    }
                }
                catch (Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("windowsAppUpdate", ex);
                }
            });
        }

        /// <summary>
        /// Downloads the installer synchronously to the local path and stores the result in
        /// oeDownloadStatus. An exception is logged and leaves the field unchanged.
        /// </summary>
        public void DownloadExe()
        {

            DownloadManager oDownloadManager = new DownloadManager();

            try
            {

                oeDownloadStatus = oDownloadManager.DownloadFileFromURL(GlobalObjects.GetExeDownloadURL(), GlobalObjects.DownlaodExePath());

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("AppUpdate.DownloadExe", ex);
            }
            finally
            {
                oDownloadManager = null;
            }
        }

        private void bgPerformTaskAppUpdate_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            cDialogNotifier.ShowPopup(ePopupType.frmReconnecting, false, "");
            DownloadExe();
        }

        /// <summary>
        /// Returns the exit code only when waitforexit is true. When it does not wait, or when
        /// starting fails, it returns 0, so 0 does not prove success.
        /// </summary>
        public int RunProcess(string FileName, string Args, bool waitforexit = true,bool ShellExecute=true,bool createNoWindow=true)
        {
            int ExitCode = 0;

            try
            {
                using (Process process = new Process())
                {
                    process.StartInfo.FileName = FileName;
                    process.StartInfo.Arguments = Args;
                    process.StartInfo.UseShellExecute = ShellExecute;
                    process.StartInfo.CreateNoWindow = createNoWindow;
                    if (createNoWindow)
                    {
                        process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    }
                    process.Start();
                    if (waitforexit == true)
                    {
                        process.WaitForExit();
                        ExitCode = process.ExitCode;
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("RunExe", ex);
            }

            return ExitCode;
        }

        /// <summary>
        /// Runs after the worker completes. It stops without a notice when the download did not
        /// succeed or when ChatFlag is 1. Otherwise it marks the expert Unavailable before the hash
        /// check, so the status changes even when the installer is then not run.
        /// </summary>
        public void RunDownloadedExe()
        {
            cAppUpdtr ocAppUpdtr = new cAppUpdtr();

            try
            {
                cWindowsUtils.CloseWindow("Reconnectingfrm");

                if (eDownloadStatus.Success != oeDownloadStatus)
                {
                    return;
                }
                if (GlobalObjects.usr.ChatFlag == 1)
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("User in readings.User can not download");
                    return;
                }

                GlobalObjects.oLogWriterNew.WriteLogVerbose("User not in readings.Setting status unavailable");

                GlobalObjects.oCallApi.SetExpertStatusIn_DB(OnlineStatus.Unavailable);

                GlobalObjects.ReadTextFile<cAppUpdtr>(ref ocAppUpdtr, GlobalObjects.GetUpdateFileName());

                string sArguments = string.Empty;

                // The descriptor's own save path is replaced by the local download path, so the
                // hash is taken of the file DownloadExe wrote.
                ocAppUpdtr.LocalSavePath = GlobalObjects.DownlaodExePath();

                // The installer runs only when its MD5 is the one the update descriptor gives.
                if (File.Exists(ocAppUpdtr.LocalSavePath) == true && string.Equals(cExtensionMethods.GetMD5Hash(ocAppUpdtr.LocalSavePath), ocAppUpdtr.Md5Hash, StringComparison.OrdinalIgnoreCase))
                {
                    // Descriptor parameters replace the default silent-install switches entirely;
                    // they are not appended to them.
                    if (string.IsNullOrEmpty(ocAppUpdtr.ExeParams) == true)
                    {
                        sArguments = "/SUPPRESSMSGBOXES /passive /NORESTART /FORCECLOSEAPPLICATIONS /RestartApplications";
                    }
                    else
                    {
                        sArguments = ocAppUpdtr.ExeParams;
                    }
                    // Waits for the installer to exit, holding this thread until it does; the exit
                    // code is not checked.
                    RunProcess(ocAppUpdtr.LocalSavePath, sArguments, true);
                }

                GlobalObjects.oLogWriterNew.WriteLogVerbose("Exe params : {0}", sArguments);
                GlobalObjects.oLogWriterNew.WriteLogVerbose("New exe downloaded.Updating now");
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("RunSetupApp", ex);
            }
            finally
            {
                ocAppUpdtr = null;
                // This reset runs on every path, including the early returns, so a later call
                // cannot act on an old Success.
                oeDownloadStatus = eDownloadStatus.NotStarted;
            }

        }

        private void bgPerformTaskAppUpdate_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            RunDownloadedExe();
        }
    }
}
