/*
 * Downloads an application update package and runs it as an installer, driving progress-bar and
 * heading properties for the bound update window. The caller supplies the update description
 * through LoadAppAupdate; a mandatory update starts downloading at once, while an optional one
 * waits for UpdateMowCommand. StartAppUpdate runs BgAppUpdater_DoWork on a BackgroundWorker, which
 * copies the stored cUpgrade into a cAppUpdtr and hands it to the DownloadManager. The manager's
 * initiated, progress and completed events update the bar's range and value, and a successful
 * completion launches the downloaded file with RunProcess. The worker's completed handler then
 * shows a failure heading unless the download reported Success.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Upgrader;
using MeldeRix.Engine.Utility;
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace MeldeRix.ViewModel
{
    public class AppUpdateViewModel : BaseNotifyViewModel
    {
        /// <summary>
        /// Holds the update set by LoadAppAupdate and read by BgAppUpdater_DoWork, so
        /// LoadAppAupdate must run before any download starts; otherwise DoWork fails on the null
        /// field and the failure heading appears.
        /// </summary>
        cUpgrade oUpgrade = null;
        BackgroundWorker bgAppUpdater;
        /// <summary>
        /// Created once in the constructor with its three events wired, so every download reports
        /// through the same handlers below.
        /// </summary>
        DownloadManager oDownloadManager;


        private bool _IsIndeterminateProgress;
        /// <summary>
        /// Set to true only once the download has succeeded, switching the bar to an indeterminate
        /// animation while the installer runs.
        /// </summary>
        public bool IsIndeterminateProgress
        { get { return _IsIndeterminateProgress; } set { _IsIndeterminateProgress = value; OnPropertyChanged("IsIndeterminateProgress"); } }

        private bool _IsShowProgress;
        /// <summary>
        /// Shows the progress area for a mandatory update or after a download starts, and hides it
        /// again when the download fails.
        /// </summary>
        public bool IsShowProgress
        { get { return _IsShowProgress; } set { _IsShowProgress = value; OnPropertyChanged("IsShowProgress"); } }

        private double _MinProgressValue = 0;
        public double MinProgressValue
        { get { return _MinProgressValue; } set { _MinProgressValue = value; OnPropertyChanged("MinProgressValue"); } }

        private double _MaxProgressValue = 0;
        /// <summary>
        /// Both the maximum and ProgressValue are measured in bytes, so the bar fills as downloaded
        /// bytes approach the file length.
        /// </summary>
        public double MaxProgressValue
        { get { return _MaxProgressValue; } set { _MaxProgressValue = value; OnPropertyChanged("MaxProgressValue"); } }

        private double _ProgressValue = 0;
        public double ProgressValue
        { get { return _ProgressValue; } set { _ProgressValue = value; OnPropertyChanged("ProgressValue"); } }

        private string _DownloadProgress;
        /// <summary>
        /// Holds the percentage text built in ODownloadManager_DownloadProgress, separate from the
        /// byte count held in ProgressValue.
        /// </summary>
        public string DownloadProgress
        { get { return _DownloadProgress; } set { _DownloadProgress = value; OnPropertyChanged("DownloadProgress"); } }

        private string _UpdateHeading;
        public string UpdateHeading
        { get { return _UpdateHeading; } set { _UpdateHeading = value; OnPropertyChanged("UpdateHeading"); } }

        private string _DownloadHeading;
        public string DownloadHeading
        { get { return _DownloadHeading; } set { _DownloadHeading = value; OnPropertyChanged("DownloadHeading"); } }

        private string _DownloadDescription;
        public string DownloadDescription
        { get { return _DownloadDescription; } set { _DownloadDescription = value; OnPropertyChanged("DownloadDescription"); } }

        #region " CLICK EVENT BINDING "

        public System.Windows.Input.ICommand CloseCommand
        {
            get
            {
                return new DelegateCommand(Close_Click, Window => CanExecute);
            }
        }

        private void Close_Click(object obj)
        {
            try
            {
                cWindowsUtils.CloseWindow("AppUpdate");
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("AppUpdateViewModel->> Close_Click ", ex);
            }
        }

        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                return new DelegateCommand(Cancel_Click, Window => CanExecute);
            }
        }

        /// <summary>
        /// Does the same as Close_Click and closes the window registered as "AppUpdate".
        /// </summary>
        private void Cancel_Click(object obj)
        {
            try
            {
                cWindowsUtils.CloseWindow("AppUpdate");
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("AppUpdateViewModel->> Cancel_Click ", ex);
            }
        }

        public System.Windows.Input.ICommand UpdateMowCommand
        {
            get
            {
                return new DelegateCommand(UpdateMow_Click, Window => CanExecute);
            }
        }

        /// <summary>
        /// Starts the optional update on request; a mandatory one has already started from
        /// LoadAppAupdate.
        /// </summary>
        private void UpdateMow_Click(object obj)
        {
            try
            {
                StartAppUpdate();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("AppUpdateViewModel->> UpdateMow_Click ", ex);
            }
        }

        #endregion



        /// <summary>
        /// Wires the worker and download-manager events before anything can start a download, and
        /// sets the default headings that LoadAppAupdate later replaces.
        /// </summary>
        public AppUpdateViewModel()
        {
            try
            {
                bgAppUpdater = new BackgroundWorker();
                bgAppUpdater.DoWork += BgAppUpdater_DoWork;
                bgAppUpdater.RunWorkerCompleted += BgAppUpdater_RunWorkerCompleted;

                IsIndeterminateProgress = false;
                UpdateHeading = "stargazer.example requires professional updation !";
                DownloadHeading = "Downloading Professional Updation !";

                oDownloadManager = new DownloadManager();
                oDownloadManager.DownloadInitiated += ODownloadManager_DownloadInitiated;
                oDownloadManager.DownloadProgress += ODownloadManager_DownloadProgress;
                oDownloadManager.DownloadCompleted += ODownloadManager_DownloadCompleted;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("AppUpdateViewModel->> AppUpdateViewModel", ex);
            }
        }

        /// <summary>
        /// Runs when the DownloadManager finishes. A Success status switches the bar to
        /// indeterminate and launches the saved file; any other status is only logged here, and the
        /// worker's completed handler shows the failure text.
        /// </summary>
        private void ODownloadManager_DownloadCompleted(cAppUpdtr oUpdate, cAppEnums.eDownloadStatus DownloadStatus)
        {
            try
            {
                if (DownloadStatus == cAppEnums.eDownloadStatus.Success)
                {
                    IsIndeterminateProgress = true;
                    DownloadHeading = "Finishing Update . . ";
                    DownloadDescription = "";
                    // Blocks the calling thread for two seconds before the installer starts.
                    System.Threading.Thread.Sleep(2000);
                    // Uses the update's own arguments when present, otherwise " /verysilent"; for
                    // example a null or empty ExeParams gives " /verysilent".
                    string UpdateParam = string.IsNullOrEmpty(oUpdate.ExeParams) ? " /verysilent" : oUpdate.ExeParams;

                    // Waits for the installer to exit, so this handler and the download call that
                    // raised it stay blocked until the installer finishes.
                    RunProcess(oUpdate.LocalSavePath, UpdateParam, true, true, true);
                }
                else
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("Update package download fail . ");
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("AppUpdateViewModel->> ODownloadManager_DownloadCompleted", ex);
            }
        }

        /// <summary>
        /// Turns byte counts into both a percentage string and a raw bar value.
        /// </summary>
        private void ODownloadManager_DownloadProgress(long totalFileSize, long downloadFileSize)
        {
            try
            {
                // The multiplication is done in long before dividing as double; for example 500000
                // of 2000000 bytes gives 50000000 / 2000000.0 = 25, shown as "25% Completed".
                int _progressPercentage = (int)Math.Round((100 * downloadFileSize) / (double)totalFileSize);
                DownloadDescription = string.Format("Downloading Update Files {0}% Completed", Convert.ToString(_progressPercentage));

                ProgressValue = downloadFileSize;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("AppUpdateViewModel->> ODownloadManager_DownloadProgress", ex);
            }
        }

        private void ODownloadManager_DownloadInitiated(cAppUpdtr oUpdate)
        {
            try
            {
                MinProgressValue = 0;
                // Resets the range from the length carried by the updater object, which
                // BgAppUpdater_DoWork copied from oUpgrade.FileLength.
                MaxProgressValue = oUpdate.FileLength;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("AppUpdateViewModel->> ODownloadManager_DownloadInitiated", ex);
            }

        }

        /// <summary>
        /// Stores the update, resets the bar to 0 of FileLength bytes, and either starts the
        /// download at once when IsMandtory is set or leaves the progress area hidden until the
        /// user asks for the update.
        /// </summary>
        public void LoadAppAupdate(cUpgrade oUpgrade)
        {
            try
            {
                this.oUpgrade = oUpgrade;
                MinProgressValue = 0; MaxProgressValue = oUpgrade.FileLength;
                ProgressValue = 0;

                if (oUpgrade.IsMandtory)
                {
                    UpdateHeading =
                        "Professional update is required !";

                    IsShowProgress = true;
                    StartAppUpdate();
                }
                else
                {
                    UpdateHeading = "New update is available !";
                    IsShowProgress = false;
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("AppUpdateViewModel->> LoadAppAupdate", ex);
            }
        }

        /// <summary>
        /// Shows the progress area and starts the background download. Calling it while the worker
        /// is still busy makes RunWorkerAsync throw InvalidOperationException, which is caught and
        /// logged here, so no second download starts.
        /// </summary>
        private void StartAppUpdate()
        {
            try
            {
                IsShowProgress = true;
                UpdateHeading = " Downloading update . . ";
                bgAppUpdater.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("AppUpdateViewModel->> StartAppUpdate", ex);
            }
        }

        /// <summary>
        /// DoWork catches its own exceptions, so e.Error stays null and reading e.Result is
        /// allowed. After a caught exception e.Result is still null, and Equals with null is false,
        /// so that case also takes the failure branch.
        /// </summary>
        private void BgAppUpdater_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A download that failed or never started shows the failure and brings the buttons
            // back; a successful one has run the installer on its completion event.
            if (!cAppEnums.eDownloadStatus.Success.Equals(e.Result))
            {
                IsShowProgress = false;
                UpdateHeading = "Update download failed, please try again.";
            }
        }

        /// <summary>
        /// Copies each field of the stored cUpgrade into a fresh cAppUpdtr and runs the download on
        /// the worker thread. The status the manager returns becomes e.Result for
        /// BgAppUpdater_RunWorkerCompleted.
        /// </summary>
        private void BgAppUpdater_DoWork(object sender, DoWorkEventArgs e)
        {
            cAppUpdtr oAppUpdater = null;
            try
            {
                oAppUpdater = new cAppUpdtr();

                oAppUpdater.UpgradeUrl = oUpgrade.UpgradeUrl;
                oAppUpdater.UpdateType = (int)oUpgrade.UpdateType;
                oAppUpdater.LocalSavePath = oUpgrade.LocalSavePath;
                oAppUpdater.IsMandtory = oUpgrade.IsMandtory;
                oAppUpdater.UpdateVersion = oUpgrade.UpdateVersion;
                oAppUpdater.ExeParams = oUpgrade.ExeParams;
                // Every download starts from the NotStarted status.
                oAppUpdater.Status = cAppEnums.eDownloadStatus.NotStarted;
                oAppUpdater.FileLength = oUpgrade.FileLength;
                oAppUpdater.Md5Hash = oUpgrade.Md5Hash;

                e.Result = oDownloadManager.DownloadResumableFile(oAppUpdater, true, true);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("AppUpdateViewModel->> BgAppUpdater_DoWork", ex);
            }
        }

        /// <summary>
        /// Starts an external program and returns its exit code when waitforexit is true. It
        /// returns 0 when it does not wait or when starting fails, so a 0 result does not always
        /// mean success.
        /// </summary>
        public int RunProcess(string FileName, string Args, bool waitforexit = true, bool ShellExecute = true, bool createNoWindow = true)
        {
            int exitCode = 0;
            try
            {
                using (Process p = new Process())
                {
                    p.StartInfo.FileName = FileName;
                    p.StartInfo.Arguments = Args;
                    p.StartInfo.UseShellExecute = ShellExecute;
                    p.StartInfo.CreateNoWindow = createNoWindow;
                    // A hidden window style is requested only when createNoWindow is true.
                    if (createNoWindow)
                    {
                        p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    }
                    p.Start();
                    if (waitforexit)
                    {
                        // Blocks until the process exits; ExitCode can only be read after that.
                        p.WaitForExit();
                        exitCode = p.ExitCode;
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("FuncProcessRunner->> RunProcess", ex);
            }
            // Disposing the Process object at the end of the using block releases the handle only;
            // without waiting, the started program keeps running.
            return exitCode;
        }
    }
}
