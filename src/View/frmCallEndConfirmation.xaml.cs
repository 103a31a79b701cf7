/*
 * Asks the user to confirm ending a call and, if they confirm, sends a forced call-end request for
 * the stored call id through the shared API client. The caller reads the public IsCallEnd field
 * after the window closes: it is true only after a successful request and false after close or
 * cancel. A failed request keeps the window open and shows an error label, so the user can try
 * again or cancel.
 */
using MeldeRix.Engine.Base;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;

namespace MeldeRix.View
{
    /// <summary>
    /// Interaction logic for frmCallEndConfirmation.xaml
    /// </summary>
    public partial class frmCallEndConfirmation : Window
    {
        string CallId = string.Empty;
        public bool IsCallEnd;
        public frmCallEndConfirmation(string CallId)
        {
            try
            {
                this.InitializeComponent();
                this.CallId = CallId;
                // The error label starts hidden and is shown only when the end-call request fails.
                lblErrorMessage.Visibility = System.Windows.Visibility.Hidden;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        /// <summary>
        /// Returns false when the response's code field equals 409 Conflict, or on any exception,
        /// such as a response that is not JSON; any other code, for example 200, counts as success.
        /// </summary>
        private bool EndCallForcefully()
        {
            bool IsResponceOK = true;
            try
            {
                string RequestUrl = String.Format(Engine.Utility.cEnumHelper.TitleOf(cAppEnums.ApiMessageFunc.CallEndForcefully), CallId);
                string sResponse = GlobalObjects.oCallApi.PostRequest("", RequestUrl, cAppEnums.RequestType.GET, true);
                JObject oResponse = JObject.Parse(sResponse);
                if (oResponse != null)
                {
                    // A missing code field converts to 0 here, so such a response is treated as
                    // success.
                    if (Convert.ToInt32(oResponse[Constants.keyCode]) == (int)System.Net.HttpStatusCode.Conflict)
                    {
                        IsResponceOK = false;
                    }
                }

                // The raw response is logged only when the request and parsing succeeded, because
                // an exception skips this line.
                GlobalObjects.oLogWriterNew.WriteLogVerbose(string.Format("Call End Response {0}", sResponse));

            }
            catch (Exception ex)
            {
                IsResponceOK = false;
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
            return IsResponceOK;
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                IsCallEnd = false;
                CloseThis();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                IsCallEnd = false;
                CloseThis();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (EndCallForcefully())
                {
                    IsCallEnd = true;
                    CloseThis();
                }
                else
                {
                    lblErrorMessage.Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }
        private void CloseThis()
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("", ex);
            }
        }
    }
}
