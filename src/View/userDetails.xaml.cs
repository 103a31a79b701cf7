/*
 * Shows a customer's call details with a countdown that ends the call on the server when the paid
 * time runs out. The constructor builds a CallUserDetails from the preference data and picks the
 * window height. Window_Loaded starts a one-second timer and fills the labels. Each tick lowers
 * nDecrementSeconds until EndCallForcefully asks the service to end the call and the window
 * closes. Both end buttons close only after frmCallEndConfirmation reports the call ended, and
 * every close runs StopTimer through the Closing handler.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Timer = System.Windows.Forms.Timer;

namespace MeldeRix.View
{
    /// <summary>
    /// Interaction logic for userDetails.xaml
    /// </summary>
    public partial class frmUserCallDetails : Window
    {
        /// <summary>
        /// Used to build the force-end endpoint and passed to the confirmation dialog, so both
        /// refer to the same call.
        /// </summary>
        private string CallId = string.Empty;
        /// <summary>
        /// Stays at 300 seconds if the constructor throws before the paid time is worked out.
        /// </summary>
        private int nDecrementSeconds = 5 * 60;
        /// <summary>
        /// Created in Window_Loaded, not in the constructor, so the countdown starts only once the
        /// window is shown. StopTimer sets it to null.
        /// </summary>
        private Timer TimerCallEnd;

        private int nPrefId = 0;
        private CallUserDetails oCallUserDetails;

        public frmUserCallDetails(string CustomerPhone, string CustomerId, string CallRequestDate, string CallPlateForm, string PaidMinute, string CallId, CallPrefrenceData oCallPrefrenceData)
        {
            try
            {
                InitializeComponent();

                this.CallId = CallId;

                Closing += FrmUserCallDetails_Closing;

                // Any exception from here on is caught at the end, leaving the fields below unset.
                // oCallUserDetails may then be null, and FillUserDetails skips it.
                nPrefId = oCallPrefrenceData.prefid;
                oCallUserDetails = new CallUserDetails();
                oCallUserDetails.Name = string.Format("{0} {1}", oCallPrefrenceData.fn, oCallPrefrenceData.ln);
                oCallUserDetails.Gender = GetGenderStringName(Convert.ToInt32(oCallPrefrenceData.gdr));
                // Any value other than Married, including unknown codes, is shown as "Single".
                oCallUserDetails.MaritalStatus = Convert.ToInt32(oCallPrefrenceData.ms) == (int)cAppEnums.MaritalStatusType.Married ? "Married" : "Single";
                long nUnixTimeStamp = 0;
                // dob is turned into a string before parsing, so a missing or non-numeric value
                // shows an empty date rather than throwing.
                if (long.TryParse(Convert.ToString(oCallPrefrenceData.dob), out nUnixTimeStamp))
                {
                    oCallUserDetails.DateOfBirth = GlobalObjects.UnixTimeToDateTime(nUnixTimeStamp).ToString("dd/MM/yyyy");
                }
                else
                {
                    oCallUserDetails.DateOfBirth = "";
                }
                oCallUserDetails.TimeOfBirth = Convert.ToString(oCallPrefrenceData.tob);
                oCallUserDetails.CityStateCounty = Convert.ToString(oCallPrefrenceData.pob);
                oCallUserDetails.UserConcern = Convert.ToString(oCallPrefrenceData.concernName);
                bool IsChecked = oCallPrefrenceData.ischkd;
                // The partner grids are hidden and the window shrinks to 450 when ischkd is false.
                // The partner strings are then left unset, and FillUserDetails writes them into
                // hidden labels.
                if (IsChecked)
                {
                    grdPartnerHeading.Visibility = Visibility.Visible;
                    grdPartner.Visibility = Visibility.Visible;

                    oCallUserDetails.PartnerName = string.Format("{0} {1}", oCallPrefrenceData.pfn, oCallPrefrenceData.pln);
                    oCallUserDetails.PartnerGender = GetGenderStringName(Convert.ToInt32(oCallPrefrenceData.pgdr));
                    long nPartnerUnixTimeStamp = 0;
                    if (long.TryParse(Convert.ToString(oCallPrefrenceData.pdob), out nPartnerUnixTimeStamp))
                    {
                        oCallUserDetails.PartnerDateOfBirth = GlobalObjects.UnixTimeToDateTime(nPartnerUnixTimeStamp).ToString("dd/MM/yyyy");
                    }
                    else
                    {
                        oCallUserDetails.PartnerDateOfBirth = "";
                    }
                    oCallUserDetails.PartnerTimeOfBirth = oCallPrefrenceData.ptob;
                    oCallUserDetails.PartnerCityStateCounty = oCallPrefrenceData.ppob;

                    this.Height = 650;
                }
                else
                {
                    grdPartnerHeading.Visibility = Visibility.Hidden;
                    grdPartner.Visibility = Visibility.Hidden;
                    this.Height = 450;
                }


                // Two minutes of slack are added to the paid time, so 10 paid minutes gives 600 +
                // 120 = 720 seconds. Convert.ToInt32 throws on a non-numeric PaidMinute, leaving
                // the countdown at its 300-second start, as for any failure above.
                nDecrementSeconds = Convert.ToInt32(PaidMinute) * 60 + 120;
                // Only a negative PaidMinute can get here. For example, -2 gives -120 + 120 = 0,
                // which falls back to 300 seconds, while -1 gives 60 and is kept.
                if (nDecrementSeconds < 60 - 1)
                { nDecrementSeconds = (5 * 60); }
            }
            catch (Exception oEx)
            {
                GlobalObjects.oLogWriterNew.LogException("frmUserCallDetails", oEx);
            }
        }

        /// <summary>
        /// Runs for every close, including one started by CloseThis. The second StopTimer call is
        /// then a no-op.
        /// </summary>
        private void FrmUserCallDetails_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                StopTimer();
            }
            catch (Exception oEx)
            {
                GlobalObjects.oLogWriterNew.LogException("FrmUserCallDetails_Closing", oEx);
            }
        }

        private void TimerCallEnd_Tick(object sender, EventArgs e)
        {
            try
            {
                // The count is lowered before it is shown. A start of 720 reads "12m 0s remaining"
                // at load and "11m 59s remaining" after the first tick.
                nDecrementSeconds--;
                if (nDecrementSeconds > 0)
                {
                    string formatedTime = SecondToFormatedContent(nDecrementSeconds);
                    btnCallEnd.Content = string.Format("End Call ({0})", formatedTime);
                }
                else
                {
                    // The result is ignored, so the window closes even when the server refuses
                    // with 409 or the request fails.
                    EndCallForcefully();
                    CloseThis();
                }
            }
            catch (Exception oEx)
            {
                GlobalObjects.oLogWriterNew.LogException("TimerCallEnd_Tick", oEx);
            }
        }

        /// <summary>
        /// Returns false when the service reports 409 Conflict, and when the request fails or the
        /// reply can't be read.
        /// </summary>
        private bool EndCallForcefully()
        {
            bool bCallEnd = true;
            try
            {
                // The CallEndForcefully title is a format string whose placeholder takes the call
                // id.
                string endpoint = string.Format(cEnumHelper.TitleOf(cAppEnums.ApiMessageFunc.CallEndForcefully), CallId);
                string response = GlobalObjects.oCallApi.PostRequest("", endpoint, cAppEnums.RequestType.GET, true);
                JObject oJObject = JObject.Parse(response);
                if (oJObject != null)
                {
                    // A reply without StatusCode gives a null token, which Convert.ToInt32 turns
                    // into 0, so the call counts as ended. A reply that is not JSON makes
                    // JObject.Parse throw before the verbose log line.
                    int nSatusCode = Convert.ToInt32(oJObject["StatusCode"]);
                    if (nSatusCode == (int)System.Net.HttpStatusCode.Conflict)
                    {
                        bCallEnd = false;
                    }
                }
                GlobalObjects.oLogWriterNew.WriteLogVerbose(string.Format("API Response : {0}", response));
            }
            catch (Exception oEx)
            {
                bCallEnd = false;
                GlobalObjects.oLogWriterNew.LogException("EndCallForcefully", oEx);
            }
            return bCallEnd;
        }

        private void StopTimer()
        {
            try
            {
                // Setting the field to null makes repeat calls harmless. This matters because
                // CloseThis stops the timer, and Close then raises Closing, which stops it again.
                if (TimerCallEnd != null)
                {
                    TimerCallEnd.Enabled = false;
                    TimerCallEnd.Stop();
                    TimerCallEnd = null;
                }
            }
            catch (Exception oEx)
            {
                GlobalObjects.oLogWriterNew.LogException("StopTimer", oEx);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removes the system menu, so the title-bar close is not offered. This leaves the
                // dialog buttons and the countdown as the ways to end the call.
                cWindowsUtils.MoveToForeground.RemoveSystemMenu(this);
                GlobalObjects.PlaySound(cAppEnums.SoundFileName.CallNotify, false);

                TimerCallEnd = new Timer();
                TimerCallEnd.Tick += TimerCallEnd_Tick;
                TimerCallEnd.Interval = 1000;
                TimerCallEnd.Enabled = true;
                // Shows the starting time straight away, since the first tick comes one second
                // later.
                string formatedTime = SecondToFormatedContent(nDecrementSeconds);
                btnCallEnd.Content = string.Format("End Call ({0})", formatedTime);

                // The details were built in the constructor and are only put on screen here, once
                // the window's controls exist.
                FillUserDetails(oCallUserDetails);
            }
            catch (Exception oEx)
            {
                GlobalObjects.oLogWriterNew.LogException("Window_Loaded_NewCallDetails", oEx);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);
                // Lets the window be dragged by pressing anywhere on it. If DragMove throws
                // because the button is no longer down, the exception is logged.
                DragMove();
            }
            catch (Exception oEx)
            {
                GlobalObjects.oLogWriterNew.LogException("NewCallDetails_OnMouseLeftButtonDown", oEx);
            }

        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A cancelled or failed confirmation returns false, so the window and its
                // countdown stay open.
                if (IsCallEndByConfirmation())
                {
                    CloseThis();
                }
            }
            catch (Exception oEx)
            {
                GlobalObjects.oLogWriterNew.LogException("btnClose_Click", oEx);
            }
        }

        public void FillUserDetails(CallUserDetails oCallUserDetails)
        {
            try
            {
                if (oCallUserDetails != null)
                {
                    // The controls are set through the application dispatcher, so this public
                    // method can be called from a thread other than the UI thread.
                    cUIThread.UIThread(Application.Current.Dispatcher, () =>
                    {
                        lblAstrologer.Text = string.Format("Hi {0},", GlobalObjects.usr.DisplayName);
                        atName.Text = oCallUserDetails.Name;
                        atGender.Text = oCallUserDetails.Gender;
                        atMaritalStatus.Text = oCallUserDetails.MaritalStatus;
                        atDateOfBirth.Text = oCallUserDetails.DateOfBirth;
                        atTimeOfBirth.Text = oCallUserDetails.TimeOfBirth;
                        atCityStateCountry.Text = oCallUserDetails.CityStateCounty;
                        atUserConcern.Text = oCallUserDetails.UserConcern;
                        // Collapsed rather than Hidden, so an empty concern takes up no space in
                        // the layout.
                        if (string.IsNullOrEmpty(oCallUserDetails.UserConcern))
                        {
                            atUserConcernHeading.Visibility = Visibility.Collapsed;
                            atUserConcern.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            atUserConcernHeading.Visibility = Visibility.Visible;
                            atUserConcern.Visibility = Visibility.Visible;
                        }
                        
                        atPartnerName.Text = oCallUserDetails.PartnerName;
                        atPartnerGender.Text = oCallUserDetails.PartnerGender;
                        atPartnerMaritalStatus.Text = oCallUserDetails.PartnerMaritalStatus;
                        atPartnerDateOfBirth.Text = oCallUserDetails.PartnerDateOfBirth;
                        atPartnerTimeOfBirth.Text = oCallUserDetails.PartnerTimeOfBirth;
                        atPartnerCityStateCountry.Text = oCallUserDetails.PartnerCityStateCounty;
                    });

                }

            }
            catch (Exception oEx)
            {
                GlobalObjects.oLogWriterNew.LogException("FillUserDetails", oEx);
            }
        }

        private string SecondToFormatedContent(int nSeconds)
        {
            string formatedTime = "";
            try
            {
                string finalContent = "";
                // The total is split into hours, minutes and seconds. For example, 3725 gives 1, 2
                // and 5, shown as "1h 2m 5s", and the "remaining" suffix is added only when there
                // are no whole hours.
                int hours = nSeconds / 3600;
                int minutes = (nSeconds % 3600) / 60;
                nSeconds = nSeconds % 60;

                if (hours > 0) { finalContent = string.Format("{0}h {1}m {2}s", hours, minutes, nSeconds); formatedTime = string.Format("{0}", finalContent); }
                else if (minutes > 0) { finalContent = string.Format("{0}m {1}s", minutes, nSeconds); formatedTime = string.Format("{0} remaining", finalContent); }
                else { finalContent = string.Format("{0}s", nSeconds); formatedTime = string.Format("{0} remaining", finalContent); }
            }
            catch (Exception oEx)
            {
                GlobalObjects.oLogWriterNew.LogException("Window_Loaded_NewCallDetails", oEx);
            }
            return formatedTime;
        }
        private string SecondToMinutes(int nSeconds)
        {
            string finalContent = "";
            try
            {
                int hours = nSeconds / 3600;
                int minutes = (nSeconds % 3600) / 60;
                nSeconds = nSeconds % 60;

                if (hours > 0) { finalContent = string.Format("{0}h {1}m {2}s", hours, minutes, nSeconds); }
                else if (minutes > 0) { finalContent = string.Format("{0}m {1}s", minutes, nSeconds); }
                else { finalContent = string.Format("{0}s", nSeconds); }
            }
            catch (Exception oEx)
            {
                GlobalObjects.oLogWriterNew.LogException("Window_Loaded_NewCallDetails", oEx);
            }
            return finalContent;
        }

        private void btnCallEnd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsCallEndByConfirmation())
                {
                    CloseThis();
                }
            }
            catch (Exception oEx)
            {
                GlobalObjects.oLogWriterNew.LogException("btnCallEnd_Click", oEx);
            }
        }

        private void CloseThis()
        {
            try
            {
                // The timer and sound are stopped before Close, so no tick can start another end
                // request while the window is closing.
                StopTimer();
                GlobalObjects.StopSound();
                Close();
            }
            catch (Exception oEx)
            {
                GlobalObjects.oLogWriterNew.LogException("CloseThis", oEx);
            }
        }

        private bool IsCallEndByConfirmation()
        {
            bool IsCallEnd = false;
            try
            {
                // ShowDialog blocks until the dialog closes, and IsCallEnd is read only after
                // that. Owner keeps the dialog above this window.
                frmCallEndConfirmation oCallEndConfirm = new frmCallEndConfirmation(CallId);
                oCallEndConfirm.Owner = this;
                oCallEndConfirm.ShowDialog();

                IsCallEnd = oCallEndConfirm.IsCallEnd;
            }
            catch (Exception oEx)
            {
                GlobalObjects.oLogWriterNew.LogException("IsCallEndByConfirmation", oEx);
            }
            return IsCallEnd;
        }

        private string GetGenderStringName(int nGenderId)
        {
            // Any id that matches none of the three values is reported as "Other".
            string strGender = "Other";
            try
            {
                if (nGenderId == (int)cAppEnums.GendarId.Male)
                {
                    strGender = "Male";
                }
                else if (nGenderId == (int)cAppEnums.GendarId.Female)
                {
                    strGender = "Female";
                }
                else if (nGenderId == (int)cAppEnums.GendarId.Other)
                {
                    strGender = "Other";
                }
            }
            catch (Exception oEx)
            {
                GlobalObjects.oLogWriterNew.LogException("GetGenderStringName", oEx);
            }
            return strGender;
        }

        private void btnGetKundali_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The URL template takes the preference id and the chart language saved in the
                // settings; Process.Start opens it with the default handler.
                string strKundaliUrl = string.Format(GlobalObjects.GetKundali_URL(), nPrefId, GlobalObjects.oKundaliLanguage);
                // If the preference data was missing, nPrefId is still 0 and goes into the URL as
                // 0.
                System.Diagnostics.Process.Start(strKundaliUrl);
            }
            catch (Exception oEx)
            {
                GlobalObjects.oLogWriterNew.LogException("btnGetKundali_Click", oEx);
            }
        }
    }
}
