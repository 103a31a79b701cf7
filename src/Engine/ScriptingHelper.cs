/*
 * Lets the embedded Chromium page be queried from the desktop side, and declares the events that
 * subscribers attach to. The constructor keeps the browser it is given. isConnected runs the
 * page's isConnected function through the UI-thread helper, blocks until the script result arrives
 * and turns it into a bool. Script errors and exceptions are logged, and the method then reports
 * false.
 */
using System;
using System.Windows;
using MeldeRix.BaseClasses;
using Newtonsoft.Json;

namespace MeldeRix.Engine
{
    using CefSharp;
    using CefSharp.Wpf;
    using System.ComponentModel;
    using System.Web.Script.Serialization;

    [System.Runtime.InteropServices.ComVisible(true)]
    public partial class ScriptingHelper
    {
        /// <summary>
        /// Each event stays null until something subscribes, so any code raising one must check for
        /// null first.
        /// </summary>
        public event HideShowChatWindow hideshowchatwindow;

        public event InternetCheck oInternetCheck;
        /// <summary>
        /// Static, so one value is shared by every ScriptingHelper instance.
        /// </summary>
        public static int winValue;
        /// <summary>
        /// Static flag shared across all instances, starting false.
        /// </summary>
        public static bool IsNetDisconnectAgainAvailavle = false;

        public event NewReceived newMessage;

        public event LPChargeUpdate ChargeUpdateLp;
        public event ExpertSendLog ExpSendLog;

        public event ChatTimeEnd oChatTimeEnd;

        public event ChangeIcon changeIcon;


        public event UserLoginStatus changeLoginStatus;

        public event windowsAppUpdate winAppUpdate;

        public event MessageEmailCount MsgEmailCount;

        public event attachmentUpload uploadAttachment;

        public event downloadAttachment downAttachment;

        public event UploadAttendance oUploadAttendance;

        public event expertLogout expLogout;

        public event unQuestionHire unReadQuestionHire;
        public event FreeTimeVisible FreeTimeVisibleEvent;
        public event lblChatCharges lblChargesChat;

        public event delSetExpertStatusOnCall eSetExpertStatusOnCall;

        public event delUserTypingStatus eUserTypingStatus;

        public event delPauseExtendTime ePauseExtendTime;

        public event delExpertStatusChangedInFirebase eExpertStatusChangedInFirebase;

        public event UpdateChatButton oManualEvent_UpdateChatButton;

        BackgroundWorker bgPerformTask;
        public int increment = 0;
        int incrementForConnection = 0;

        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public string User_Last_MessageReceivedTime = string.Empty;

        private TimeSpan _TimerCheckFB_Status;

        MeldeRix.BaseClasses.UnixDateTimeConvertor uxDateTime = new BaseClasses.UnixDateTimeConvertor();
        private MeldeRix.View.frmEndChat frmEnd;

        /// <summary>
        /// If the verbose log call throws, the assignment below it is skipped, so _browser stays
        /// null and later script calls would fail on it.
        /// </summary>
        public ScriptingHelper(CefSharp.Wpf.ChromiumWebBrowser browser)
        {
            try
            {
                MeldeRix.Engine.Base.GlobalObjects.oLogWriterNew.WriteLogVerbose("ScriptingHelper");
                _browser = browser;
            }
            catch (Exception ex)
            {
                MeldeRix.Engine.Base.GlobalObjects.oLogWriterNew.LogException("ScriptingHelperException11:", ex);
            }
        }
        /// <summary>
        /// Readonly, so it can be set only in the constructor.
        /// </summary>
        private readonly CefSharp.Wpf.ChromiumWebBrowser _browser;
        /// <summary>
        /// retry is pasted into the script text, so the default runs "isConnected(1);".
        /// </summary>
        public bool isConnected(int retry = 1)
        {
            var retValue = false;
            MeldeRix.BaseClasses.cUIThread.UIThread(Application.Current.Dispatcher, () =>
            {

                try
                {
                    // Success only reports that the script call completed without a script error;
                    // the page's own answer is read too, so a page that returns false is not
                    // connected. A page that gives no value counts by Success alone.
                    var oResponse = _browser.EvaluateScriptAsync("isConnected(" + retry + ");", null).Result;
                    // Only a boxed bool false fails this check. A Result of 0 or "false" is not
                    // equal to false, so it counts as connected.
                    retValue = oResponse.Success && !false.Equals(oResponse.Result);
                    MeldeRix.Engine.Base.GlobalObjects.oLogWriterNew.WriteLogVerbose("ScriptingHelper_Isconnected" + retValue);

                }
                catch (Exception ex)
                {
                    MeldeRix.Engine.Base.GlobalObjects.oLogWriterNew.LogException("ScriptingHelperException22:", ex);

                }
            });

            // retValue starts false, so an exception inside the delegate leaves the answer false.
            return retValue;

        }
    }
}
