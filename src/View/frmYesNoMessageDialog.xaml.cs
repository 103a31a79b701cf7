/*
 * Shows a Yes/No dialog. Yes raises eSetExpertForcefullyOffline with true and then closes the
 * window. No only closes it. Any exception is logged under "YesNoDialog" rather than thrown to the
 * caller.
 */
using System;
using System.Windows;
using MeldeRix.Engine.Base;

namespace MeldeRix.View
{
    /// <summary>
    /// Interaction logic for frmYesNoMessageDialog.xaml
    /// </summary>
    public partial class frmYesNoMessageDialog : Window
    {
        /// <summary>
        /// Has no subscribers until a caller attaches one, so the null check in btnYes_Click is
        /// needed before raising it.
        /// </summary>
        public event delSetExpertForcefullyOffline eSetExpertForcefullyOffline;
        public delegate void delSetExpertForcefullyOffline(bool IsSetOffline);
        public frmYesNoMessageDialog()
        {
            InitializeComponent();
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (eSetExpertForcefullyOffline != null)
                {
                    eSetExpertForcefullyOffline(true);
                }
                // Closing happens even when no handler is attached, so Yes with no subscribers
                // acts like No.
                CloseThis();
            }
            catch (Exception oEx)
            {
                GlobalObjects.oLogWriterNew.LogException("YesNoDialog", oEx);
            }
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CloseThis();
            }
            catch (Exception oEx)
            {
                GlobalObjects.oLogWriterNew.LogException("YesNoDialog", oEx);
            }
        }

        private void CloseThis()
        {
            try
            {
                Close();
            }
            catch (Exception oEx)
            {
                GlobalObjects.oLogWriterNew.LogException("YesNoDialog", oEx);
            }
        }
    }
}
