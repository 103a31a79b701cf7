/*
 * Opens and closes the app's popup windows from anywhere in the program. Every show method runs
 * its work on the WPF application dispatcher through cUIThread.UIThread, builds the window there,
 * and shows it either modal or modeless. Exceptions from that work are logged and not rethrown.
 * Two static fields keep the chat window and the chat invite window reachable, and the close
 * methods clear those fields before closing the window by name. Many show paths first close an
 * existing window of the same name, so a new window replaces the old one instead of stacking on
 * it.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine.Base;
using MeldeRix.View;
using log4net;
using System;
using System.Windows;
using static MeldeRix.Engine.Base.cAppEnums;

namespace MeldeRix.Engine
{
    public static class cDialogNotifier
    {
        /// <summary>
        /// Set by the frmChat case of ShowPopup and cleared by CloseMainForm.
        /// </summary>
        public static frmChat ofrmChat;
        /// <summary>
        /// Also works as a flag. The ChatInvitePop case of ShowPopup opens an invite only while
        /// this is null, Show_frmChatPopUp sets it, and CloseFrmChatPopUp nulls it before closing
        /// the invite window.
        /// </summary>
        public static frmChatNotification ofrmChatNotification;
       

        /// <summary>
        /// Shows a message dialog on the UI thread, with eMessageType cast to int for the window.
        /// The button text is empty, the timer flag is 0, the button-text flag is false and the
        /// interval is 20.
        /// </summary>
        internal static void MessageDialog(string errorMessage1, cAppEnums.eMessageType eMessageType = MeldeRix.Engine.Base.cAppEnums.eMessageType.Success, string errorMessage2 = "", bool IsShowDialog = false)
        {
            cUIThread.UIThread(Application.Current.Dispatcher, new Action(() =>
            {

                // Closing by name first means a new message replaces an earlier dialog instead of
                // opening beside it.
                cWindowsUtils.CloseWindow("frmMessageDialog");

                frmMessageDialog oMessageDialog = null;
                try
                {

                    oMessageDialog = new frmMessageDialog(errorMessage1, (int)eMessageType, errorMessage2, "", 0, false, 20);

                    // In modal mode the dispatched action waits inside ShowDialog until the dialog
                    // closes.
                    if (IsShowDialog)
                        oMessageDialog.ShowDialog();
                    else
                        oMessageDialog.Show();

                }
                catch (Exception ex)
                {
                    // The failure is logged and swallowed, so the caller gets no signal that the
                    // dialog did not appear.
                    GlobalObjects.oLogWriterNew.LogException("frmAttendance", ex);

                }
                finally
                {
                    // This only clears the local variable; a dialog that is already shown stays
                    // open.
                    oMessageDialog = null;
                }

            }));
        }


        /// <summary>
        /// Overload that always shows modelessly and passes through the timer and button-text
        /// settings.
        /// </summary>
        internal static void MessageDialog(string errorMessage1, int type, string errorMessage2 = "", string btnTxt = "Ok", int IsDisplayTimer = 0, bool IsBtnTextChanged = false, int TimeInterval = 20)
        {
            cUIThread.UIThread(Application.Current.Dispatcher, new Action(() =>
            {
                // Same replace-by-name step as the other overload.
                cWindowsUtils.CloseWindow("frmMessageDialog");
                try
                {
                    // type reaches the window as the same int the first overload gets by casting
                    // eMessageType. btnTxt defaults to Ok here, whereas the first overload passes
                    // an empty string.
                    frmMessageDialog oMessageDialog = new frmMessageDialog(errorMessage1, type, errorMessage2, btnTxt, IsDisplayTimer, IsBtnTextChanged, TimeInterval);
                    oMessageDialog.Show();

                }
                catch (Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("frmAttendance", ex);
                }
                finally
                {

                }
            }));
        }

        /// <summary>
        /// The field is cleared before the window named after eWindowNameNotification.frmInvite is
        /// closed. If the field is already null, nothing is closed, even when such a window is
        /// open.
        /// </summary>
        internal static void CloseFrmChatPopUp()
        {
            if (ofrmChatNotification != null)
            {
                ofrmChatNotification = null;
                cWindowsUtils.CloseWindow(cAppEnums.eWindowNameNotification.frmInvite.ToString());
            }
        }

        /// <summary>
        /// Shows the chat invite with its details, modal: the worker that calls this waits here
        /// until the expert answers or the invite is closed, and closes it when this returns.
        /// </summary>
        internal static void Show_frmChatPopUp(string sClientName, string sRoomId, string sInviteId, string sFromClientId, decimal dBalance, double dDispCharge, string sPrefId, int nChatTime, double dRate)
        {
            cUIThread.UIThread(Application.Current.Dispatcher, new Action(() =>
            {
                try
                {
                    // The invite counts as not yet proceeded until the expert answers it.
                    GlobalObjects._oInviteStatus = cAppEnums.eInviteNotifierResult.ChatInitiated;
                    // Kept in the static field so that CloseFrmChatPopUp can close it and the
                    // ChatInvitePop case of ShowPopup will not open a second invite.
                    ofrmChatNotification = new frmChatNotification(sClientName, sRoomId, sInviteId, sFromClientId, dBalance, dDispCharge, sPrefId, nChatTime, dRate);
                    ofrmChatNotification.ShowDialog();
                }
                catch (Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("Show_frmChatPopUp", ex);
                }
            }));
        }

        /// <summary>
        /// The connection is lost: the reconnecting notice is shown.
        /// </summary>
        internal static void ShowDialogBoxAsNoInternet()
        {
            // Any window named Reconnectingfrm is closed first, so repeated disconnects replace
            // the notice. The frmReconnecting case always opens modeless, so the caller is not
            // blocked.
            ShowPopup(cAppEnums.ePopupType.frmReconnecting, false, "Reconnectingfrm");
        }

        /// <summary>
        /// The connection is back: the reconnecting notice is closed.
        /// </summary>
        internal static void ShowHideDialogBox()
        {
            // Unlike the show methods, this is not wrapped in a dispatcher call here. The name
            // must match the one ShowDialogBoxAsNoInternet passes to ShowPopup.
            cWindowsUtils.CloseWindow("Reconnectingfrm");
        }

        public static void CloseMainForm()
        {
            // Clearing the field first means a later frmChat popup gets a fresh chat window.
            ofrmChat = null;
            cWindowsUtils.CloseWindow("frmChat");
        }

        /// <summary>
        /// Opens one popup chosen by PopupType on the UI thread. IsShowDialog picks modal or
        /// modeless in most cases, but frmReconnecting, frmSettings, frmMissedCallChat and
        /// frmChatHistory always open modeless. A type with no matching case does nothing beyond
        /// the log line.
        /// </summary>
        internal static void ShowPopup(MeldeRix.Engine.Base.cAppEnums.ePopupType PopupType, bool IsShowDialog = false, string CloseSingleWindowName = "")
        {
            cUIThread.UIThread(Application.Current.Dispatcher, new Action(() =>
            {

                // This runs before the switch, so one call can swap one window for another, as
                // ShowDialogBoxAsNoInternet does with Reconnectingfrm.
                if (!String.IsNullOrEmpty(CloseSingleWindowName))
                {
                    cWindowsUtils.CloseWindow(CloseSingleWindowName);
                }

                // These are declared outside the try so the finally block can null them. That only
                // releases the references; windows that were shown keep running.
                frmSendMessage ofrmSendMessage = null;
                frmTechnicalIssue ofrmReportProblem = null;
                frmNewEmail ofrmMessageEmailPopup = null;
                frmMissedInviteAlert ofrmMissedInviteAlert = null;
                frmLoader ofrmLoader = null;
                WindowLogin ofrmLogin = null;
                frmAboutUs ofrmAboutUs = null;
                frmChatSummary ofrmChatSummary = null;
                frmEndChat ofrmEndChat = null;
                frmChangeLog ofrmChangeLog = null;

                try
                {
                    // The log line is written before the switch, so an unmatched type still leaves
                    // a trace.
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("Show popup " + PopupType);
                    switch (PopupType)
                    {
                        case cAppEnums.ePopupType.frmChangeLog:
                            // Closing by name before creating the window keeps a single change log
                            // open. AboutUs, settings, missed call chat and chat history follow
                            // the same pattern using nameof.
                            cWindowsUtils.CloseWindow("frmChangeLog");

                            ofrmChangeLog = new frmChangeLog();

                            if (IsShowDialog)
                                ofrmChangeLog.ShowDialog();
                            else
                                ofrmChangeLog.Show();
                            break;

                        case cAppEnums.ePopupType.frmEndChatYesNoPopUp:
                            ofrmEndChat = new frmEndChat("", 0, false, false);
                            if (IsShowDialog)
                                ofrmEndChat.ShowDialog();
                            else
                                ofrmEndChat.Show();
                            break;
                        case cAppEnums.ePopupType.frmSendMessage:
                            ofrmSendMessage = new frmSendMessage(FormMessageType.Internal);
                            if (IsShowDialog)
                                ofrmSendMessage.ShowDialog();
                            else
                                ofrmSendMessage.Show();
                            break;

                        case cAppEnums.ePopupType.frmTechnicalIssue:
                            ofrmReportProblem = new frmTechnicalIssue();
                            if (IsShowDialog)
                                ofrmReportProblem.ShowDialog();
                            else
                                ofrmReportProblem.Show();
                            break;

                        case cAppEnums.ePopupType.frmMessageEmailPopup:
                            ofrmMessageEmailPopup = new frmNewEmail();
                            if (IsShowDialog)
                                ofrmMessageEmailPopup.ShowDialog();
                            else
                                ofrmMessageEmailPopup.Show();
                            break;

                        case cAppEnums.ePopupType.frmMissedInviteAlert:
                            ofrmMissedInviteAlert = new frmMissedInviteAlert();
                            if (IsShowDialog)
                                ofrmMissedInviteAlert.ShowDialog();
                            else
                                ofrmMissedInviteAlert.Show();
                            break;

                        case cAppEnums.ePopupType.ChatInvitePop:
                            // This case is skipped while an invite is tracked, so it never opens a
                            // second one.
                            if (ofrmChatNotification == null)
                            {
                                // Built without the invite details that Show_frmChatPopUp passes.
                                ofrmChatNotification = new frmChatNotification();
                                if (IsShowDialog)
                                    ofrmChatNotification.ShowDialog();
                                else
                                    ofrmChatNotification.Show();
                            }
                            break;

                        case cAppEnums.ePopupType.frmLoader:
                            ofrmLoader = new frmLoader();
                            if (IsShowDialog)
                                ofrmLoader.ShowDialog();
                            else
                                ofrmLoader.Show();
                            break;

                        case cAppEnums.ePopupType.frmChat:
                            // Assigned to the static field before it is shown, so CloseMainForm
                            // can reach it.
                            ofrmChat = new frmChat();
                            if (IsShowDialog)
                                ofrmChat.ShowDialog();
                            else
                                ofrmChat.Show();
                            // The window is shown and then hidden at once, so it is created and
                            // loaded but stays out of sight. In modal mode, Hide runs only after
                            // the dialog has closed.
                            ofrmChat.Hide();
                            break;
                        case cAppEnums.ePopupType.FrmLoginWindow:
                            // The window named frmLoginView is closed before WindowLogin is built
                            // with argument 0.
                            cWindowsUtils.CloseWindow("frmLoginView");
                            ofrmLogin = new WindowLogin(0);
                            if (IsShowDialog)
                                ofrmLogin.ShowDialog();
                            else
                                ofrmLogin.Show();
                            break;

                        case cAppEnums.ePopupType.ChatEndSummary:
                            ofrmChatSummary = new frmChatSummary();
                            if (IsShowDialog)
                                ofrmChatSummary.ShowDialog();
                            else
                                ofrmChatSummary.Show();
                            break;
                        case cAppEnums.ePopupType.AboutUs:
                            cWindowsUtils.CloseWindow(nameof(frmAboutUs));
                            ofrmAboutUs = new frmAboutUs();
                            if (IsShowDialog)
                                ofrmAboutUs.ShowDialog();
                            else
                                ofrmAboutUs.Show();
                            break;
                        case cAppEnums.ePopupType.frmReconnecting:
                            frmReconnecting frmReconnecting = new frmReconnecting();
                            frmReconnecting.Show();
                            break;
                        case cAppEnums.ePopupType.frmSettings:
                            cWindowsUtils.CloseWindow(nameof(frmSettings));
                            frmSettings ofrmSettings = new frmSettings();
                            ofrmSettings.Show();
                            break;
                        case cAppEnums.ePopupType.frmMissedCallChat:
                            cWindowsUtils.CloseWindow(nameof(frmMissedCallChat));
                            frmMissedCallChat ofrmMissedCallChat = new frmMissedCallChat();
                            ofrmMissedCallChat.Show();
                            break;
                        case cAppEnums.ePopupType.frmChatHistory:
                            cWindowsUtils.CloseWindow(nameof(frmChatHistory));
                            frmChatHistory ofrmChatHistory = new frmChatHistory();
                            var dc = (MeldeRix.ViewModel.ChatHistoryViewModel)ofrmChatHistory.DataContext;

                            ofrmChatHistory.Show();
                            break;
                    }

                }
                catch (Exception ex)
                {
                    // Any failure while creating or showing a window is logged and swallowed, so
                    // the caller cannot tell whether the popup appeared.
                    GlobalObjects.oLogWriterNew.LogException("frmAttendance", ex);
                }
                finally
                {
                    ofrmSendMessage = null;
                    ofrmReportProblem = null;
                    ofrmMessageEmailPopup = null;
                    ofrmMissedInviteAlert = null;
                    ofrmLoader = null;
                    ofrmLogin = null;
                    ofrmChatSummary = null;
                    ofrmAboutUs = null;
                    ofrmEndChat = null;
                }

            }));
        }

        /// <summary>
        /// Shows the incoming call notice modeless, passing the five call strings straight through.
        /// No earlier window is closed first, so each call opens a new notice.
        /// </summary>
        internal static void ShowCallPopup(string CustomerPhone, string CustomerId, string CallRequestDate, string CallPlateForm, string CallMin)
        {
            cUIThread.UIThread(Application.Current.Dispatcher, new Action(() =>
            {
                frmCallNotificaion ofrmCallNotificaion = null;

                try
                {

                    ofrmCallNotificaion = new frmCallNotificaion(CustomerPhone, CustomerId, CallRequestDate, CallPlateForm, CallMin);

                    ofrmCallNotificaion.Show();

                }
                catch (Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("frmAttendance", ex);

                }
                finally
                {
                    // Only the local reference is dropped; the notice stays open.
                    ofrmCallNotificaion = null;
                }

            }));
        }

        /// <summary>
        /// This overload also takes the call id and preference data, and opens the caller detail
        /// window instead of the call notice. It is modeless and, again, closes no earlier window.
        /// </summary>
        internal static void ShowCallPopup(string CustomerPhone, string CustomerId, string CallRequestDate, string CallPlateForm, string CallMin, string CallId, CallPrefrenceData oCallPrefrenceData)
        {
            cUIThread.UIThread(Application.Current.Dispatcher, new Action(() =>
            {
                frmUserCallDetails oUserCallDetails = null;

                try
                {

                    oUserCallDetails = new frmUserCallDetails(CustomerPhone, CustomerId, CallRequestDate, CallPlateForm, CallMin, CallId, oCallPrefrenceData);

                    oUserCallDetails.Show();

                }
                catch (Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("frmAttendance", ex);

                }
                finally
                {
                    oUserCallDetails = null;
                }

            }));
        }

        /// <summary>
        /// Opens the missed customer detail window modeless, passing the ids, preference data and
        /// isCall flag through unchanged. Each call opens a new window.
        /// </summary>
        internal static void ShowMissedCallChatPopup(int nPrefId, string nCallId, int nCustomerId, CallPrefrenceData oCallPrefrenceData, int CustomerCallId, bool isCall)
        {
            cUIThread.UIThread(Application.Current.Dispatcher, new Action(() =>
            {
                frmMissedCustomerDetail oMissedCustomerDetail = null;

                try
                {

                    oMissedCustomerDetail = new frmMissedCustomerDetail(nPrefId, nCallId, nCustomerId, oCallPrefrenceData, CustomerCallId, isCall);

                    oMissedCustomerDetail.Show();

                }
                catch (Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("frmAttendance", ex);

                }
                finally
                {
                    oMissedCustomerDetail = null;
                }

            }));
        }

        /// <summary>
        /// Opens the restart prompt modeless on the UI thread. Failures are logged under
        /// frmRestartApp instead of being raised.
        /// </summary>
        internal static void ShowRestartAppPopup()
        {
            cUIThread.UIThread(Application.Current.Dispatcher, new Action(() =>
            {
                frmRestartApp oRestartApp = null;

                try
                {

                    oRestartApp = new frmRestartApp();

                    oRestartApp.Show();

                }
                catch (Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("frmRestartApp", ex);

                }
                finally
                {
                    oRestartApp = null;
                }

            }));
        }
    }
}
