/*
 * Handles calls that arrive with expert status, log text, incoming messages, logout, offline
 * marking and file uploads, and turns them into API calls, UI dialogs and changes to the shared
 * GlobalObjects state. Each public method wraps its work in try/catch and sends failures to
 * GlobalObjects.oLogWriterNew.LogException, so exceptions never reach the caller. markOffline is
 * the main path: it records the expert as Unavailable, then acts on the API's status and code
 * values, and on a missed invite it may set the expert back Online and call NotifyUser to post a
 * notice to the client through the message API.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using MeldeRix.Engine.Base;
using System.Web.Script.Serialization;
using System.IO;
using MeldeRix.BaseClasses;
using MeldeRix.Engine.Utility;
using System.Windows;
using MeldeRix.ViewModel;
using System.IO.Compression;
using System.Windows.Resources;


namespace MeldeRix.Engine
{
    public partial class ScriptingHelper
    {
        /// <summary>
        /// Logs the value with a "JS=&gt;" prefix so these entries stand apart from entries written
        /// by the C# side.
        /// </summary>
        public void writeFirebaseLog(dynamic logMessage)
        {
            try
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("JS=>" + Convert.ToString(logMessage));
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("File:EngineClasses\\ScriptingHelper.cs : Function:void writeFirebaseLog(dynamic logMessage)", ex);
            }
        }

        /// <summary>
        /// Converts the status to an int and passes it to any subscriber of
        /// eExpertStatusChangedInFirebase. A status that cannot be converted throws, gets logged,
        /// and the event is not raised.
        /// </summary>
        public void expertLoginStatusChanged(dynamic status)
        {
            try
            {
                int flgStatus = Convert.ToInt32(status);
                if (this.eExpertStatusChangedInFirebase != null)
                {
                    this.eExpertStatusChangedInFirebase(flgStatus);
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("File:EngineClasses\\ScriptingHelper.cs : Function:void expertLoginStatusChanged(dynamic status)", ex);
            }
        }

        /// <summary>
        /// Always stores Unavailable for the expert through the API, whatever the flag is.
        /// </summary>
        public void userFailed(bool flag)
        {
            try
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Status unavailable because user is disconnected from network");
                GlobalObjects.oCallApi.SetExpertStatusIn_DB(cAppEnums.OnlineStatus.Unavailable);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("File:EngineClasses\\ScriptingHelper.cs : Function:void userFailed()", ex);
            }
        }

        /// <summary>
        /// Passes the flag straight to expLogout, which does the actual logout.
        /// </summary>
        public void userLogOut(bool flag)
        {
            try
            {
                this.expLogout(flag);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("File:EngineClasses\\ScriptingHelper.cs : Function:void userLogOut(bool flag)", ex);
            }
        }

        public void messageReceived(dynamic flag, dynamic senderId, dynamic message)
        {
            try
            {
                int nFromClientId = Convert.ToInt32(GlobalObjects.usr.FromClientId);
                int nSenderId;
                // A senderId that cannot be converted falls back to the current client's id. For
                // example, "abc" becomes FromClientId, so the message is treated as coming from
                // the client.
                try
                {
                    nSenderId = Convert.ToInt32(senderId);
                }
                catch
                {
                    nSenderId = nFromClientId;
                }
                // Messages whose sender equals the expert's own PsychicId are skipped, so only
                // messages from another party close the invite window and count as new.
                if (nSenderId != GlobalObjects.usr.PsychicId)
                {
                    cWindowsUtils.CloseSpecificWindow(cAppEnums.eWindowNameNotification.frmInvite.ToString());
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("Message Receiver:" + Convert.ToString(senderId) + ";Psy:");
                    // The offline flag is cleared only when both conditions hold: the client had
                    // gone offline and FlgClientStatus is 0.
                    if (GlobalObjects.usr.IsClientWentOffline && GlobalObjects.usr.FlgClientStatus == 0)
                    {
                        GlobalObjects.usr.IsClientWentOffline = false;
                    }
                    this.newMessage();
                    // The time is stored after newMessage runs, using the server clock rather than
                    // local time.
                    this.User_Last_MessageReceivedTime = GlobalObjects.GetServerCurrentDate();
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("File:EngineClasses\\ScriptingHelper.cs Function:void chatInviteResponse(string roomId, bool result)", ex);
            }
        }

        /// <summary>
        /// Reads data.endReason from the response. A missing or empty value gives 0, and "3" gives
        /// 3. A non-numeric value or a missing "data" object throws, gets logged, and also gives 0.
        /// </summary>
        private int GetEndReason(JObject jObject)
        {
            int result;
            try
            {
                string sEndReason = Convert.ToString(((dynamic)jObject)["data"]["endReason"]);
                if (string.IsNullOrEmpty(sEndReason))
                {
                    result = 0;
                }
                else
                {
                    result = Convert.ToInt32(sEndReason);
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("File:EngineClasses\\ScriptingHelper.cs Function:int GetEndReason(JObject jObject)", ex);
                result = 0;
            }
            return result;
        }

        public void markOffline(dynamic sesId, int val)
        {
            try
            {
                JObject jObject = JObject.Parse(GlobalObjects.oCallApi.SetExpertStatusIn_DB(cAppEnums.OnlineStatus.Unavailable));
                if (jObject != null)
                {
                    // A 401 status switches to the Firebase offline handling on the UI dispatcher,
                    // and the code checks below are not reached.
                    if (Convert.ToInt32(((dynamic)jObject)["status"]) == 401)
                    {
                        cUIThread.UIThread(Application.Current.Dispatcher, new Action(StatusOfflineInFB));
                    }
                    else
                    {
                        // Only code 204 leads to a sound or popup. With any other code the method
                        // does nothing more after the status update.
                        if (Convert.ToInt32(((dynamic)jObject)["code"]) == 204)
                        {
                            // A val of 2 takes the missed-invite path. Any other val only plays
                            // the offline sound.
                            if (val == 2)
                            {
                                GlobalObjects.PlaySound(cAppEnums.SoundFileName.missedInvite, false);
                                // The tray stays locked while the missed-invite popup is open. The
                                // finally block unlocks it again on every path, including
                                // exceptions.
                                GlobalObjects.IsTrayLock = true;
                                cDialogNotifier.ShowPopup(cAppEnums.ePopupType.frmMissedInviteAlert, true, "");
                                // The expert's choice is read from the view model's static
                                // oMissedInvite once ShowPopup returns.
                                if (frmMissedInviteAlertViewModel.oMissedInvite == cAppEnums.eMissedInvite.Yes)
                                {
                                    // Choosing Yes unlocks the tray, sets the expert Online and
                                    // tells the current client about the change.
                                    GlobalObjects.IsTrayLock = false;
                                    this.changeLoginStatus(cAppEnums.eStatus.Online);
                                    NotifyUser();
                                }
                                else
                                {
                                    // Any other answer records the offline state as manual, clears
                                    // UserLogin and shows the offline icon.
                                    GlobalObjects.IsExpertOfflineManualy = true;
                                    GlobalObjects.IsOfflineMarkManualy = true;
                                    GlobalObjects.usr.UserLogin = 0;
                                    this.changeIcon(cAppEnums.eIcon_image.Offline);
                                }
                            }
                            else
                            {
                                GlobalObjects.PlaySound(cAppEnums.SoundFileName.offline, false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("File:EngineClasses\\ScriptingHelper.cs Function:void markOffline(dynamic sesId, int val)", ex);
            }
            finally
            {
                GlobalObjects.IsTrayLock = false;
            }
        }

        /// <summary>
        /// Sends a fixed status-change text to the client given by FromClientId. The endpoint is
        /// built from the chat operation type and the current InviteId, and the result is shown in
        /// a dialog.
        /// </summary>
        public void NotifyUser()
        {
            try
            {
                MessageDetails messageDetails = new MessageDetails
                {
                    toUserId = Convert.ToInt32(GlobalObjects.usr.FromClientId),
                    content = "Online/Offline Status Have been changed by Psychic from Website"
                };
                JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
                // JavaScriptSerializer turns the MessageDetails fields into the JSON request body.
                string sMessageJson = javaScriptSerializer.Serialize(messageDetails);
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Requestfor Client=>" + sMessageJson + "&Psychic =>" + cAppEnums.operationtype.Chat + "&Type RoomId=>" + GlobalObjects.usr.InviteId);
                // The URL template comes from the title of MessageSendWithType and is filled in
                // with the numeric value of the Chat operation type and the InviteId.
                JObject jObject = JObject.Parse(GlobalObjects.oCallApi.PostRequest(sMessageJson, string.Format(cEnumHelper.TitleOf(cAppEnums.ApiMessageFunc.MessageSendWithType), (int)cAppEnums.operationtype.Chat, GlobalObjects.usr.InviteId), cAppEnums.RequestType.POST, true));
                if (jObject != null)
                {
                    // Only code 200 counts as success. Any other code shows the error dialog.
                    if (Convert.ToInt32(((dynamic)jObject)["code"]) == 200)
                    {
                        cDialogNotifier.MessageDialog("Info", Convert.ToInt32(cAppEnums.eMessageType.Success), "", "Notification is sent successfully", 0, false, 20);
                    }
                    else
                    {
                        cDialogNotifier.MessageDialog("Info", Convert.ToInt32(cAppEnums.eMessageType.Error), "", "Failed! with code", 0, false, 20);
                    }
                }
                else
                {
                    // This dialog is shown when the parsed response is null.
                    cDialogNotifier.MessageDialog("Info", Convert.ToInt32(cAppEnums.eMessageType.Error), "", "Something went wrong,please try again", 0, false, 20);
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("File:EngineClasses\\ScriptingHelper.cs Function:void notifyUser()", ex);
            }
        }

        /// <summary>
        /// Passes the arguments unchanged to uploadAttachment. Any exception is logged, and the
        /// caller gets no sign of failure.
        /// </summary>
        public void fileupload(int value, string fileName)
        {
            try
            {
                this.uploadAttachment(value, fileName);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("File:EngineClasses\\ScriptingHelper.cs : Function:void fileupload(int value, string fileName)", ex);
            }
        }
    }
}
