/*
 * Shows an incoming call request with the customer's id, phone, paid minutes and request time. It
 * plays a notification sound and counts down 45 seconds before closing itself. Accept hands the
 * call-details address from GlobalObjects to Process.Start and then closes, while decline closes
 * at once. Each button and the countdown close through ClosePopup, which stops the sound and the
 * timer before closing the window.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine.Base;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace MeldeRix.View
{
    /// <summary>
    /// Interaction logic for frmCallNotificaion.xaml
    /// </summary>
    public partial class frmCallNotificaion : Window
    {
        DispatcherTimer dsTimer = new DispatcherTimer();
        /// <summary>
        /// Seconds before the popup closes unattended. The label shows the value after each
        /// decrement, so it reads 44 on the first tick, and the popup closes when the count reaches
        /// 0.
        /// </summary>
        int decrement = 45;
        public frmCallNotificaion( string CustomerPhone,string CustomerId, string CallRequestDate,string CallPlateForm,string PaidMinute)
        {
            try
            {
                InitializeComponent();
                string Date = string.Empty;
                // An empty date falls back to the current UTC time. A null date passes this check
                // and converts to DateTime.MinValue. An unparseable date throws, which skips
                // setting every label below.
                if (CallRequestDate != "")
                {
                    // Format "f" gives the full date with a short time in the current culture.
                    Date = Convert.ToDateTime(CallRequestDate).ToString("f");
                }
                else
                {
                    Date = DateTime.UtcNow.ToString("f");
                }
                Username.Content = string.Format("({0})", CustomerId);
                lbl_paidminute.Text = string.Format("{0}  ",PaidMinute);
                lbl_MobileNumber.Content = string.Format("({0})", CustomerPhone);
                
                lbl_callrequesttime.Text = string.Format("{0}", Date);

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            cWindowsUtils.MoveToForeground.RemoveSystemMenu(this);
            GlobalObjects.PlaySound(cAppEnums.SoundFileName.CallNotify, false);

            dsTimer.Interval = TimeSpan.FromSeconds(1);
            dsTimer.Tick += dtTicker;
            dsTimer.Start();
        }
 
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.DragMove();
        }

        private void dtTicker(object sender, EventArgs e)
        {
            try
            {
                decrement--;
                Chat.Content = string.Format("Urgent Call Due In: {0}", Convert.ToString(decrement));
                if (decrement == 0)
                {                   
                    ClosePopup();
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }


        private void btnAccept_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(GlobalObjects.GetCall_Details_URL());
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
            // This call sits outside the try, so the popup still closes when opening the address
            // fails.
            ClosePopup();
        }
        private void btnDecline_Click(object sender, RoutedEventArgs e)
        {
            
                ClosePopup();
        }

        public void ClosePopup()
        {
            try
            {
                GlobalObjects.StopSound();
                dsTimer.Stop();
                this.Close();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }
  

    }
}
