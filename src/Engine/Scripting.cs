/*
 * Declares callback signatures on the partial ScriptingHelper class and runs an expert log upload
 * off the UI thread. SendExpertLogs wires a BackgroundWorker in its constructor, and SendLog
 * starts it. The DoWork handler stores the boolean outcome of uploadLogs as the worker result, and
 * the completed handler turns that outcome into a success or error dialog. A shared flag in
 * GlobalObjects lets one completion pass without any dialog. Each step catches and logs its own
 * exceptions instead of letting them reach the caller.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MeldeRix.Models;
using MeldeRix.Engine.Base;
using MeldeRix.BaseClasses;
using System.Reflection;

namespace MeldeRix.Engine
{
    public partial class ScriptingHelper
    {
        #region   Delegates
        /// <summary>
        /// Callback signatures only: a method bound to one of these must take exactly the listed
        /// parameters and return nothing.
        /// </summary>
        public delegate void windowsAppUpdate(string appVersion);
        public delegate void delUserTypingStatus(cAppEnums.eChatTyping oChatTyping);
        public delegate void delExpertStatusChangedInFirebase(int nExpertStatus);
        public delegate void downloadAttachment(string url, string fileName, string UserId);
        public delegate void attachmentUpload(int value, string fileName);
        public delegate void lblChatCharges();
        public delegate void CloseChat();
        public delegate void LPChargeUpdate(Double ExpertCharge, string platform);
        public delegate void ChatTimerStart();
        public delegate void ChatTimerStartPaid();
        public delegate void delSetExpertStatusOnCall(bool IsExpertOnCall);
        public delegate void delPauseExtendTime(bool IsExtend, int nLeftTimeInSecond);
        public delegate void CallBack();
        public delegate void MessageEmailCount();
        public delegate void ChangeIcon(cAppEnums.eIcon_image icon);
        public delegate void NewReceived();
        public delegate void expertLogout(bool flag);
        public delegate void UserLoginStatus(cAppEnums.eStatus status);
        public delegate void ChatTimeEnd();
        public delegate void HideShowChatWindow(bool IsHideChatWindow);
        public delegate void unQuestionHire(int hireCount);
        public delegate void InternetCheck(int type, bool flag);
        public delegate void FreeTimeVisible(bool IsVisiable);
        public delegate void UploadAttendance();
        public delegate void ExpertSendLog(int UserId);
        public delegate void UpdateChatButton(int chatStatus);
        #endregion
    }

    public class SendExpertLogs : BaseMethods
    {
        #region   Variables/Declarations
        /// <summary>
        /// Created once per instance, so one SendExpertLogs object runs at most one upload at a
        /// time.
        /// </summary>
        private BackgroundWorker bgSendLogs;
        #endregion

        #region   Constructor
        public SendExpertLogs()
        {
            try
            {
                bgSendLogs = new BackgroundWorker();
                bgSendLogs.DoWork += new DoWorkEventHandler(BgSendLogs_DoWork);
                bgSendLogs.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BgSendLogs_RunWorkerCompleted);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("SendExpertLog() :", ex);
            }
        }
        #endregion

        #region   Global Methods
        public void SendLog()
        {
            try
            {
                // RunWorkerAsync throws InvalidOperationException while the worker is still busy.
                // The catch logs it, so a second call during an upload is dropped rather than
                // queued.
                bgSendLogs.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("SendLog() :", ex);
            }
        }
        #endregion

        #region   Local Methods
        //Background Worker - RunWorkerCompleted
        private void BgSendLogs_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Convert.ToBoolean turns a null result into false. When DoWork catches an exception
            // and leaves e.Result unset, the user therefore sees the failure dialog.
            bool respReceived = Convert.ToBoolean(e.Result);
            // Application.Current is read outside the try block, so this handler relies on a
            // running WPF application object.
            cUIThread.UIThread(Application.Current.Dispatcher, delegate ()
            {
                try
                {
                    // The flag suppresses exactly one dialog. When it is false, this completion
                    // sets it to true and returns silently, and later completions show their
                    // message until something clears the flag again.
                    if (!GlobalObjects.IsMessageShowWhenLogUpload)
                    {
                        GlobalObjects.IsMessageShowWhenLogUpload = true;
                        return;
                    }
                    if (respReceived)
                    {
                        cDialogNotifier.MessageDialog("The App Log File of the Expert Module has been Uploaded. Please share the details of your problem in the comment box and close this expert module. You will then be sent an email that the case has been opened with a ticket number.", Convert.ToInt32(cAppEnums.eMessageType.Success), "Expert Module Log Uploaded", "", 0, false, 20);
                    }
                    else
                    {
                        // A failed upload is shown as an error.
                        cDialogNotifier.MessageDialog("Failed to create App Log for Expert Module", Convert.ToInt32(cAppEnums.eMessageType.Error), "Issue in Uploading log", "", 0, false, 20);
                    }
                }
                catch (Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("BgSendLogs_RunWorkerCompleted() :", ex);
                }
            });
        }
        //Background Worker - DoWork
        private void BgSendLogs_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                // The zip and the upload touch no window, so they run on the worker thread and the
                // UI stays responsive; only the completed handler's dialogs use the UI thread.
                e.Result = uploadLogs();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("BgSendLogs_DoWork() :", ex);
            }
        }
        #endregion
    }
}
