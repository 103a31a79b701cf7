namespace MeldeRix.ViewModel
{
    using MeldeRix.BaseClasses;
    using MeldeRix.Engine;
    using MeldeRix.Engine.Base;
    using MeldeRix.Engine.Network;
    using MeldeRix.Engine.Utility;
    using MeldeRix.Models;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Forms;
    using Application = System.Windows.Application;

    using static MeldeRix.Engine.Base.cAppEnums;

    public class SplashViewModel : BaseNotifyViewModel
    {
        private BackgroundWorker bgPerformTask;
        private Timer NetCheckTimer = new Timer();
        private ExpertAppUpdate oExpertAppUpdate;
        private int _nFailedConnectionChecks = 0;

        public SplashViewModel()
        {
            try
            {
                NetCheckTimer.Enabled = true;
                NetCheckTimer.Interval = 1000;
                NetCheckTimer.Tick += new EventHandler(NetCheckTimer_Tick);
                NetCheckTimer.Start();

                GlobalObjects.oLogWriterNew.WriteLogVerbose($"{MethodBase.GetCurrentMethod().Name}");

                List<string> arguments = GlobalObjects.GetCommandLineParams().ToList();
                if (arguments.Contains(StopApplicationFromBackgroundProcess))
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("StopApplication");
                    GlobalObjects.oCallApi.SetExpertStatusIn_DB(OnlineStatus.Unavailable);
                    cWindowsUtils.CloseWindow("frmChat");

                    try
                    {
                        if (Directory.Exists(GlobalObjects.GetDownloadedFilesRootPath()))
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("Deleting downloaded folder");
                            Directory.Delete(GlobalObjects.GetDownloadedFilesRootPath(), true);
                        }
                    }
                    catch (Exception e)
                    {
                        GlobalObjects.oLogWriterNew.LogException(MethodBase.GetCurrentMethod().Name, e);
                    }

                    ShutDownApplication(Environment.ExitCode);
                }
                else if (arguments.Contains(cAppEnums.RunFromShellLink) || arguments.Contains(RunFromShellLinkThird))
                {
                    if (arguments.Contains(cAppEnums.RunFromShellLink))
                    {
                        GlobalObjects.oLogWriterNew.WriteLogVerbose($"Starting application from shell link");
                    }
                    else if (arguments.Contains(RunFromShellLinkThird))
                    {
                        GlobalObjects.oLogWriterNew.WriteLogVerbose($"Starting application from shell link third");
                    }
                }
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException(MethodBase.GetCurrentMethod().Name, e);
            }
        }


        public bool isConnected(int retry = 2)
        {
            bool IsResult = false;
            try
            {
                IsResult = cNativeWin32Calls.IsConnectionAvailable();

            }
            catch (Exception ex)
            {
                IsResult = false;
                GlobalObjects.oLogWriterNew.LogException(MethodBase.GetCurrentMethod().Name, ex);
            }
            return IsResult;
        }

        private void NetCheckTimer_Tick(object sender, System.EventArgs e)
        {
            //CheckInternetAvailability
            if (isConnected())
            {
                _nFailedConnectionChecks = 0;
                NetCheckTimer.Enabled = false;
                NetCheckTimer.Stop();
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Internet connection found");
                Application.Current.MainWindow.Show();

                bgPerformTask = new BackgroundWorker();
                bgPerformTask.DoWork += BgPerformTask_DoWork;
                bgPerformTask.RunWorkerAsync();
                bgPerformTask.RunWorkerCompleted += BgPerformTask_RunWorkerCompleted;
            }
            else
            {
                _nFailedConnectionChecks = _nFailedConnectionChecks + 1;
                if (_nFailedConnectionChecks == 1)
                {
                    cDialogNotifier.MessageDialog("No internet connection found!", Convert.ToInt32(eMessageType.Error), "Sorry", "No connection", 0, false, 20);
                }
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Internet connection lost");
                Application.Current.MainWindow.Hide();
            }
        }

        #region "--Method--"
        private void ShutDownApplication(int nExitCode = 0)
        {
            try
            {
                Application.Current.Shutdown(nExitCode);
                Environment.Exit(nExitCode);
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException(MethodBase.GetCurrentMethod().Name, e);
            }
        }

        internal void WindowLoadCompleted()
        {
            try
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose($"{MethodBase.GetCurrentMethod().Name} Start Loader in BackGround");
                cNativeWin32Calls.RefreshTaskbarArea();
                GlobalObjects.oTaskScheduler.DeleteSchedule(GlobalObjects.GetRestartScheduleName());
#if !DEBUG
                GlobalObjects.oLogWriterNew.WriteLogVerbose($"{MethodBase.GetCurrentMethod().Name} Creating Task for Restart");
                GlobalObjects.oTaskScheduler.SetSchedule(new cTaskScheduleSettngs() { FileName = GlobalObjects.GetExecutablePath(), Args = cAppEnums.RunFromShellLink, oScheduleType = Microsoft.Win32.TaskScheduler.TaskTriggerType.Logon });
#endif
                GlobalObjects.oLogWriterNew.WriteLogVerbose($"{MethodBase.GetCurrentMethod().Name} Stop Loader.");
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException(MethodBase.GetCurrentMethod().Name, e);
            }
        }

        private void BgPerformTask_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose($"{MethodBase.GetCurrentMethod().Name} All processes loaded");
                cWindowsUtils.CloseWindow(cAppEnums.LoaderName);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose(Convert.ToString(ex.Message));
            }
        }

        public void FirebaseFile()
        {
            FirebaseTokenDetails firebaseTokenDetails = new FirebaseTokenDetails();
            firebaseTokenDetails.FirebaseRefreshTime = GlobalObjects.usr.FireBaseTokenRefreshTime;
            firebaseTokenDetails.RefreshToken = GlobalObjects.usr.FirebaseToken;
            try
            {
                GlobalObjects.WriteTextFile(ref firebaseTokenDetails, GlobalObjects.GetTokenRefPath());
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException(MethodBase.GetCurrentMethod().Name, e);
            }
            finally
            {
                firebaseTokenDetails = null;
            }
        }

        public void LoadExpertSettings()
        {
            try
            {
                // check if settings file is present
                if (!File.Exists(GlobalObjects.GetSettingsFilePath()))
                {
                    GlobalObjects.usr.AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                }

                SettingsSave details = null;
                GlobalObjects.ReadTextFile(ref details, GlobalObjects.GetSettingsFilePath());

                if (details != null)
                {
                    GlobalObjects.usr.AppVersion = details.AppVersion;
                    GlobalObjects.oKundaliLanguage = (cAppEnums.eGetKundaliLanguage)details.LanguageType;
                }
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException(MethodBase.GetCurrentMethod().Name, e);
            }
        }

        public void OpenLoginForm()
        {
            cDialogNotifier.ShowPopup(cAppEnums.ePopupType.FrmLoginWindow, false);
        }

        public void LoadDetails()
        {
            try
            {
                string objFirebaseTockenResult = String.Empty;
                // check if details file is present
                LoginDetails details = null;
                if (!File.Exists(GlobalObjects.GetUserDetailsFilePath()))
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose($"{MethodBase.GetCurrentMethod().Name} - G_IsUserSettingFileFound false");
                    // Show Login Window
                    OpenLoginForm();
                    return;
                }

                GlobalObjects.ReadTextFile(ref details, GlobalObjects.GetUserDetailsFilePath());

                if (details != null)
                {
                    int daysDifference = (details.AccessTokenExpiry.Date - DateTime.Today.Date).Days;
                    GlobalObjects.oLogWriterNew.WriteLogVerbose($"{MethodBase.GetCurrentMethod().Name} - AccessTokenExpiry - days - {daysDifference}");
                    if (daysDifference < 0)
                    {
                        OpenLoginForm();
                        return;
                    }

                    GlobalObjects.oLogWriterNew.WriteLogVerbose($"{MethodBase.GetCurrentMethod().Name} - AccessTokenExpiry - days - {daysDifference} - good to go");
                    // Get FireBase Token
                    objFirebaseTockenResult = RefreshTokenFirebase(details.AccessToken);
                    if (objFirebaseTockenResult == null)
                    {
                        GlobalObjects.oLogWriterNew.WriteLogVerbose($"{MethodBase.GetCurrentMethod().Name} - objFirebaseTockenResult == null");
                        cDialogNotifier.MessageDialog("Failed to get Firebase token, Going to Login form ...", Convert.ToInt32(eMessageType.Error), "Sorry", "Got error");
                        OpenLoginForm();
                        return;
                    }
                    else if (string.IsNullOrEmpty(objFirebaseTockenResult))
                    {
                        OpenLoginForm();
                        return;
                    }

                    JObject parsedResponse = JObject.Parse(objFirebaseTockenResult);



                    if (Convert.ToInt32(parsedResponse["status_code"]) == 401)
                    {
                        cDialogNotifier.MessageDialog("Login Expired!", Convert.ToInt32(eMessageType.Error), "Sorry", "Error");
                        OpenLoginForm();
                        return;
                    }

                    // Open App
                    if (Convert.ToInt32(parsedResponse["status_code"]) == (int)ResponseCode.Success)
                    {
                        if (GlobalObjects.usr == null)
                            GlobalObjects.usr = new UserDetails();

                        GlobalObjects.usr.FirebaseToken = Convert.ToString(parsedResponse["firebase_id_token"]);
                        GlobalObjects.usr.FireBaseTokenRefreshTime = DateTime.Now;
                        GlobalObjects.usr.AccessToken = details.AccessToken;
                        GlobalObjects.usr.DisplayName = details.DisplayName;
                        GlobalObjects.usr.PsychicId = details.PsychicId;
                        GlobalObjects.usr.IsTest = details.IsTest ? 1 : 0;
                        GlobalObjects.usr.PsychicCategory = details.PsychicCategory;
                        GlobalObjects.usr.ChargePerMin = details.ChargePerMin;
                        GlobalObjects.usr.EmailId = details.UserId;
                        GlobalObjects.usr.Slug = details.Slug;
                        GlobalObjects.usr.DeviceId = details.DeviceId;
                        GlobalObjects.usr.RefreshAccessToken = Convert.ToString(parsedResponse["refresh_token"]);
                        details.FirebaseToken = Convert.ToString(parsedResponse["firebase_id_token"]);
                        details.RefreshAccessToken = Convert.ToString(parsedResponse["refresh_token"]);
                        GlobalObjects.WriteTextFile(ref details, GlobalObjects.GetUserDetailsFilePath());
                        // Load Expert Settings
                        LoadExpertSettings();
                        FirebaseFile();

                        cDialogNotifier.ShowPopup(ePopupType.frmChat, false);
                        // No login window is built on this path, so a login view model takes the
                        // tray's clicks; the tray shows the signed-in layout.
                        cUIThread.UIThread(Application.Current.Dispatcher, () =>
                        {
                            new frmLoginViewModel();
                            GlobalObjects.oShellTrayMenu.CreateShellTrayMenuItems(ref GlobalObjects.oNotifyIconShellTray, true);
                        });
                        GlobalObjects.oLogWriterNew.WriteLogVerbose($"{MethodBase.GetCurrentMethod().Name} - Going to open frmOnlineSettings");

                        // check for App Update
                        oExpertAppUpdate = new ExpertAppUpdate();
                        oExpertAppUpdate.CheckForUpdate(false);

                        GlobalObjects.oLogWriterNew.WriteLogVerbose($"{MethodBase.GetCurrentMethod().Name} - Done");
                        GlobalObjects.IsExpertOfflineItself = false;

                        MemoryManagement.FlushMemory();

                    }
                    else
                    {
                        cDialogNotifier.MessageDialog("Failed to get Firebase token, Going to Login form ...", Convert.ToInt32(eMessageType.Error), "Sorry", "Got error");
                        OpenLoginForm();
                    }

                }

            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException(MethodBase.GetCurrentMethod().Name, e);

                cWindowsUtils.CloseWindow(LoaderName);

            }
            finally
            {
                oExpertAppUpdate = null;
            }

        }
        #endregion

        #region "--Backgound Method--"
        private void BgPerformTask_DoWork(object sender, DoWorkEventArgs e)
        {
            //Load Data
            LoadDetails();

        }
        #endregion

        #region "--Method to Refresh Firebase Token--"

        public string RefreshTokenFirebase(string accessToken)
        {

            string strResult = string.Empty;


            try
            {
                // Get FireBase Token
                strResult = GlobalObjects.oCallApi.GetRequest(cEnumHelper.TitleOf(ApiAccountsFunc.GetFireBaseToken), accessToken);
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException(MethodBase.GetCurrentMethod().Name, e);

                if (File.Exists(GlobalObjects.GetUserDetailsFilePath()))
                {
                    GlobalObjects.usr.PsychicId = 0;
                    GlobalObjects.usr.UserLogin = (int)cAppEnums.Login.Offline;
                }
            }

            GlobalObjects.oLogWriterNew.WriteLogVerbose(MethodBase.GetCurrentMethod().Name + "---- strResult received = " + !string.IsNullOrEmpty(strResult));
            return strResult;

        }



        #endregion
    }
}
