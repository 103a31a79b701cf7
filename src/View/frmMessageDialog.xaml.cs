/*
 * Dialog that takes its text, icon and button caption from constructor arguments and can close
 * itself with a one-shot DispatcherTimer. Pressing the left mouse button anywhere on it drags it.
 */
using MeldeRix.Engine.Base;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace MeldeRix.View
{
    public partial class frmMessageDialog : Window
    {
        /// <summary>
        /// Shows msg1 under the heading msg2 with the icon of type (1 error, 2 success). btnTxt
        /// replaces the OK caption only when isBtnTextChanged is set, and with isDisplayTimer 1
        /// the dialog closes itself after timeInterval seconds.
        /// </summary>
        public frmMessageDialog(string msg1, int type, string msg2, string btnTxt, int isDisplayTimer, bool isBtnTextChanged, int timeInterval)
        {
            try
            {
                InitializeComponent();
                Name = "frmMessageDialog";

                tbMessage.Text = msg1;
                lblHeading.Content = msg2;
                // Types other than Error and Success leave the icon source untouched by this code.
                if (type == cAppEnums.DialogIcon.Error)
                {
                    imgIcon.Source = new BitmapImage(new Uri("/Images/Error-Icon.png", UriKind.Relative));
                }
                else if (type == cAppEnums.DialogIcon.Success)
                {
                    imgIcon.Source = new BitmapImage(new Uri("/Images/Success-Icon.png", UriKind.Relative));
                }

                if (isBtnTextChanged)
                {
                    btnOk.Content = btnTxt;
                }

                // Any value other than 1 turns off the self-close. A negative timeInterval makes
                // the Interval setter throw; the catch logs it, and the dialog stays open with no
                // timer.
                if (isDisplayTimer == 1)
                {
                    DispatcherTimer oCloseTimer = new DispatcherTimer();
                    oCloseTimer.Interval = TimeSpan.FromSeconds(timeInterval);
                    oCloseTimer.Tick += (sender, e) =>
                    {
                        // Stopped first so the tick fires only once.
                        oCloseTimer.Stop();
                        Close();
                    };
                    // Stops the timer if the dialog closes first, for example after 5 of 10
                    // seconds, so no later tick tries to close it again.
                    Closed += (sender, e) => oCloseTimer.Stop();
                    oCloseTimer.Start();
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("frmMessageDialog", ex);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }
    }
}
