/*
 * Ends a chat session between the desktop app and the chat page hosted in the CefSharp browser,
 * and passes a few other calls between the two. EndChat picks a path from the notifier. Some
 * branches show UI on the dispatcher thread. Others call ExitChatExpert, which runs
 * ExitChatPsychic in the page. The idle branch waits on a modal dialog whose handler makes that
 * same call. CallEndSummaryFunction posts the chat timings to the summary API, copies the reply
 * into ChatSummary and GlobalObjects.usr, and reports success as a bool. Most methods catch
 * exceptions and log them through GlobalObjects.oLogWriterNew instead of rethrowing.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;
using MeldeRix.View;
using CefSharp.Wpf;
using Newtonsoft.Json.Linq;
using System;
using System.Web.Script.Serialization;
using System.Windows;

namespace MeldeRix.Engine
{
    public partial class ScriptingHelper
    {
        /// <summary>
        /// Returns true only when the API answers with statusCode 200 and every field below parses.
        /// Any exception leaves the result false.
        /// </summary>
        public bool CallEndSummaryFunction(dynamic ChatBeginTimeStampServerUTC, int endReason, string roomId)
        {
            bool bDone = false;
            try
            {
                // A begin time of 0 or less leaves the first-message time as an empty string. A
                // positive Unix time is formatted day first, for example "05/03/2024 14:07:09".
                long uxTime = Convert.ToInt64(ChatBeginTimeStampServerUTC);
                string sChatBeginTime = "";
                if (ChatBeginTimeStampServerUTC > 0)
                    sChatBeginTime = GlobalObjects.UnixTimeToDateTime(uxTime).ToString("dd/MM/yyyy HH:mm:ss");

                // The paused time is truncated to whole seconds, so a pause of 90.7 seconds is
                // sent as 90.
                var timeStamp = new ChatEndReason
                {
                    firstMessageTimeStamp = sChatBeginTime,
                    LastMessageTimeStamp = User_Last_MessageReceivedTime,
                    reason = endReason,
                    ChatEndedFrom = cAppEnums.Platform.Windows,
                    pausedSeconds = Convert.ToInt32(GlobalObjects.tsPausePaidTimer.TotalSeconds)
                };

                var timeStampValue = new JavaScriptSerializer().Serialize(timeStamp);

                // The summary route comes from the title of ApiChatFunc.summary, with roomId
                // placed into its {0} slot by string.Format.
                var response = GlobalObjects.oCallApi.PostRequest(timeStampValue,
                                    string.Format(cEnumHelper.TitleOf(cAppEnums.ApiChatFunc
                                                                            .summary), roomId), cAppEnums.RequestType.POST,
                                                                                                        true);
                // A reply that is not valid JSON makes JObject.Parse throw. The catch below then
                // logs it and the method returns false.
                var data = JObject.Parse(response);

                if (data != null)
                {
                    // If "data" or "userCurrency" is missing, the indexing throws and the result
                    // stays false. A missing leaf value converts to 0 or an empty string instead.
                    if (Convert.ToInt32(data["statusCode"]) == 200)
                    {
                        GlobalObjects.usr.ChatId = Convert.ToString(data["data"]["chatId"]);
                        ChatSummary.ClientName = Convert.ToString(data["data"]["firstName"]);
                        ChatSummary.ClientId = Convert.ToInt32(data["data"]["userId"]);
                        ChatSummary.endReason = Convert.ToInt32(data["data"]["endReason"]);
                        ChatSummary.freeMinutes = Convert.ToInt32(data["data"]["freeMinutes"]);
                        ChatSummary.freeMinConsumed = Convert.ToInt32(data["data"]["freeMinConsumed"]);
                        ChatSummary.paidMinutes = Convert.ToInt32(data["data"]["paidMinutes"]);
                        ChatSummary.chargePerMinute = Convert.ToDouble(data["data"]["chargePerMinute"]);
                        ChatSummary.chargePaid = Convert.ToDouble(data["data"]["chargePaid"]);
                        // An absent or empty timestamp makes long.Parse throw. In that case the
                        // fields above are already written, but the method still returns false.
                        long beginTicks = long.Parse(Convert.ToString(data["data"]["beginTimestamp"]));
                        long endTicks = long.Parse(Convert.ToString(data["data"]["endTimestamp"]));

                        // Both times are converted to local time after ReadJson, so the summary
                        // shows the machine's clock and not server UTC.
                        ChatSummary.beginTimestamp = uxDateTime.ReadJson(beginTicks).ToLocalTime();
                        ChatSummary.endTimestamp = uxDateTime.ReadJson(endTicks).ToLocalTime();
                        ChatSummary.UserCurrencyId = Convert.ToInt32(data["data"]["userCurrency"]["currencyId"]);
                        ChatSummary.UserCurrencyRate = Convert.ToDouble(data["data"]["userCurrency"]["currencyRate"]);
                        ChatSummary.ExpertEarning = Convert.ToDouble(data["data"]["earning"]);
                        bDone = true;
                    }
                    else
                    {
                        // On a non-200 reply, the summary fields below are set to empty or zero
                        // and a code of 1 is stored on the user. The method still returns false.
                        GlobalObjects.usr.ChatSummaryCode = 1;

                        ChatSummary.ClientName = "";
                        ChatSummary.ClientId = 0;
                        ChatSummary.endReason = 0;
                        ChatSummary.freeMinutes = 0;
                        ChatSummary.paidMinutes = 0;
                        ChatSummary.chargePerMinute = 0;
                        ChatSummary.chargePaid = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ScriptingHelper:CallEndSummaryFunction", ex);
            }
            return bDone;
        }

        /// <summary>
        /// Exceptions thrown synchronously by downAttachment are logged here and do not reach the
        /// caller.
        /// </summary>
        public void downloadAttachments(string url, string fileName, string UserId)
        {
            try
            {
                downAttachment(url, fileName, UserId);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("downloadAttachments", ex);
            }
        }


        /// <summary>
        /// function calls when user manually end chat normally
        /// and when customer left chat due to no reason [exception]
        /// </summary>
        public void EndChat(cAppEnums.eChatEndNotifier oChatEndNotifier, bool IsShowDialog = false)
        {
            try
            {
                // IsShowDialog is used only in this branch. A notifier value that matches none of
                // the branches below does nothing.
                if (oChatEndNotifier == cAppEnums.eChatEndNotifier.PsychicHungUp)
                {
                    cUIThread.UIThread(Application.Current.Dispatcher, delegate
                    {
                        DisplayEndDailog_CallBack(IsShowDialog);
                        var TextMsg = "You have end chat with your customer";
                        WindowState.oNotifyWin.Pop(TextMsg, cAppEnums.NotificationType.Success);
                    });
                }
                else if (oChatEndNotifier == cAppEnums.eChatEndNotifier.PsychicException)
                {
                    // IsExpertSideEnd keeps its default of 1 here and in the CustomerException
                    // branch.
                    ExitChatExpert(GlobalObjects.usr.roomId, Convert.ToInt32(cAppEnums.eChatEndNotifier.PsychicException));
                }
                else if (oChatEndNotifier == cAppEnums.eChatEndNotifier.InsufficientFund)
                {
                    // oChatTimeEnd runs first, then the chat window is closed, and only after that is the
                    // page told to end the session. The last argument 0 marks this as an end not
                    // started by the expert.
                    oChatTimeEnd();
                    // close chat window
                    cWindowsUtils.CloseWindow("wPsychicChat");
                    ExitChatExpert(GlobalObjects.usr.roomId, Convert.ToInt32(cAppEnums.eChatEndNotifier.InsufficientFund), 0);
                }
                else if (oChatEndNotifier == cAppEnums.eChatEndNotifier.CustomerException)
                {
                    ExitChatExpert(GlobalObjects.usr.roomId, Convert.ToInt32(cAppEnums.eChatEndNotifier.CustomerException));
                }
                else if (oChatEndNotifier == cAppEnums.eChatEndNotifier.IdleTimeReached)
                {
                    // When isConnected() is false, the idle end is dropped without a dialog or a
                    // log entry.
                    if (!isConnected())
                        return;

                    cUIThread.UIThread(Application.Current.Dispatcher, delegate
                    {
                        // ShowDialog blocks this dispatcher delegate until the dialog closes. The
                        // handler is attached first, so it can see the dialog's answer.
                        frmEndChat offrmEndChat = new frmEndChat()
                        {
                            Owner = Application.Current.MainWindow,
                            OfflineMessage = "Customer left the chat, ending conversation.",
                            Title = "Customer left the chat"
                        };
                        offrmEndChat.oChatEvent += new frmEndChat.ChatEvent(OffrmEndChat_oChatEvent);
                        offrmEndChat.ShowDialog();
                    });
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ScriptingHelper:EndChat", ex);
            }
        }

        /// <summary>
        /// Only a true answer ends the chat. Even then, nothing is sent if
        /// GlobalObjects.IsMessageReceived is set, because a message arriving during the wait keeps
        /// the session open.
        /// </summary>
        private void OffrmEndChat_oChatEvent(bool flag)
        {
            if (!flag)
                return;

            if (!GlobalObjects.IsMessageReceived)
                ExitChatExpert(GlobalObjects.usr.roomId, Convert.ToInt32(cAppEnums.eChatEndNotifier.IdleTimeReached));
        }

        public void ExitChatExpert(string RoomId, int EndReason, int IsExpertSideEnd = 1)
        {
            try
            {
                // Only RoomId needs escaping, because the other two values are integers. For
                // example, room a'b with reason 3 yields ExitChatPsychic('a\'b','3','1'). Any
                // exception raised while queuing the call is logged and not thrown.
                _browser.ExecuteScriptAsyncWhenPageLoaded(string.Format("ExitChatPsychic('{0}','{1}','{2}')", EscapeScriptArgument(RoomId), EndReason, IsExpertSideEnd));
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ExitChatExpert", ex);
            }
        }

        public void CheckChatStatus(string roomId)
        {
            // The popup call is moved onto the WPF dispatcher, because the chat window must be
            // touched from the UI thread.
            cUIThread.UIThread(Application.Current.Dispatcher, delegate
            {
                WindowState.oNotifyWin.PopFromNotification(roomId);
            });
        }

        public void updateExpertApp(object appVersion)
        {
            try
            {
                // A null version becomes an empty string before it reaches winAppUpdate.
                winAppUpdate(Convert.ToString(appVersion));
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ScriptingHelper:updateExpertApp", ex);
            }
        }

        public void CallInitFunction()
        {
            try
            {
                // Blocks the calling thread for five seconds before queuing the script. A caller
                // on the UI thread would freeze the window for that time.
                System.Threading.Thread.Sleep(5000);
                // ChargePerMin is not escaped, so its text must never contain a quote or a
                // backslash; it is written with a point, whatever the machine's culture.
                _browser.ExecuteScriptAsyncWhenPageLoaded(string.Format(System.Globalization.CultureInfo.InvariantCulture, "getExpertId('{0}','{1}','{2}')", EscapeScriptArgument(GlobalObjects.usr.FirebaseToken),
                                                                                                            EscapeScriptArgument(GlobalObjects.usr.DisplayName),
                                                                                                            GlobalObjects.usr.ChargePerMin), true);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("CallInitFunction", ex);
            }
        }

        /// <summary>
        /// Makes a value safe to place inside a single-quoted JavaScript string literal. Null
        /// becomes an empty string.
        /// </summary>
        private static string EscapeScriptArgument(object value)
        {
            string text = Convert.ToString(value);
            // Backslashes are doubled before quotes are escaped. In the other order, the backslash
            // added before each quote would be doubled too. For example, it's becomes it\'s and
            // a\b becomes a\\b.
            return text == null ? "" : text.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// To change the expert status based on 
        /// PA says so
        /// </summary>
        public void expertStatus(object expertId, object flag)
        {
            // The flag is logged before the UI update, so it is recorded even if the dispatcher
            // call fails. No try block guards this method.
            GlobalObjects.oLogWriterNew.LogWrite("Flag Value ::" + flag);

            cUIThread.UIThread(Application.Current.Dispatcher, delegate
           {
               // The flag is passed through unconverted, so the chat window decides how to read
               // it.
               WindowState.oNotifyWin.UpdatePsychicAvailStatus(flag);
           });
        }

        public void pauseTimer(object LeftTimeInSecond)
        {
            // A value that is not numeric throws and is logged. A value outside int range is cut
            // to 32 bits by the unchecked cast.
            try
            {
                // A null ePauseExtendTime means nothing is subscribed, and the pause request is dropped without
                // a log entry. The false argument and the remaining seconds are passed straight to
                // the handler.
                if (ePauseExtendTime != null)
                    ePauseExtendTime(false, (int)Convert.ToInt64(LeftTimeInSecond));
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ScriptingHelper:pauseTimer", ex);
            }
        }

        /// <summary>
        /// The window that shows the bridge's notices: the chat window. Nested here, so it binds
        /// before System.Windows.WindowState.
        /// </summary>
        private static class WindowState
        {
            /// <summary>
            /// The window is read again from cDialogNotifier on every access, so callers in this
            /// class always reach the current chat window.
            /// </summary>
            public static frmChat oNotifyWin
            {
                get { return cDialogNotifier.ofrmChat; }
            }
        }
    }
}
