/*
 * Drives one end-of-chat decision to a single outcome. The buttons and, in timer mode, a
 * one-second DispatcherTimer countdown all feed Answer. Answer lets only the first call count,
 * stores the result globally, notifies subscribers and closes. If the window closes without an
 * answer, the status stays at the None set during construction and the countdown stops.
 */
using MeldeRix.Engine.Base;
using System;
using System.Windows;
using System.Windows.Threading;

namespace MeldeRix.View
{
    /// <summary>
    /// Asks whether the chat ends: for the expert's own end (Yes/No), for a chat left idle and for
    /// a client gone offline (both with a 5-minute countdown that ends the chat when it runs out).
    /// The answer is kept in GlobalObjects.oChatEndStatus and raised through oChatEvent (true: end).
    /// </summary>
    public partial class frmEndChat : Window
    {
        #region Variables/Declarations

        public delegate void ChatEvent(bool flag);
        public event ChatEvent oChatEvent;

        /// <summary>
        /// Created only when bIsTimer is true and null otherwise, hence the null-conditional Stop
        /// calls.
        /// </summary>
        private DispatcherTimer dtEndTimer;
        private TimeSpan tsTimeLeft = TimeSpan.FromMinutes(5);
        /// <summary>
        /// Set by the first Answer, so a countdown Yes and a button press on the same dispatcher
        /// cannot both report.
        /// </summary>
        private bool bIsAnswered = false;

        #endregion

        #region Constructor

        /// <summary>
        /// The customer-left form: its text is given through OfflineMessage.
        /// </summary>
        public frmEndChat()
        {
            InitializeComponent();
            Name = "frmEndChat";
            // Reset for each window, so a status left by an earlier dialog is not taken as this
            // one's answer.
            GlobalObjects.oChatEndStatus = cAppEnums.eChatEndResult.None;
        }

        /// <summary>
        /// Chains to this() first so the controls exist before the message is set. bIsOffline takes
        /// precedence over bIsTimer in choosing the text, but only bIsTimer starts the countdown.
        /// </summary>
        public frmEndChat(string title, int type, bool bIsTimer, bool bIsOffline) : this()
        {
            try
            {
                if (!string.IsNullOrEmpty(title))
                    Title = title;

                if (bIsOffline)
                    txtMessage.Text = "The customer went offline. The chat ends when the time runs out unless the customer comes back.";
                else if (bIsTimer)
                    txtMessage.Text = "No message in this chat for a while. The chat ends when the time runs out.";
                else
                    txtMessage.Text = "Do you want to end the chat?";

                if (bIsTimer)
                {
                    lblTimer.Content = tsTimeLeft.ToString(@"mm\:ss");
                    dtEndTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
                    dtEndTimer.Tick += DtEndTimer_Tick;
                    dtEndTimer.Start();
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("frmEndChat", ex);
            }
        }

        #endregion

        #region Properties

        public string OfflineMessage
        {
            get { return txtMessage.Text; }
            set { txtMessage.Text = value; }
        }

        #endregion

        #region Events

        private void DtEndTimer_Tick(object sender, EventArgs e)
        {
            tsTimeLeft = tsTimeLeft.Subtract(TimeSpan.FromSeconds(1));
            lblTimer.Content = tsTimeLeft.ToString(@"mm\:ss");
            // Starting at 05:00, the 300th tick shows 00:00 and answers Yes, ending the chat.
            if (tsTimeLeft <= TimeSpan.Zero)
            {
                Answer(cAppEnums.eChatEndResult.Yes);
            }
        }

        private void BtnYes_Click(object sender, RoutedEventArgs e)
        {
            Answer(cAppEnums.eChatEndResult.Yes);
        }

        private void BtnNo_Click(object sender, RoutedEventArgs e)
        {
            Answer(cAppEnums.eChatEndResult.No);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Without this, a window closed without an answer would keep ticking and later call
            // Answer.
            dtEndTimer?.Stop();
        }

        #endregion

        #region Methods

        private void Answer(cAppEnums.eChatEndResult oChatEndResult)
        {
            try
            {
                if (bIsAnswered)
                    return;
                bIsAnswered = true;
                dtEndTimer?.Stop();
                GlobalObjects.oChatEndStatus = oChatEndResult;
                // Subscribers receive true only for Yes; No gives false.
                oChatEvent?.Invoke(oChatEndResult == cAppEnums.eChatEndResult.Yes);
                Close();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("frmEndChat.Answer", ex);
            }
        }

        #endregion
    }
}
