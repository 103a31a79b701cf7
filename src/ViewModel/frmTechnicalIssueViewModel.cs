/*
 * View model for a window where the user reports a technical issue. The window binds to three text
 * properties, each of which raises a change notification under its own name. Two commands, close
 * and send, both take the window itself as their parameter. Sending checks the issue text and
 * serializes it with IssueFacedContent. It then posts it to the chat technical-issue endpoint for
 * the current user's ChatId, and closes the window only on the paths that do not return early or
 * throw.
 */
namespace MeldeRix.ViewModel
{
    using MeldeRix.BaseClasses;
    using MeldeRix.Engine;
    using MeldeRix.Engine.Base;
    using MeldeRix.Engine.Utility;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Reflection;
    using System.Windows.Input;
    using static MeldeRix.Engine.Base.cAppEnums;

    internal class frmTechnicalIssueViewModel : BaseNotifyViewModel
    {
        private string _IssueContent;

        public string IssueContent
        {
            get
            {
                return _IssueContent;
            }
            set
            {
                _IssueContent = value;
                OnPropertyChanged("IssueContent");
            }
        }

        private string _clientName;

        public string ClientName
        {
            get
            {
                return _clientName;
            }
            set
            {
                _clientName = value;
                OnPropertyChanged("ClientName");
            }
        }

        private string _psychicName;

        public string psychicName
        {
            get
            {
                return _psychicName;
            }
            set
            {
                _psychicName = value;
                OnPropertyChanged("psychicName");
            }
        }


        /// <summary>
        /// Each read of the property builds a new DelegateCommand. Whether it is enabled comes from
        /// the inherited CanExecute value, not from the argument passed in.
        /// </summary>
        public ICommand CloseWindow//use for command binding
        {
            get
            {
                return new DelegateCommand(CloseIssueWindow, Window => CanExecute);
            }
        }

        public ICommand SendMessage
        {
            get
            {
                return new DelegateCommand(ReportIssue, Window => CanExecute);
            }
        }

        /// <summary>
        /// Only a Window parameter is closed; null or any other object is ignored without error.
        /// </summary>
        private void CloseIssueWindow(object oCommandParameter)
        {
            try
            {
                if (oCommandParameter is System.Windows.Window window)
                {
                    window.Close();
                }
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException(MethodBase.GetCurrentMethod().Name, e);
            }
        }

        private void ReportIssue(object oCommandParameter)
        {
            try
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose(MethodBase.GetCurrentMethod().Name);

                // Empty issue text stops here with an error dialog, before anything is serialized
                // or sent.
                if (GlobalObjects.IsStringEmpty(IssueContent))
                {
                    cDialogNotifier.MessageDialog("Please write the issue you are facing.", Convert.ToInt32(eMessageType.Error), "", "Sorry", 0, false, 20);
                    return;
                }

                // FacedIssue is always true, so only Issue varies between reports.
                IssueFacedContent issueFacedContent = new IssueFacedContent()
                {
                    FacedIssue = true,
                    Issue = IssueContent,
                };

                // The serializer writes both public properties, giving for example
                // {"FacedIssue":true,"Issue":"App freezes"}.
                string strIssueFacedContent = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(issueFacedContent);

                GlobalObjects.oLogWriterNew.WriteLogVerbose(MethodBase.GetCurrentMethod().Name + " ---- strIssueFacedContent = " + strIssueFacedContent + "");

                // The endpoint template gets the current user's ChatId. If the response is not
                // valid JSON, Parse throws, and the catch below only logs it. The window then
                // stays open and no dialog is shown.
                JObject questionReadStatus = JObject.Parse(GlobalObjects.oCallApi.PostRequest(strIssueFacedContent,
                                                            string.Format(cEnumHelper.TitleOf(ApiChatFunc.ChatTechnicalIssueAPI), GlobalObjects.usr.ChatId),
                                                            RequestType.POST, true));

                if (questionReadStatus != null)
                {
                    // Only a 204 status counts as a successfully reported issue; any other code,
                    // or a missing status_code read as 0, shows the error dialog and leaves the
                    // window open.
                    if (Convert.ToInt32(questionReadStatus["status_code"]) != 204)
                    {
                        cDialogNotifier.MessageDialog("Something went wrong while reporting this technical issue. Please try later.", Convert.ToInt32(eMessageType.Error), "Sorry", "Error", 0, false, 20);
                        return;
                    }
                }

                // The window is closed before the success dialog appears, so the dialog is not
                // tied to a window that has already closed.
                if (oCommandParameter is System.Windows.Window window)
                {
                    window.Close();
                }
                cDialogNotifier.MessageDialog("Thank You, you issue has been reported. We will reach you soon.", Convert.ToInt32(eMessageType.Success), "", "Great", 0, false, 20);
            }
            catch (Exception e)
            {
                GlobalObjects.oLogWriterNew.LogException(MethodBase.GetCurrentMethod().Name, e);
            }
        }
    }

    /// <summary>
    /// Plain data carrier whose two public properties make up the request body that ReportIssue
    /// sends.
    /// </summary>
    class IssueFacedContent
    {

        bool _FacedIssue;
        string _Issue;

        public bool FacedIssue
        {
            get
            {
                return _FacedIssue;
            }
            set
            {
                _FacedIssue = value;
            }
        }

        public string Issue
        {
            get
            {
                return _Issue;
            }
            set
            {
                _Issue = value;
            }
        }


    }

}
