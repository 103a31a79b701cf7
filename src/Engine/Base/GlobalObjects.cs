using MeldeRix.Engine.Network;
using MeldeRix.Engine.Utility;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace MeldeRix.Engine.Base
{
    /// <summary>
    /// The services, state and helpers shared by the whole program. No member holds a WPF type,
    /// so the class loads wherever the program's logic runs; the chat window is reached through
    /// cDialogNotifier.
    /// </summary>
    public static partial class GlobalObjects
    {
        #region Services

        public static cAppLogger oLogWriterNew = new cAppLogger();
        public static cAppSettings oAppSettings;
        public static cCallApi oCallApi;
        public static cAttendance ocAttendance;
        public static cUserStatus ocUserStatus;
        public static MeldeRix.TaskScheduler oTaskScheduler;
        public static MeldeRix.ShellTray.cShellTrayMenu oShellTrayMenu;
        public static NotifyIcon oNotifyIconShellTray;
        public static UserDetails usr = new UserDetails();

        /// <summary>
        /// The one chat window; cDialogNotifier holds it, so this class keeps no window field.
        /// </summary>
        public static MeldeRix.View.frmChat frmChatMain
        {
            get { return cDialogNotifier.ofrmChat; }
        }

        #endregion

        #region State

        public static bool AppMinimizedToShellTray = false;
        public static bool IsChatCanceledByUser = false;
        public static bool IsChatRunning_Busy = false;
        public static bool IsExpertBusyOnCall = false;
        public static bool IsExpertOfflineItself = false;
        public static bool IsExpertOfflineManualy = false;
        public static bool IsGetCurrentCustomerChat = false;
        public static bool IsMessageReceived = false;
        public static bool IsMessageShowWhenLogUpload = false;
        public static bool IsMessageShowWhenUserDeactivatedFromAdminPanel = false;
        public static bool IsOfflineMarkManualy = false;
        public static bool IsTranscationProcess = false;
        public static bool IsTrayLock = false;
        public static string Message_Email_Type = "";
        public static int Message_Email_Count = 0;
        public static int nFreeMinutes = 0;
        public static TimeSpan tsPausePaidTimer = TimeSpan.Zero;
        public static cAppEnums.eInviteNotifierResult _oInviteStatus = cAppEnums.eInviteNotifierResult.None;
        public static cAppEnums.eChatEndResult oChatEndStatus = cAppEnums.eChatEndResult.None;
        public static cAppEnums.eIcon_image oExpertStatus = cAppEnums.eIcon_image.Offline;
        public static cAppEnums.eGetKundaliLanguage oKundaliLanguage = cAppEnums.eGetKundaliLanguage.Hindi;
        public static cAppEnums.Platform oPlatform = cAppEnums.Platform.All;

        /// <summary>
        /// Difference between the server's clock and this machine's, taken from the Date header
        /// of the last server reply; null until a reply has been read.
        /// </summary>
        public static TimeSpan? tsServerTimeOffset = null;

        private static SoundPlayer oSoundPlayer;

        #endregion

        #region Events

        public delegate void delShellTrayMenuClick(cAppEnums.eShellTrayMenuType oShellTrayMenuType);
        public static event delShellTrayMenuClick eShellTrayMenuClick;

        public delegate void delMissedCallChatReachout(bool isCall, int prefId);
        public static event delMissedCallChatReachout eMissedCallChatReachout;

        /// <summary>
        /// Raised by the tray menu when the login window's view model is not listening.
        /// </summary>
        public static void LoginShellTrayMenuClick(cAppEnums.eShellTrayMenuType oShellTrayMenuType)
        {
            try
            {
                eShellTrayMenuClick?.Invoke(oShellTrayMenuType);
            }
            catch (Exception ex)
            {
                oLogWriterNew.LogException("LoginShellTrayMenuClick", ex);
            }
        }

        public static void MissedCallReachoutEvent(bool isCall, int prefId)
        {
            try
            {
                eMissedCallChatReachout?.Invoke(isCall, prefId);
            }
            catch (Exception ex)
            {
                oLogWriterNew.LogException("MissedCallReachoutEvent", ex);
            }
        }

        /// <summary>
        /// A reach-out to a missed client brings the expert online, as the tray's Online does.
        /// </summary>
        public static void ExpertOnlineWhileReachout()
        {
            try
            {
                if (oExpertStatus != cAppEnums.eIcon_image.Online)
                {
                    oShellTrayMenu?.ShellTrayStatusMenu(cAppEnums.eStatus.Online);
                }
            }
            catch (Exception ex)
            {
                oLogWriterNew.LogException("ExpertOnlineWhileReachout", ex);
            }
        }

        public static void DisposeIcon()
        {
            try
            {
                if (oNotifyIconShellTray != null)
                {
                    oNotifyIconShellTray.Visible = false;
                    oNotifyIconShellTray.Dispose();
                    oNotifyIconShellTray = null;
                }
            }
            catch (Exception ex)
            {
                oLogWriterNew.LogException("DisposeIcon", ex);
            }
        }

        public static System.Collections.Generic.List<cCategoryModel> lstCategories = new System.Collections.Generic.List<cCategoryModel>();

        /// <summary>
        /// Loads the service's categories (id and name) after sign-in.
        /// </summary>
        public static void FillCategoryAndLastModifiedTime(string sLastModifiedTime)
        {
            try
            {
                string sResult = oCallApi.GetRequest(cEnumHelper.TitleOf(cAppEnums.ApiPsychidDetails.GetAllCategories), "", true);
                if (!string.IsNullOrEmpty(sResult))
                {
                    lstCategories = Newtonsoft.Json.Linq.JObject.Parse(sResult)["content"].ToObject<System.Collections.Generic.List<cCategoryModel>>();
                }
            }
            catch (Exception ex)
            {
                oLogWriterNew.LogException("FillCategoryAndLastModifiedTime", ex);
            }
        }

        #endregion

        #region Paths

        private static string EnsureFolder(string sPath)
        {
            if (!Directory.Exists(sPath))
            {
                Directory.CreateDirectory(sPath);
            }
            return sPath;
        }

        public static string GetMainDirectoryPath()
        {
            return EnsureFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), GetProductTitle()));
        }

        public static string GetLogDirPath()
        {
            return EnsureFolder(Path.Combine(GetMainDirectoryPath(), "Logs"));
        }

        public static string GetSettingsFilePath()
        {
            return Path.Combine(GetMainDirectoryPath(), "Settings.xml");
        }

        public static string GetUserDetailsFilePath()
        {
            return Path.Combine(GetMainDirectoryPath(), "UserDetails.xml");
        }

        public static string GetRemembermeDetailsPath()
        {
            return Path.Combine(GetMainDirectoryPath(), "RememberMe.xml");
        }

        public static string GetTokenRefPath()
        {
            return Path.Combine(GetMainDirectoryPath(), "TokenRef.xml");
        }

        public static string GetUpdateFileName()
        {
            return Path.Combine(GetMainDirectoryPath(), "Update.xml");
        }

        public static string DownlaodExePath()
        {
            return Path.Combine(GetMainDirectoryPath(), "Setup.exe");
        }

        public static string GetChatHistoryJsonPath()
        {
            return Path.Combine(GetMainDirectoryPath(), "ChatHistory.json");
        }

        public static string GetDownloadedFilesRootPath()
        {
            return EnsureFolder(Path.Combine(GetMainDirectoryPath(), "Downloads"));
        }

        public static string GetFontFilePath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Fonts", "glyphs.ttf");
        }

        public static string GetExecutablePath()
        {
            return Assembly.GetExecutingAssembly().Location;
        }

        private static string sUploadingStamp = "";

        /// <summary>
        /// The record file of one kind for this expert; the stamp is taken when the attendance
        /// file (the first of an upload) is named, so all names of one upload agree.
        /// </summary>
        public static string GetUploadingFileName(cAppEnums.UploadingFileName oUploadingFileName)
        {
            if (oUploadingFileName == cAppEnums.UploadingFileName.attendance || string.IsNullOrEmpty(sUploadingStamp))
            {
                sUploadingStamp = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
            }
            return string.Format(cEnumHelper.TitleOf(oUploadingFileName), usr.PsychicId, usr.DeviceId, sUploadingStamp);
        }

        public static string GetCDN_Folder_PathUploadAttendance(cAppEnums.UploadingFileName oUploadingFileName, bool withFileName = false)
        {
            string sFolder = string.Format("{0}/{1}/{2}", oUploadingFileName, DateTime.UtcNow.ToString("yyyy-MM-dd"), usr.PsychicId);
            return withFileName ? sFolder + "/" + GetUploadingFileName(oUploadingFileName) : sFolder;
        }

        #endregion

        #region Settings

        private static string GetSetting(string sKey)
        {
            return Convert.ToString(ConfigurationManager.AppSettings[sKey]);
        }

        public static string GetApiBaseUrl() { return GetSetting("ApiBaseUrl"); }
        public static string GetChatPageUrl() { return GetSetting("ChatPageUrl"); }
        public static string GetCDN_UpdateFileUrl() { return GetSetting("UpdateFileUrl"); }
        public static string GetExeDownloadURL() { return GetSetting("ExeDownloadUrl"); }
        public static string GetS3ServiceUrl() { return GetSetting("S3ServiceUrl"); }
        public static string GetCall_Details_URL() { return GetSetting("CallDetailsUrl"); }
        public static string GetSupport_URL() { return GetSetting("SupportUrl"); }
        public static string GetKundali_URL() { return GetSetting("KundaliUrl"); }
        public static string GetProfile_URL() { return GetSetting("ProfileUrl"); }
        public static string GetAwsAccessKeyId() { return GetSetting("AwsAccessKeyId"); }
        public static string GetAwsSecretAccessKey() { return GetSetting("AwsSecretAccessKey"); }
        public static string GetAwsS3Folder() { return GetSetting("AwsS3Bucket"); }
        public static string GetLogUploadFolderName() { return GetSetting("LogUploadFolderName"); }

        #endregion

        #region Names

        public static string GetProductTitle()
        {
            return typeof(GlobalObjects).Assembly.GetName().Name;
        }

        public static string GetScheduleName() { return GetProductTitle(); }
        public static string GetLogonScheduleName() { return GetProductTitle() + "-Logon"; }
        public static string GetRestartScheduleName() { return GetProductTitle() + "-Restart"; }

        public static string GetBuildType()
        {
#if DEBUG
            return "Debug";
#else
            return "";
#endif
        }

        public static string GetApplicationVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public static string GetOSFriendlyName()
        {
            return Environment.OSVersion.VersionString;
        }

        public static string GetOSVersion()
        {
            return Environment.OSVersion.Version.ToString();
        }

        /// <summary>
        /// Comma separated e-mail ids of the test accounts; none are configured.
        /// </summary>
        public static string GetDummayExpertList()
        {
            return GetSetting("DummyExpertList") ?? "";
        }

        public static string[] GetCommandLineParams()
        {
            return Environment.GetCommandLineArgs().Skip(1).ToArray();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The server's current time (UTC) as text, or null while no server reply has told it.
        /// </summary>
        public static string GetServerCurrentDate()
        {
            if (tsServerTimeOffset == null)
            {
                return null;
            }
            return DateTime.UtcNow.Add(tsServerTimeOffset.Value).ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// The one date format written to files and SQLite; DateTime.MinValue (an unknown date)
        /// gives "".
        /// </summary>
        public static string ToCustomDate(DateTime dtDate)
        {
            if (dtDate == DateTime.MinValue)
            {
                return "";
            }
            return dtDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static long ToUnixTime(DateTime dtDate)
        {
            return (long)(dtDate.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        public static DateTime UnixTimeToDateTime(long lUnixTime)
        {
            return new MeldeRix.BaseClasses.UnixDateTimeConvertor().ReadJson(lUnixTime).ToLocalTime();
        }

        public static bool ReadTextFile<T>(ref T oObject, string sFilePath)
        {
            return new cSerializeData().DeserializeObjectFromXML<T>(ref oObject, sFilePath);
        }

        public static bool WriteTextFile<T>(ref T oObject, string sFilePath)
        {
            return new cSerializeData().SerializeObjToXML<T>(oObject, sFilePath, false);
        }

        public static byte[] FileReadAllByte(string sFilePath)
        {
            using (var oStream = new FileStream(sFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var bytes = new byte[oStream.Length];
                int nRead = 0;
                while (nRead < bytes.Length)
                {
                    nRead += oStream.Read(bytes, nRead, bytes.Length - nRead);
                }
                return bytes;
            }
        }

        public static void PlaySound(cAppEnums.SoundFileName oSoundFileName, bool bLoop = false)
        {
            try
            {
                StopSound();
                Stream oStream = Properties.Resources.ResourceManager.GetStream(oSoundFileName.ToString()) ?? Properties.Resources.NewUpdate;
                oSoundPlayer = new SoundPlayer(oStream);
                if (bLoop)
                    oSoundPlayer.PlayLooping();
                else
                    oSoundPlayer.Play();
            }
            catch (Exception ex)
            {
                oLogWriterNew.LogException("PlaySound", ex);
            }
        }

        public static void StopSound()
        {
            try
            {
                oSoundPlayer?.Stop();
            }
            catch (Exception ex)
            {
                oLogWriterNew.LogException("StopSound", ex);
            }
        }

        /// <summary>
        /// A string of the application's resources (App.xaml), or the key itself when it has none.
        /// </summary>
        public static string TryFindString(string sKey)
        {
            return System.Windows.Application.Current?.TryFindResource(sKey) as string ?? sKey;
        }

        /// <summary>
        /// Hides phone numbers, e-mail addresses and links in a message sent to a client.
        /// </summary>
        public static string GetMaskedContent(string sContent)
        {
            if (string.IsNullOrEmpty(sContent))
            {
                return sContent;
            }
            string sMasked = Regex.Replace(sContent, @"[A-Za-z0-9._%+-]+@[A-Za-z0-9.-]+\.[A-Za-z]{2,}", m => new string('*', m.Length));
            sMasked = Regex.Replace(sMasked, @"(https?://|www\.)\S+", m => new string('*', m.Length), RegexOptions.IgnoreCase);
            sMasked = Regex.Replace(sMasked, @"\+?\d[\d\s().-]{6,}\d", m => new string('*', m.Length));
            return sMasked;
        }

        public static bool IsStringEmpty(string sValue)
        {
            return string.IsNullOrWhiteSpace(sValue);
        }

        /// <summary>
        /// True while a balloon tip can't be shown: the tray icon that carries it is not there.
        /// </summary>
        public static bool IsShowBallonTip()
        {
            return oNotifyIconShellTray == null;
        }

        #endregion
    }
}
