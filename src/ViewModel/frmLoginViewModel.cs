/*
 * Backs the login window and, while it is the newest instance, answers the system tray menu. The
 * constructor sets the window to Normal and calls GetEvent, which moves the tray's handlers from
 * the previous instance (kept in the static oTrayViewModel) to this one and rebuilds the
 * signed-out tray when needed. The Login_Psychic command runs LoginUser, which checks the
 * connection and the typed credentials, minimizes the window, shows a loader and starts
 * bgPerformTask_DoWork on a BackgroundWorker. That method posts the login request and branches on
 * the returned status. On success it saves or deletes the remember-me file, fills
 * GlobalObjects.usr from the response, writes the user-details and token files, then opens the
 * chat popup and the signed-in tray. Tray clicks pass through oShellTrayMenu_eShellTrayMenu, and
 * status changes pass through oShellTrayMenu_eShellTrayStatusMenu; almost every method logs its
 * exceptions instead of rethrowing them.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Network;
using MeldeRix.Models;
using MeldeRix.Engine.Utility;
using MeldeRix.ShellTray;
using MeldeRix.View;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Web;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MeldeRix.ViewModel
{
    /// <summary>
    /// View model of the login window: it holds the credentials typed in or reloaded from the
    /// remember-me file, exposes the login, cancel and remember commands, and exposes a bindable
    /// window state that the login flow uses to minimize and restore the window.
    /// </summary>
    public class frmLoginViewModel : BaseNotifyViewModel
    {

        #region Delegate

        /// <summary>
        /// Signature of RefreshLoginCredential; the subscriber receives the email and password to
        /// put back into the view.
        /// </summary>
        public delegate void delRefreshLoginCredential(string sEmailId, string sPassword);

        #endregion

        #region Field

        private string _emailId;
        private string _password;
        private bool _IsCheckBoxRemember;
        /// <summary>
        /// A new worker is created on each accepted login attempt, so the network login in
        /// bgPerformTask_DoWork runs off the UI thread.
        /// </summary>
        private BackgroundWorker bgPerformTask;
        /// <summary>
        /// Holds the log sender only while a SendLogs tray click is handled; the finally block of
        /// the tray handler clears it.
        /// </summary>
        private SendExpertLogs oSendExpertLogs;
        /// <summary>
        /// Holds the updater only while an Update tray click is handled; it is cleared in the same
        /// finally block as oSendExpertLogs.
        /// </summary>
        private ExpertAppUpdate oExpertAppUpdate;
        /// <summary>
        /// Backing field of CurWindowState; the login and update paths flip it between Minimized
        /// and Normal.
        /// </summary>
        private WindowState _curWindowState;

        /// <summary>
        /// The view model whose handlers the tray's events call.
        /// </summary>
        private static frmLoginViewModel oTrayViewModel;

        #endregion

        #region Event

        /// <summary>
        /// Raised only by RefillLoginCredential, and only when at least one handler is attached.
        /// </summary>
        public event delRefreshLoginCredential RefreshLoginCredential;


        #endregion

        #region Property

        /// <summary>
        /// Set by the view, by GetPassword from the remember-me file, and blanked by
        /// RefillLoginCredential; like every property here, its setter raises OnPropertyChanged
        /// with its own name so bindings refresh.
        /// </summary>
        public string EmailId
        {
            get { return _emailId; }
            set
            {
                _emailId = value;
                OnPropertyChanged("EmailId");
            }
        }

        /// <summary>
        /// Not fed by the view's typing: LoginUser copies it from the PasswordBox passed as the
        /// command parameter, and GetPassword may load it from the remember-me file.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// Backed by _Isvisible, which starts as true.
        /// </summary>
        public bool Isvisible
        {
            get { return _Isvisible; }
            set
            {
                _Isvisible = value;
                OnPropertyChanged("Isvisible");
            }
        }

        /// <summary>
        /// After a successful login, this decides whether the credentials are written to the
        /// remember-me file or the file is deleted; GetPassword sets it true whenever that file
        /// exists.
        /// </summary>
        public bool IsCheckBoxRemember
        {
            get { return _IsCheckBoxRemember; }
            set
            {
                _IsCheckBoxRemember = value;
                OnPropertyChanged("IsCheckBoxRemember");
            }
        }

        /// <summary>
        /// Minimized while a login or update runs; set back to Normal when the login worker
        /// completes, when LoginUser throws, or after CheckForUpdate returns.
        /// </summary>
        public WindowState CurWindowState
        {
            get { return _curWindowState; }
            set
            {
                _curWindowState = value;
                OnPropertyChanged("CurWindowState");
            }
        }

        #endregion

        #region Command

        /// <summary>
        /// Each getter builds a new DelegateCommand; the login and cancel commands are enabled by
        /// CanExecute, which is inherited through BaseNotifyViewModel, and Login_Psychic expects
        /// the PasswordBox as its parameter.
        /// </summary>
        public ICommand Login_Psychic { get { return new DelegateCommand(LoginUser, param => this.CanExecute); } }
        public ICommand Cancel { get { return new DelegateCommand(CancelUser, param => this.CanExecute); } }
        public ICommand RememberMe { get { return new DelegateCommand(RememberMeClicked); } }

        /// <summary>
        /// Turns the Unix-time expiry numbers in the login response into DateTime values for
        /// GlobalObjects.usr.
        /// </summary>
        private UnixDateTimeConvertor uxDateTime = new UnixDateTimeConvertor();
        private bool _Isvisible = true;

        void RememberMeClicked(object obj)
        {
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Tray wiring happens as the object is built; if it fails, the error is logged and the
        /// view model is still created.
        /// </summary>
        public frmLoginViewModel()
        {
            try
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("");

                CurWindowState = WindowState.Normal;

                GetEvent();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        /// <summary>
        /// GetPassword runs first because it may reload the email and password and tick
        /// IsCheckBoxRemember from the saved file. With the box ticked, the saved pair is sent to
        /// the view. Otherwise EmailId is cleared and blanks are sent. For example, when the file
        /// exists, the box becomes true and its email and password reach the subscriber.
        /// </summary>
        void RefillLoginCredential()
        {
            try
            {
                if (RefreshLoginCredential != null)
                {
                    string sPassword = GetPassword();
                    if (IsCheckBoxRemember)
                    {
                        RefreshLoginCredential(this.EmailId, sPassword);
                    }
                    else
                    {
                        // Clearing through the property, not the field, so the bound email box
                        // empties too.
                        this.EmailId = "";
                        RefreshLoginCredential(this.EmailId, "");
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        /// <summary>
        /// When the remember-me file exists, it is read into a User, its email and password are
        /// copied into the properties with change notifications, and the box is ticked. Either way,
        /// the current Password is returned. So with no file, the result is whatever password the
        /// view model already held, and if reading fails before that point, the result is the empty
        /// string.
        /// </summary>
        public string GetPassword()
        {
            string passsword = string.Empty;
            try
            {
                if (File.Exists(GlobalObjects.GetRemembermeDetailsPath()))
                {
                    User rmemberdetails = new User();
                    GlobalObjects.ReadTextFile<User>(ref rmemberdetails, GlobalObjects.GetRemembermeDetailsPath());
                    this.EmailId = rmemberdetails.email;
                    this.Password = rmemberdetails.password;
                    this.IsCheckBoxRemember = true;
                }
                // Read after the optional reload, so a saved password takes precedence over one
                // held earlier.
                passsword = Password;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }

            return passsword;
        }

        #endregion

        #region Method

        /// <summary>
        /// Runs from the constructor in this order: detach the previous instance's four handlers,
        /// make this instance the static target, rebuild the tray if an expert was signed in or no
        /// tray icon exists yet, attach the new handlers, and refresh the taskbar area.
        /// </summary>
        public void GetEvent()
        {
            try
            {
                // Only the view model built last takes the tray's clicks; the one before it lets go.
                if (oTrayViewModel != null)
                {
                    GlobalObjects.oShellTrayMenu.eShellTrayMenu -= oTrayViewModel.oShellTrayMenu_eShellTrayMenu;
                    GlobalObjects.oShellTrayMenu.eShellTrayStatusMenu -= oTrayViewModel.oShellTrayMenu_eShellTrayStatusMenu;
                    GlobalObjects.oShellTrayMenu.eShellTrayAlertMenu -= oTrayViewModel.oShellTrayMenu_eShellTrayAlertMenu;
                    GlobalObjects.eShellTrayMenuClick -= oTrayViewModel.GlobalObjects_eShellTrayMenuClick;
                }
                oTrayViewModel = this;

                // A login window after a sign-in means a logout: the tray goes back to the
                // signed-out layout.
                if (GlobalObjects.oShellTrayMenu.IsExpertLoggedIn || GlobalObjects.oNotifyIconShellTray == null)
                {
                    // false asks for the signed-out menu, the opposite of the true passed after a
                    // login in bgPerformTask_DoWork; the icon is passed by ref, so the call can
                    // assign it when it is still null.
                    GlobalObjects.oShellTrayMenu.CreateShellTrayMenuItems(ref GlobalObjects.oNotifyIconShellTray, false);
                }

                GlobalObjects.oShellTrayMenu.eShellTrayMenu += new cShellTrayMenu.delShellTrayMenu(oShellTrayMenu_eShellTrayMenu);
                GlobalObjects.oShellTrayMenu.eShellTrayStatusMenu += new cShellTrayMenu.delShellTrayStausMenu(oShellTrayMenu_eShellTrayStatusMenu);
                GlobalObjects.oShellTrayMenu.eShellTrayAlertMenu += new cShellTrayMenu.delShellTrayAlertMenu(oShellTrayMenu_eShellTrayAlertMenu);
                cNativeWin32Calls.RefreshTaskbarArea();

                // A second way into the same menu switch, raised through GlobalObjects instead of
                // the tray menu object.
                GlobalObjects.eShellTrayMenuClick += GlobalObjects_eShellTrayMenuClick;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        /// <summary>
        /// Forwards the GlobalObjects click to oShellTrayMenu_eShellTrayMenu, so both click sources
        /// run the same cases.
        /// </summary>
        private void GlobalObjects_eShellTrayMenuClick(cAppEnums.eShellTrayMenuType oShellTrayMenuType)
        {
            try
            {
                oShellTrayMenu_eShellTrayMenu(oShellTrayMenuType);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        /// <summary>
        /// Opens the About popup; failures are logged here rather than passed up to the menu
        /// handler.
        /// </summary>
        public void oSystemTrayAbout()
        {
            try
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("");
                cDialogNotifier.ShowPopup(cAppEnums.ePopupType.AboutUs, false);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        /// <summary>
        /// No try block: an exception rises to oShellTrayMenu_eShellTrayMenu, which catches and
        /// logs it.
        /// </summary>
        public void oSystemTraySetting()
        {
            cDialogNotifier.ShowPopup(cAppEnums.ePopupType.frmSettings, false);
        }

        /// <summary>
        /// Dispatches one tray menu choice; menu types without a case do nothing. The finally block
        /// drops the log sender and updater after every choice, so each lives only for the click
        /// that made it.
        /// </summary>
        private void oShellTrayMenu_eShellTrayMenu(cAppEnums.eShellTrayMenuType oShellTrayMenuType)
        {
            try
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("");
                switch (oShellTrayMenuType)
                {
                    case cAppEnums.eShellTrayMenuType.About:
                        oSystemTrayAbout();
                        break;
                    case cAppEnums.eShellTrayMenuType.Options:
                        oSystemTraySetting();
                        break;
                    case cAppEnums.eShellTrayMenuType.SendLogs:
                        // Sending logs and updating both need a connection; without one, a warning
                        // dialog is all that happens.
                        if (cNativeWin32Calls.IsConnectionAvailable())
                        {
                            // Logs sent from the tray always tell their result.
                            GlobalObjects.IsMessageShowWhenLogUpload = true;
                            // A new sender for each click, released by the finally block below.
                            oSendExpertLogs = new SendExpertLogs();
                            oSendExpertLogs.SendLog();
                        }
                        else
                        {
                            cDialogNotifier.MessageDialog("No Internet connection detected", cAppEnums.DialogIcon.Error, "Warning");
                        }
                        break;
                    case cAppEnums.eShellTrayMenuType.Help:
                        Process.Start(GlobalObjects.GetSupport_URL());
                        break;
                    case cAppEnums.eShellTrayMenuType.Profile:
                        // The profile URL is a format string whose placeholder takes the slug
                        // stored in GlobalObjects.usr at login.
                        Process.Start(string.Format(GlobalObjects.GetProfile_URL(), GlobalObjects.usr.Slug));
                        break;
                    case cAppEnums.eShellTrayMenuType.Update:
                        if (cNativeWin32Calls.IsConnectionAvailable())
                        {
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("");
                            // The window is minimized while the update check runs and set back to
                            // Normal once CheckForUpdate(true) returns.
                            CurWindowState = WindowState.Minimized;
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("");
                            oExpertAppUpdate = new ExpertAppUpdate();
                            oExpertAppUpdate.CheckForUpdate(true);
                            CurWindowState = WindowState.Normal;
                            GlobalObjects.oLogWriterNew.WriteLogVerbose("");
                        }
                        else
                        {
                            cDialogNotifier.MessageDialog("No Internet connection detected", cAppEnums.DialogIcon.Error, "Warning");
                        }
                        break;
                    case cAppEnums.eShellTrayMenuType.Login:
                        //RefillLoginCredential has been called up to ensure that after logout in app and reopening of login window we are supposed see email and password despite check box being uncheck. 
                        GlobalObjects.oLogWriterNew.WriteLogVerbose("");
                        if (CurWindowState == WindowState.Normal)
                        {
                            RefillLoginCredential();
                        }
                        else
                        {
                            RefillLoginCredential();
                        }
                        break;
                    case cAppEnums.eShellTrayMenuType.Logout:
                        // The page bridge's logout: userLogOut raises expLogout, which FirebaseMethods
                        // handles (status, token, files, login window).
                        GlobalObjects.usr.UserLogin = (int)cAppEnums.Login.Offline;
                        cDialogNotifier.ofrmChat?._scriptingHelper.userLogOut(true);
                        break;
                    case cAppEnums.eShellTrayMenuType.ChatHistory:
                        cDialogNotifier.ShowPopup(cAppEnums.ePopupType.frmChatHistory, false);
                        break;
                    case cAppEnums.eShellTrayMenuType.MissedCallChat:
                        cDialogNotifier.ShowPopup(cAppEnums.ePopupType.frmMissedCallChat, false);
                        break;
                    case cAppEnums.eShellTrayMenuType.Exit:
                        GlobalObjects.oLogWriterNew.WriteLogVerbose("");
                        // The status becomes Unavailable in the database before shutdown is queued
                        // on the dispatcher through cUIThread.
                        GlobalObjects.oCallApi.SetExpertStatusIn_DB(cAppEnums.OnlineStatus.Unavailable);
                        cUIThread.UIThread(Application.Current.Dispatcher, () =>
                        {
                            Application.Current.Shutdown();
                        });
                        cNativeWin32Calls.RefreshTaskbarArea();
                        break;
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
            finally
            {
                oSendExpertLogs = null;
                oExpertAppUpdate = null;
            }
        }

        /// <summary>
        /// Online or Offline from the tray: the status is set in the database, the tray icon and
        /// GlobalObjects.oExpertStatus follow it, and the page is told as the page bridge does.
        /// Offline is asked first (frmYesNoMessageDialog) and, on Yes, is a manual offline.
        /// </summary>
        private void oShellTrayMenu_eShellTrayStatusMenu(cAppEnums.eStatus oShellTrayMenuStatusType)
        {
            try
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Tray status: " + oShellTrayMenuStatusType);
                switch (oShellTrayMenuStatusType)
                {
                    case cAppEnums.eStatus.Online:
                        // Choosing Online clears both manual-offline flags, undoing what
                        // SetExpertForcefullyOffline set.
                        GlobalObjects.IsExpertOfflineManualy = false;
                        GlobalObjects.IsOfflineMarkManualy = false;
                        GlobalObjects.usr.UserLogin = (int)cAppEnums.Login.Online;
                        // The database is updated first, then the tray icon, then the page, if a
                        // chat form exists.
                        GlobalObjects.oCallApi.SetExpertStatusIn_DB(cAppEnums.OnlineStatus.Available);
                        GlobalObjects.oShellTrayMenu.ShellTrayIcon(cAppEnums.eIcon_image.Online);
                        cDialogNotifier.ofrmChat?._scriptingHelper.StatusOnlineInFB();
                        break;
                    case cAppEnums.eStatus.Offline:
                        // A new modal dialog for each Offline click; its
                        // eSetExpertForcefullyOffline event is what sets the status, not this
                        // switch.
                        frmYesNoMessageDialog ofrmYesNoMessageDialog = new frmYesNoMessageDialog();
                        ofrmYesNoMessageDialog.eSetExpertForcefullyOffline += SetExpertForcefullyOffline;
                        ofrmYesNoMessageDialog.ShowDialog();
                        break;
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("oShellTrayMenu_eShellTrayStatusMenu", ex);
            }
        }

        /// <summary>
        /// Does the reverse of the Online case: both manual flags become true, the login flag is
        /// Offline, the database status is Unavailable, the icon is Offline, and the page's
        /// MakeForcefullyOffline runs when a chat form exists.
        /// </summary>
        private void SetExpertForcefullyOffline(bool IsSetOffline)
        {
            try
            {
                GlobalObjects.IsExpertOfflineManualy = true;
                GlobalObjects.IsOfflineMarkManualy = true;
                GlobalObjects.usr.UserLogin = (int)cAppEnums.Login.Offline;
                GlobalObjects.oCallApi.SetExpertStatusIn_DB(cAppEnums.OnlineStatus.Unavailable);
                GlobalObjects.oShellTrayMenu.ShellTrayIcon(cAppEnums.eIcon_image.Offline);
                cDialogNotifier.ofrmChat?._scriptingHelper.MakeForcefullyOffline();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("SetExpertForcefullyOffline", ex);
            }
        }

        /// <summary>
        /// Only the Message alert type opens a popup; other alert types are ignored.
        /// </summary>
        private void oShellTrayMenu_eShellTrayAlertMenu(cAppEnums.eAlertMenuType oShellTrayAlertStatusType)
        {
            try
            {
                if (oShellTrayAlertStatusType == cAppEnums.eAlertMenuType.Message)
                {
                    cDialogNotifier.ShowPopup(cAppEnums.ePopupType.frmMessageEmailPopup, false);
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("oShellTrayMenu_eShellTrayAlertMenu", ex);
            }
        }

        /// <summary>
        /// Minimizes and hides the window found by cWindowsUtils for this view model; hiding keeps
        /// the window object, so it can be shown again.
        /// </summary>
        private void CancelUser(object oCommandParameter)
        {
            try
            {
                CurWindowState = WindowState.Minimized;
                var ofrmLoginView = cWindowsUtils.GetCorresponingWindow<frmLoginViewModel>(this);
                ofrmLoginView.Hide();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        /// <summary>
        /// Requires a connection, or the warning dialog ends it; a null parameter does nothing.
        /// Both fields must be non-blank after trimming, so a password of only spaces is rejected
        /// with the error dialog. An accepted pair minimizes the window, shows the loader and
        /// starts the worker, whose completion handler closes the loader and restores the window.
        /// </summary>
        internal void LoginUser(object oCommandParameter)
        {
            try
            {
                if (!cNativeWin32Calls.IsConnectionAvailable())
                {
                    cDialogNotifier.MessageDialog("No Internet connection detected", cAppEnums.DialogIcon.Error, "Warning");
                    return;
                }

                GlobalObjects.oLogWriterNew.WriteLogVerbose("");
                if (oCommandParameter != null)
                {
                    var oPasswordBox = oCommandParameter as PasswordBox;
                    this.Password = oPasswordBox.Password;
                    // A null EmailId becomes empty, so the Trim calls below have a string to work
                    // on.
                    if (string.IsNullOrEmpty(EmailId))
                    {
                        EmailId = string.Empty;
                    }
                    // Only the email is written to the log; the password is not.
                    GlobalObjects.oLogWriterNew.WriteLogVerbose(@"EmailId is - {0}: ",EmailId);
                    if (this.Password.Trim() != "" && this.EmailId.Trim() != "")
                    {
                        CurWindowState = WindowState.Minimized;
                        cDialogNotifier.ShowPopup(cAppEnums.ePopupType.frmLoader, false);


                        GlobalObjects.oLogWriterNew.WriteLogVerbose("");
                        bgPerformTask = new BackgroundWorker();
                        bgPerformTask.DoWork += bgPerformTask_DoWork;
                        bgPerformTask.RunWorkerAsync();
                        bgPerformTask.RunWorkerCompleted += bgPerformTask_RunWorkerCompleted;
                        GlobalObjects.oLogWriterNew.WriteLogVerbose("");
                    }
                    else
                    {
                        cDialogNotifier.MessageDialog("Please Enter valid EmailId and Password..!", Convert.ToInt32(cAppEnums.eMessageType.Error));
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
                // The window comes back to Normal so the user can try again after a failure here.
                CurWindowState = WindowState.Normal;
            }
        }

        /// <summary>
        /// Runs after bgPerformTask_DoWork, which catches its own exceptions and returns early on
        /// refusals, so the loader is closed and the window restored whether the login succeeded or
        /// not; the manual-offline flag is also cleared.
        /// </summary>
        void bgPerformTask_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                cWindowsUtils.CloseWindow("ProgressLoader");
                CurWindowState = WindowState.Normal;
                GlobalObjects.IsExpertOfflineManualy = false;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        public void fun()
        {
            
        }
       
        /// <summary>
        /// Reached when the login response status is 417. Everything runs on the dispatcher through
        /// cUIThread because it shows a modal dialog. On Yes, it posts ForceFullyCleanExpertStatus
        /// with the same credentials, role and machine values as the login, and then only tells the
        /// user whether they may log in again; it does not retry the login.
        /// </summary>
        private void FreeBusyExpert()
        {
            try
            {
                cUIThread.UIThread(Application.Current.Dispatcher, () =>
                {
                    try
                    {
                        frmCommonMessageDialog oFreeBusyExpert = new frmCommonMessageDialog("You are currently logged into the Seer app, would you like to stop and continue here?",
                                                                   eCommonMessageDialogType.YesNo);
                        oFreeBusyExpert.ShowDialog();
                        if (oFreeBusyExpert.oDialogResult == eCommonMessageDialogResult.Yes)
                        {
                            ExpertStatusClean dExpertStatusClean = new ExpertStatusClean();
                            dExpertStatusClean.email = EmailId.Trim();
                            dExpertStatusClean.password = Password.Trim();
                            dExpertStatusClean.rememberMe = IsCheckBoxRemember;
                            // 3 is the same role value the login request sends.
                            dExpertStatusClean.userRoleType = 3;
                            // The GetCrcInt64 value of the MAC address, as a string, is the same
                            // machine value sent at login as macaddress and device identification.
                            dExpertStatusClean.macaddress = cNativeWin32Calls.GetMACAddress().GetCrcInt64().ToString();
                            dExpertStatusClean.appVersion = Convert.ToString(Assembly.GetExecutingAssembly().GetName().Version);
                            string dForceFullyCleanExpertStatus_data = new JavaScriptSerializer().Serialize(dExpertStatusClean);
                            JObject joForceFullyCleanExpertStatus_resp = JObject.Parse(GlobalObjects.oCallApi.PostRequest(dForceFullyCleanExpertStatus_data,
                                                                                            cEnumHelper.TitleOf(cAppEnums.ApiAccountsFunc.ForceFullyCleanExpertStatus),
                                                                                            cAppEnums.RequestType.POST));
                            // Only the response status is read; any other value shows the generic
                            // error.
                            if (Convert.ToInt32(joForceFullyCleanExpertStatus_resp["status"]) == (int)ResponseCode.Success)
                            {
                                cDialogNotifier.MessageDialog("You may now login..!", cAppEnums.DialogIcon.Success);
                            }
                            else
                                cDialogNotifier.MessageDialog("Oops..! Something went wrong. Please try again.", cAppEnums.DialogIcon.Error);
                        }
                    }
                    catch (Exception ex)
                    {
                        GlobalObjects.oLogWriterNew.LogException("", ex);
                    }
                });
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        /// <summary>
        /// Runs on the worker thread. It builds the login request, posts it, refuses on a failed
        /// status, a listed display name, a false role or a blocked account, and otherwise fills
        /// GlobalObjects.usr, writes the details files and opens the chat. Exceptions are logged
        /// here, so the completion handler still restores the window.
        /// </summary>
        private void bgPerformTask_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Splits on commas only, with no trimming. For example, "a,b" gives "a" and "b",
                // but "a, b" gives "a" and " b", and matching below is exact.
                string[] dummyExpertsList = GlobalObjects.GetDummayExpertList().Split(',');
                Login_Main userDet = new Login_Main()
                {
                    user = new User()
                    {
                        email = EmailId.Trim(),
                        password = Password.Trim(),
                        rememberMe = true,
                        role = 3,
                        macaddress = cNativeWin32Calls.GetMACAddress().GetCrcInt64().ToString(),
                        appVersion = Convert.ToString(Assembly.GetExecutingAssembly().GetName().Version),
                        osVersion = GlobalObjects.GetOSFriendlyName(),
                    },
                    device = new Device()
                    {
                        identificationType = 2,
                        identification = cNativeWin32Calls.GetMACAddress().GetCrcInt64().ToString(),
                        platform = (int)cAppEnums.Platform.Windows,
                        brand = "DESKTOP",
                        model = "DESKTOP",

                    }
                };

                string resp = "";
                bool userRoleType = true;
                bool isUserBlocked = false;

                // The whole request, credentials included, is serialized as JSON; only the email
                // goes to the log.
                var ser = new JavaScriptSerializer().Serialize(userDet);
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Login Request : " + EmailId.Trim());
                resp = GlobalObjects.oCallApi.PostRequest(ser, cEnumHelper.TitleOf(cAppEnums.ApiAccountsFunc.LoginAPI), cAppEnums.RequestType.POST);
                // An empty reply shows an error and returns without touching UserLogin.
                if (string.IsNullOrEmpty(resp)) { cDialogNotifier.MessageDialog("Error while login, please try again in sometime or contact support", Convert.ToInt32(cAppEnums.eMessageType.Error)); return; }
                JObject jObject = JObject.Parse(resp);
                // Any status other than success ends the attempt with UserLogin set to Offline.
                // The status is then mapped: 400 means too many attempts, 417 runs FreeBusyExpert,
                // 406 means already logged in, and anything else gets the generic server message.
                if (Convert.ToInt32(jObject["status"]) != (int)ResponseCode.Success) //check for logged in or not
                {
                    try
                    {
                        if (Convert.ToInt32(jObject["status"]) == 400) //ask user to try after the time given.
                            cDialogNotifier.MessageDialog("You have exceeded the maximum login attempts, please try after some time.", cAppEnums.DialogIcon.Error);
                        else if (Convert.ToInt32(jObject["status"]) == 417)
                            FreeBusyExpert();
                        else if (Convert.ToInt32(jObject["status"]) == 406)   //Already Logged in
                            cDialogNotifier.MessageDialog("Already Logged in. Please try to login After some time", cAppEnums.DialogIcon.Error);
                        else
                            cDialogNotifier.MessageDialog("Error contacting server for authentication!, Please try after sometime.", cAppEnums.DialogIcon.Error);
                    }
                    catch (Exception ex)
                    {
                        GlobalObjects.oLogWriterNew.LogException("", ex);
                    }

                    GlobalObjects.usr.UserLogin = (int)cAppEnums.Login.Offline;
                    return;
                }
                else if (dummyExpertsList.Contains(Convert.ToString(jObject["content"]["userDet"]["displayName"])))
                {
                    cDialogNotifier.MessageDialog("You are not authorized to use this login.", Convert.ToInt32(cAppEnums.eMessageType.Error));
                    return;
                }


                // With the box ticked, the trimmed email and password and role 3 are saved for
                // GetPassword to reload; otherwise the file is deleted and any error from the
                // delete is ignored.
                if (IsCheckBoxRemember)
                {
                    User usrDetail = new User() { email = EmailId.Trim(), password = Password.Trim(), role = 3 };
                    GlobalObjects.WriteTextFile<User>(ref usrDetail, GlobalObjects.GetRemembermeDetailsPath());
                }
                else
                {
                    try { File.Delete(GlobalObjects.GetRemembermeDetailsPath()); } catch { }
                }

                // The role name is converted to a boolean, and false refuses the login; the
                // blocked flag is read the same way.
                userRoleType = Convert.ToBoolean(jObject["content"]["user"]["role"]["name"]);
                isUserBlocked = Convert.ToBoolean(jObject["content"]["user"]["blocked"]);

                GlobalObjects.oLogWriterNew.WriteLogVerbose("res userrole: {" + userRoleType.ToString() + "}");
                // A refused role sets UserLogin to Offline and closes the login window before
                // showing the message.
                if (!userRoleType)
                {
                    GlobalObjects.usr.UserLogin = (int)cAppEnums.Login.Offline;
                    cWindowsUtils.CloseWindow("frmLoginView");
                    cDialogNotifier.MessageDialog("You are not authorize to use Seer app.", Convert.ToInt32(cAppEnums.eMessageType.Error));

                    return;
                }

                // A blocked account ends the same way as a refused role: Offline, window closed,
                // message.
                if (isUserBlocked)
                {
                    GlobalObjects.usr.UserLogin = (int)cAppEnums.Login.Offline;
                    cWindowsUtils.CloseWindow("frmLoginView");
                    cDialogNotifier.MessageDialog("Identified account irregularities, kindly contact support for login access.", Convert.ToInt32(cAppEnums.eMessageType.Error));
                    return;
                }

                GlobalObjects.FillCategoryAndLastModifiedTime("");

                // resp now holds the FirebaseToken from the response, not the raw reply, and is
                // later stored in usr and in the details file.
                resp = Convert.ToString(jObject["content"]["user"]["FirebaseToken"]);


                GlobalObjects.usr.AccessToken = Convert.ToString(jObject["content"]["user"]["accessToken"]["token"]);
                // Both expiry values are parsed as integers and turned into local times through
                // uxDateTime below; if one is missing or not an integer, long.Parse throws, the
                // catch ends the login, and GlobalObjects.usr is left partly filled.
                long AccessTokenExpiry = long.Parse(Convert.ToString(jObject["content"]["user"]["accessToken"]["expired"]));
                GlobalObjects.usr.RefreshAccessToken = Convert.ToString(jObject["content"]["user"]["refreshToken"]["token"]);
                long RefreshAccessTokenExpiry = long.Parse(Convert.ToString(jObject["content"]["user"]["refreshToken"]["expired"]));
                GlobalObjects.usr.Slug = Convert.ToString(jObject["content"]["psychic"]["slug"]);
                GlobalObjects.usr.AccessTokenExpiry = uxDateTime.ReadJson(AccessTokenExpiry).ToLocalTime();
                GlobalObjects.usr.RefreshAccessTokenExpiry = uxDateTime.ReadJson(RefreshAccessTokenExpiry).ToLocalTime();
                GlobalObjects.usr.DeviceId = Convert.ToInt32(jObject["content"]["msWebsocketDevice"]["id"]);
                GlobalObjects.usr.PsychicId = Convert.ToInt32(jObject["content"]["psychic"]["id"]);
                GlobalObjects.usr.IsTest = Convert.ToInt32(jObject["content"]["user"]["test"]);

                // Fetches the details for the PsychicId just stored; a status other than success
                // leaves ChargePerMin at 0.0.
                JObject getPsychicDetailsResp = JObject.Parse(GlobalObjects.oCallApi.GetRequest(String.Format(cEnumHelper.TitleOf(cAppEnums.ApiPsychidDetails.GetPsychidDetails)
                                                                                                           , GlobalObjects.usr.PsychicId), "", true));
                if (Convert.ToInt32(getPsychicDetailsResp["status"]) == (int)ResponseCode.Success)
                {
                    GlobalObjects.usr.ChargePerMin = Convert.ToDouble(getPsychicDetailsResp["content"]["data"]["charging_pricing_strategy"]);
                }
                else
                {
                    GlobalObjects.usr.ChargePerMin = 0.0;
                }
                GlobalObjects.usr.EmailId = EmailId;
                GlobalObjects.usr.FirebaseToken = resp;
                GlobalObjects.usr.DisplayName = Convert.ToString(jObject["content"]["userDet"]["displayName"]).Trim();
                // Both Firebase times are stamped now; FirebaseFile writes the refresh time into
                // the token file.
                GlobalObjects.usr.FirebaseTokenExpiry = DateTime.Now;
                GlobalObjects.usr.FireBaseTokenRefreshTime = DateTime.Now;
                GlobalObjects.usr.RefreshAccessToken = Convert.ToString(jObject["content"]["user"]["refreshToken"]["token"]);


                // A snapshot of GlobalObjects.usr written to the user-details file.
                // PsychicCategory is copied as usr already holds it, since this method does not
                // assign it.
                LoginDetails rememberDet = new LoginDetails();
                rememberDet.UserId = EmailId;
                rememberDet.Password = Password;
                rememberDet.FirebaseToken = resp;
                rememberDet.AccessToken = Convert.ToString(jObject["content"]["user"]["accessToken"]["token"]);
                rememberDet.RefreshAccessToken = Convert.ToString(jObject["content"]["user"]["refreshToken"]["token"]);
                rememberDet.AccessTokenExpiry = GlobalObjects.usr.AccessTokenExpiry;
                rememberDet.RefreshAccessTokenExpiry = GlobalObjects.usr.RefreshAccessTokenExpiry;
                rememberDet.DisplayName = GlobalObjects.usr.DisplayName;
                rememberDet.PsychicId = GlobalObjects.usr.PsychicId;
                rememberDet.IsTest = GlobalObjects.usr.IsTest == 1 ? true : false;
                rememberDet.PsychicCategory = GlobalObjects.usr.PsychicCategory;
                rememberDet.ChargePerMin = GlobalObjects.usr.ChargePerMin;
                rememberDet.FirebaseTokenExpiry = GlobalObjects.usr.FirebaseTokenExpiry;
                rememberDet.Slug = GlobalObjects.usr.Slug;
                rememberDet.DeviceId = Convert.ToInt32(jObject["content"]["msWebsocketDevice"]["id"]);

                GlobalObjects.WriteTextFile<LoginDetails>(ref rememberDet, GlobalObjects.GetUserDetailsFilePath());
                rememberDet = null;

                // Called after the usr fields are set, because FirebaseFile reads the token and
                // refresh time from them.
                FirebaseFile();

                cDialogNotifier.ShowPopup(cAppEnums.ePopupType.frmChat, false);
                // Signed in: the tray shows the signed-in layout, built on the UI thread.
                cUIThread.UIThread(Application.Current.Dispatcher, () =>
                {
                    GlobalObjects.oShellTrayMenu.CreateShellTrayMenuItems(ref GlobalObjects.oNotifyIconShellTray, true);
                });
                cDialogNotifier.MessageDialog(" Welcome !", cAppEnums.DialogIcon.Success, "Welcome!");
                cWindowsUtils.CloseWindow("frmLoginView");
                // Marks that the expert is not offline by their own action once the login
                // completes.
                GlobalObjects.IsExpertOfflineItself = false;
                MemoryManagement.FlushMemory();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        /// <summary>
        /// Copies the Firebase token and refresh time from GlobalObjects.usr into the token file,
        /// but only when that file already exists; otherwise nothing is written. It must run after
        /// those usr fields are set.
        /// </summary>
        public void FirebaseFile()
        {
            FirebaseTokenDetails oFirebaseTokenDetails = new FirebaseTokenDetails();
            GlobalObjects.oLogWriterNew.WriteLogVerbose("");
            try
            {
                oFirebaseTokenDetails.FirebaseRefreshTime = GlobalObjects.usr.FireBaseTokenRefreshTime;
                oFirebaseTokenDetails.RefreshToken = GlobalObjects.usr.FirebaseToken;
                GlobalObjects.oLogWriterNew.WriteLogVerbose("");
                if (File.Exists(GlobalObjects.GetTokenRefPath()))
                {
                    GlobalObjects.WriteTextFile<FirebaseTokenDetails>(ref oFirebaseTokenDetails, GlobalObjects.GetTokenRefPath());
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
            finally
            {
                oFirebaseTokenDetails = null;
            }
        }
        #endregion

    }
}
