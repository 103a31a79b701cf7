/*
 * Backs a window for writing a text message to a customer and posting it to the server.
 * SendMessageClient validates Message, masks it with GlobalObjects.GetMaskedContent and serializes
 * it with ToCustomerId into a MessageDetails body. It posts that body to one of two routes, chosen
 * by MissedAlertMessage. A success status closes the window passed as the command parameter and
 * shows a confirmation. Any other status, or any exception, shows the same error dialog and leaves
 * the window open. The cancel command only closes the window.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Network;
using MeldeRix.Engine.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using System.Windows.Input;

namespace MeldeRix.ViewModel
{
    public class frmSendMessageViewModel : BaseNotifyViewModel
    {
        private string _message;
        private string _clientName;
        private Int32 _ToCustomerId;
        private Int32 _MissedAlertMessage;
        private string _psychicName;
        public frmSendMessageViewModel()
        {


        }
        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged(cLabelsArray.Col4);
            }
        }

        public string ClientName
        {
            get { return _clientName; }
            set
            {
                _clientName = value;
                OnPropertyChanged(cLabelsArray.Col100);
            }
        }

        public Int32 ToCustomerId
        {
            get { return _ToCustomerId; }
            set
            {
                _ToCustomerId = value;
                OnPropertyChanged(cLabelsArray.Col103);
            }
        }
        /// <summary>
        /// Selects the route in SendMessageClient: exactly 1 posts to the typed send route with the
        /// user's InviteId, and any other value, including the default 0, posts to the plain send
        /// route.
        /// </summary>
        public Int32 MissedAlertMessage
        {
            get { return _MissedAlertMessage; }
            set
            {
                _MissedAlertMessage = value;
                OnPropertyChanged(cLabelsArray.Col55);
            }
        }

        public string psychicName
        {
            get { return _psychicName; }
            set
            {
                _psychicName = value;
                OnPropertyChanged(cLabelsArray.Col312);
            }
        }
        /// <summary>
        /// Like SendMessage, each read returns a fresh DelegateCommand whose enabled state follows
        /// the inherited CanExecute.
        /// </summary>
        public ICommand CancelMessageWindow
        {

            get
            {
                return new DelegateCommand(CloseMessageWindow, param => CanExecute);
            }
        }

        public ICommand SendMessage
        {

            get
            {
                return new DelegateCommand(SendMessageClient, param => CanExecute);
            }
        }


        private void CloseMessageWindow(object oCommandParameter)
        {
            try
            {

                if (oCommandParameter is System.Windows.Window)
                {
                  ((System.Windows.Window)oCommandParameter).Close();
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException(cLabelsArray.Col210, ex);
            }
        }

        private void SendMessageClient(object oCommandParameter)
        {
            string sContent = string.Empty;
            try
            {

                GlobalObjects.oLogWriterNew.WriteLogVerbose(cLabelsArray.Col240);
                GlobalObjects.oLogWriterNew.WriteLogVerbose(cLabelsArray.Col205, ClientName, psychicName);
                string result = string.Empty;
                GlobalObjects.oLogWriterNew.WriteLogVerbose(cLabelsArray.Col192, Message);
                // sContent serves only the emptiness check below; the text that is masked and sent
                // is still the untouched Message.
                sContent = Message;
                if (!string.IsNullOrEmpty(sContent))
                {
                    // Removes every match of the pattern in cLabelsArray.Col377, so a message made
                    // only of such matches is rejected with its own dialog before the general
                    // empty check.
                    sContent = Regex.Replace(sContent, cLabelsArray.Col377, "");
                    if (string.IsNullOrEmpty(sContent))
                    {
                        cDialogNotifier.MessageDialog(cLabelsArray.Col376, cAppEnums.DialogIcon.Error, "", cLabelsArray.Col370, 0, false, 20);
                        return;
                    }
                }
                if (string.IsNullOrEmpty(Message))
                {
                    cDialogNotifier.MessageDialog(cLabelsArray.Col49, cAppEnums.DialogIcon.Error, "", cLabelsArray.Col216, 0, false, 20);
                    return;
                }
                // Length is counted on the raw Message, before masking and trimming, so
                // surrounding spaces count: "a" (1) fails, "ab" (2) passes, exactly 450 characters
                // passes and 451 fails.
                if (Message.Length < 2 || Message.Length > 450)
                {
                    cDialogNotifier.MessageDialog(cLabelsArray.Col17, cAppEnums.DialogIcon.Error, "", cLabelsArray.Col100, 0, false, 20);
                    return;
                }

                if (Message.Trim() != null)
                {
                    // Masking runs on the full text and only its result is trimmed, so the body
                    // sent may be shorter than the length just checked.
                    string mes = GlobalObjects.GetMaskedContent(Message);
                    MessageDetails model = new MessageDetails()
                    {
                        toUserId = ToCustomerId,
                        content = mes.Trim()
                    };
                    var oSerialize = new JavaScriptSerializer();
                    // JavaScriptSerializer uses the property names as keys, giving an object with
                    // toUserId and content.
                    string strOuput = oSerialize.Serialize(model);
                    GlobalObjects.oLogWriterNew.WriteLogVerbose(cLabelsArray.Col192, strOuput);
                    if (MissedAlertMessage == 1)
                    {
                        // The route template from MessageSendWithType is formatted with 1 and the
                        // current user's InviteId.
                        result = GlobalObjects.oCallApi.PostRequest(strOuput, string.Format(cEnumHelper.TitleOf(cAppEnums.ApiMessageFunc.MessageSendWithType), 1, GlobalObjects.usr.InviteId), cAppEnums.RequestType.POST, true);
                    }
                    else
                    {
                        result = GlobalObjects.oCallApi.PostRequest(strOuput, string.Format(cEnumHelper.TitleOf(cAppEnums.ApiMessageFunc.SendMessage)), cAppEnums.RequestType.POST, true);
                    }
                    // Throws if the reply is not a JSON object, and the catch then logs it and shows
                    // the failure dialog; a missing statusCode converts to 0, which counts as failure.
                    if (Convert.ToInt32(JObject.Parse(result)["statusCode"]) == (int)ResponseCode.Success)
                    {
                        // The window closes before the success dialog is shown.
                        if (oCommandParameter is System.Windows.Window)
                        {
                            ((System.Windows.Window)oCommandParameter).Close();
                        }
                        cDialogNotifier.MessageDialog(cLabelsArray.Col373, cAppEnums.DialogIcon.Success, "", cLabelsArray.Col1, 0, false, 20);
                    }
                    else
                    {
                        cDialogNotifier.MessageDialog(cLabelsArray.Col8, cAppEnums.DialogIcon.Error, cLabelsArray.Col180, cLabelsArray.Col229, 0, false, 20);
                    }
                }


            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException(cLabelsArray.Col218, ex);
                // Errors thrown anywhere above, whether from serializing, posting or parsing,
                // reach the user as the same dialog used for a failed status.
                cDialogNotifier.MessageDialog(cLabelsArray.Col8, cAppEnums.DialogIcon.Error, cLabelsArray.Col180, cLabelsArray.Col229, 0, false, 20);
            }
        }

    }

    /// <summary>
    /// Request body for a sent message; its property names become the JSON keys exactly as written.
    /// </summary>
    public class MessageDetails
    {
        public int toUserId { get; set; }
        public string content { get; set; }
    }
}
