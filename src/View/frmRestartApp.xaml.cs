/*
 * Counts down once a second, showing the seconds left, and then restarts the app. It registers a
 * time-triggered scheduled task that runs the executable about a minute later, records the user as
 * out, and ends the process. Reaching zero, the restart button and the close button all go through
 * CloseRestartApp.
 */
using System;
using System.Windows;
using CefSharp;
using MeldeRix.Engine.Base;
using MeldeRix.Engine;
using MeldeRix.BaseClasses;
using System.Windows.Threading;
using System.Windows.Controls;
using Microsoft.Win32.TaskScheduler;

namespace MeldeRix.View
{
    /// <summary>
    /// Interaction logic for frmRestartApp.xaml
    /// </summary>
    public partial class frmRestartApp : Window
    {
        /// <summary>
        /// Created in the constructor and started in Window_Loaded. CloseRestartApp disables and
        /// stops it so that no further ticks arrive during shutdown.
        /// </summary>
        DispatcherTimer dsTimer;
        /// <summary>
        /// Seconds left. Each tick lowers it before display, so the first message shows 44 and the
        /// restart runs on the 45th tick, about 45 seconds after loading.
        /// </summary>
        private int decrement = 45;
        public frmRestartApp()
        {
            try
            {
                dsTimer = new DispatcherTimer();
                InitializeComponent();
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.LogException("frmRestartApp()", exp);
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                cWindowsUtils.MoveToForeground.RemoveSystemMenu(this);
                dsTimer.Interval = TimeSpan.FromSeconds(1);
                dsTimer.Tick += dtTicker;
                dsTimer.Start();
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.LogException("Window_Loaded()", exp);
            }
        }
        private void dtTicker(object sender, EventArgs e)
        {
            try
            {
                decrement--;
                lblMessage2.Text = string.Format("The app will be restarted automatically in {0} sec or click below to restart now...", Convert.ToString(decrement));
                // The test is for equality with zero, and CloseRestartApp stops the timer first,
                // so the timer triggers the restart once.
                if (decrement == 0)
                {
                    CloseRestartApp();
                }
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.LogException("dtTicker()", exp);
            }
        }
        private void CloseRestartApp()
        {
            try
            {
                cTaskScheduleSettngs oTaskScheduleSettngs = null;
                try
                {
                    dsTimer.IsEnabled = false;
                    dsTimer.Stop();
                    this.Close();
                    DateTime Dt = DateTime.Now.AddMinutes(1);
                    // Rebuilding the time from its parts drops the milliseconds, so the trigger
                    // starts on a whole second one minute from now.
                    DateTime dtStartBoundary = new DateTime(Dt.Year, Dt.Month, Dt.Day, Dt.Hour, Dt.Minute, Dt.Second);
                    oTaskScheduleSettngs = new cTaskScheduleSettngs();
                    oTaskScheduleSettngs.ScheduleName = GlobalObjects.GetRestartScheduleName();
                    // The task runs the path returned by GetExecutablePath with empty arguments.
                    oTaskScheduleSettngs.FileName = GlobalObjects.GetExecutablePath();
                    oTaskScheduleSettngs.Args = "";
                    oTaskScheduleSettngs.oScheduleType = TaskTriggerType.Time;
                    oTaskScheduleSettngs.timeTrigger = new TimeTrigger() { Enabled = true, StartBoundary = dtStartBoundary };
                    oTaskScheduleSettngs.NextTaskRunDetails = oTaskScheduleSettngs.timeTrigger.ToString();
                    GlobalObjects.oTaskScheduler.SetSchedule(oTaskScheduleSettngs);
                    // Attendance is marked out with the auto-restart reason before shutdown,
                    // because nothing after Environment.Exit runs.
                    GlobalObjects.ocAttendance.InsertAttendance(GlobalObjects.usr.PsychicId, cAppEnums.eAttendance.PhysicOut, cAppEnums.eLoginLogoutReason.AppAutoRestartMarkOffline);
                    System.Windows.Application.Current.Shutdown(0);
                    // Environment.Exit ends the process at once with code 0, even if something
                    // would keep it alive after Shutdown.
                    Environment.Exit(0);
                }
                catch (Exception exp)
                {
                    GlobalObjects.oLogWriterNew.LogException("CloseRestartApp()", exp);
                }
                
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.LogException("dtTicker()", exp);
            }
        }
        private void btnRestartNow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CloseRestartApp();
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.LogException("btnRestartNow_Click()", exp);
            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The close button does not just dismiss the window; it performs the same restart
                // as the restart button.
                CloseRestartApp();
            }
            catch (Exception exp)
            {
                GlobalObjects.oLogWriterNew.LogException("btnClose_Click()", exp);
            }
        }
    }
}
