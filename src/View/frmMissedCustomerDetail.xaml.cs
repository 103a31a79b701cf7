/*
 * Shows a missed call or chat customer's details and lets the signed-in user send a reach-out
 * request for it. The constructor turns the customer's preference data into display strings in a
 * CallUserDetails object. It also picks the call or chat headings and shows the partner section
 * only when the partner flag is set. Window_Loaded then copies that object into the text blocks.
 * The reach-out button needs the user to be online, or else it reveals an ask-for-online panel
 * whose Yes and No buttons handle the answer.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Network;
using MeldeRix.Engine.Utility;
using MeldeRix.ViewModel;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace MeldeRix.View
{
    public partial class frmMissedCustomerDetail : Window
    {
        /// <summary>
        /// Read only when building the chat reach-out URL in btnReachOut_Click.
        /// </summary>
        private String nCallId = "";

        /// <summary>
        /// Chooses the call or chat headings, and which reach-out endpoint and HTTP method are
        /// used.
        /// </summary>
        private Boolean isCall = false;
        /// <summary>
        /// Handed to MissedCallReachoutEvent after a successful reach-out.
        /// </summary>
        private Int32 nPrefId = 0;
        /// <summary>
        /// Formatted into the call reach-out URL; the chat path does not use it.
        /// </summary>
        private Int32 CustomerCallId = 0;
        private Int32 nCustomerId = 0;
        private CallPrefrenceData oCallPrefrenceData;
        /// <summary>
        /// Display strings built once in the constructor and pushed into the controls by
        /// FillUserDetails when the window loads.
        /// </summary>
        private CallUserDetails oCallUserDetails;
        #region CONSTRUCTOR

        /// <summary>
        /// Any exception here is logged and swallowed, so the window can still open with some
        /// fields unset and the height from the XAML.
        /// </summary>
        public frmMissedCustomerDetail(Int32 nPrefId, String nCallId, Int32 nCustomerId, CallPrefrenceData oCallPrefrenceData, Int32 CustomerCallId, Boolean isCall)
        {
            try
            {
                InitializeComponent();
                // The online prompt starts hidden; btnReachOut_Click reveals it only when the user
                // is offline.
                grdAskForOnline.Visibility = Visibility.Collapsed;

                this.isCall = isCall;
                this.nPrefId = nPrefId;
                this.nCallId = nCallId;
                this.nCustomerId = nCustomerId;
                this.CustomerCallId = CustomerCallId;
                this.oCallPrefrenceData = oCallPrefrenceData;
                if (isCall == true)
                {
                    atSession.Text = GlobalObjects.TryFindString("EVCTxtCall");
                    atHeading.Text = GlobalObjects.TryFindString("EVCMissedCallTitle");
                }
                else
                {
                    atSession.Text = GlobalObjects.TryFindString("EVCTxtChat");
                    atHeading.Text = GlobalObjects.TryFindString("EVCMissedChatTitle");
                }
                oCallUserDetails = new CallUserDetails();
                // First and last name are joined by one space; a null part formats as empty, so a
                // missing last name leaves a trailing space.
                oCallUserDetails.Name = String.Format("{0} {1}", oCallPrefrenceData.fn, oCallPrefrenceData.ln);
                oCallUserDetails.Gender = GetGenderStringName(oCallPrefrenceData.gdr);
                // Any value other than Single is shown as married.
                oCallUserDetails.MaritalStatus = oCallPrefrenceData.ms == (Int16)MeldeRix.Engine.Base.cAppEnums.MaritalStatusType.Single ? GlobalObjects.TryFindString("EVCTxtSingle") : GlobalObjects.TryFindString("EVCTxtMarried");
                Int64 lDOB = 0;
                // The value goes through Convert.ToString so that numbers and numeric strings both
                // parse; null or non-numeric input leaves the date empty. The format gives text
                // like "Jan/05/1990 03:30 PM", and the "/" is the current culture's date
                // separator.
                if (Int64.TryParse(Convert.ToString(oCallPrefrenceData.dob), out lDOB))
                {
                    oCallUserDetails.DateOfBirth = GlobalObjects.UnixTimeToDateTime(lDOB).ToString("MMM/dd/yyyy hh:mm tt");
                }
                else { oCallUserDetails.DateOfBirth = ""; }
                oCallUserDetails.TimeOfBirth = oCallPrefrenceData.tob;
                oCallUserDetails.CityStateCounty = oCallPrefrenceData.pob;
                oCallUserDetails.UserConcern = oCallPrefrenceData.concernName;
  

                // The partner flag shows the partner rows and grows the window from 450 to 650 to
                // fit them.
                if (oCallPrefrenceData.ischkd == true)
                {
                    grdPartnerHeading.Visibility = Visibility.Visible;
                    grdPartner.Visibility = Visibility.Visible;
                    oCallUserDetails.PartnerName = String.Format("{0} {1}", oCallPrefrenceData.pfn, oCallPrefrenceData.pln);
                    oCallUserDetails.PartnerGender = GetGenderStringName(oCallPrefrenceData.pgdr);
                    Int64 lPartnerDOB = 0;
                    // Parsed the same way as the customer's date of birth, with an empty string
                    // when it is not numeric.
                    if (Int64.TryParse(Convert.ToString(oCallPrefrenceData.pdob), out lPartnerDOB))
                    {
                        oCallUserDetails.PartnerDateOfBirth = GlobalObjects.UnixTimeToDateTime(lPartnerDOB).ToString("MMM/dd/yyyy hh:mm tt");
                    }
                    else
                        oCallUserDetails.PartnerDateOfBirth = "";
                    oCallUserDetails.PartnerTimeOfBirth = oCallPrefrenceData.ptob;
                    oCallUserDetails.PartnerCityStateCounty = oCallPrefrenceData.ppob;


                    this.Height = 650;
                }
                else
                {
                    grdPartnerHeading.Visibility = Visibility.Collapsed;
                    grdPartner.Visibility = Visibility.Collapsed;
                    this.Height = 450;
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("frmCallDetail()", ex);
            }
        }
        #endregion CONSTRUCTOR

        #region METHOD
        #region COMMON METHOD

        /// <summary>
        /// The controls are filled here, after loading, from the object the constructor built.
        /// </summary>
        private void Window_Loaded(System.Object sender, RoutedEventArgs e)
        {
            try
            {
                cWindowsUtils.MoveToForeground.RemoveSystemMenu(this);
                FillUserDetails(oCallUserDetails);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("Window_Loaded()", ex);
            }
        }

        /// <summary>
        /// Pressing the left button anywhere on the window drags it. DragMove throws if the button
        /// is already released, and the catch logs that.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);
                DragMove();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("OnMouseLeftButtonDown()", ex);
            }
        }

        private void btnClose_Click(System.Object sender, RoutedEventArgs e)
        {
            try
            {
                CloseThis();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("btnClose_Click()", ex);
            }
        }
        /// <summary>
        /// The one close path, used by the close button, every reach-out outcome and the Yes
        /// button.
        /// </summary>
        private void CloseThis()
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("CloseThis()", ex);
            }
        }
        private void btnReachOut_Click(System.Object sender, RoutedEventArgs e)
        {
            try
            {
                // When offline, the prompt is shown and no request is sent; the user has to press
                // Reach Out again after going online.
                if (GlobalObjects.usr.UserLogin == (Int32)cAppEnums.Login.Offline)
                {
                    grdAskForOnline.Visibility = Visibility.Visible;
                    return;
                }

                String sUrlFunc = "";
                String sResponse = "";
                if (isCall)
                {
                    // TitleOf supplies a format string whose placeholder takes the call id; the
                    // call reach-out is a GET with no body.
                    sUrlFunc = string.Format(cEnumHelper.TitleOf(cAppEnums.ApiMessageFunc.CallReachout), CustomerCallId);
                    sResponse = GlobalObjects.oCallApi.PostRequest("", sUrlFunc, cAppEnums.RequestType.GET, true);
                }
                else
                {

                    MessageDetails oMessageDetails = new MessageDetails {
                        toUserId = oCallPrefrenceData.uid,
                        content = "test"
                    };

                    // The chat reach-out POSTs this object as JSON, addressed to the customer's
                    // uid, to a URL built from nCallId.
                    String sPostData = new JavaScriptSerializer().Serialize(oMessageDetails);
                    sUrlFunc = string.Format(cEnumHelper.TitleOf(cAppEnums.ApiMessageFunc.ChatReachout), nCallId);
                    sResponse = GlobalObjects.oCallApi.PostRequest(sPostData, sUrlFunc, cAppEnums.RequestType.POST, true);
                }
                // JObject.Parse throws on an empty or non-JSON response. The catch logs it, shows
                // no balloon and leaves the window open.
                JObject oResp = JObject.Parse(sResponse);
                if (oResp != null)
                {
                    // A missing status converts to 0, and anything other than Success takes the
                    // failure path.
                    Int32 oRespCode = Convert.ToInt32(oResp["status"]);
                    if (oRespCode == (int)ResponseCode.Success)
                    {

                        ShowShellTrayNotification("Success! Astrologer has been notified", true);
                        // Listeners get the call flag and the preference id before the window
                        // closes.
                        GlobalObjects.MissedCallReachoutEvent(isCall, nPrefId);
                        CloseThis();
                    }
                    else
                    {
                        // On failure the raw response is logged, an error balloon is shown, and
                        // the window still closes.
                        GlobalObjects.oLogWriterNew.WriteLogVerbose("RealOut Details Error :" + Convert.ToString(sResponse) + "!");
                        ShowShellTrayNotification("Reach out failed, please try again");
                        CloseThis();
                    }
                }
                else
                {
                    GlobalObjects.oLogWriterNew.WriteLogVerbose("RealOut Details Error :" + Convert.ToString(sResponse) + "!");
                    ShowShellTrayNotification("Reach out failed, please try again");
                    CloseThis();
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("btnReachOut_Click()", ex);
            }
        }
        /// <summary>
        /// Does nothing for null; otherwise the assignments run through cUIThread.UIThread with the
        /// application's dispatcher.
        /// </summary>
        public void FillUserDetails(CallUserDetails oCallUserDetails)
        {
            try
            {
                if (oCallUserDetails != null)
                {
                    cUIThread.UIThread(System.Windows.Application.Current.Dispatcher, delegate
                    {
                        try
                        {
                            lblAstrologer.Text = String.Format("Hey {0}! Please review the details below before you reach out, to increase chances of positive response!", GlobalObjects.usr.DisplayName);
                            atName.Text = oCallUserDetails.Name;
                            atGender.Text = oCallUserDetails.Gender;
                            atMaritalStatus.Text = oCallUserDetails.MaritalStatus;
                            atDateOfBirth.Text = oCallUserDetails.DateOfBirth;
                            atTimeOfBirth.Text = oCallUserDetails.TimeOfBirth;
                            atCityStateCountry.Text = oCallUserDetails.CityStateCounty;
                            atUserConcern.Text = oCallUserDetails.UserConcern;
                            // The concern heading and its value are hidden together when no
                            // concern was given.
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
                            // These are set even when the partner section is collapsed; they are
                            // null then.
                            atPartnerName.Text = oCallUserDetails.PartnerName;
                            atPartnerGender.Text = oCallUserDetails.PartnerGender;
                            atPartnerMaritalStatus.Text = oCallUserDetails.PartnerMaritalStatus;
                            atPartnerDateOfBirth.Text = oCallUserDetails.PartnerDateOfBirth;
                            atPartnerTimeOfBirth.Text = oCallUserDetails.PartnerTimeOfBirth;
                            atPartnerCityStateCountry.Text = oCallUserDetails.PartnerCityStateCounty;
                        }
                        catch (Exception ex)
                        {
                            GlobalObjects.oLogWriterNew.LogException("FillUserDetails()", ex);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("FillUserDetails()", ex);
            }
        }
        /// <summary>
        /// Success uses the Info icon and anything else the Error icon; 30 is passed on as the
        /// balloon timeout.
        /// </summary>
        private void ShowShellTrayNotification(String sMessage, Boolean IsSuccess = false)
        {
            try
            {
                if (IsSuccess)
                {
                    ShowShellTrayIcon(30, GlobalObjects.GetProductTitle(), sMessage, ToolTipIcon.Info);
                }
                else
                {
                    ShowShellTrayIcon(30, GlobalObjects.GetProductTitle(), sMessage, ToolTipIcon.Error);
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ShowShellTrayNotification()", ex);
            }
        }
        /// <summary>
        /// Uses the shared tray NotifyIcon from GlobalObjects and shows a balloon only when
        /// IsShowBallonTip returns false. The icon is made visible first, and its tooltip text is
        /// replaced only when a non-empty one is given.
        /// </summary>
        public void ShowShellTrayIcon(Int32 timeout, String sTitle, String sText, ToolTipIcon oIcon, String sNotifyToolTopText = "")
        {
            try
            {
                if (!GlobalObjects.IsShowBallonTip())
                {
                    Boolean bShowTooltip = true;
                    if (GlobalObjects.GetOSVersion().Split('.').Take(2).ToArray().Count() > 0)
                    {
                        // The icon's properties and the balloon are set through the application's
                        // dispatcher.
                        cUIThread.UIThread(System.Windows.Application.Current.Dispatcher, delegate
                        {
                            try
                            {
                                if (bShowTooltip)
                                {
                                    GlobalObjects.oNotifyIconShellTray.Visible = true;
                                    if (!string.IsNullOrEmpty(sNotifyToolTopText))
                                    {
                                        GlobalObjects.oNotifyIconShellTray.SetNotifyIconText(sNotifyToolTopText);
                                    }
                                    GlobalObjects.oNotifyIconShellTray.BalloonTipText = sText;
                                    GlobalObjects.oNotifyIconShellTray.BalloonTipTitle = sTitle;
                                    GlobalObjects.oNotifyIconShellTray.BalloonTipIcon = oIcon;
                                    GlobalObjects.oNotifyIconShellTray.ShowBalloonTip(timeout);
                                }
                            }
                            catch (Exception ex)
                            {
                                GlobalObjects.oLogWriterNew.LogException("ShowShellTrayIcon()", ex);
                            }
                        });
                    }

                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("ShowShellTrayIcon()", ex);
            }
        }
        /// <summary>
        /// Declining only hides the prompt; the window stays open and no reach-out is sent.
        /// </summary>
        private void btnNo_Click(System.Object sender, RoutedEventArgs e)
        {
            try
            {
                grdAskForOnline.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("btnNo_Click()", ex);
            }
        }

        /// <summary>
        /// Goes online through ExpertOnlineWhileReachout if still offline, then hides the prompt
        /// and closes; no reach-out request is sent from here.
        /// </summary>
        private void btnYes_Click(System.Object sender, RoutedEventArgs e)
        {
            try
            {
                if (GlobalObjects.usr.UserLogin == (Int32)cAppEnums.Login.Offline)
                {
                    GlobalObjects.ExpertOnlineWhileReachout();
                }
                grdAskForOnline.Visibility = Visibility.Collapsed;
                CloseThis();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("btnYes_Click()", ex);
            }
        }

        /// <summary>
        /// Maps the male, female and other enum ids to localized labels; any other id gives an
        /// empty string.
        /// </summary>
        private String GetGenderStringName(Int32 nGenderId)
        {
            String sName = "";
            try
            {
                if (nGenderId == (Int32)MeldeRix.Engine.Base.cAppEnums.GenderType.Male)
                {
                    sName = GlobalObjects.TryFindString("EVCTxtMale");
                }
                else if (nGenderId == (Int32)MeldeRix.Engine.Base.cAppEnums.GenderType.Female)
                {
                    sName = GlobalObjects.TryFindString("EVCTxtFemale");
                }
                else if (nGenderId == (Int32)MeldeRix.Engine.Base.cAppEnums.GenderType.Other)
                {
                    sName = GlobalObjects.TryFindString("EVCTxtOther");
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("SetGender", ex);
            }
            return sName;
        }
        #endregion COMMON METHOD

        #endregion METHOD
    }
}
