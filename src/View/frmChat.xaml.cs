using MeldeRix.BaseClasses;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using MeldeRix.Models;
using MeldeRix.ShellTray;
using CefSharp;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace MeldeRix.View
{
    /// <summary>
    /// The chat window, the program's main window while an expert is signed in: it hosts the
    /// service's chat page, registers the page bridge (ScriptingHelper) with it and handles the
    /// bridge's events. It is shown for a chat and hidden between chats.
    /// </summary>
    public partial class frmChat : Window
    {
        #region Variables/Declarations

        public ScriptingHelper _scriptingHelper;
        private DispatcherTimer dtTickerConnectivity;
        /// <summary>
        /// Runs while the chat is paused and adds each second to GlobalObjects.tsPausePaidTimer.
        /// </summary>
        private DispatcherTimer dtPausePaidTimer;
        private FirebaseMethods oFirebaseMethods;
        private ChatAttachment oChatAttachment;
        private QuestionHireCount oQuestionHireCount;
        private ExpertAppUpdate oExpertAppUpdate;
        private SendExpertLogs oSendExpertLogs;

        #endregion

        #region Constructor

        public frmChat()
        {
            InitializeComponent();
            Name = "frmChat";
            try
            {
                browser.Address = GlobalObjects.GetChatPageUrl();
                _scriptingHelper = new ScriptingHelper(browser);
                browser.JavascriptObjectRepository.Register("scriptingHelper", _scriptingHelper, true, BindingOptions.DefaultBinder);

                _scriptingHelper.hideshowchatwindow += _scriptingHelper_hideshowchatwindow;
                _scriptingHelper.oInternetCheck += _scriptingHelper_oInternetCheck;
                _scriptingHelper.newMessage += _scriptingHelper_newMessage;
                _scriptingHelper.ChargeUpdateLp += _scriptingHelper_ChargeUpdateLp;
                _scriptingHelper.ExpSendLog += _scriptingHelper_ExpSendLog;
                _scriptingHelper.oChatTimeEnd += _scriptingHelper_oChatTimeEnd;
                _scriptingHelper.changeIcon += _scriptingHelper_changeIcon;
                _scriptingHelper.changeLoginStatus += _scriptingHelper_changeLoginStatus;
                _scriptingHelper.MsgEmailCount += _scriptingHelper_MsgEmailCount;
                _scriptingHelper.oUploadAttendance += _scriptingHelper_oUploadAttendance;
                _scriptingHelper.FreeTimeVisibleEvent += _scriptingHelper_FreeTimeVisibleEvent;
                _scriptingHelper.lblChargesChat += _scriptingHelper_lblChargesChat;
                _scriptingHelper.eSetExpertStatusOnCall += _scriptingHelper_eSetExpertStatusOnCall;
                _scriptingHelper.eUserTypingStatus += _scriptingHelper_eUserTypingStatus;
                _scriptingHelper.ePauseExtendTime += _scriptingHelper_ePauseExtendTime;
                _scriptingHelper.eExpertStatusChangedInFirebase += _scriptingHelper_eExpertStatusChangedInFirebase;
                _scriptingHelper.oManualEvent_UpdateChatButton += _scriptingHelper_oManualEvent_UpdateChatButton;

                dtPausePaidTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
                dtPausePaidTimer.Tick += DtPausePaidTimer_Tick;

                dtTickerConnectivity = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
                dtTickerConnectivity.Tick += _scriptingHelper.dtTickerConnectivity;
                dtTickerConnectivity.Start();

                // CallInitFunction waits five seconds before it hands the page the expert's
                // details, so it runs off the UI thread.
                Task.Run(() => _scriptingHelper.CallInitFunction());
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("frmChat", ex);
            }
        }

        #endregion

        #region Window Events

        /// <summary>
        /// The models that handle the bridge's events are created once the window is shown, when
        /// cDialogNotifier.ofrmChat holds it (FirebaseMethods subscribes through it).
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                oFirebaseMethods = new FirebaseMethods();

                oChatAttachment = new ChatAttachment();
                _scriptingHelper.uploadAttachment += oChatAttachment.uploadingAttachment;
                _scriptingHelper.downAttachment += oChatAttachment.downloadingAttachment;

                oQuestionHireCount = new QuestionHireCount();
                _scriptingHelper.unReadQuestionHire += oQuestionHireCount.unReadQuestionHire;

                oExpertAppUpdate = new ExpertAppUpdate();
                _scriptingHelper.winAppUpdate += oExpertAppUpdate.windowsAppUpdate;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("Window_SourceInitialized", ex);
            }
        }

        /// <summary>
        /// Closed from its title bar while the expert is signed in, the window hides as
        /// hideshowchatwindow(true) does. CloseMainForm clears ofrmChat first, so logout closes it.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (cDialogNotifier.ofrmChat == this)
            {
                e.Cancel = true;
                Hide();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                dtTickerConnectivity?.Stop();
                dtPausePaidTimer?.Stop();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("Window_Closed", ex);
            }
        }

        private void DtPausePaidTimer_Tick(object sender, EventArgs e)
        {
            GlobalObjects.tsPausePaidTimer = GlobalObjects.tsPausePaidTimer.Add(TimeSpan.FromSeconds(1));
        }

        #endregion

        #region ScriptingHelper Events

        private void _scriptingHelper_hideshowchatwindow(bool IsHideChatWindow)
        {
            cUIThread.UIThread(Dispatcher, () =>
            {
                try
                {
                    if (IsHideChatWindow)
                    {
                        Hide();
                    }
                    else
                    {
                        Show();
                        Activate();
                    }
                }
                catch (Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("hideshowchatwindow", ex);
                }
            });
        }

        private void _scriptingHelper_oInternetCheck(int type, bool flag)
        {
            try
            {
                if (flag)
                {
                    cDialogNotifier.ShowHideDialogBox();
                }
                else
                {
                    cDialogNotifier.ShowDialogBoxAsNoInternet();
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("oInternetCheck", ex);
            }
        }

        /// <summary>
        /// A message from the client: the end-chat dialogs read this before they end the chat.
        /// </summary>
        private void _scriptingHelper_newMessage()
        {
            GlobalObjects.IsMessageReceived = true;
        }

        private void _scriptingHelper_ChargeUpdateLp(double ExpertCharge, string platform)
        {
            cUIThread.UIThread(Dispatcher, () => UpdateCharge(ExpertCharge));
        }

        private void _scriptingHelper_ExpSendLog(int UserId)
        {
            try
            {
                oSendExpertLogs = new SendExpertLogs();
                oSendExpertLogs.SendLog();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ExpSendLog", ex);
            }
        }

        /// <summary>
        /// The chat's time is over: the pause count stops (its total stays for the summary).
        /// </summary>
        private void _scriptingHelper_oChatTimeEnd()
        {
            cUIThread.UIThread(Dispatcher, () => dtPausePaidTimer.Stop());
        }

        /// <summary>
        /// The expert's status: kept in GlobalObjects.oExpertStatus and shown by the tray icon.
        /// </summary>
        private void _scriptingHelper_changeIcon(cAppEnums.eIcon_image icon)
        {
            try
            {
                GlobalObjects.oExpertStatus = icon;
                cUIThread.UIThread(Dispatcher, () => GlobalObjects.oShellTrayMenu?.ShellTrayIcon(icon));
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("changeIcon", ex);
            }
        }

        /// <summary>
        /// The status goes the way of the tray's Status menu: server status, UserLogin, icon and
        /// page.
        /// </summary>
        private void _scriptingHelper_changeLoginStatus(cAppEnums.eStatus status)
        {
            cUIThread.UIThread(Dispatcher, () => GlobalObjects.oShellTrayMenu?.ShellTrayStatusMenu(status));
        }

        /// <summary>
        /// New or read e-mails: the tray's count follows, and a new one is announced.
        /// </summary>
        private void _scriptingHelper_MsgEmailCount()
        {
            try
            {
                cShellTrayMenu.EmailCount = GlobalObjects.Message_Email_Count;
                if (GlobalObjects.Message_Email_Type == "add")
                {
                    GlobalObjects.PlaySound(cAppEnums.SoundFileName.EmailNotify, false);
                    cDialogNotifier.ShowPopup(cAppEnums.ePopupType.frmMessageEmailPopup);
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("MsgEmailCount", ex);
            }
        }

        private void _scriptingHelper_oUploadAttendance()
        {
            try
            {
                new BaseMethods().UploadLog(cAppEnums.UploadingFileName.attendance);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("oUploadAttendance", ex);
            }
        }

        /// <summary>
        /// Raised when an accepted chat starts: its pause count starts from zero.
        /// </summary>
        private void _scriptingHelper_FreeTimeVisibleEvent(bool IsVisiable)
        {
            GlobalObjects.tsPausePaidTimer = TimeSpan.Zero;
            cUIThread.UIThread(Dispatcher, () =>
            {
                lblFreeTime.Visibility = IsVisiable ? Visibility.Visible : Visibility.Collapsed;
            });
        }

        private void _scriptingHelper_lblChargesChat()
        {
            cUIThread.UIThread(Dispatcher, () =>
            {
                lblCharges.Content = "";
                lblTyping.Content = "";
            });
        }

        private void _scriptingHelper_eSetExpertStatusOnCall(bool IsExpertOnCall)
        {
            try
            {
                GlobalObjects.IsExpertBusyOnCall = IsExpertOnCall;
                GlobalObjects.oCallApi.SetExpertStatusIn_DB(IsExpertOnCall ? cAppEnums.OnlineStatus.Busy : cAppEnums.OnlineStatus.Available);
                _scriptingHelper_changeIcon(IsExpertOnCall ? cAppEnums.eIcon_image.Busy : cAppEnums.eIcon_image.Online);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("eSetExpertStatusOnCall", ex);
            }
        }

        private void _scriptingHelper_eUserTypingStatus(cAppEnums.eChatTyping oChatTyping)
        {
            cUIThread.UIThread(Dispatcher, () =>
            {
                lblTyping.Content = oChatTyping == cAppEnums.eChatTyping.Typing ? "typing..." : "";
            });
        }

        /// <summary>
        /// A pause starts the pause count; an extension ends it.
        /// </summary>
        private void _scriptingHelper_ePauseExtendTime(bool IsExtend, int nLeftTimeInSecond)
        {
            cUIThread.UIThread(Dispatcher, () =>
            {
                if (IsExtend)
                    dtPausePaidTimer.Stop();
                else
                    dtPausePaidTimer.Start();
            });
        }

        /// <summary>
        /// The status the page holds for the expert (an OnlineStatus number) is shown by the icon.
        /// </summary>
        private void _scriptingHelper_eExpertStatusChangedInFirebase(int nExpertStatus)
        {
            if (nExpertStatus == (int)cAppEnums.OnlineStatus.Available)
                _scriptingHelper_changeIcon(cAppEnums.eIcon_image.Online);
            else if (nExpertStatus == (int)cAppEnums.OnlineStatus.Busy)
                _scriptingHelper_changeIcon(cAppEnums.eIcon_image.Busy);
            else
                _scriptingHelper_changeIcon(cAppEnums.eIcon_image.Offline);
        }

        private void _scriptingHelper_oManualEvent_UpdateChatButton(int chatStatus)
        {
            lblChatStatus.Content = Convert.ToString(chatStatus);
        }

        #endregion

        #region Methods called by the ScriptingHelper

        /// <summary>
        /// The client's account can't chat any more: the expert is told.
        /// </summary>
        public void speakClientDisablePopup()
        {
            Pop("The customer has left the chat.", cAppEnums.NotificationType.Error);
        }

        /// <summary>
        /// The client went offline and no message came back: the chat ends as a customer
        /// exception.
        /// </summary>
        public void recieveSystemMessage()
        {
            _scriptingHelper.EndChat(cAppEnums.eChatEndNotifier.CustomerException);
        }

        public void ResumePauseTimer()
        {
            dtPausePaidTimer.Stop();
        }

        /// <summary>
        /// The client bought more minutes: they are added to the chat's paid time.
        /// </summary>
        public void ExtendTime(int minutes)
        {
            try
            {
                dtPausePaidTimer.Stop();
                GlobalObjects.usr.PaidTime = Convert.ToString(Convert.ToInt32(GlobalObjects.usr.PaidTime) + minutes);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ExtendTime", ex);
            }
        }

        public void UpdateCharge(double charges)
        {
            lblCharges.Content = Convert.ToString(charges);
        }

        /// <summary>
        /// The expert's session ended on the server: the local logout closes this window and
        /// shows the login window.
        /// </summary>
        public void WindowExitMethod()
        {
            _scriptingHelper.LogoutInLocal();
        }

        public void unHireCount(string sHireCount)
        {
            lblHireCount.Content = sHireCount;
        }

        public void unemailCount(string sEmailCount)
        {
            lblEmailCount.Content = sEmailCount;
        }

        /// <summary>
        /// The tray's question-hire count.
        /// </summary>
        public void refreshList(int nHireCount)
        {
            cShellTrayMenu.QHCount = nHireCount;
        }

        public void AddNewEmailNotification(int nCount)
        {
            cShellTrayMenu.EmailCount = cShellTrayMenu.EmailCount + nCount;
        }

        public void RemoveEmailNotification(int nCount)
        {
            cShellTrayMenu.EmailCount = Math.Max(0, cShellTrayMenu.EmailCount - nCount);
        }

        /// <summary>
        /// A notice to the expert, as a message dialog of the same kind (error or success).
        /// </summary>
        public void Pop(string sText, cAppEnums.NotificationType oNotificationType)
        {
            cDialogNotifier.MessageDialog(sText, (int)oNotificationType, "", "Ok", 0, false, 20);
        }

        /// <summary>
        /// The connection came back during a chat: the chat window of that room comes forward.
        /// </summary>
        public void PopFromNotification(string roomId)
        {
            if (GlobalObjects.usr.NewRoomid == roomId)
            {
                Show();
                Activate();
            }
        }

        /// <summary>
        /// The service set the expert available (true or 1) or not.
        /// </summary>
        public void UpdatePsychicAvailStatus(object flag)
        {
            try
            {
                string sFlag = Convert.ToString(flag).ToLower();
                bool bAvailable = sFlag == "true" || sFlag == "1";
                GlobalObjects.oCallApi.SetExpertStatusIn_DB(bAvailable ? cAppEnums.OnlineStatus.Available : cAppEnums.OnlineStatus.Unavailable);
                _scriptingHelper_changeIcon(bAvailable ? cAppEnums.eIcon_image.Online : cAppEnums.eIcon_image.Offline);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("UpdatePsychicAvailStatus", ex);
            }
        }

        public void SwitchDarkTheme(bool bIsDark)
        {
            Background = bIsDark ? Brushes.Black : Brushes.White;
        }

        public void SelectMyBookings()
        {
            tabMyBookings.IsSelected = true;
        }

        #endregion
    }
}
