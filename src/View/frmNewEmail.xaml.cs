/*
 * Notice window for new mail that moves to the bottom-right corner of the screen's work area when
 * loaded and can be dragged by pressing the left button anywhere on it; both buttons close it, and
 * one first brings up the shared chat window.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using System;
using System.Windows;
using System.Windows.Input;

namespace MeldeRix.View
{
    /// <summary>
    /// Interaction logic for frmNewEmail.xaml
    /// </summary>
    public partial class frmNewEmail : Window
    {
        public frmNewEmail()
        {
            InitializeComponent();
        }
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Calling DragMove after the base handler lets the window be dragged from any point,
            // not only a title bar.
            this.DragMove();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Rect workingArea = SystemParameters.WorkArea;
            // WorkArea leaves out the taskbar, so subtracting the window's own size puts its
            // lower-right corner at the visible corner of the screen.
            this.Left = workingArea.Right - this.Width;
            this.Top = workingArea.Bottom - this.Height;
        }

        /// <summary>
        /// Brings up the chat window, whose page holds the mails, and closes the notice.
        /// </summary>
        private void BtnReadNow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The chat window is a shared static reference; when it is null, the notice just
                // closes.
                if (cDialogNotifier.ofrmChat != null)
                {
                    cDialogNotifier.ofrmChat.Show();
                    cDialogNotifier.ofrmChat.Activate();
                }
                this.Close();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("frmNewEmail.BtnReadNow_Click", ex);
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("frmNewEmail.BtnClose_Click", ex);
            }
        }
    }
}
