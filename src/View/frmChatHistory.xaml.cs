/*
 * Chat history window that the user can drag by pressing the left mouse button anywhere on it. Its
 * cross button closes it, and any exception thrown while closing goes to the shared log instead of
 * propagating.
 */
using MeldeRix.Engine.Base;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MeldeRix.View
{
    public partial class frmChatHistory : Window
    {
        public frmChatHistory()
        {
            InitializeComponent();
            Name = "frmChatHistory";
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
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
                GlobalObjects.oLogWriterNew.LogException("frmChatHistory.Cross_Click", ex);
            }
        }
    }
}
