/*
 * Handles the logout event raised by the chat form's scripting helper. On the UI thread it marks
 * the expert Unavailable, records a logout attendance entry, sends a delete request to end the
 * Firebase session, plays a sound and deletes the local user details and settings files. It then
 * shows the logout notice unless the admin-deactivation flag is set, clears that flag, opens the
 * login window and closes the other windows and the main form.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Network;
using MeldeRix.Engine.Utility;
using System;
using static MeldeRix.Engine.Base.cAppEnums;
using static MeldeRix.Engine.Utility.cEnumHelper;

namespace MeldeRix.Models
{
    /// <summary>
    /// Update Firebase data when expert status online/unavailable
    /// Required to keep stats customer app
    /// </summary>
    class FirebaseMethods
    {
        
        /// <summary>
        /// Subscribes at construction, so cDialogNotifier.ofrmChat and its scripting helper must
        /// already exist.
        /// </summary>
        public FirebaseMethods()
        {
            cDialogNotifier.ofrmChat._scriptingHelper.expLogout += _scriptingHelper_expLogout;
        }
        private void _scriptingHelper_expLogout(bool flag)
        {
            GlobalObjects.oLogWriterNew.WriteLogVerbose("Logout method called");
            // The work is passed to the WPF dispatcher because it opens and closes windows. If any
            // step throws, the remaining steps, including the window changes, are skipped and the
            // error is only logged.
            cUIThread.UIThread(System.Windows.Application.Current.Dispatcher, () =>
            {
                try
                {
                    //Onleave status Setting in DB
                    GlobalObjects.oCallApi.SetExpertStatusIn_DB(cAppEnums.OnlineStatus.Unavailable);
                    //Inserting to Attendance DB
                    GlobalObjects.ocAttendance.InsertAttendance(GlobalObjects.usr.PsychicId, cAppEnums.eAttendance.PhysicOut, cAppEnums.eLoginLogoutReason.Logout);
                    //FB logout
                    GlobalObjects.oCallApi.PostRequest("", cEnumHelper.TitleOf(cAppEnums.ApiAccountsFunc.LogoutFrom_FB_DB), cAppEnums.RequestType.Delete, true);

                    GlobalObjects.PlaySound(cAppEnums.SoundFileName.LoginSound, false);

                    //Delete local file
                    DeleteFiles();

                    //Display admin message centre
                    if (GlobalObjects.IsMessageShowWhenUserDeactivatedFromAdminPanel == false)
                    {
                        // Runs only for a logout the expert started. When the admin panel
                        // deactivated the user, this notice and the offline flag are skipped and
                        // the flag is only reset.
                        cDialogNotifier.MessageDialog(TitleOf(MessageDisplay.Logoutsuccess), eMessageType.Success, "",true);
                        GlobalObjects.IsExpertOfflineItself = true;
                        MemoryManagement.FlushMemory();
                    }

                    //Reset Flag
                    GlobalObjects.IsMessageShowWhenUserDeactivatedFromAdminPanel = false;

                    //Show login window
                    cDialogNotifier.ShowPopup(ePopupType.FrmLoginWindow, false, "");

                    // Close preveous logged window session  
                    cWindowsUtils.CloseAllWindowsExcept("frmLoginView");
                    
                    cDialogNotifier.CloseMainForm();

                }
                catch (Exception ex)
                {
                    GlobalObjects.oLogWriterNew.LogException("CacheManagerLite_OnStatusiNFirebaseChangedData", ex);

                }
            });

        }

        /// <summary>
        /// Remove user details and settings data
        /// </summary>
        public void DeleteFiles()
        {
            // Each file is deleted only if it exists; a failure on the first skips the second and
            // is logged.
            try
            {
                if (System.IO.File.Exists(GlobalObjects.GetUserDetailsFilePath()) == true)
                {
                    System.IO.File.Delete(GlobalObjects.GetUserDetailsFilePath());
                }

                if (System.IO.File.Exists(GlobalObjects.GetSettingsFilePath()) == true)
                {
                    System.IO.File.Delete(GlobalObjects.GetSettingsFilePath());
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("DeleteFiles", ex);
            }

        }
    }
}
