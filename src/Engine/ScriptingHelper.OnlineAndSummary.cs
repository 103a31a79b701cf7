/*
 * Handles server-pushed events about the expert's session: live-status changes, hire and email
 * count updates, going online, and the end of a chat. UI work is handed to the application
 * dispatcher through cUIThread.UIThread, while status changes go to the database through
 * GlobalObjects.oCallApi.SetExpertStatusIn_DB. The methods share state kept in GlobalObjects, such
 * as the expert status, the current room id, the chat-busy flag and the invite status, which
 * chatEndSummary reads and resets. Four of the six methods catch and log exceptions instead of
 * letting them propagate.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine.Base;
using Newtonsoft.Json.Linq;
using System;
using System.Management;
using System.Windows;
using static MeldeRix.Engine.Base.cAppEnums;
using cAppLogger = MeldeRix.Engine.Utility.cAppLogger;
using FileLogger = MeldeRix.Engine.Utility.cAppLogger;

namespace MeldeRix.Engine
{
    public partial class ScriptingHelper
    {
        /// <summary>
        /// read from TCP message when client goes online or offline
        /// Change in live status
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="liveStatus"></param>
        public void imLiveStatus(dynamic userId, dynamic liveStatus)
        {
            try
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("socketResult userId=" + Convert.ToString(userId) + " - liveStatus=" + Convert.ToString(liveStatus));
                // The main window is closed only when the local status is Online, the id matches
                // the logged-in expert's PsychicId, and liveStatus is negative. For example,
                // liveStatus -1 for the expert's own id exits, while 0 or another user's id does
                // nothing.
                if (GlobalObjects.oExpertStatus == eIcon_image.Online)
                {
                    if (Convert.ToInt32(userId) == GlobalObjects.usr.PsychicId)
                    {
                        // Convert.ToInt32 throws on non-numeric input, and that exception is
                        // logged by the catch below.
                        if (Convert.ToInt32(liveStatus) < 0)
                        {
                            cUIThread.UIThread(Application.Current.Dispatcher, delegate { uiThreadCodeList._mainWindow.WindowExitMethod(); });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("imLiveStatus", ex);
            }
        }

        //When user unhire the customer.
        public void unHireCount(dynamic userId, int hireCount)
        {
            // The window updates run in the dispatcher delegate. _frmEntry is checked for null
            // because it may not be open. UpdateHireCount is called outside the delegate.
            cUIThread.UIThread(Application.Current.Dispatcher, delegate
            {
                uiThreadCodeList._mainWindow.unHireCount(hireCount.ToString());
                if (uiThreadCodeList._frmEntry != null)
                    uiThreadCodeList._frmEntry.refreshList(hireCount);
            });
            UpdateHireCount(hireCount);
        }

        //When user receives email...
        public void unemailCount(dynamic userId, int emailCount, dynamic type)
        {
            cUIThread.UIThread(Application.Current.Dispatcher, delegate
            {
                uiThreadCodeList._mainWindow.unemailCount(Convert.ToString(emailCount));
                if (uiThreadCodeList._frmEntry != null)
                {
                    // Only the exact value "add" adds a notification. Any other type value removes
                    // one.
                    if (type == "add")
                        uiThreadCodeList._frmEntry.AddNewEmailNotification(1); 
                    else
                        uiThreadCodeList._frmEntry.RemoveEmailNotification(1); 
                }
            });
            // FilEmailCount receives the raw type together with the new count.
            FilEmailCount(type, emailCount);
        }

        public void userOnlineNew()
        {
            try
            {
                // The checks run in order: ChatFlag 1 or a running chat leaves the status
                // untouched, and a manual offline forces offline rather than Available.
                if (GlobalObjects.usr.ChatFlag == 1)
                {
                    return;
                }
                if (GlobalObjects.IsChatRunning_Busy)
                {
                    return;
                }

                if (GlobalObjects.IsExpertOfflineManualy)
                {                    
                    MakeForcefullyOffline();
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("userOnlineNew - Expert is offline manually so forcefully offline");
                    return;
                }

                // The API response is ignored here, unlike in userOnline, so a 401 does not close
                // the window on this path.
                GlobalObjects.oCallApi.SetExpertStatusIn_DB(OnlineStatus.Available);

                GlobalObjects.oLogWriterNew.WriteLogVerbose("Expert online : ");
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("userOnlineNew", ex);
            }
        }

        /// <summary>
        /// Sets the expert online and notifies the expert
        /// </summary>
        public void userOnline()
        {
            try
            {
                //Call Api to update expert status as Online in database
                JObject oStatusResponse = JObject.Parse(GlobalObjects.oCallApi.SetExpertStatusIn_DB(OnlineStatus.Available));
                //Null check for safety

                if (oStatusResponse != null)
                {
                    // A status of 401 in the JSON response closes the main window. Any other
                    // status counts as success and shows the online dialog with its sound. Invalid
                    // JSON makes JObject.Parse throw, and that exception is logged below.
                    if (Convert.ToInt32(oStatusResponse["status"]) == 401)
                    {
                        cUIThread.UIThread(Application.Current.Dispatcher, delegate
                        {
                            uiThreadCodeList._mainWindow.WindowExitMethod();
                        });
                    }
                    else
                    { 
                        cDialogNotifier.MessageDialog("You are online. Who's next?", Convert.ToInt32(eMessageType.Success), "", "Online");
                        GlobalObjects.PlaySound(SoundFileName.online);                        
                    }
                }

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("chatRequestNotifyExpert", ex);
            }
        }

        /// <summary>
        /// To Show chat End summary.
        /// </summary>
        public void chatEndSummary(dynamic ChatBeginTimeStampServerUTC, string roomId, string UserId, int endReason, bool expertCrash = false)
        {
            // Stays false unless ExpertEndChat reports that a summary should be shown.
            bool IsCallEndSummary = false;
            try
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("ClienEndChat: - {0} - {1} -{2} -{3}", roomId, UserId, endReason, expertCrash);
                GlobalObjects.StopSound();

                //Check if old callbacks
                if (GlobalObjects.usr.NewRoomid != roomId)
                {
                    // Callbacks for an older room stop here. The finally block still runs, but its
                    // room check keeps the invite state of the current chat intact.
                    return;
                }

                oChatTimeEnd();
                GlobalObjects.StopSound();

                // Clearing this flag lets userOnlineNew set the expert Available again.
                GlobalObjects.IsChatRunning_Busy = false;                

                //1. Check the popop status
                if (GlobalObjects._oInviteStatus == eInviteNotifierResult.ChatInitiated
                    || GlobalObjects._oInviteStatus == eInviteNotifierResult.IsCanceledByUser)
                {
                    //Invite Not Proceeded, Now Reset Call API
                    GlobalObjects.IsChatCanceledByUser = true;
                    // This branch covers an invite that never became a chat. The expert is made
                    // Available with the Online icon and the popup closes. The chat window is
                    // shown again only if the user cancelled.
                    GlobalObjects.oCallApi.SetExpertStatusIn_DB(OnlineStatus.Available);
                    changeIcon(eIcon_image.Online);
                    cDialogNotifier.CloseFrmChatPopUp();

                    if (GlobalObjects._oInviteStatus == eInviteNotifierResult.IsCanceledByUser)
                    {
                        hideshowchatwindow(true);
                    }
                    
                    return;
                }

                //2. Check the Appstatus
                if (GlobalObjects._oInviteStatus == eInviteNotifierResult.Accept)
                {                    
                        // Only an accepted invite relabels the header before the report is
                        // produced.
                        cUIThread.UIThread(Application.Current.Dispatcher, delegate
                        {
                            uiThreadCodeList._mainWindow.header_txt.Content = "HOLD CALL REPORT";
                        });
                }

                {
                    // Reached for every invite state other than ChatInitiated and
                    // IsCanceledByUser. The expert is marked Available before ExpertEndChat runs.
                    hideshowchatwindow(true);
                    GlobalObjects.oCallApi.SetExpertStatusIn_DB(OnlineStatus.Available);
                    IsCallEndSummary = ExpertEndChat(expertCrash, ChatBeginTimeStampServerUTC, endReason, roomId);
                    // If an accepted chat produced no summary, the icon is reset to Online and an
                    // error-type dialog is shown.
                    if (IsCallEndSummary == false && GlobalObjects._oInviteStatus == eInviteNotifierResult.Accept)
                    {
                        changeIcon(eIcon_image.Online);
                    cDialogNotifier.MessageDialog("You are online. Who's next?", Convert.ToInt32(eMessageType.Error), "", "Error");
                        GlobalObjects.oLogWriterNew.WriteLogVerbose("Error - Chat ended while pending...(this should goto the timer and send the report now");
                    }
                }

                if (IsCallEndSummary)//Show summary.
                {
                    // The invite status is reset before the summary popup opens.
                    GlobalObjects._oInviteStatus = eInviteNotifierResult.None;
                    cDialogNotifier.ShowPopup(ePopupType.ChatEndSummary);
                }
                // Set only on this path, not after an early return or an exception.
                GlobalObjects.usr.FlgClientStatus = 1;
                return;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ChatEndSummary", ex);
            }
            finally
            {                
                // Runs on every exit, including the stale-room return, so the charges label and
                // chat timer are updated even for old callbacks.
                lblChargesChat();
                oChatTimeEnd();
                // The invite status is reset and the popup closed only for the current room, so
                // late callbacks from earlier rooms do not disturb it.
                if (GlobalObjects.usr.NewRoomid == roomId)
                {
                    GlobalObjects._oInviteStatus = eInviteNotifierResult.None;
                    cDialogNotifier.CloseFrmChatPopUp();
                }
            }

        }
    }
}
