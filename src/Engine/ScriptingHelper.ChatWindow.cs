/*
 * Handlers the chat page calls from script to open the end-of-chat window, start a chat in a room
 * and switch the chat window's tabs and theme. Window work is passed to the UI thread through
 * cUIThread, and the shared window comes from GlobalObjects.frmChatMain. Each public method
 * catches and logs its own exceptions, so a failure never throws back into the calling page.
 */
using System;
using System.Windows.Controls;
using System.Windows.Forms;
using MeldeRix.BaseClasses;
using MeldeRix.Engine.Base;
using CefSharp;

namespace MeldeRix.Engine
{
    public partial class ScriptingHelper
    {
        /// <summary>
        /// Prefix put in front of every log message written from these handlers.
        /// </summary>
        private static readonly string TAG = $"{nameof(ScriptingHelper)}";

        /// <summary>
        /// The main window the page switches tabs and theme in: the chat window.
        /// </summary>
        private View.frmChat _mainForm
        {
            // Read on each access, so a replaced GlobalObjects.frmChatMain is picked up without
            // any cached reference.
            get { return GlobalObjects.frmChatMain; }
        }

        public void OpenBrowserWindow()
        {
            try
            {
                // try to close any existing open session related windows
                cWindowsUtils.CloseSpecificWindow("frmEndChat");
                // The page calls this off the UI thread, so the window is built on the UI thread.
                cUIThread.UIThread(System.Windows.Application.Current.Dispatcher, delegate
                {
                    // The flag is cleared before the handler is attached and the form shown.
                    var endChatForm = new View.frmEndChat("Attention!", 0, true, false);
                    GlobalObjects.IsMessageReceived = false;
                    endChatForm.oChatEvent += new View.frmEndChat.ChatEvent(OffrmEndChat_oChatEvent);
                    endChatForm.Show();
                });
                GlobalObjects.oLogWriterNew.WriteLogVerbose($"{TAG} OpenBrowserWindow closed window and then opened new window which has 5 mins timer");
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException($"{TAG } OpenBrowserWindow", ex);
            }
        }

        public void InitiateChat(string roomId)
        {
            try
            {
                if (!string.IsNullOrEmpty(roomId))
                {
                    // Backslashes are doubled before quotes are escaped, so the backslash added
                    // for a quote is not doubled again: O'Ne\il becomes O\'Ne\\il inside the
                    // single-quoted script argument.
                    string safeRoomId = roomId.Replace("\\", "\\\\").Replace("'", "\\'");
                    // Null or empty room ids send no script; the call runs once the page has
                    // loaded.
                    _browser.ExecuteScriptAsyncWhenPageLoaded(string.Format("initiateChat('{0}')", safeRoomId), true);
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException($"{TAG } InitiateChat", ex);
            }
        }

        public void SubTabSwitched(object expertId, object flag)
        {
            try
            {
                // The page calls this off the UI thread; the window's controls change on the UI thread.
                cUIThread.UIThread(System.Windows.Application.Current.Dispatcher, delegate
                {
                    // The flag's text is compared case-insensitively: "false" only resets the
                    // theme and switches no tab, and "true" switches as paid.
                    if (flag.ToString().ToLower().Equals(false.ToString().ToLower()))
                    {
                        _mainForm.SwitchDarkTheme(false);
                    }
                    else if (flag.ToString().ToLower().Equals(true.ToString().ToLower()))
                    {
                        _mainForm.SwitchDarkTheme(false);
                        switchTab(expertId, true);
                    }
                    else
                    {
                        // Any other text goes to bool.Parse, which trims whitespace, so "True "
                        // (missing the exact match above) still parses as true; text that is not a
                        // boolean makes it throw a FormatException.
                        _mainForm.SwitchDarkTheme(false);
                        switchTab(expertId, bool.Parse(String.Empty + flag));
                    }
                });
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException($"{TAG } SubTabSwitched", ex);
            }
        }

        private void switchTab(object expertId, bool isPaid)
        {
            try
            {
                // "-1" opens the one-on-one tab; isPaid is used only here, choosing plan index 1
                // when paid and 0 otherwise.
                if (expertId.ToString().Equals("-1"))
                {
                    if (!isPaid)
                    {
                        _mainForm.MeldeRixOneOnOne.IsSelected = true;
                        _mainForm.planType.SelectedIndex = 0;
                    }
                    else
                    {
                        _mainForm.MeldeRixOneOnOne.IsSelected = true;
                        _mainForm.planType.SelectedIndex = 1;
                    }
                }
                else if (expertId.ToString().Equals("0"))
                {
                    // "0" shows the bookings view instead of a tab.
                    _mainForm.SelectMyBookings();
                }
                else
                {
                    foreach (var subTab in _mainForm.MeldeRixOneOnOne.ItemsSource)
                    {
                        if (!(subTab is TabItem))
                            continue;
                        // Equals(object) on a string matches only a Tag that is a string with the
                        // same text, so a numeric Tag never matches; with no match, nothing is
                        // selected.
                        if (expertId.ToString().Equals(((TabItem)subTab).Tag))
                        {
                            _mainForm.MeldeRixOneOnOne.IsSelected = true;
                            _mainForm.MeldeRixOneOnOne.SelectItem(subTab);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException($"{TAG } switchTab", ex);
            }
        }
    }
}
