/*
 * Backs a prompt asking whether to act on a missed invite from the client named in
 * GlobalObjects.usr.ClNameInvite. Construction stamps the request time. A Yes or No command then
 * saves a notification activity running from that stamp to the moment of the click, stores the
 * answer in oMissedInvite and closes the window passed as the command parameter. Because the
 * answer sits in a static field, it outlives the view model and is shared by every instance, so
 * the last answer given wins.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using System;
using System.Windows;
using System.Windows.Input;


namespace MeldeRix.ViewModel
{
    class frmMissedInviteAlertViewModel : BaseNotifyViewModel
    {
        private string _ClientName;
        public string ClientName
        {
            get { return _ClientName; }
            set
            {
                _ClientName = value;
                OnPropertyChanged(cLabelsArray.Col39);
            }
        }

        /// <summary>
        /// Keeps its last value between prompts and changes only after SaveNotificationActivity
        /// returns without throwing.
        /// </summary>
        public static cAppEnums.eMissedInvite oMissedInvite;
        private DateTime RequestTime;
        public ICommand NoClicked
        {

            get
            {
                // A new command is built on each read of the property, and its enabled state
                // follows the inherited CanExecute.
                return new DelegateCommand(CloseWindow, param => CanExecute);
            }
        }

        public ICommand YesClicked
        {

            get
            {
                return new DelegateCommand(SendClient, param => CanExecute);
            }
        }

        public frmMissedInviteAlertViewModel()
        {
            try
            {
                // UTC start of the prompt; both handlers save it with the UTC click time, so the
                // stored span is how long the prompt stayed open.
                RequestTime = DateTime.UtcNow;
                GlobalObjects.oLogWriterNew.WriteLogVerbose(cLabelsArray.Col205);
                ClientName = GlobalObjects.usr.ClNameInvite;
                GlobalObjects.oLogWriterNew.WriteLogVerbose(cLabelsArray.Col238 + ClientName + cLabelsArray.Col167);
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException(cLabelsArray.Col215, ex);
            }
        }


        private void CloseWindow(object oCommandParameter)
        {
            try
            {
                //SAVE THE INFORMATION IN BD
                GlobalObjects.ocUserStatus.SaveNotificationActivity(GlobalObjects.usr.PsychicId, GlobalObjects.ToCustomDate(RequestTime), GlobalObjects.ToCustomDate(DateTime.UtcNow), cAppEnums.NotificationResponseType.MissesInviteAlertNo, cAppEnums.eAlertMenuType.MissedInviteAlert);

                GlobalObjects.oLogWriterNew.WriteLogVerbose(cLabelsArray.Col239);

                oMissedInvite = cAppEnums.eMissedInvite.No;
                // If the parameter is not a Window, the answer is still recorded but nothing
                // closes.
                if (oCommandParameter is Window)
                {
                    ((Window)oCommandParameter).Close();
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException(cLabelsArray.Col216, ex);
            }
        }


        private void SendClient(object oCommandParameter)
        {
            try
            {
                //SAVE THE INFORMATION IN BD
                GlobalObjects.ocUserStatus.SaveNotificationActivity(GlobalObjects.usr.PsychicId, GlobalObjects.ToCustomDate(RequestTime), GlobalObjects.ToCustomDate(DateTime.UtcNow), cAppEnums.NotificationResponseType.MissesInviteAlertYes, cAppEnums.eAlertMenuType.MissedInviteAlert);

                GlobalObjects.oLogWriterNew.WriteLogVerbose(cLabelsArray.Col39);
              
                oMissedInvite = cAppEnums.eMissedInvite.Yes;
                if (oCommandParameter is Window)
                {
                    ((Window)oCommandParameter).Close();
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException(cLabelsArray.Col218, ex);
            }
        }
    }
}
