/*
 * Tracks network connectivity on a once-per-second tick and reports the expert's status to the
 * embedded Chromium page. The tick records attendance out on the first failed check and attendance
 * in on recovery, and shows or hides a no-internet dialog on the UI thread. It also runs the chat
 * callback when the seconds part of a shared timer reaches 18. State carried between ticks lives
 * in the fields winValue, IsNetDisconnectAgainAvailavle and _TimerCheckFB_Status, plus
 * GlobalObjects.usr.InternetGone. The other methods run JavaScript functions in the page with the
 * psychic id, or take log lines from it.
 */
using System;
using System.Windows;
using CefSharp;
using CefSharp.Wpf;
using MeldeRix.BaseClasses;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;
namespace MeldeRix.Engine
{
    public partial class ScriptingHelper
    {
        /// <summary>
        /// This action is performed by Global ticker service to check net connectivity every second.
        /// At 18 second, it sends chat event
        /// If no-net is detected, event to Handle No-net is also called.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void dtTickerConnectivity(object sender, EventArgs e)
        {
            try
            {
                // These three guards return before the timer and counters move, so while the
                // expert is Busy or marked offline the 18-second window is paused, not advanced.
                if (GlobalObjects.oExpertStatus == cAppEnums.eIcon_image.Busy) { return; }

                if (GlobalObjects.IsExpertOfflineItself)
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("User is offiline because of Downloading process");
                    return;
                }

                if (GlobalObjects.IsExpertOfflineManualy)
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("User is offiline because of manual marked as Away ");
                    return;
                }

                // The timer is advanced before the connectivity check, so it also counts offline
                // ticks; only the block below resets it.
                _TimerCheckFB_Status = _TimerCheckFB_Status.Add(TimeSpan.FromSeconds(1));
                incrementForConnection++;

                if (!isConnected(1))
                {

                    GlobalObjects.oLogWriterNew.WriteLogVerbose("Ticker: No internet");
                    incrementForConnection = 0;
                    winValue = winValue + 1;
                    IsNetDisconnectAgainAvailavle = true;
                    // InternetGone counts failed ticks in a row, and only the first one (value 1)
                    // records attendance out and shows the dialog. Three offline ticks give 1, 2,
                    // 3, so attendance is inserted once.
                    GlobalObjects.usr.InternetGone = GlobalObjects.usr.InternetGone + 1;
                    if (GlobalObjects.usr.InternetGone == 1)
                    {
                        GlobalObjects.ocAttendance.InsertAttendance(GlobalObjects.usr.PsychicId, cAppEnums.eAttendance.PhysicOut, cAppEnums.eLoginLogoutReason.NoInternet);
                        GlobalObjects.IsOfflineMarkManualy = true;

                        cUIThread.UIThread(Application.Current.Dispatcher, () =>
                        {
                            cDialogNotifier.ShowDialogBoxAsNoInternet();
                        });
                    }

                }
                else
                {
                    //online condition
                    if (winValue != 0)
                    {
                        // This branch runs only on the first online tick after a failure, because
                        // winValue is set to 0 below on every online tick.
                        winValue = 2;
                        // Attendance in is recorded only when a failure was counted and the flag
                        // is still set from an offline tick. The flag is cleared right after, so
                        // one outage yields one in-record.
                        if (GlobalObjects.usr.InternetGone > 0 && IsNetDisconnectAgainAvailavle)
                        {
                            GlobalObjects.ocAttendance.InsertAttendance(GlobalObjects.usr.PsychicId, cAppEnums.eAttendance.PhysicIn, cAppEnums.eLoginLogoutReason.AvailableInternet);
                            GlobalObjects.usr.InternetGone = 0;

                            cUIThread.UIThread(Application.Current.Dispatcher, () =>
                            {
                                cDialogNotifier.ShowHideDialogBox();
                            });
                        }
                        IsNetDisconnectAgainAvailavle = false;
                        GlobalObjects.usr.InternetGone = 0;
                    }
                    winValue = 0;
                    GlobalObjects.IsOfflineMarkManualy = false;
                }
                // TimeSpan.Seconds is the seconds part (0-59), not the total. If InternetGone is
                // nonzero when the timer reads 0:18, the timer keeps growing and the next match is
                // at 1:18, 60 ticks later.
                if (_TimerCheckFB_Status.Seconds == 18 && GlobalObjects.usr.InternetGone == 0)
                {
                    oChatTimeEnd.Invoke();
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("Ticker: Expert Status Inside = " + GlobalObjects.oExpertStatus + "    Login = " + GlobalObjects.usr.UserLogin);
                    _TimerCheckFB_Status = TimeSpan.FromSeconds(0);
                    MemoryManagement.FlushMemory();
                }
            }
            catch (Exception ss)
            {
                // On any failure in the tick, the outage marker and the chat flags are reset, so
                // the next tick starts from an online state.
                winValue = 0;
                GlobalObjects.usr.ChatFlag = 0;
                GlobalObjects.IsChatRunning_Busy = false;
                GlobalObjects.oLogWriterNew.LogException("Ticker", ss);
            }
        }
        /// <summary>
        /// Called when the server asks to restart the expert application.
        /// </summary>
        public void restartexpertapp()
        {
            // Shows the restart popup; an exception is logged, not rethrown.
            try
            {
                cDialogNotifier.ShowRestartAppPopup();
            }
            catch (Exception ss)
            {
                GlobalObjects.oLogWriterNew.LogException("RestartExpertApp", ss);
            }
        }

        public void RestartExpertApp(object psychicUserId, object dispName)
        {
            try
            {
                // Opens the same popup as restartexpertapp; exceptions are only logged.
                cDialogNotifier.ShowRestartAppPopup();
            }
            catch (Exception ss)
            {
                GlobalObjects.oLogWriterNew.LogException("RestartExpertApp", ss);
            }
        }

        /// <summary>
        /// This function is called to mark expert manually offline
        /// </summary>
        public void StatusOfflineInFB(int type)
        {
            try
            {
                // ExecuteScriptAsyncWhenPageLoaded holds the script until the page has loaded. The
                // id is passed as a quoted string and type as a bare number.
                _browser.ExecuteScriptAsyncWhenPageLoaded(String.Format("ReceiveStatusBeforeGoOffline(\'{0}\', {1});", GlobalObjects.usr.PsychicId, type));
            }
            catch (Exception ss)
            {
                GlobalObjects.oLogWriterNew.LogException("StatusOfflineInFB", ss);
            }
        }

        /// <summary>
        /// This function is called to mark expert Online.
        /// </summary>
        public void StatusOnlineInFB()
        {
            try
            {
                // The second argument is an empty string. The display name is escaped so it stays
                // inside its single-quoted JS literal.
                _browser.ExecuteScriptAsyncWhenPageLoaded(String.Format("StatusNavOnlineInFB(\'{0}\', \'{1}\', \'{2}\');", GlobalObjects.usr.PsychicId, "", EscapeJsString(Convert.ToString(GlobalObjects.usr.DisplayName))));

            }
            catch (Exception ss)
            {
                GlobalObjects.oLogWriterNew.LogException("StatusOnlineInFB", ss);
            }
        }

        private static string EscapeJsString(string value)
        {
            // Null or empty values are returned unchanged; String.Format then writes a null as an
            // empty string.
            if (string.IsNullOrEmpty(value)) { return value; }
            // Backslashes are doubled first, so the backslashes added for quotes and line breaks
            // are not doubled again. O'Neil becomes O\'Neil.
            return value.Replace("\\", "\\\\").Replace("\'", "\\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        public void UpdateNodeValues(cAppEnums.eActivityStatus eActivityStatus, int type)
        {
            try
            {
                // The enum is passed as its integer value, and the application version as a quoted
                // string.
                _browser.ExecuteScriptAsyncWhenPageLoaded(String.Format("UpdateNodeDetails({0}, \'{1}\', {2});", Convert.ToInt32(eActivityStatus), GlobalObjects.GetApplicationVersion(), type));
            }
            catch (Exception ss)
            {
                GlobalObjects.oLogWriterNew.LogException("SetUsersIsActiveWithRecentActivity", ss);
            }
        }

        /// <summary>
        /// Internet check on event raised
        /// </summary>
        /// <param name="connectivity"></param>
        public void internetCheck(Boolean connectivity)
        {
            try
            {
                if (connectivity)
                {
                    // Only in the Busy state is the change passed to oInternetCheck; otherwise it
                    // is just logged.
                    if (GlobalObjects.oExpertStatus == cAppEnums.eIcon_image.Busy)
                    {
                        // On Busy, the connectivity state is forwarded to oInternetCheck with 1. The tick
                        // itself ignores Busy.
                        oInternetCheck.Invoke(1, true);
                    }
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("Connectivity gone (Online)");
                }
                else
                {
                    if (GlobalObjects.oExpertStatus == cAppEnums.eIcon_image.Busy)
                    {
                        oInternetCheck.Invoke(1, false);
                    }
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("Connectivity gone (Offline)");
                    // The result of this direct check is only logged. The tick does its own check
                    // and acts on it.
                    bool connected = isConnected(1);
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("isConnected : " + connected);
                }
            }
            catch (Exception ss)
            {
                GlobalObjects.oLogWriterNew.LogException("internetCheck", ss);
            }
        }


        public void userSuccess(bool flag)
        {
            try
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("User Success...");
                // The steps run in order inside one try. If one throws, the later steps are
                // skipped, including setting UserLogin to 1 and the attendance insert.
                changeIcon.Invoke(cAppEnums.eIcon_image.Online);
                GlobalObjects.oCallApi.SetExpertStatusIn_DB(cAppEnums.OnlineStatus.Available);
                GlobalObjects.PlaySound(cAppEnums.SoundFileName.LoginSound, false);
                UpdateNodeValues(cAppEnums.eActivityStatus.Active, 2);
                _browser.ExecuteScriptAsyncWhenPageLoaded(String.Format("ReceiveLogInformationInFB(\'{0}\');", GlobalObjects.usr.PsychicId));
                GlobalObjects.usr.UserLogin = 1;
                GlobalObjects.ocAttendance.InsertAttendance(GlobalObjects.usr.PsychicId, cAppEnums.eAttendance.PhysicIn, cAppEnums.eLoginLogoutReason.Login);
            }
            catch (Exception ss)
            {
                GlobalObjects.oLogWriterNew.LogException("userSuccess", ss);
            }
        }

        #region Java Script Call
        /// <summary>
        /// this method is written for JS
        /// </summary>
        /// <param name="logMessage">Message which is to be logged</param>
        public void writeLog(dynamic logMessage)
        {
            // The dynamic value is turned into a string and wrapped as "JS-...--" so page messages
            // can be told apart in the log.
            GlobalObjects.oLogWriterNew.WriteLogVerbose("JS-" + Convert.ToString(logMessage) + "--");
        }

        public void writeExceptionLog(dynamic logMessage)
        {
            // Same wrapping as writeLog, but written through the exception logger.
            GlobalObjects.oLogWriterNew.LogException("JS-" + Convert.ToString(logMessage) + "--");
        }
        #endregion
    }
}
