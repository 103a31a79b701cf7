/*
 * Shows one pending chat invite and turns the expert's choice into shared state and calls to the
 * main window's scripting helper. The constructor fills the labels and keeps only the room id,
 * which both button handlers later pass on. Accept also marks the expert busy and starts the chat
 * for that room after answering; Decline only answers.
 */
using MeldeRix.Engine.Base;
using System;
using System.Windows;

namespace MeldeRix.View
{
    /// <summary>
    /// A client's chat invite. Accept or Decline sets GlobalObjects._oInviteStatus and sends the
    /// expert's answer for the room through the page bridge.
    /// </summary>
    public partial class frmChatNotification : Window
    {
        #region Variables/Declarations

        /// <summary>
        /// Room id kept from construction; the button handlers use no other invite value.
        /// </summary>
        private string sRoomId;

        #endregion

        #region Constructor

        /// <summary>
        /// The invite held in GlobalObjects.usr.
        /// </summary>
        public frmChatNotification() : this(GlobalObjects.usr.ClNameInvite, GlobalObjects.usr.roomId, GlobalObjects.usr.InviteId, GlobalObjects.usr.FromClientId, GlobalObjects.usr.InviteBalance, GlobalObjects.usr.DispCharge, GlobalObjects.usr.PrefId, GlobalObjects.usr.CustomerChatTime, GlobalObjects.usr.RegularRate)
        {
        }

        public frmChatNotification(string sClientName, string sRoomId, string sInviteId, string sFromClientId, decimal dBalance, double dDispCharge, string sPrefId, int nChatTime, double dRate)
        {
            InitializeComponent();
            Name = cAppEnums.eWindowNameNotification.frmInvite.ToString();
            // Chat time is shown in whole minutes using integer division, so 150 gives "2 min" and
            // 59 gives "0 min". A value of 0 or less leaves the label empty.
            try
            {
                this.sRoomId = sRoomId;
                lblClientName.Content = sClientName;
                lblBalance.Content = "Balance: " + dBalance;
                lblCharge.Content = "Charge per minute: " + dDispCharge;
                // The chat time comes in seconds.
                lblChatTime.Content = nChatTime > 0 ? "Chat time: " + (nChatTime / 60) + " min" : "";
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("frmChatNotification", ex);
            }
        }

        #endregion

        #region Events

        private void BtnAccept_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The status and busy flag are set before Close, so they are already in place
                // while the window closes.
                GlobalObjects.StopSound();
                GlobalObjects._oInviteStatus = cAppEnums.eInviteNotifierResult.Accept;
                GlobalObjects.IsChatRunning_Busy = true;
                Close();
                // The answer goes out before the chat starts. sRoomId is still readable after
                // Close because it is a field of this object.
                GlobalObjects.frmChatMain._scriptingHelper.ExpertHireResponse(true, sRoomId);
                GlobalObjects.frmChatMain._scriptingHelper.InitiateChat(sRoomId);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("BtnAccept_Click", ex);
            }
        }

        private void BtnDecline_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GlobalObjects.StopSound();
                // Unlike Accept, this leaves IsChatRunning_Busy untouched and starts no chat.
                GlobalObjects._oInviteStatus = cAppEnums.eInviteNotifierResult.Decline;
                Close();
                GlobalObjects.frmChatMain._scriptingHelper.ExpertHireResponse(false, sRoomId);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("BtnDecline_Click", ex);
            }
        }

        #endregion
    }
}
