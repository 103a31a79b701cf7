/*
 * Handles call-end and chat-invite notifications raised from the hosted web page, and the logout,
 * exit and connectivity transitions of the expert's desktop session. Ending a call stops the
 * sound, closes the incoming-call windows, records a CallEnd activity and raises
 * eSetExpertStatusOnCall. A chat invite records the activity and stores the invitation in
 * GlobalObjects.usr. Only for a room id different from NewRoomid does it play a sound and show the
 * chat popup, through a BackgroundWorker that hands off to the UI dispatcher. Logout and status
 * changes reach the page as script calls queued on _browser with the expert's PsychicId.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Web.Script.Serialization;
using System.Runtime.InteropServices.WindowsRuntime;
using System.ServiceProcess;
using Microsoft.Win32.TaskScheduler;
using MeldeRix.Engine.Base;
using MeldeRix.BaseClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using CefSharp.Wpf;
using System.Windows.Threading;

namespace MeldeRix.Engine
{
    #region Chromium Browser Scripting Base class
    public partial class ScriptingHelper
    {
        /// <summary>
        /// using this method to end the call from client
        /// using this method to set user status as per status return from call notification
        /// </summary>
        public void callingendpopup(dynamic CallId, dynamic CustomerId)
        {
            try
            {
                GlobalObjects.StopSound();
                cWindowsUtils.CloseSpecificWindow("frmIncomingCallCountDown");
                cWindowsUtils.CloseSpecificWindow("frmIncomingCallInformation");
                cWindowsUtils.CloseSpecificWindow("ucIncomingBasicInformation");
                cWindowsUtils.CloseSpecificWindow("ucIncomingAdvanceInfo");
                cWindowsUtils.CloseSpecificWindow("ucMinimizedIncomingCall");

                // Passing false records a CallEnd activity and raises eSetExpertStatusOnCall with
                // false.
                SetExpertStatusAsPerCallStatus(Convert.ToString(CallId), Convert.ToString(CustomerId), false);//end call
            }
            catch (Exception ex)
            {
                // Any failure, including one while closing a window, is logged and swallowed, so
                // the page call returns normally and the later steps are skipped.
                GlobalObjects.oLogWriterNew.LogException("Calling end pop up", ex);
            }
        }

        /// <summary>
        /// IsBusy chooses between CallOn, with the time in the first date slot and an empty end,
        /// and CallEnd, with an empty start and the time in the second slot. The inner try lets the
        /// event still fire when saving the activity throws.
        /// </summary>
        private void SetExpertStatusAsPerCallStatus(string CallId, string CustomerId, bool IsBusy = false)
        {
            try
            {
                #region Call Notification
                try
                {
                    #region Caller Notification

                    cAppEnums.eCallNotificationResult CallNotification = cAppEnums.eCallNotificationResult.None;
                    // One UTC timestamp serves as either the start or the end, depending on the
                    // branch.
                    DateTime ocUserStatusCallonCalltime = DateTime.UtcNow;

                    if (IsBusy == true)
                    {
                        CallNotification = cAppEnums.eCallNotificationResult.CallOn;
                        GlobalObjects.ocUserStatus.SaveCallActivity(GlobalObjects.usr.PsychicId, GlobalObjects.ToCustomDate(ocUserStatusCallonCalltime), "", CallNotification, CallId, CustomerId);
                        GlobalObjects.oLogWriterNew.WriteLogVerbose("SetExpertStatusAsPerCallStatus:Call going on");
                    }
                    else
                    {
                        CallNotification = cAppEnums.eCallNotificationResult.CallEnd;
                        GlobalObjects.ocUserStatus.SaveCallActivity(GlobalObjects.usr.PsychicId, "", GlobalObjects.ToCustomDate(ocUserStatusCallonCalltime), CallNotification, CallId, CustomerId);
                        GlobalObjects.oLogWriterNew.WriteLogVerbose("SetExpertStatusAsPerCallStatus:Call Ended with Call_duration as zero");
                    }

                    #endregion
                }
                catch (Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("CallNotification", ex);
                }

                // The event is raised only when a handler is attached, and the handler receives
                // the same IsBusy value.
                if (eSetExpertStatusOnCall != null)
                    eSetExpertStatusOnCall(IsBusy);

                #endregion
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("SetExpertStatusAsPerCallStatus", ex);
            }
        }

        #region call function in web page

        /// <summary>
        /// The dynamic billing arguments are converted further down. A non-numeric balance makes
        /// Convert.ToDecimal throw after the name, room, invite and client fields are already set,
        /// so GlobalObjects.usr is left partly updated and no popup is shown.
        /// </summary>
        public void chatInvitePopUp(string userName, string roomId, string invitationId, string fromUserId, dynamic balance, dynamic dispCharge, dynamic prefId, dynamic custChatTime)
        {
            // The timestamp is taken before the try, so the saved activity gets the moment the
            // invite arrived.
            DateTime ocUserStatusCallonChattime = DateTime.UtcNow;
            try
            {
                // The cancel flag is reset for every invite, including a repeated one for the same
                // room.
                GlobalObjects.IsChatCanceledByUser = false;

                // This runs before roomId and FromClientId are overwritten below, so the activity
                // is saved with this invitation's room and client as passed in.
                GlobalObjects.ocUserStatus.SaveChatActivity(GlobalObjects.usr.PsychicId, GlobalObjects.ToCustomDate(ocUserStatusCallonChattime), "", 0, cAppEnums.eInviteNotifierResult.ChatInitiated, roomId, fromUserId);
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Save ChatInitiated Activity");

                // oChatTimeEnd and the message-time reset run for every invite, even a duplicate
                // that shows no popup.
                oChatTimeEnd();
                User_Last_MessageReceivedTime = string.Empty;
                GlobalObjects.usr.roomId = roomId;

                // A repeated invite is suppressed here. For example, the first invite for room "A"
                // sets NewRoomid to "A" and shows the popup, while a second invite for "A" only
                // saves the activity and resets the fields above.
                if (GlobalObjects.usr.NewRoomid != roomId)
                {
                    //Changes start here for new Room
                    GlobalObjects.usr.NewRoomid = roomId;
                    GlobalObjects.PlaySound(cAppEnums.SoundFileName.ChatNotify, true);
                    changeIcon(cAppEnums.eIcon_image.Busy);

                    GlobalObjects.usr.ClNameInvite = userName;
                    GlobalObjects.usr.roomId = roomId;
                    GlobalObjects.usr.InviteId = invitationId;
                    GlobalObjects.usr.FromClientId = fromUserId;
                    //Add chat billing
                    GlobalObjects.usr.InviteBalance = Convert.ToDecimal(balance);
                    GlobalObjects.usr.DispCharge = Convert.ToDouble(dispCharge);
                    GlobalObjects.usr.PrefId = Convert.ToString(prefId);
                    GlobalObjects.usr.CustomerChatTime = Convert.ToInt32(custChatTime);

                    GlobalObjects.oLogWriterNew.WriteLogVerbose("Chat pop up Show");

                    // A fresh worker replaces the field on each new room, and the handlers are
                    // attached to that new instance.
                    bgPerformTask = new BackgroundWorker();
                    bgPerformTask.DoWork += new DoWorkEventHandler(bgPerformTask_DoWork);
                    bgPerformTask.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgPerformTask_RunWorkerCompleted);
                    bgPerformTask.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("chatInvitePopUp", ex);
            }
        }

        /// <summary>
        /// This runs on a thread-pool thread. It reads the invitation only from GlobalObjects.usr,
        /// so those fields must be assigned before RunWorkerAsync, as chatInvitePopUp does.
        /// RegularRate is not set in this flow and is passed as it stands.
        /// </summary>
        private void bgPerformTask_DoWork(object sender, DoWorkEventArgs e)
        {
            GlobalObjects.oLogWriterNew.WriteLogVerbose("bgPerformTask_DoWork");
            cUIThread.UIThread(System.Windows.Application.Current.Dispatcher, () =>
            {
                cDialogNotifier.Show_frmChatPopUp(GlobalObjects.usr.ClNameInvite, GlobalObjects.usr.roomId, GlobalObjects.usr.InviteId, GlobalObjects.usr.FromClientId, GlobalObjects.usr.InviteBalance, GlobalObjects.usr.DispCharge, GlobalObjects.usr.PrefId, GlobalObjects.usr.CustomerChatTime, GlobalObjects.usr.RegularRate);
            });
        }

        /// <summary>
        /// This runs once DoWork has returned. It closes the chat popup and clears the cancel flag,
        /// and any exception is logged.
        /// </summary>
        private void bgPerformTask_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Close FrmChatPopUp");
                cDialogNotifier.CloseFrmChatPopUp();
                GlobalObjects.IsChatCanceledByUser = false;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("bgPerformTask_RunWorkerCompleted ", ex);
            }
        }

        public void LogoutInFB()
        {
            try
            {
                // PsychicId is inserted into the script unquoted, as a literal. The extra argument
                // 1 is what sets this call apart from the one-argument call in
                // MakeForcefullyOffline. The script is queued until the page has loaded.
                _browser.ExecuteScriptAsyncWhenPageLoaded(String.Format("expertLogoutScript({0},{1})", GlobalObjects.usr.PsychicId, 1));

                // The tray icon is disposed right after queuing, without waiting for the script to
                // run.
                GlobalObjects.DisposeIcon();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("frmMainVersion2", ex);
            }

        }

        public void LogoutInLocal()
        {
            try
            {
                // The flag is set before userLogOut so that it is already visible while the logout
                // runs.
                GlobalObjects.IsMessageShowWhenUserDeactivatedFromAdminPanel = true;
                GlobalObjects.DisposeIcon();
                userLogOut(true);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("LogoutInLocal", ex);
            }
        }

        public void MakeForcefullyOffline()
        {
            try
            {
                // Same page function as LogoutInFB but with only the id, and the icon is left in
                // place.
                _browser.ExecuteScriptAsyncWhenPageLoaded(String.Format("expertLogoutScript({0})", GlobalObjects.usr.PsychicId));
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("MakeForcefullyOffline", ex);
            }

        }

        public void ExitInFB()
        {
            try
            {
                // Exit uses a separate page function and, like LogoutInFB, disposes the icon
                // afterwards.
                _browser.ExecuteScriptAsyncWhenPageLoaded(String.Format("expertExitScript({0})", GlobalObjects.usr.PsychicId));

                GlobalObjects.DisposeIcon();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ExitInFB", ex);
            }
        }

        #endregion

        private void OnInternetDisconnected()
        {
            try
            {
                // The icon is switched to Offline before oInternetCheck is told the connection is
                // gone, using the same code 2 as the reconnect path.
                changeIcon(cAppEnums.eIcon_image.Offline);
                oInternetCheck(2, false);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("OnInternetDisconnected", ex);
            }
        }

        private void OnInternetConnected()
        {
            try
            {
                // After reporting the reconnect, ChatFlag 1 means a chat was in progress. That
                // chat's room is re-checked and the expert is marked Busy both locally and in the
                // database.
                oInternetCheck(2, true);
                if (GlobalObjects.usr.ChatFlag == 1)
                {
                    CheckChatStatus(GlobalObjects.usr.roomId);
                    changeIcon(cAppEnums.eIcon_image.Busy);
                    GlobalObjects.oCallApi.SetExpertStatusIn_DB(cAppEnums.OnlineStatus.Busy);
                }
                else
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("OnInternetConnected: no chat in progress");
                    // A logged-out expert is not re-marked Available, and the icon is left as it
                    // was.
                    if (!IsLogoutExpert())
                    {
                        changeIcon(cAppEnums.eIcon_image.Online);
                        GlobalObjects.oCallApi.SetExpertStatusIn_DB(cAppEnums.OnlineStatus.Available);
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("OnInternetConnected", ex);
            }
        }

        private void ShowLogoutMessageAndLogout()
        {
            try
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("ShowLogoutMessageAndLogout");
                // The dialog is raised before the logout steps, so the user sees the message while
                // the logout continues.
                cDialogNotifier.MessageDialog("You have been logged out.", (int)cAppEnums.eMessageType.Error, "Message", "Logout", 0, false, 20);
                // UserLogin is cleared before LogoutInFB queues the page logout.
                GlobalObjects.usr.UserLogin = 0;
                LogoutInFB();
                // The icon is changed to Offline after LogoutInFB has already called DisposeIcon.
                changeIcon(cAppEnums.eIcon_image.Offline);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ShowLogoutMessageAndLogout", ex);
            }
        }

        private void SendExpertStatusToPage()
        {
            try
            {
                // The status sent is fixed at 1 in this method.
                int status = 1;
                // The UTC time uses a 24-hour "yyyy-MM-dd HH:mm:ss" format and goes to the page
                // quoted as a string, while the id and status are bare literals.
                _browser.ExecuteScriptAsyncWhenPageLoaded(String.Format("expertStatusScript({0},{1},'{2}')", GlobalObjects.usr.PsychicId, status, DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss")));
                GlobalObjects.oLogWriterNew.WriteLogVerbose("SendExpertStatusToPage: status {0}", status);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("SendExpertStatusToPage", ex);
            }
        }
    }
    #endregion
}
