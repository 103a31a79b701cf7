/*
 * Fills a summary window from the static ChatSummary values once, at construction, so later
 * changes to those values do not show here. The two action buttons open their popups through
 * cDialogNotifier.
 */
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using System;
using System.Windows;

namespace MeldeRix.View
{
    /// <summary>
    /// The summary of the chat just ended (ChatSummary), with the message to its client and the
    /// report of a technical issue, which both act on that chat.
    /// </summary>
    public partial class frmChatSummary : Window
    {
        #region Constructor

        public frmChatSummary()
        {
            InitializeComponent();
            Name = "frmChatSummary";
            try
            {
                lblClientName.Content = ChatSummary.ClientName;
                // In these format strings "/" and ":" stand for the current culture's date and
                // time separators, so a culture using "." as its date separator shows the date as
                // dd.MM.yyyy.
                lblBegin.Content = "Started: " + ChatSummary.beginTimestamp.ToString("dd/MM/yyyy HH:mm:ss");
                lblEnd.Content = "Ended: " + ChatSummary.endTimestamp.ToString("dd/MM/yyyy HH:mm:ss");
                // Reads, for example, "Free minutes: 3 of 10", with minutes used first and the
                // allowance second.
                lblFreeMinutes.Content = "Free minutes: " + ChatSummary.freeMinConsumed + " of " + ChatSummary.freeMinutes;
                lblPaidMinutes.Content = "Paid minutes: " + ChatSummary.paidMinutes;
                lblChargePerMinute.Content = "Charge per minute: " + ChatSummary.chargePerMinute;
                lblChargePaid.Content = "Charge paid: " + ChatSummary.chargePaid;
                lblEarning.Content = "Your earning: " + ChatSummary.ExpertEarning;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("frmChatSummary", ex);
            }
        }

        #endregion

        #region Events

        private void BtnSendMessage_Click(object sender, RoutedEventArgs e)
        {
            cDialogNotifier.ShowPopup(cAppEnums.ePopupType.frmSendMessage);
        }

        private void BtnReportIssue_Click(object sender, RoutedEventArgs e)
        {
            cDialogNotifier.ShowPopup(cAppEnums.ePopupType.frmTechnicalIssue);
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing needs no cleanup, since this window starts no timers and subscribes to
            // nothing.
            Close();
        }

        #endregion
    }
}
