/*
 * Exposes methods that javascript in the embedded CefSharp browser calls during a chat session,
 * plus private helpers for them. Loosely typed values from the page are converted, then passed to
 * subscribed events, to the main chat form on the WPF dispatcher thread, or back into the page as
 * scripts built with EscapeForScript. Several methods read and change shared state on
 * GlobalObjects, such as the expert's status, the login flag and the user record.
 * CheckTokenAndLogoutExpert relies on IsLogoutExpert asking the server whether the session is
 * still valid, and runs the whole logout sequence when it is not. Where a try block is present,
 * exceptions are logged and not rethrown, so the calling page gets no error.
 */
namespace MeldeRix.Engine
{
    #region Using Directives

    using System;

    using CefSharp;

    using MeldeRix.BaseClasses;
    using MeldeRix.Engine.Base;
    using MeldeRix.Engine.Utility;

    using Newtonsoft.Json.Linq;

    using System.Windows;

    #endregion

    /// <summary>Methods allowable for javascript</summary>
    public partial class ScriptingHelper
    {
        #region Methods

        /// <summary>extends or pauses the chat timer</summary>
        /// <param name="LeftTimeInSecond">remaining time in seconds</param>
        public void extendTimer(object LeftTimeInSecond)
        {
            try
            {
                if (ePauseExtendTime != null)
                {
                    this.ePauseExtendTime(true, (int)Convert.ToDouble(LeftTimeInSecond));
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ScriptingHelper.SendWelcomeMessage", ex);
            }
        }

        /// <summary>sends the message</summary>
        /// <param name="sWelcomeMessage">message to be sent</param>
        public void SendWelcomeMessage(string sWelcomeMessage)
        {
            try
            {
                // The message is escaped before it goes inside single quotes, so a quote or line
                // break cannot end the javascript string early; for example It's is sent as It\'s.
                this._browser.ExecuteScriptAsyncWhenPageLoaded(string.Format("SendMessage('{0}')", EscapeForScript(sWelcomeMessage)));
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ScriptingHelper.SendWelcomeMessage", ex);
            }
        }

        /// <summary>
        /// The begin timestamp is only logged; the visible effect is the call to hideshowchatwindow
        /// with false.
        /// </summary>
        public void showChatForm(object BeginTimeStamp)
        {
            try
            {
                string sBeginTimeStamp = Convert.ToString(BeginTimeStamp);
                GlobalObjects.oLogWriterNew.WriteLogVerbose("showChatForm -> BeginTimeStamp : " + Convert.ToString(sBeginTimeStamp));
                this.hideshowchatwindow.Invoke(false);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ScriptingHelper.showChatForm", ex);
            }
        }

        public void userTypingStatus(object UserTypeStatus)
        {
            try
            {
                cAppEnums.eChatTyping eChatTypingStatus = cAppEnums.eChatTyping.Idle;
                int IntChatTypingStatus;
                // A value that is not an integer string, including null, leaves the status at
                // Idle. An integer is cast straight to the enum, so a number with no named member
                // is passed on unchanged.
                if (Int32.TryParse(Convert.ToString(UserTypeStatus), out IntChatTypingStatus))
                {
                    eChatTypingStatus = (cAppEnums.eChatTyping)IntChatTypingStatus;
                }
                if (this.eUserTypingStatus != null)
                {
                    this.eUserTypingStatus(eChatTypingStatus);
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ScriptingHelper.SendWelcomeMessage", ex);
            }
        }

        /// <summary>
        /// From a timer (IsTimerCheck true) the server is asked only when the expert is logged in
        /// and not busy on a call. Otherwise the check always runs. The same flag later picks the
        /// local or FB logout path.
        /// </summary>
        public void CheckTokenAndLogoutExpert(bool IsTimerCheck)
        {
            try
            {
                bool IsLogout = false;
                if (IsTimerCheck)
                {
                    // A busy expert who is on a call skips the server check, so IsLogout stays
                    // false and the timer never logs them out.
                    if (GlobalObjects.oExpertStatus == cAppEnums.eIcon_image.Busy && GlobalObjects.IsExpertBusyOnCall)
                    {
                        IsLogout = false;
                    }
                    else if (GlobalObjects.usr.UserLogin == 1)
                    {
                        IsLogout = IsLogoutExpert();
                    }
                }
                else
                {
                    IsLogout = IsLogoutExpert();
                }

                // The steps run in this order: update the status node, clear the login flag,
                // record a PhysicOut attendance entry, show the Offline icon, upload attendance,
                // and only then log out.
                if (IsLogout)
                {
                    //Set user Active
                    UpdateNodeValues(cAppEnums.eActivityStatus.Active, 5);
                    GlobalObjects.usr.UserLogin = 0;
                    GlobalObjects.ocAttendance.InsertAttendance(GlobalObjects.usr.PsychicId, cAppEnums.eAttendance.PhysicOut, cAppEnums.eLoginLogoutReason.Logout);
                    this.changeIcon(cAppEnums.eIcon_image.Offline);
                    this.oUploadAttendance();
                    // Timer-triggered logouts use LogoutInLocal; logouts requested from the page
                    // use LogoutInFB.
                    if (IsTimerCheck)
                    {
                        this.LogoutInLocal();
                    }
                    else
                    {
                        this.LogoutInFB();
                    }
                    GlobalObjects.IsMessageShowWhenUserDeactivatedFromAdminPanel = true;

                    GlobalObjects.oLogWriterNew.WriteLogVerbose("Your login session has expired due to inactivity, Login to continue.");
                    cDialogNotifier.MessageDialog("Login Session Expired", Convert.ToInt32(cAppEnums.eMessageType.Error), "Your login session has expired due to inactivity, Login to continue.", "", 0, false, 20);
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ScriptingHelper.CheckTokenAndLogoutExpert", ex);
            }
        }

        /// <summary>
        /// Posts the running assembly version, an empty ExpertID and IsCheckAppVersion=true to the
        /// ExpertAppUpdate endpoint. Only a statuscode of 401 in the JSON reply means logout. A
        /// missing statuscode converts to 0, and a reply that fails to parse is logged, so both
        /// return false and the expert stays logged in.
        /// </summary>
        private Boolean IsLogoutExpert()
        {
            Boolean IsLogout = false;
            try
            {
                string strParameters = "?ExpertID=&Version=" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString() + "&IsCheckAppVersion=true";
                string resultObj = GlobalObjects.oCallApi.PostRequest(strParameters, cEnumHelper.TitleOf(cAppEnums.ApiAccountsFunc.ExpertAppUpdate), cAppEnums.RequestType.POST, true);
                var jsonObj = JObject.Parse(resultObj);
                int statuscode = Convert.ToInt32(jsonObj["statuscode"]);
                if (statuscode == 401)
                {
                    IsLogout = true;
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ScriptingHelper.IsLogoutExpert", ex);
            }
            return IsLogout;
        }

        /// <summary>
        /// Pushes the current status to the database and the page only when all of these hold: the
        /// flag is true, the expert did not go offline manually, the user is a logged-in expert
        /// with a PsychicId, and the status is not Offline.
        /// </summary>
        public void chagestatusexpert(bool obj)
        {
            // The log line records IsOfflineMarkManualy, not the obj argument.
            GlobalObjects.oLogWriterNew.WriteLogVerbose("chagestatusexpert called theStatus: " + GlobalObjects.IsOfflineMarkManualy.ToString() + "-");
            if (!obj)
            {
                return;
            }

            if (GlobalObjects.IsOfflineMarkManualy)
            {
                return;
            }

            if (GlobalObjects.usr.UserLogin != 1 || GlobalObjects.usr.PsychicId == 0)
            {
                return;
            }

            // Busy is stored as Busy in the database. Every other status that is not Offline is
            // stored as Available. Then SetOnlineState runs in the page with the PsychicId and the
            // escaped display name.
            if (GlobalObjects.oExpertStatus != cAppEnums.eIcon_image.Offline)
            {
                if (GlobalObjects.oExpertStatus == cAppEnums.eIcon_image.Busy)
                {
                    GlobalObjects.oCallApi.SetExpertStatusIn_DB(cAppEnums.OnlineStatus.Busy);
                }
                else
                {
                    GlobalObjects.oCallApi.SetExpertStatusIn_DB(cAppEnums.OnlineStatus.Available);
                }

                this._browser.ExecuteScriptAsyncWhenPageLoaded(string.Format("SetOnlineState('{0}', '{1}');", GlobalObjects.usr.PsychicId, EscapeForScript(GlobalObjects.usr.DisplayName)));
                GlobalObjects.oLogWriterNew.WriteLogVerbose("ScriptingHelper.chagestatusexpert completed successfully");
            }
        }

        public void clientCheck(bool ClientStatus)
        {
            GlobalObjects.oLogWriterNew.WriteLogVerbose("ClientCheck called by update profile js |ClientStatus:" + GlobalObjects.usr.FlgClientStatus);
            // The choice rests on the user record's FlgClientStatus: a value of 0 shows the
            // client-disabled popup on the UI thread, and any other value does nothing.
            if (GlobalObjects.usr.FlgClientStatus == 0)
            {
                cUIThread.UIThread(Application.Current.Dispatcher, GlobalObjects.frmChatMain.speakClientDisablePopup);
            }
        }

        /// <summary>Used for chat(HTML)</summary>
        private void FrmEnd_oChatEvent(bool flag)
        {
            // The system-message handler runs on the UI thread only while IsMessageReceived is
            // false.
            if (!GlobalObjects.IsMessageReceived)
            {
                cUIThread.UIThread(Application.Current.Dispatcher, GlobalObjects.frmChatMain.recieveSystemMessage);
            }
        }

        public void conRecChatStatus(int chatStatus)
        {
            // The event is raised through the dispatcher because calls from javascript can arrive
            // off the UI thread, and handlers may touch WPF controls.
            cUIThread.UIThread(Application.Current.Dispatcher, delegate
            {
                try
                {
                    if (this.oManualEvent_UpdateChatButton != null)
                    {
                        this.oManualEvent_UpdateChatButton(chatStatus);
                    }
                }
                catch (Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("ScriptingHelper.conRecChatStatus", ex);
                }
            });
        }

        public void ExtendTime(int minutes)
        {
            // Like the methods below, this forwards to frmChatMain on the dispatcher thread,
            // because the form's controls must be changed there.
            cUIThread.UIThread(Application.Current.Dispatcher, delegate
            {
                GlobalObjects.frmChatMain.ExtendTime(minutes);
            });
        }

        public void ResumePauseTimer()
        {
            cUIThread.UIThread(Application.Current.Dispatcher, GlobalObjects.frmChatMain.ResumePauseTimer);

        }

        public void UpdateCharge(double charges)
        {
            cUIThread.UIThread(Application.Current.Dispatcher, delegate
            {
                GlobalObjects.frmChatMain.UpdateCharge(charges);
            });
        }

        public void updateChargeAPI(string roomId, double chargeExtend)
        {
            cUIThread.UIThread(Application.Current.Dispatcher, delegate
            {
                // Each call creates a new roomCheckWeb and passes the room id and the extended
                // charge, with 0 and false as the remaining arguments.
                MeldeRix.Engine.Business.roomCheckWeb roomCheckObj = new Business.roomCheckWeb();
                roomCheckObj.UpdateExpertDetailsAPI(roomId, chargeExtend, 0, false);
            });
        }

        public void logssend()
        {
            try
            {
                // The upload-message flag is cleared before ExpSendLog is invoked.
                GlobalObjects.IsMessageShowWhenLogUpload = false;
                // The argument 1 is passed to ExpSendLog as given; any failure is logged under the
                // Testforsendlogs tag.
                this.ExpSendLog(1);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("Testforsendlogs", ex);
            }
        }

        /// <summary>Escapes a value for use inside a single-quoted javascript string</summary>
        private static string EscapeForScript(string value)
        {
            // Backslashes are escaped first. Escaping them last would double the backslash just
            // added before a quote, so a'b would become a\\'b, and the quote would end the string.
            // Null becomes an empty string.
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        #endregion
    }
}
