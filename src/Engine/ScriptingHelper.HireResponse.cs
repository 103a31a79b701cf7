/*
 * Handles an expert's reply to a chat invitation and the events that end or interrupt a chat, as
 * part of the partial ScriptingHelper class. Nearly all state lives in the shared GlobalObjects,
 * mainly its usr fields, the expert status icon and the API client, so these methods read and
 * write values that other members rely on. ExpertHireResponse updates the local window and status
 * first, then posts the decision to the server and, on an accepted reply, loads the client's
 * balance, currency and platform details to work out paid time. Chat-ending paths all finish
 * through EndChat, CallEndSummaryFunction or ExitChatExpert. Exceptions are caught and logged
 * inside each method, so callers never see them.
 */
using System;
using System.Threading;
using System.Windows;
using System.Web.Script.Serialization;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using MeldeRix.View;

using CefSharp.Wpf;
using CefSharp;

namespace MeldeRix.Engine
{
    public partial class ScriptingHelper
    {
        #region Events
        #region > Event OffLine <
        /// <summary>
        /// Called when the session is no longer authorized. It shows the not-authorized error
        /// dialog, sets UserLogin to 0, logs out and switches the icon to offline, in that order.
        /// </summary>
        private void StatusOfflineInFB()
        {
            try
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose(GetType().Name + Reflection.GetCurrentMethod());
                cDialogNotifier.MessageDialog(cCloudConstants.msgNotAutorized, (int)cAppEnums.eMessageType.Error, "", "", 0, false, 20);
                GlobalObjects.usr.UserLogin = 0;
                LogoutInFB();
                changeIcon((cAppEnums.eIcon_image.Offline));
            }
            catch (Exception ee)
            {
                GlobalObjects.oLogWriterNew.LogException(GetType().Name, ee);
            }
        }
        #endregion > OffLine <

        #region > Event Client is Crashed from server <

        /// <summary>
        /// FlgClientStatus is incremented before the chat ends. The chat is ended with the
        /// CustomerException notifier, and frmEnd is cleared afterwards so that no stale end form
        /// reference is kept.
        /// </summary>
        private void ClientCrashed()
        {
            try
            {
                GlobalObjects.usr.FlgClientStatus++;
                GlobalObjects.oLogWriterNew.WriteLogVerbose(GetType().Name + Reflection.GetCurrentMethod());
                EndChat(cAppEnums.eChatEndNotifier.CustomerException, false);
                frmEnd = null;

            }
            catch (Exception ee)
            {
                GlobalObjects.oLogWriterNew.LogException(GetType().Name + Reflection.GetCurrentMethod(), ee);
            }
        }
        #endregion End
        #endregion Events

        #region Expert Functions

        /// <summary>
        /// Injects the variables in browser.
        /// </summary>
        private void InjectVariables()
        {
            try
            {
                // Both values are placed into the script text exactly as they are, with no quotes.
                // The page receives them as literal JavaScript values. The boolean argument asks
                // CefSharp to run the script once the page has loaded.
                _browser.ExecuteScriptAsyncWhenPageLoaded(String.Format("getVariables({0},{1});", GlobalObjects.usr.PsychicId, GlobalObjects.usr.roomId), true);
            }
            catch (Exception exception)
            {
                GlobalObjects.oLogWriterNew.LogException(String.Format("Exception in {0}::{1}", GetType().Name, Reflection.GetCurrentMethod()), exception);
            }
        }
        #endregion #end Expert functions

        #region Private functions

        /// <summary>
        /// Checks the connection, retrying once a second up to the given number of times.
        /// </summary>
        private bool CheckConnectionWithRetry(int retry)
        {
            // Polls IsConnectionAvailable. One check is made first; only if it fails does the loop
            // sleep one second before each further check. For example, retry 3 while offline
            // blocks the calling thread for about 3 seconds and makes 4 checks. retry 0 makes a
            // single check. Any exception returns false.
            bool bConnected;
            try
            {
                bConnected = cNativeWin32Calls.IsConnectionAvailable();
                if (!bConnected)
                {
                    for (int i = 0; i < retry; i++)
                    {
                        Thread.Sleep(1000);
                        bConnected = cNativeWin32Calls.IsConnectionAvailable();
                        if (bConnected)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                bConnected = false;
                GlobalObjects.oLogWriterNew.LogException(GetType().Name + Reflection.GetCurrentMethod(), ee);
            }
            return bConnected;
        }

        #region -> Expert chat <-

        /// <summary>
        /// Method to display hire notifier.
        /// </summary>
        /// <param name="result">
        /// <para><b>true</b> for Accept.</para>
        /// <para><b>false</b> for Reject.</para>
        /// </param>
        /// <param name="roomId">Chat room of the invitation.</param>
        internal void ExpertHireResponse(bool result, string roomId)
        {
            try
            {

                string Api_result;
                double ChargePerMinute;

                // On accept the chat window is shown here. On reject the expert is made available
                // again: a Busy icon goes back to Online, and otherwise StatusOnlineInFB is
                // called.
                if (result)
                {
                    // hideshowchatwindow is only called when no chat summary is pending, meaning the summary code
                    // is 0.
                    if (GlobalObjects.usr.ChatSummaryCode == 0)
                    {
                        hideshowchatwindow(false);
                        GlobalObjects.oLogWriterNew.WriteLogVerbose(GetType().Name + Reflection.GetCurrentMethod());
                    }

                }
                else if (!result)
                {
                    if (GlobalObjects.oExpertStatus == cAppEnums.eIcon_image.Busy)
                    {
                        changeIcon((cAppEnums.eIcon_image.Online));
                        GlobalObjects.oLogWriterNew.WriteLogVerbose(GetType().Name + Reflection.GetCurrentMethod());
                    }
                    else
                    {
                        StatusOnlineInFB();
                    }

                }
                // The server receives the decision with the Windows platform code and showDetails
                // set to false. The room id is formatted into the chat response endpoint.
                Response response = new Response()
                {
                    isAccepted = result,
                    platform = (int)cAppEnums.Platform.Windows,
                    showDetails = false
                };
                JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
                string jsonStr = javaScriptSerializer.Serialize(response);
                Api_result = GlobalObjects.oCallApi.PostRequest(jsonStr, string.Format(cEnumHelper.TitleOf(cAppEnums.ApiChatFunc.response), roomId), cAppEnums.RequestType.POST, true);
                GlobalObjects.oLogWriterNew.WriteFirebaseLogVerbose(String.Format("Api_result: {0} ", Api_result));
                // An empty reply is treated as a failed hire and ends the chat with PsychicHungUp
                // before any parsing is tried.
                if (string.IsNullOrEmpty(Api_result))
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose(GetType().Name + Reflection.GetCurrentMethod());
                    EndChat(cAppEnums.eChatEndNotifier.PsychicHungUp, false);
                    return;
                }

                JObject jObject = JObject.Parse(Api_result);

                // The 401 and 404 checks each end the chat. The 200 check below is a separate if,
                // so it still runs after them, and each one reads its own key.
                if (Convert.ToInt32(jObject["$lowernamecode$"]) == 401)
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose(GetType().Name + Reflection.GetCurrentMethod());
                    EndChat(cAppEnums.eChatEndNotifier.PsychicHungUp, false);
                }
                else if (Convert.ToInt32(jObject["$lowername$"]) == 404)
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose(GetType().Name + Reflection.GetCurrentMethod());
                    EndChat(cAppEnums.eChatEndNotifier.PsychicHungUp, false);
                }
                if (Convert.ToInt32(jObject["$rawname$"]) == 200)
                {
                    if (Convert.ToBoolean(jObject["$responsesname$"]["$isacceptedname$"]))
                    {
                        // A hire the customer has already cancelled only records IsCanceledByUser
                        // and returns. No billing fields are loaded and ChatFlag is left
                        // unchanged.
                        if (GetEndReason(jObject) == (int)cAppEnums.eChatEndReason.CancelledByCustomer)
                        {
                            GlobalObjects._oInviteStatus = cAppEnums.eInviteNotifierResult.IsCanceledByUser;
                            GlobalObjects.oLogWriterNew.WriteLogVerbose(GetType().Name + Reflection.GetCurrentMethod());
                            return;
                        }

                        ChargePerMinute = Convert.ToDouble(jObject["$customer_calldetailsname$"]["$onload_revenuename$"]);
                        // A missing or non-positive rate from the server falls back to the user's
                        // stored ChargePerMin.
                        if (ChargePerMinute <= 0)
                        {
                            ChargePerMinute = GlobalObjects.usr.ChargePerMin;
                        }
                        GlobalObjects.usr.FromClientId = Convert.ToString(jObject["$infoname$"]["$clientidname$"]);
                        GlobalObjects.usr.ClientBalance = Convert.ToDouble(jObject["$clientdatadetailsname$"]["$balancename$"]["$amountname$"]);
                        // An empty nickname keeps the previously stored invite name rather than
                        // blanking it.
                        GlobalObjects.usr.ClNameInvite = Convert.ToString(jObject["$clientdatadetailsname$"]["$nickname$"]) != "" ? Convert.ToString(jObject["$clientdatadetailsname$"]["$nickname$"]) : GlobalObjects.usr.ClNameInvite;
                        JToken platformToken = jObject["$datadetailsname$"]["$platformname$"];
                        // A missing platform token maps to platform value 0 instead of throwing.
                        GlobalObjects.oPlatform = (cAppEnums.Platform)(platformToken != null ? Convert.ToInt32(platformToken) : 0);
                        GlobalObjects.usr.ForexRate = Convert.ToDouble(jObject["$clientdatadetailsname$"]["$currencyratename$"]);
                        GlobalObjects.usr.ForexRateCurrencyId = Convert.ToInt32(jObject["$datadetailsname$"]["$currencyid$"]);
                        GlobalObjects.usr.UserCurrencyId = Convert.ToInt32(jObject["$clientdatadetailsname$"]["$currencyid$"]);
                        GlobalObjects.usr.UserCurrencyRate = Convert.ToDouble(jObject["$clientdatadetailsname$"]["$currencyratename$"]);
                        long lEndTime = Convert.ToInt64(jObject["$serverutctimename$"]);

                        // This inner try means a failure while sending the end time to the page is
                        // logged and setup goes on. Without it, the outer catch would end the
                        // chat.
                        try
                        {
                            _browser.ExecuteScriptAsyncWhenPageLoaded(String.Format("getEndChatTime({0});", lEndTime), true);
                        }
                        catch (Exception e)
                        {
                            GlobalObjects.oLogWriterNew.LogException(string.Concat(GetType().Name, Reflection.GetCurrentMethod()), e);
                        }
                        // For currency id 1 the user currency rate is used as the charge.
                        // Otherwise the per-minute charge from above is used, so this call matches
                        // the paid-time calculation below.
                        if (GlobalObjects.usr.UserCurrencyId == 1)
                        {
                            ChargeUpdateLp(GlobalObjects.usr.UserCurrencyRate, Convert.ToString(GlobalObjects.oPlatform));
                        }
                        else
                        {
                            ChargeUpdateLp(ChargePerMinute, Convert.ToString(GlobalObjects.oPlatform));
                        }
                        GlobalObjects.nFreeMinutes = Convert.ToInt32(jObject["$customer_calldetailsname$"]["$freeminutesname$"]);

                        // A known customer chat time in seconds takes priority over computing time
                        // from the balance. For example, 300 gives a PaidTime of "5".
                        if (GlobalObjects.usr.CustomerChatTime > 0)
                        {

                            GlobalObjects.usr.PaidTime = (GlobalObjects.usr.CustomerChatTime / 60).ToString();
                        }
                        else
                        {
                            // A zero balance together with zero free minutes stops the chat as
                            // InsufficientFund, before any division is done.
                            if (GlobalObjects.usr.ClientBalance == 0.00 && GlobalObjects.nFreeMinutes == 0)
                            {
                                GlobalObjects.oLogWriterNew.WriteLogVerbose(GetType().Name + Reflection.GetCurrentMethod());
                                EndChat(cAppEnums.eChatEndNotifier.InsufficientFund, false);
                                return;
                            }

                            // Paid minutes are the whole minutes the balance buys plus the free
                            // minutes. For example, balance 25, charge 2 and forex rate 1 give
                            // floor(12.5) = 12, plus 3 free minutes, for "15".
                            string paidTime = Convert.ToString(Math.Floor(GlobalObjects.usr.ClientBalance / (ChargePerMinute * GlobalObjects.usr.ForexRate)) + GlobalObjects.nFreeMinutes);
                            if (GlobalObjects.usr.UserCurrencyId == 1)
                            {
                                // When the user currency id is 1, the per-minute price is the user
                                // currency rate itself, with no forex conversion. The same value
                                // goes to ChargeUpdateLp further up for that case.
                                paidTime = Convert.ToString(Math.Floor(GlobalObjects.usr.ClientBalance / (GlobalObjects.usr.UserCurrencyRate)) + GlobalObjects.nFreeMinutes);
                            }
                            // Only the integer part of the formatted number is kept. If the text
                            // contains a '.', everything after it is dropped.
                            if (string.IsNullOrEmpty(paidTime))
                            {
                                GlobalObjects.usr.PaidTime = "0";
                            }
                            else if (paidTime.Contains("."))
                            {
                                string[] data = paidTime.Split('.');
                                GlobalObjects.usr.PaidTime = data[0];
                            }
                            else
                            {
                                GlobalObjects.usr.PaidTime = paidTime;
                            }
                        }

                        // These two steps run only once the hire is fully set up. ChatFlag 1 marks
                        // the chat as active.
                        FreeTimeVisibleEvent(false);
                        GlobalObjects.usr.ChatFlag = 1;
                    }
                    else
                    {
                        GlobalObjects.oLogWriterNew.WriteLogVerbose(GetType().Name + Reflection.GetCurrentMethod());
                        EndChat(cAppEnums.eChatEndNotifier.PsychicHungUp, false);
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure during the hire, including a missing JSON key or a bad conversion,
                // ends the chat as PsychicHungUp.
                GlobalObjects.oLogWriterNew.LogException(GetType().Name + Reflection.GetCurrentMethod(), exception);
                EndChat(cAppEnums.eChatEndNotifier.PsychicHungUp, false);
                return;
            }
        }

        private void UpdateHireCount(int hireCount)
        {
            try
            {
                // Passes the count straight to unReadQuestionHire. Errors are written to the
                // verbose log rather than the exception log.
                unReadQuestionHire(hireCount);

            }
            catch (Exception ee)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose(GetType().Name + Reflection.GetCurrentMethod(), ee);
            }
        }

        private void FilEmailCount(dynamic type, int emailCount)
        {
            try
            {
                // The type is stored as a string and the count is stored globally before
                // MsgEmailCount is called, so both are in place when it runs.
                GlobalObjects.Message_Email_Type = Convert.ToString(type);
                GlobalObjects.Message_Email_Count = emailCount;
                MsgEmailCount();
            }
            catch (Exception ee)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose(GetType().Name + Reflection.GetCurrentMethod(), ee);
            }
        }

        private bool ExpertEndChat(bool expertCrash, dynamic ChatBeginTimeStampServerUTC, int endReason, string roomId)
        {
            bool IsCallEndSummary = false;
            try
            {
                // The expert is marked Available in the database first, and the icon is moved from
                // Busy to Online afterwards.
                GlobalObjects.oCallApi.SetExpertStatusIn_DB(cAppEnums.OnlineStatus.Available);
                if (GlobalObjects.oExpertStatus == cAppEnums.eIcon_image.Busy)
                {
                    changeIcon((cAppEnums.eIcon_image.Online));
                }
                if (expertCrash)
                {
                    GlobalObjects.oCallApi.SetExpertStatusIn_DB(cAppEnums.OnlineStatus.Available);
                    IsCallEndSummary = CallEndSummaryFunction(ChatBeginTimeStampServerUTC, endReason, roomId);
                }
                // An endReason of 0 is replaced by 2 before the summary call. The method returns
                // the result of this last summary call.
                IsCallEndSummary = CallEndSummaryFunction(ChatBeginTimeStampServerUTC, endReason == 0 ? 2 : endReason, roomId);


            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException(GetType().Name + Reflection.GetCurrentMethod(), e);
            }
            return IsCallEndSummary;
        }


        #endregion -> Expert chat <-


        private void DisplayEndDailog_CallBack(bool IsShowDialog)
        {
            try
            {
                // When the confirmation popup is shown, any answer other than Yes leaves the chat
                // running. When IsShowDialog is false, the chat ends without asking.
                if (IsShowDialog)
                {
                    cDialogNotifier.ShowPopup(cAppEnums.ePopupType.frmEndChatYesNoPopUp, true);
                    if (GlobalObjects.oChatEndStatus != cAppEnums.eChatEndResult.Yes)
                    {
                        return;
                    }
                }
                GlobalObjects.PlaySound(cAppEnums.SoundFileName.ChatEnd, false);
                // The end sound plays and oChatTimeEnd runs before the room is exited, with the end reason
                // set to hung up by the psychic.
                oChatTimeEnd();
                ExitChatExpert(GlobalObjects.usr.roomId, Convert.ToInt32(cAppEnums.eChatEndNotifier.PsychicHungUp), 1);
            }
            catch (Exception ee)
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose(GetType().Name + Reflection.GetCurrentMethod(), ee);
            }
        }
        #endregion Private functions
    }

}
