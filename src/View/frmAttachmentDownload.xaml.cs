/*
 * Shows a short countdown window for a downloaded attachment. It hands the attachment's path to
 * Process.Start when the user clicks either of two buttons, or on its own after about three
 * seconds. A third button stops the countdown and closes the window without opening anything.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;

namespace MeldeRix.View
{
    /// <summary>
    /// Interaction logic for frmAttachmentDownload.xaml
    /// </summary>
    public partial class frmAttachmentDownload : Window
    {
        DispatcherTimer dsTimer = new DispatcherTimer();
        /// <summary>
        /// Seconds left before the attachment opens on its own; each one-second tick lowers it by
        /// one, so 3 means three ticks.
        /// </summary>
        int decrement = 3;
        public string AttachmentPath = string.Empty;
        public frmAttachmentDownload(string path)
        {
            InitializeComponent();
            AttachmentPath = path;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The timer stops first so that a tick cannot start the file a second time; if
                // Process.Start throws, the window stays open and the error is logged.
                dsTimer.Stop();
                Process.Start(AttachmentPath);
                Close();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                dsTimer.Stop();
                Process.Start(AttachmentPath);
                Close();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            try
            {
                dsTimer.Stop();
                Close();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }


        private void dtTicker(object sender, EventArgs e)
        {
            try
            {
                decrement--;
                // Counting 3, 2, 1 reaches 0 on the third tick, about three seconds after Loaded;
                // the timer is stopped before the file is opened, so it opens only once.
                if (decrement == 0)
                {
                    dsTimer.Stop();
                    Process.Start(AttachmentPath);
                    Close();
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void AttachmentDownload_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The tick is wired here rather than in the constructor, so the countdown begins
                // only after the window has loaded.
                dsTimer.Interval = TimeSpan.FromSeconds(1);
                dsTimer.Tick += dtTicker;
                dsTimer.Start();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }
    }
}
