/*
 * Backs the settings window. It loads a chat type and a Kundali language from the settings file,
 * turns them into radio-button flags bound to the view, and writes the choices back on save. The
 * constructor calls LoadSettings, which starts from FreeAndPaid and Hindi and then takes the
 * file's values, or creates the file with those defaults when it is missing. On save, SetChatType
 * converts the flags back to numbers and then saves the file, sends a PUT request, closes the
 * window, shows a dialog and updates the global language, in that order. Each step logs exceptions
 * instead of rethrowing them.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using MeldeRix.Engine.Utility;
using MeldeRix.Models;
using System;
using System.Windows.Input;

namespace MeldeRix.ViewModel
{
    public class frmSettingsViewModel : BaseNotifyViewModel
    {
        int _ChatType;
        /// <summary>
        /// LanguageType is a plain field, not a property, so changing it raises no change
        /// notification for the view.
        /// </summary>
        public int LanguageType;
        /// <summary>
        /// SetRadioButton only ever sets these flags to true and never clears them, so whether only
        /// one choice per group is true depends on the view.
        /// </summary>
        bool _IsFreeRadioButton = false;
        bool _IsPremiumRadioButton = false;
        bool _IsFreeAndPaidRadioButton = false;
        bool _IsPaidRadioButton = false;
        bool _IsHindiRadioButton = false;
        bool _IsEnglishRadioButton = false;

        public ICommand CancelButton
        {
            // Each get builds a new DelegateCommand, and both commands are gated by CanExecute.
            get { return new DelegateCommand(CancelButtonClick, param => CanExecute); }
        }

        public ICommand SaveSettings
        {

            // The save command runs SetChatType, which saves both values and also calls the API.
            get { return new DelegateCommand(SetChatType, param => CanExecute); }

        }

        public int ChatType
        {
            get { return _ChatType; }
            set { _ChatType = value; OnPropertyChanged("ChatType"); }
        }



        public bool IsFreeRadioButton
        {
            get { return _IsFreeRadioButton; }
            set { _IsFreeRadioButton = value; OnPropertyChanged("IsFreeRadioButton"); }
        }



        public bool IsPremiumRadioButton
        {
            get { return _IsPremiumRadioButton; }
            set { _IsPremiumRadioButton = value; OnPropertyChanged("IsPremiumRadioButton"); }
        }

        public bool IsFreeAndPaidRadioButton
        {
            get { return _IsFreeAndPaidRadioButton; }
            set { _IsFreeAndPaidRadioButton = value; OnPropertyChanged("IsFreeAndPaidRadioButton"); }
        }
        public bool IsPaidRadioButton
        {
            get { return _IsPaidRadioButton; }
            set { _IsPaidRadioButton = value; OnPropertyChanged("IsPaidRadioButton"); }
        }
        public bool IsHindiRadioButton
        {
            get { return _IsHindiRadioButton; }
            set { _IsHindiRadioButton = value; OnPropertyChanged("IsHindiRadioButton"); }
        }
        public bool IsEnglishRadioButton
        {
            get { return _IsEnglishRadioButton; }
            set { _IsEnglishRadioButton = value; OnPropertyChanged("IsEnglishRadioButton"); }
        }

        internal void LoadSettings()
        {
            // These defaults are set before the file is read, so they remain in place if the file
            // is missing or nothing is read from it.
            ChatType = Convert.ToInt32(cAppEnums.ChatTypes.FreeAndPaid);
            LanguageType = cAppEnums.KundaliLanguage.Hindi.GetHashCode();
            if (System.IO.File.Exists(GlobalObjects.GetSettingsFilePath()))
            {
                SettingsSave settings = null;
                GlobalObjects.ReadTextFile(ref settings, GlobalObjects.GetSettingsFilePath());


                // If settings is still null after the read, the defaults stay and the file is not
                // rewritten.
                if (settings != null)
                {
                    ChatType = settings.ChatType;
                    LanguageType = settings.LanguageType;
                    // The stored version goes into the global user, which is where Settings_Save
                    // later reads it from.
                    GlobalObjects.usr.AppVersion = settings.AppVersion;

                }
            }
            else
            {
                // SaveDefaultSettings checks for the file again itself and writes only the
                // defaults, with no app version.
                SaveDefaultSettings();
            }
            // Runs after both branches, so the view shows whichever values won.
            SetRadioButton(ChatType, LanguageType);

        }
        public frmSettingsViewModel()
        {
            try
            {
                GlobalObjects.oLogWriterNew.WriteLogVerbose("Opened frmSettingsViewModels");

                LoadSettings();
                // Load settings data

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("SettingsViewModel", ex);
            }
        }
        private void CloseSettings(object oCommandParameter)
        {
            try
            {
                cWindowsUtils.CloseWindow("frmSettings");
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("SettingsviewModel", ex);
            }
        }

        private void SetRadioButton(int ChatType, int LangType)
        {


            try
            {
                // These are separate ifs that only set flags to true. A ChatType that matches none
                // of the three values leaves all chat flags false.
                if (ChatType == Convert.ToInt32(cAppEnums.ChatTypes.Free))
                {
                    IsFreeRadioButton = true;

                }
                if (ChatType == Convert.ToInt32((cAppEnums.ChatTypes.FreeAndPaid)))
                {
                    IsFreeAndPaidRadioButton = true;
                }
                if (ChatType == Convert.ToInt32(cAppEnums.ChatTypes.Premium))
                {
                    IsPremiumRadioButton = true;
                }
                // Any language code other than Hindi or English falls back to selecting the Hindi
                // button.
                if (LangType == Convert.ToInt32(cAppEnums.KundaliLanguage.Hindi))
                {
                    IsHindiRadioButton = true;
                }
                else if (LangType == Convert.ToInt32(cAppEnums.KundaliLanguage.English))
                {
                    IsEnglishRadioButton = true;
                }
                else
                {
                    IsHindiRadioButton = true;
                }

            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("SetRadioButton", ex);
            }
        }



        /// <summary>
        /// Writes ChatType and LanguageType, and keeps the app version loaded from the file. Write
        /// failures are logged and swallowed.
        /// </summary>
        public void Settings_Save(int Chat_type, int Lang_Type)
        {
            SettingsSave settings = new SettingsSave();

            try
            {

                settings.AppVersion = GlobalObjects.usr.AppVersion;
                settings.ChatType = Chat_type;
                settings.LanguageType = Lang_Type;
                GlobalObjects.WriteTextFile(ref settings, GlobalObjects.GetSettingsFilePath());
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("Settings_Save", ex);

            }
            finally
            {
                // Clearing the local variable only drops this reference and has no effect on the
                // file that was written.
                settings = null;
            }
        }

        private void SetChatType(object commandParameter)
        {
            try
            {
                // The checks run in the order Free, FreeAndPaid, Premium, so if several flags are
                // true the last one wins. For example, Free and Premium both true saves Premium.
                // With no flag true, ChatType keeps its loaded value.
                if (IsFreeRadioButton == true)
                {
                    ChatType = Convert.ToInt32(cAppEnums.ChatTypes.Free);
                }
                if (IsFreeAndPaidRadioButton == true)
                {
                    ChatType = Convert.ToInt32(cAppEnums.ChatTypes.FreeAndPaid);
                }
                if (IsPremiumRadioButton == true)
                {
                    ChatType = Convert.ToInt32(cAppEnums.ChatTypes.Premium);
                }
                // Any state other than Hindi selected, including neither language button set, is
                // saved as English.
                int LangType = Convert.ToInt32(cAppEnums.KundaliLanguage.Hindi);
                if (IsHindiRadioButton == true)
                {
                    LangType = Convert.ToInt32(cAppEnums.KundaliLanguage.Hindi);
                }
                else
                {
                    LangType = Convert.ToInt32(cAppEnums.KundaliLanguage.English);
                }

                // The file is saved before the API call, so if the request throws, the file
                // already holds the new values while the window stays open.
                Settings_Save(ChatType, LangType);
                // The ChatType number is formatted into the endpoint text looked up for
                // EntertainCustomersAPI and sent as a PUT.
                GlobalObjects.oCallApi.PostRequest("", string.Format(cEnumHelper.TitleOf(cAppEnums.ApiChatFunc.EntertainCustomersAPI), ChatType), cAppEnums.RequestType.PUT, true);
                cWindowsUtils.CloseWindow("frmSettings");
                cDialogNotifier.MessageDialog("सेटिंग्स सेव कर दी गई हैं।", cAppEnums.DialogIcon.Success, "", "Information", 0, false, 20);
                // The global language is updated last, so an exception in any earlier step leaves
                // it unchanged even when the file already holds the new value.
                GlobalObjects.oKundaliLanguage = (cAppEnums.eGetKundaliLanguage)LangType;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("PostRequest", ex);
            }
        }

        /// <summary>
        /// Cancel button Click
        /// </summary>
        /// <param name="oCommandParameter"></param>
        private void CancelButtonClick(object oCommandParameter)
        {
            // Closes the window without saving, so radio choices made there are not kept.
            cWindowsUtils.CloseWindow("frmSettings");
        }
        public void SaveDefaultSettings()
        {
            SettingsSave settings = new SettingsSave();

            try
            {
                // Returning early when the file exists keeps the user's saved choices from being
                // overwritten with defaults.
                if (System.IO.File.Exists(GlobalObjects.GetSettingsFilePath()))
                {
                    return;
                }

                // AppVersion is not assigned here, unlike in Settings_Save.
                settings.ChatType = Convert.ToInt32(cAppEnums.ChatTypes.FreeAndPaid);
                settings.LanguageType = cAppEnums.KundaliLanguage.Hindi.GetHashCode();
                GlobalObjects.WriteTextFile(ref settings, GlobalObjects.GetSettingsFilePath());
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("SaveSettings", ex);

            }
            finally
            {
                settings = null;
            }
        }
    }

}
