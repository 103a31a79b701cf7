/*
 * Builds the application's system-tray icon and its right-click menu, and turns each menu click
 * into one of three events carrying an enum value. CreateShellTrayMenuItems replaces whatever tray
 * icon the caller holds with a new one and fills a fixed-size menu. The menu has more entries when
 * IsRegistered is true. Each click handler calls ShellTrayMenuEvent, ShellTrayStatusMenu or
 * ShellTrayAlertCounts, which raise the matching event. With no subscriber, only the general menu
 * event falls back to built-in behaviour: Exit shuts the WPF application down, and other choices
 * go to GlobalObjects.LoginShellTrayMenuClick when a connection is available. ShellTrayIcon keeps
 * the tray image and GlobalObjects.oExpertStatus in step.
 */
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

using static MeldeRix.BaseClasses.cUIThread;

namespace MeldeRix.ShellTray
{
    public class cShellTrayMenu
    {
        /// <summary>
        /// Signature of eShellTrayMenu, which receives the general menu choice such as Login,
        /// Logout, Options, Help or Exit.
        /// </summary>
        public delegate void delShellTrayMenu(cAppEnums.eShellTrayMenuType oShellTrayMenuType);

        /// <summary>
        /// Signature of eShellTrayStatusMenu, which receives the status picked from the Status
        /// submenu (Online or Offline).
        /// </summary>
        public delegate void delShellTrayStausMenu(cAppEnums.eStatus oShellTrayMenuStatusType);

        /// <summary>
        /// Signature of eShellTrayAlertMenu, which receives the alert type picked from the Alert
        /// submenu.
        /// </summary>
        public delegate void delShellTrayAlertMenu(cAppEnums.eAlertMenuType oShellTrayAlertStatusType);

        /// <summary>
        /// Raised by ShellTrayMenuEvent. When it has no handlers, the click is handled by
        /// ShellTrayMenuWithoutSubscriber instead.
        /// </summary>
        public event delShellTrayMenu eShellTrayMenu;

        /// <summary>
        /// Raised by ShellTrayStatusMenu. With no handlers, a status click does nothing.
        /// </summary>
        public event delShellTrayStausMenu eShellTrayStatusMenu;

        /// <summary>
        /// Raised by ShellTrayAlertCounts. With no handlers, an alert click does nothing.
        /// </summary>
        public event delShellTrayAlertMenu eShellTrayAlertMenu;

        /// <summary>
        /// Menu built by the latest CreateShellTrayMenuItems call and attached to the new tray
        /// icon. Each call replaces it with a fresh strip.
        /// </summary>
        private ContextMenuStrip oContextMenuShellTray;

        /// <summary>
        /// Assigned only on a registered build, where it sits under the Alert submenu. An
        /// unregistered rebuild leaves it holding whatever it held before, which is null if no
        /// registered build ever ran.
        /// </summary>
        public cToolStripMenuItem oMenuItem_MessageCount;

        public cToolStripMenuItem oMenuItem_EmailCount;

        public cToolStripMenuItem oMenuItem_QHireCount;

        public cToolStripMenuItem oMenuItem_EHireCount;

        /// <summary>
        /// Product-title header item. It is recreated on every build and widened to the menu width.
        /// </summary>
        public cToolStripMenuItem oMenuItem_App;

        /// <summary>
        /// Header item for the user's display name. Its text stays unset when the menu is built for
        /// an unregistered user.
        /// </summary>
        public cToolStripMenuItem oMenuItem_UserName;

        /// <summary>
        /// Assigned only on a registered build, so after an unregistered rebuild it still refers to
        /// the item from an earlier menu, if there was one.
        /// </summary>
        public cToolStripMenuItem oMenuItem_Update;

        public static int msgCount;

        public static int EmailCount;

        public static int QHCount;

        public static int EhCount;

        /// <summary>
        /// Copied from IsRegistered on each CreateShellTrayMenuItems call, so it reflects the
        /// variant of the menu most recently built.
        /// </summary>
        public bool IsExpertLoggedIn;

        /// <summary>
        /// Does nothing; no tray icon or menu exists until CreateShellTrayMenuItems is called.
        /// </summary>
        public cShellTrayMenu()
        {
        }

        /// <summary>
        /// The caller's NotifyIcon variable is replaced through ref, so it must be the same
        /// variable that holds the current icon. IsRegistered decides between the full menu
        /// (Logout, Chat History, Missed Chat, Alert, Status, Settings, Application Update,
        /// Profile) and the short one (Login only). Both variants end with About us, Help, Send
        /// Logs and Exit.
        /// </summary>
        public void CreateShellTrayMenuItems(ref NotifyIcon oNotifyIconShellTray, Boolean IsRegistered = true)
        {
            try
            {
                // Disposing the previous icon takes it off the tray before the new one appears, so
                // repeated calls leave one icon rather than a growing row of them.
                if (oNotifyIconShellTray != null)
                {
                    oNotifyIconShellTray.Dispose();
                }
                // The new icon always starts with the offline image. ShellTrayIcon changes it
                // later, through GlobalObjects.oNotifyIconShellTray rather than through this
                // parameter.
                oNotifyIconShellTray = new NotifyIcon
                {
                    Icon = Properties.Resources.MeldeRixchakra_offline,
                };

                // A clicked balloon tip raises eShellTrayMenuType.None; a double-click opens
                // Options or Login depending on the login state.
                oNotifyIconShellTray.BalloonTipClicked += new EventHandler(this.oNotifyIconShellTray_BalloonTipClicked);
                oNotifyIconShellTray.DoubleClick += new EventHandler(this.oNotifyIconShellTray_ShowAplication);

                // AutoSize is off, so the strip keeps the 240 width and the height set below
                // instead of sizing itself to its items.
                oContextMenuShellTray = new ContextMenuStrip
                {
                    Renderer = new ToolStripProfessionalRenderer(new ContextMenuCustomColor()),
                    ShowImageMargin = false,
                    AutoSize = false,
                    Width = 240
                };

                // Fixed heights for the two variants. The registered menu has more top-level
                // entries, so it needs 604 pixels against 325.
                if (IsRegistered)
                {
                    oContextMenuShellTray.Height = 604;
                }
                else
                {
                    oContextMenuShellTray.Height = 325;
                }

                // The title and user-name items are added first, so they sit at the top in both
                // variants.
                oMenuItem_App = new cToolStripMenuItem(true);
                oMenuItem_App.Text = GlobalObjects.GetProductTitle();
                oContextMenuShellTray.Items.Add(oMenuItem_App);
                oMenuItem_UserName = new cToolStripMenuItem(true);
                if (IsRegistered)
                {
                    oMenuItem_UserName.Text = GlobalObjects.usr.DisplayName;
                }
                oContextMenuShellTray.Items.Add(oMenuItem_UserName);

                // Recorded before the menu items are built, so it is already set even if a later
                // step throws into the catch below.
                this.IsExpertLoggedIn = IsRegistered;
                if (IsRegistered)
                {
                    // A registered build offers Logout and an unregistered one offers Login. Both
                    // end up in ShellTrayMenuEvent with the matching enum value.
                    var oMenuItem_Logout = new cToolStripMenuItem(false);
                    oMenuItem_Logout.sFontSting = "Default_Italic";
                    oMenuItem_Logout.Click += new EventHandler(this.oNotifyIconShellTray_UserLogout);
                    oMenuItem_Logout.Text = "Logout";
                    oContextMenuShellTray.Items.Add(oMenuItem_Logout);
                }
                else
                {
                    var oMenuItem_Login = new cToolStripMenuItem(false, true);
                    oMenuItem_Login.sFontSting = "Default_Italic";
                    oMenuItem_Login.ImageTransparentColor = Color.DarkMagenta;
                    oMenuItem_Login.Click += new EventHandler(this.oNotifyIconShellTray_UserLogin);
                    oMenuItem_Login.Text = "Login";
                    oContextMenuShellTray.Items.Add(oMenuItem_Login);
                }

                // Everything in this block needs a signed-in user, so it is left out of the
                // unregistered menu.
                if (IsRegistered)
                {
                    cToolStripMenuItem oMenuItem_ChatHistory = new cToolStripMenuItem(false);
                    oMenuItem_ChatHistory.sFontSting = "Default_Italic";
                    oMenuItem_ChatHistory.Text = "Chat History";
                    oMenuItem_ChatHistory.Click += new EventHandler(this.OMenuItem_ChatHistory_Click);
                    oContextMenuShellTray.Items.Add(oMenuItem_ChatHistory);

                    cToolStripMenuItem oMenuItem_MissedCallChat = new cToolStripMenuItem(false);
                    oMenuItem_MissedCallChat.sFontSting = "Default_Italic";
                    oMenuItem_MissedCallChat.Text = "Missed Chat";
                    oMenuItem_MissedCallChat.Click += new EventHandler(this.OMenuItem_MissedCallChat_Click);
                    oContextMenuShellTray.Items.Add(oMenuItem_MissedCallChat);

                    cToolStripMenuItem oMenuItem_Alert = new cToolStripMenuItem(false);
                    oMenuItem_Alert.sFontSting = "Default_Italic";
                    oMenuItem_Alert.Text = "Alert";
                    oContextMenuShellTray.Items.Add(oMenuItem_Alert);

                    // Message is a child of the Alert item, so its click reaches subscribers
                    // through eShellTrayAlertMenu as eAlertMenuType.Message, not through the
                    // general menu event.
                    oMenuItem_MessageCount = new cToolStripMenuItem(false);
                    oMenuItem_MessageCount.sFontSting = "Default_Italic";
                    oMenuItem_MessageCount.Text = "Message";
                    oMenuItem_MessageCount.Click += new EventHandler(this.oNotifyIconShellTray_MessageCount);
                    oMenuItem_Alert.DropDown.Items.Add(oMenuItem_MessageCount);

                    // Status is a parent item only; its Online and Offline children raise
                    // eShellTrayStatusMenu.
                    cToolStripMenuItem oMenuItem_Status = new cToolStripMenuItem(false);
                    oMenuItem_Status.sFontSting = "Default_Italic";
                    oMenuItem_Status.Text = "Status";
                    oContextMenuShellTray.Items.Add(oMenuItem_Status);

                    //online
                    cToolStripMenuItem oMenuItem_UserStatusOnline = new cToolStripMenuItem(false);
                    oMenuItem_UserStatusOnline.sFontSting = "Default_Italic";
                    oMenuItem_UserStatusOnline.Click += new EventHandler(this.oNotifyIconShellTray_UserStatusOnline);
                    oMenuItem_UserStatusOnline.Text = "Online";
                    oMenuItem_Status.DropDown.Items.Add(oMenuItem_UserStatusOnline);

                    //offline
                    cToolStripMenuItem oMenuItem_UserStatusOffline = new cToolStripMenuItem(false);
                    oMenuItem_UserStatusOffline.sFontSting = "Default_Italic";
                    oMenuItem_UserStatusOffline.Click += new EventHandler(this.oNotifyIconShellTray_UserStatusOffline);
                    oMenuItem_UserStatusOffline.Text = "Offline";
                    oMenuItem_Status.DropDown.Items.Add(oMenuItem_UserStatusOffline);

                    // Settings sends eShellTrayMenuType.Options, the same value a double-click on
                    // the icon sends for a user whose login is online.
                    cToolStripMenuItem oMenuItem_Options = new cToolStripMenuItem(false, true);
                    oMenuItem_Options.sFontSting = "Default_Bold";
                    oMenuItem_Options.Click += new EventHandler(this.oNotifyIconShellTray_Settings);
                    oMenuItem_Options.Text = "Settings";
                    oContextMenuShellTray.Items.Add(oMenuItem_Options);
                }

                // About us, Help, Send Logs and Exit are added in both variants, so an
                // unregistered user can still get help, send logs or quit.
                cToolStripMenuItem oMenuItem_AboutUs = new cToolStripMenuItem(false);
                oMenuItem_AboutUs.sFontSting = "Default_Bold";
                oMenuItem_AboutUs.Click += new EventHandler(this.oNotifyIconShellTray_About);
                oMenuItem_AboutUs.Text = "About us";
                oContextMenuShellTray.Items.Add(oMenuItem_AboutUs);

                cToolStripMenuItem oMenuItem_Help = new cToolStripMenuItem(false);
                oMenuItem_Help.sFontSting = "Default_Bold";
                oMenuItem_Help.Click += new EventHandler(this.oNotifyIconShellTray_Help);
                oMenuItem_Help.Text = "Help";
                oContextMenuShellTray.Items.Add(oMenuItem_Help);
                // Update is added after Help and before Profile, so the registered menu's order is
                // About us, Help, Application Update, Profile, Send Logs, Exit.
                if (IsRegistered == true)
                {
                    oMenuItem_Update = new cToolStripMenuItem(false);
                    oMenuItem_Update.sFontSting = "Default_Bold";
                    oMenuItem_Update.Click += new EventHandler(this.oNotifyIconShellTray_Update);
                    oMenuItem_Update.Text = "Application Update";
                    oContextMenuShellTray.Items.Add(oMenuItem_Update);
                }

                if (IsRegistered)
                {
                    cToolStripMenuItem oMenuItem_Profile = new cToolStripMenuItem(false);
                    oMenuItem_Profile.sFontSting = "Default_Italic";
                    oMenuItem_Profile.Click += new EventHandler(this.oNotifyIconShellTray_Profile);
                    oMenuItem_Profile.Text = "Profile";
                    oContextMenuShellTray.Items.Add(oMenuItem_Profile);
                }

                cToolStripMenuItem oMenuItem_SendLog = new cToolStripMenuItem(false);
                oMenuItem_SendLog.sFontSting = "Default_Bold";
                oMenuItem_SendLog.Click += new EventHandler(this.oNotifyIconShellTray_SendLogs);
                oMenuItem_SendLog.Text = "Send Logs";
                oContextMenuShellTray.Items.Add(oMenuItem_SendLog);

                cToolStripMenuItem oMenuItem_Exit = new cToolStripMenuItem(false);
                oMenuItem_Exit.sFontSting = "Default_Italic";
                oMenuItem_Exit.Click += new EventHandler(this.oNotifyIconShellTray_Exit);
                oMenuItem_Exit.Text = "Exit";
                oContextMenuShellTray.Items.Add(oMenuItem_Exit);

                // With the 240 set above, this condition holds, and the listed items are stretched
                // to the full menu width.
                if (oContextMenuShellTray.Width > 225)
                {
                    oMenuItem_UserName.Width = oContextMenuShellTray.Width;
                    oMenuItem_App.Width = oContextMenuShellTray.Width;
                    oMenuItem_AboutUs.Width = oContextMenuShellTray.Width;
                    oMenuItem_Exit.Width = oContextMenuShellTray.Width;
                    oMenuItem_Help.Width = oContextMenuShellTray.Width;
                    oMenuItem_SendLog.Width = oContextMenuShellTray.Width;
                }
                // The menu is attached and the icon shown only after every item exists, so a
                // half-built menu is never displayed.
                oNotifyIconShellTray.ContextMenuStrip = oContextMenuShellTray;
                oNotifyIconShellTray.Visible = true;
            }
            catch (Exception ex)
            {
                // On failure the exception is logged and nothing is rethrown. The caller's ref
                // variable may already hold the new icon, which stays hidden because Visible was
                // never set.
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        #region  Shell Tray Event

        /// <summary>
        /// Each handler below only maps its menu item to an enum value and forwards it. The
        /// try/catch here logs anything that escapes the forwarding method.
        /// </summary>
        private void OMenuItem_ChatHistory_Click(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayMenuEvent(cAppEnums.eShellTrayMenuType.ChatHistory);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void OMenuItem_MissedCallChat_Click(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayMenuEvent(cAppEnums.eShellTrayMenuType.MissedCallChat);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void oNotifyIconShellTray_SendLogs(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayMenuEvent(cAppEnums.eShellTrayMenuType.SendLogs);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        /// <summary>
        /// A clicked balloon tip carries no specific choice, so it forwards None.
        /// </summary>
        private void oNotifyIconShellTray_BalloonTipClicked(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayMenuEvent(cAppEnums.eShellTrayMenuType.None);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        /// <summary>
        /// Forwards EHire through the alert event, so it arrives the same way as a click on the
        /// Message item.
        /// </summary>
        private void oNotifyIconShellTray_EHireCount(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayAlertCounts(cAppEnums.eAlertMenuType.EHire);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void oNotifyIconShellTray_Update(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayMenuEvent(cAppEnums.eShellTrayMenuType.Update);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void oNotifyIconShellTray_Profile(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayMenuEvent(cAppEnums.eShellTrayMenuType.Profile);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void oNotifyIconShellTray_QHireCount(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayAlertCounts(cAppEnums.eAlertMenuType.QHire);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void oNotifyIconShellTray_MessageCount(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayAlertCounts(cAppEnums.eAlertMenuType.Message);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void oNotifyIconShellTray_Help(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayMenuEvent(cAppEnums.eShellTrayMenuType.Help);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void oNotifyIconShellTray_EmailCount(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayAlertCounts(cAppEnums.eAlertMenuType.Email);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void oNotifyIconShellTray_UserLogout(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayMenuEvent(cAppEnums.eShellTrayMenuType.Logout);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void oNotifyIconShellTray_UserStatusOnline(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayStatusMenu(cAppEnums.eStatus.Online);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void oNotifyIconShellTray_UserStatusOffline(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayStatusMenu(cAppEnums.eStatus.Offline);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        /// <summary>
        /// The double-click target depends on GlobalObjects.usr.UserLogin. An online login opens
        /// Options (the same as Settings), and any other value opens Login.
        /// </summary>
        private void oNotifyIconShellTray_ShowAplication(object sender, EventArgs e)
        {
            try
            {
                if (GlobalObjects.usr.UserLogin == (int)cAppEnums.Login.Online)
                {
                    this.ShellTrayMenuEvent(cAppEnums.eShellTrayMenuType.Options);
                }
                else
                {
                    this.ShellTrayMenuEvent(cAppEnums.eShellTrayMenuType.Login);
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        /// <summary>
        /// Sends the general Status value through eShellTrayMenu rather than a concrete status
        /// through eShellTrayStatusMenu.
        /// </summary>
        private void oNotifyIconShellTray_UserStatus(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayMenuEvent(cAppEnums.eShellTrayMenuType.Status);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void oNotifyIconShellTray_UserLogin(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayMenuEvent(cAppEnums.eShellTrayMenuType.Login);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void oNotifyIconShellTray_About(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayMenuEvent(cAppEnums.eShellTrayMenuType.About);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void oNotifyIconShellTray_Settings(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayMenuEvent(cAppEnums.eShellTrayMenuType.Options);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void oNotifyIconShellTray_Exit(object sender, EventArgs e)
        {
            try
            {
                this.ShellTrayMenuEvent(cAppEnums.eShellTrayMenuType.Exit);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        #endregion Shell Tray Event

        /// <summary>
        /// Central dispatch for general menu choices. Subscribers take precedence, and the fallback
        /// runs only when the event has no handlers at all.
        /// </summary>
        private void ShellTrayMenuEvent(cAppEnums.eShellTrayMenuType oShellTrayMenuType)
        {
            try
            {
                if (this.eShellTrayMenu != null)
                {
                    this.eShellTrayMenu(oShellTrayMenuType);
                }
                else
                {
                    // Without a subscriber, the choice is still acted on, so Exit and Login keep
                    // working before any listener is attached.
                    ShellTrayMenuWithoutSubscriber(oShellTrayMenuType);
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        /// <summary>
        /// The choice when nobody subscribed; kept apart from ShellTrayMenuEvent because it names
        /// the WPF application, which a subscribed click never needs.
        /// </summary>
        private void ShellTrayMenuWithoutSubscriber(cAppEnums.eShellTrayMenuType oShellTrayMenuType)
        {
            // Exit never checks the network. Shutdown is queued on the WPF application's
            // dispatcher through UIThread, because a tray click may not run on that thread.
            if (oShellTrayMenuType == cAppEnums.eShellTrayMenuType.Exit)
            {
                UIThread(System.Windows.Application.Current.Dispatcher, () => { System.Windows.Application.Current.Shutdown(); });
            }
            else
            {
                // Every other choice first checks for a connection. Without one, the user sees an
                // error dialog and the choice is dropped rather than forwarded.
                Boolean connectionStatus = cNativeWin32Calls.IsConnectionAvailable();
                if (!connectionStatus)
                {
                    cDialogNotifier.MessageDialog(AppMessages.InternetNetNotConnected, (int)cAppEnums.MessageDialogType.Error);
                }
                else
                {
                    // With a connection, GlobalObjects decides what the choice does; this class
                    // passes the enum value on unchanged.
                    GlobalObjects.LoginShellTrayMenuClick(oShellTrayMenuType);
                }
            }
        }

        /// <summary>
        /// Shows the status on the tray icon and keeps GlobalObjects.oExpertStatus with it.
        /// </summary>
        internal void ShellTrayIcon(cAppEnums.eIcon_image oIcon)
        {
            try
            {
                // The status is stored before the icon is checked, so GlobalObjects.oExpertStatus
                // is updated even when no tray icon exists yet.
                GlobalObjects.oExpertStatus = oIcon;
                if (GlobalObjects.oNotifyIconShellTray != null)
                {
                    // Online and Busy get their own images, and every other eIcon_image value
                    // falls back to the offline image that CreateShellTrayMenuItems starts with.
                    GlobalObjects.oNotifyIconShellTray.Icon = oIcon == cAppEnums.eIcon_image.Online ? Properties.Resources.Online
                                                            : oIcon == cAppEnums.eIcon_image.Busy ? Properties.Resources.Busy
                                                            : Properties.Resources.MeldeRixchakra_offline;
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ShellTrayIcon", ex);
            }
        }

        /// <summary>
        /// Also internal, so other code in the assembly can raise a status change as if the user
        /// had picked it from the Status submenu.
        /// </summary>
        internal void ShellTrayStatusMenu(cAppEnums.eStatus oShellTrayMenuStatusType)
        {
            try
            {
                // There is no fallback here: without a subscriber the status choice is silently
                // ignored, unlike the general menu event.
                if (this.eShellTrayStatusMenu != null)
                {
                    this.eShellTrayStatusMenu(oShellTrayMenuStatusType);
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        /// <summary>
        /// Alert choices are likewise dropped when eShellTrayAlertMenu has no handlers. Exceptions
        /// from handlers are logged and not rethrown.
        /// </summary>
        private void ShellTrayAlertCounts(cAppEnums.eAlertMenuType oShellTrayAlert)
        {
            try
            {
                if (this.eShellTrayAlertMenu != null)
                {
                    this.eShellTrayAlertMenu(oShellTrayAlert);
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }
    }
}
