/*
 * Modal message box with a button set chosen by type. The constructor decides which buttons are
 * visible, and every button routes to one handler that records which was pressed and then closes.
 */
using MeldeRix.Engine.Base;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MeldeRix.View
{
    public partial class frmCommonMessageDialog : Window
    {
        /// <summary>
        /// Stays at the enum's default value if the window closes without any of its buttons being
        /// pressed.
        /// </summary>
        public eCommonMessageDialogResult oDialogResult;

        /// <summary>
        /// Shows sMessage with the buttons of oType; the button pressed is left in oDialogResult
        /// for the caller once the modal dialog has closed.
        /// </summary>
        public frmCommonMessageDialog(string sMessage, eCommonMessageDialogType oType)
        {
            try
            {
                InitializeComponent();
                Name = "frmCommonMessageDialog";

                tbMessage.Text = sMessage;
                // Ok shows only btnOk; YesNoCancel shows Yes, No and Cancel; any other type shows
                // Yes and No. btnNo always matches btnYes.
                btnOk.Visibility = oType == eCommonMessageDialogType.Ok ? Visibility.Visible : Visibility.Collapsed;
                btnYes.Visibility = oType == eCommonMessageDialogType.Ok ? Visibility.Collapsed : Visibility.Visible;
                btnNo.Visibility = btnYes.Visibility;
                btnCancel.Visibility = oType == eCommonMessageDialogType.YesNoCancel ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("frmCommonMessageDialog", ex);
            }
        }

        private void BtnResult_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The sender is compared by reference against the three named buttons. Any other
                // sender, btnOk included, counts as Ok.
                if (sender == btnYes)
                    oDialogResult = eCommonMessageDialogResult.Yes;
                else if (sender == btnNo)
                    oDialogResult = eCommonMessageDialogResult.No;
                else if (sender == btnCancel)
                    oDialogResult = eCommonMessageDialogResult.Cancel;
                else
                    oDialogResult = eCommonMessageDialogResult.Ok;
                Close();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("frmCommonMessageDialog.BtnResult_Click", ex);
            }
        }
    }
}
