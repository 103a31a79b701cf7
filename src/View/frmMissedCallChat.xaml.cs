/*
 * A window for missed calls and chats that the user can drag by pressing the left mouse button
 * anywhere on it, and that closes from its cross button. When it closes, it detaches its view
 * model from reach-out events. Any exception while closing or detaching is logged and not
 * rethrown.
 */
using MeldeRix.Engine.Base;
using MeldeRix.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MeldeRix.View
{
    public partial class frmMissedCallChat : Window
    {
        public frmMissedCallChat()
        {
            InitializeComponent();
            Name = "frmMissedCallChat";
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove needs the left button held down, which is always true inside this handler.
            // The call does not return until the button is released.
            this.DragMove();
        }

        private void Cross_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("frmMissedCallChat.Cross_Click", ex);
            }
        }

        /// <summary>
        /// A closed window stops listening to reach-outs, so the static event keeps no view model
        /// of a window that is gone.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // If DataContext is null or is not a MissedCallChatViewModel, the cast or the call
            // throws here. The exception is only logged, because the window has already closed.
            try
            {
                ((MissedCallChatViewModel)DataContext).RemoveReachoutHandler();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("frmMissedCallChat.Window_Closed", ex);
            }
        }
    }
}
